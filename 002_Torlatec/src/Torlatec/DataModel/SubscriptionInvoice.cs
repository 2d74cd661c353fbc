/*
 * Holds one subscription invoice header and streams it in layouts 1 to 4, which Version chooses
 * from the client API version. saveFields and loadFields walk the same field order, with _VatPct,
 * _TransCount and the distributor and reseller charges appended at layouts 2, 3 and 4. The
 * computed _Amount, _Discount and _VatAmount derive totals from _LineAmount, _DiscountPct and
 * _VatPct, rounding through GLVat.Round with the _RoundTo100 flag. _Flags carries _NoVAT and
 * _RoundTo100, and _Modules carries the module bits.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
	/// <summary>
	/// Class SubscriptionInvoice
	/// </summary>
	public class SubscriptionInvoice : TorlatecBaseEntity
	{
		private int _CompanyId;
		public int _Sid;
		public int _Pid;
		public int _InvoiceCompanyId;
		public DateTime _Date;
		public DateTime _Send;
		/// <summary>
		/// Bit 1 is _NoVAT and bit 2 is _RoundTo100; the byte is streamed whole.
		/// </summary>
		public byte _Flags;
		public byte _Package;
		public int _Invoice;
		public int _Users;
		public int _Companies;
		public int _Modules;
		public int _TransCount;
		public double _LineAmount;
		public double _DiscountPct;
		public double _VatPct;
		public double _AdminCharge;
		public double _DistributorCharge;
		public double _ResellerCharge;
		public bool _DirectDebitActive;


		/// <summary>
		/// Method BaseEntityType is implementation of TorlatecBaseEntity
		/// </summary>
		/// <returns>Object of type Type</returns>
		public Type BaseEntityType()
		{
			return typeof(SubscriptionInvoice);
		}
        public bool _NoVAT { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _RoundTo100 { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }

        public bool _ModuleLogistic { get { return (_Modules & 1) != 0; } set { _Modules = (short)((_Modules & ~1) | (value ? 1 : 0)); } }
        public bool _ModuleProject { get { return (_Modules & 2) != 0; } set { _Modules = (short)((_Modules & ~2) | (value ? 2 : 0)); } }
        public bool _ModuleCrm { get { return (_Modules & 4) != 0; } set { _Modules = (short)((_Modules & ~4) | (value ? 4 : 0)); } }
        public bool _ModuleOrder { get { return (_Modules & 8) != 0; } set { _Modules = (short)((_Modules & ~8) | (value ? 8 : 0)); } }
        public bool _ModuleUnused { get { return (_Modules & 16) != 0; } set { _Modules = (short)((_Modules & ~16) | (value ? 16 : 0)); } }

        public bool _ModuleProduction { get { return (_Modules & 32) != 0; } set { _Modules = (short)((_Modules & ~32) | (value ? 32 : 0)); } }

        #region Streaming Managment
        /// <summary>
        /// Method Version
        /// </summary>
        /// <param name="ClientAPIVersion">ClientAPIVersion is of type int</param>
        /// <returns>Object of type int</returns>
        public int Version(int ClientAPIVersion)
        {
			// Below 50 gives 1, 50 to 66 gives 2, 67 to 76 gives 3, and 77 or more gives 4. For
			// example, client 70 gets layout 3, which adds _VatPct and _TransCount but not the two
			// charges.
			if(ClientAPIVersion < 77)
				if(ClientAPIVersion < 67)
					if (ClientAPIVersion < 50)
						return 1;
					else
						return 2;
				else
					return 3;
			else
				return 4;
        }
        /// <summary>
        /// Method ClassId
        /// </summary>
        /// <returns>Object of type int</returns>
        public int ClassId()
        {
            return 310;
        }
        /// <summary>
        /// Method saveFields
        /// </summary>
        /// <param name="w">w is of type CustomWriter</param>
        /// <param name='SaveVersion'>SaveVersion is of type int</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
			// loadFields reads in exactly this order; _DirectDebitActive is not streamed by either
			// method.
			StreamingManager.writeNum(_Sid, w);
			Streaming.writeSmallDate(_Date, w);
			Streaming.writeNum(_Modules, w);
			Streaming.writeNum(_Companies, w);
			Streaming.writeNum(_Users, w);
			Streaming.writeNum(_Invoice, w);
			w.write(_Package);
			w.write(_Flags);
			Streaming.writeMoney(_LineAmount, w);
			Streaming.writeMoney(_DiscountPct, w);
			Streaming.writeMoney(_AdminCharge, w);
			Streaming.writeSmallDate(_Send, w);
			Streaming.writeNum(_InvoiceCompanyId, w);
			Streaming.writeNum(_Pid, w);
			if (SaveVersion >= 2)
				Streaming.writeMoney(_VatPct, w);
			if (SaveVersion >= 3)
				StreamingManager.writeNum(_TransCount, w);
			if (SaveVersion >= 4) {
				Streaming.writeMoney(_DistributorCharge, w);
				Streaming.writeMoney(_ResellerCharge, w);
			}
        }

        /// <summary>
        /// Method loadFields
        /// </summary>
        /// <param name="r">r is of type CustomReader</param>
        /// <param name='SavedWithVersion'>SavedWithVersion is of type int</param>
        /// <exception cref="VersionException">This exception is thrown if the Stream does not support the SavedWithVersion given</exception>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
			// Only layouts 1 through 4 are readable; any other value goes to
			// VersionException.Exit.
			if (SavedWithVersion < 1 || SavedWithVersion > 4)
				VersionException.Exit(this, SavedWithVersion);

			_CompanyId = r.CompanyId;
			_Sid = (int)r.readNum();
			_Date = Streaming.readSmallDate(r);
			// _Modules, _Companies and _Users are read as numbers and narrowed to short before
			// they are stored.
			_Modules = (short)r.readNum();
			_Companies = (short)r.readNum();
			_Users = (short)r.readNum();
			_Invoice = (int)r.readNum();
			_Package = r.readByte();
			_Flags = r.readByte();
			_LineAmount = Streaming.readMoney32Null(r);
			_DiscountPct = Streaming.readMoney16Null(r);
			_AdminCharge = Streaming.readMoney32Null(r);
			_Send = Streaming.readSmallDateNull(r);
			_InvoiceCompanyId = Streaming.readNum32Null(r);
			_Pid = Streaming.readNum32Null(r);
			if (SavedWithVersion >= 2)
				_VatPct = Streaming.readMoney16Null(r);
			if (SavedWithVersion >= 3)
				_TransCount = (int)r.readNum();
			if (SavedWithVersion >= 4) {
				_DistributorCharge = Streaming.readMoney32Null(r);
				_ResellerCharge = Streaming.readMoney32Null(r);
			}
        }
        #endregion

		/// <summary>
		/// With no discount, the line amount is returned without rounding. Otherwise, _LineAmount
		/// 1000 and _DiscountPct 10 give 1000 * 90 / 100 = 900, which is then passed to
		/// GLVat.Round.
		/// </summary>
		public double _Amount { get {
			if (_DiscountPct == 0) return _LineAmount;
			return GLVat.Round((_LineAmount * (100 - _DiscountPct)) / 100, _RoundTo100); }
		}
		/// <summary>
		/// The result is negative: the same example gives 1000 * 10 * -1 / 100 = -100 before
		/// rounding, so _LineAmount plus _Discount equals _Amount up to rounding.
		/// </summary>
		public double _Discount { get {
			if (_DiscountPct == 0) return 0d;
			return GLVat.Round((_LineAmount * _DiscountPct * -1) / 100, _RoundTo100); }
		}
		/// <summary>
		/// VAT is taken on the discounted _Amount, not on _LineAmount: 900 at _VatPct 25 gives 225
		/// before rounding, and _NoVAT forces the result to 0.
		/// </summary>
		public double _VatAmount { get {
			if (_NoVAT) return 0;
			return GLVat.Round((_Amount * _VatPct) / 100, _RoundTo100); }
		}

		public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
