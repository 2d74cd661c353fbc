using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
	/// <summary>
	/// Class SubscriptionPricelistLine
	/// </summary>
	public class SubscriptionPricelistLine : TorlatecChildEntity
	{
		private int _Pid;
		private int _CompanyId;
		public SubscriptionPackage _Package;
		public SubscriptionProduct _Product;
		public double _Price;
		public int _UnitSize;
		public string _Text;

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
			return typeof(SubscriptionPricelist);
		}
		/// <summary>
		/// Method SetMaster
		/// </summary>
		/// <param name="MasterEntity">MasterEntity is of type TorlatecBaseEntity</param>
		public void SetMaster(TorlatecBaseEntity MasterEntity)
		{
			_CompanyId = MasterEntity.CompanyId;
			var masterRec = MasterEntity as SubscriptionPricelist;
			if (masterRec != null) {
				_Pid = masterRec.Pid;
			} else {
				var masterRec2 = MasterEntity as Partner;
				if (masterRec2 != null && masterRec2.__PType() == 3) {
					_Pid = masterRec2.Pid;
				}
			}
		}
		/// <summary>
		/// Method Equals
		/// </summary>
		/// <param name="obj">object to compare with</param>
		public override bool Equals(object obj)
		{
			// The key is the combination of _Pid, _Package and _Product.
			var rhs = obj as SubscriptionPricelistLine;
			if (rhs != null && rhs._Pid != 0 && _Pid != 0)
				return _Pid == rhs._Pid && _Package == rhs._Package && _Product == rhs._Product;
			return this == rhs;
		}
		public override int GetHashCode()
		{
			// Adding 1 to each factor keeps package 0 or product 0 from making the hash 0.
			return _Pid * (((int)_Package + 1) * ((int)_Product + 1));
		}
		/// <summary>
		/// Method BaseEntityType is implementation of TorlatecBaseEntity
		/// </summary>
		/// <returns>Object of type Type</returns>
		public Type BaseEntityType()
		{
			return typeof(SubscriptionPricelistLine);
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
			return 318;
		}
		/// <summary>
		/// Method saveFields
		/// </summary>
		/// <param name="w">w is of type CustomWriter</param>
		/// <param name='SaveVersion'>SaveVersion is of type int</param>
		public void saveFields(CustomWriter w, int SaveVersion)
		{
			StreamingManager.writeNum(_Pid, w);
			w.write((byte)_Package);
			w.write((byte)_Product);
			Streaming.writeMoney(_Price, w);
			Streaming.writeNum(_UnitSize, w);
			Streaming.writeString(_Text, w);
		}

		/// <summary>
		/// Method loadFields
		/// </summary>
		/// <param name="r">r is of type CustomReader</param>
		/// <param name='SavedWithVersion'>SavedWithVersion is of type int</param>
		/// <exception cref="VersionException">This exception is thrown if the Stream does not support the SavedWithVersion given</exception>
		public void loadFields(CustomReader r, int SavedWithVersion)
		{
			// Only version 1 is accepted.
			if (SavedWithVersion != 1)
				VersionException.Exit(this, SavedWithVersion);

			_Pid = (int)r.readNum();
			_CompanyId = r.CompanyId;
			_Package = (SubscriptionPackage)r.readByte();
			_Product = (SubscriptionProduct)r.readByte();
			_Price = StreamingManager.readMoney(r);
			_UnitSize = Streaming.readNum32Null(r);
			_Text = r.readString(100);
		}
		#endregion

		public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
		public int Pid { get { return _Pid; } }
	}
}
