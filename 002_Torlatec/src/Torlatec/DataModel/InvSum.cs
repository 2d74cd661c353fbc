/*
 * Stores one statistics row keyed by date, item, variants, debtor or creditor type, account and
 * VAT code, with quantity, cost and sales totals, streamed in a single save version.
 * InvStockStatus reuses the layout and overrides only BaseEntityType and ClassId, so saveFields
 * and loadFields here define the byte order for it too.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Item sales/purchase statistics: quantity, cost and sales value per date, item, variant,
    /// debtor or creditor account and VAT code. The statistics tables (InvSumDate, EUInvStat,
    /// InvStockStatus, EmployeeInvSales, EmployeeDebSales) share this layout.
    /// </summary>
    public class InvSum : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5009;

        internal int _CompanyId;
        /// <summary>
        /// The company id can only be set while it is still zero. loadFields overwrites the field
        /// directly from the reader.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public DateTime _Date;
        public string _Item;
        public byte _ItemType;
        public string _Variant1, _Variant2, _Variant3, _Variant4, _Variant5;
        public DCTypes _DCType;
        public string _Account;
        public string _Vat;
        public double _Qty;
        public double _Cost;
        public double _Sales;

        public virtual Type BaseEntityType() { return typeof(InvSum); }

        /// <summary>
        /// Two sums are equal when they have the same key (date, item, variants, account, VAT).
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality covers the key fields only. _ItemType, quantity, cost and sales do not take
            // part.
            var o = obj as InvSum;
            if (o == null)
                return false;
            return _Date == o._Date && _Item == o._Item && _Variant1 == o._Variant1 && _Variant2 == o._Variant2 && _Variant3 == o._Variant3
                && _Variant4 == o._Variant4 && _Variant5 == o._Variant5 && _DCType == o._DCType && _Account == o._Account && _Vat == o._Vat;
        }
        public override int GetHashCode()
        {
            // Hashes a subset of the fields that Equals compares (date, item, first variant,
            // account and VAT), so rows equal by key still hash alike. Without the multipliers 3
            // and 7, an item equal to its first variant or to its account would cancel out under
            // XOR.
            return _Date.GetHashCode() ^ Util.GetHashCode(_Item) ^ (Util.GetHashCode(_Variant1) * 3) ^ (Util.GetHashCode(_Account) * 7) ^ Util.GetHashCode(_Vat);
        }

        public int Version(int ClientAPIVersion) { return 1; }
        public virtual int ClassId() { return CLASSID; }

        /// <summary>
        /// The date goes out as a small date and cost and sales as money values. loadFields reads
        /// them back with the matching calls in the same order.
        /// </summary>
        public virtual void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeString(_Item, w);
            w.writeByte(_ItemType);
            Streaming.writeString(_Variant1, w);
            Streaming.writeString(_Variant2, w);
            Streaming.writeString(_Variant3, w);
            Streaming.writeString(_Variant4, w);
            Streaming.writeString(_Variant5, w);
            w.writeByte((byte)_DCType);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Vat, w);
            StreamingManager.writeDouble(_Qty, w);
            Streaming.writeMoney(_Cost, w);
            Streaming.writeMoney(_Sales, w);
        }

        public virtual void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is accepted.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Date = Streaming.readSmallDate(r);
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _ItemType = r.readByte();
            _Variant1 = Streaming.ReadKeyStr(r, typeof(InvVariant1));
            _Variant2 = Streaming.ReadKeyStr(r, typeof(InvVariant2));
            _Variant3 = Streaming.ReadKeyStr(r, typeof(InvVariant3));
            _Variant4 = Streaming.ReadKeyStr(r, typeof(InvVariant4));
            _Variant5 = Streaming.ReadKeyStr(r, typeof(InvVariant5));
            _DCType = (DCTypes)r.readByte();
            // The account's key type follows the _DCType byte read just before it: a Creditor type
            // reads a Creditor key, and every other type reads a Debtor key. The type byte must
            // therefore stay ahead of the account in the stream.
            _Account = Streaming.ReadKeyStr(r, _DCType == DCTypes.Creditor ? typeof(Creditor) : typeof(Debtor));
            _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Qty = StreamingManager.readDouble(r);
            _Cost = Streaming.readMoney(r);
            _Sales = Streaming.readMoney(r);
        }
    }
}
