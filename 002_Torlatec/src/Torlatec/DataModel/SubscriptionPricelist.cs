using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
	/// <summary>
	/// Class SubscriptionPricelist
	/// </summary>
	public class SubscriptionPricelist : TorlatecChildEntity
	{
		private int _CompanyId;
		private int _Pid;
		public double _VatPct;
		public Currencies _Currency;
		public CountryCode _Country;

		/// <summary>
		/// If set, the master is set, else it should be set in the write
		/// </summary>
		/// <returns></returns>
		public bool MasterIsSet()
		{
			return _Pid != 0;
		}
		/// <summary>
		/// Method GetMaster
		/// </summary>
		/// <returns>Type of the master</returns>
		public Type GetMaster()
		{
			return typeof(Distributor);
		}
		/// <summary>
		/// Method SetMaster
		/// </summary>
		/// <param name="MasterEntity">MasterEntity is of type TorlatecBaseEntity</param>
		public void SetMaster(TorlatecBaseEntity MasterEntity)
		{
			_CompanyId = MasterEntity.CompanyId;
			var masterRec = MasterEntity as Partner;
			if (masterRec != null && masterRec.__PType() == 3) {
				_Pid = masterRec.Pid;
				_Country = masterRec._CountryId;
			}
		}
		/// <summary>
		/// Method BaseEntityType is implementation of TorlatecBaseEntity
		/// </summary>
		/// <returns>Object of type Type</returns>
		public Type BaseEntityType()
		{
			return typeof(SubscriptionPricelist);
		}
		/// <summary>
		/// Method Equals
		/// </summary>
		/// <param name="obj">object to compare with</param>
		public override bool Equals(object obj)
		{
			var rhs = obj as SubscriptionPricelist;
			// Records where either _Pid is 0 compare equal only to themselves.
			if (rhs != null && rhs._Pid != 0 && _Pid != 0)
				return _Pid == rhs._Pid;
			return this == rhs;
		}
		public override int GetHashCode()
		{
			return _Pid;
		}

		#region Streaming Managment
		/// <summary>
		/// Method Version
		/// </summary>
		/// <param name="ClientAPIVersion">ClientAPIVersion is of type int</param>
		/// <returns>Object of type int</returns>
		public int Version(int ClientAPIVersion)
		{
			return 1;
		}
		/// <summary>
		/// Method ClassId
		/// </summary>
		/// <returns>Object of type int</returns>
		public int ClassId()
		{
			return 317;
		}
		/// <summary>
		/// Method saveFields
		/// </summary>
		/// <param name="w">w is of type CustomWriter</param>
		/// <param name='SaveVersion'>SaveVersion is of type int</param>
		public void saveFields(CustomWriter w, int SaveVersion)
		{
			StreamingManager.writeNum(_Pid, w);
			Streaming.writeMoney(_VatPct, w);
			w.write((byte)_Currency);
			w.write((byte)_Country);
		}

		/// <summary>
		/// Method loadFields
		/// </summary>
		/// <param name="r">r is of type CustomReader</param>
		/// <param name='SavedWithVersion'>SavedWithVersion is of type int</param>
		/// <exception cref="VersionException">This exception is thrown if the Stream does not support the SavedWithVersion given</exception>
		public void loadFields(CustomReader r, int SavedWithVersion)
		{
			if (SavedWithVersion != 1)
				VersionException.Exit(this, SavedWithVersion);
			_Pid = (int)r.readNum();
			_VatPct = Streaming.readMoney16Null(r);
			_CompanyId = r.CompanyId;
			_Currency = (Currencies)r.readByte();
			_Country = (CountryCode)r.readByte();
		}
		#endregion

		public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
		public int Pid { get { return _Pid; } }
	}
}
