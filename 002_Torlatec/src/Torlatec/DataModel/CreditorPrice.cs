/*
 * Defines a streamable price row keyed by a product-category number and a creditor account,
 * holding an invoice text, a flag byte and cost and sales prices. SetMaster fills one key per call
 * from a master entity, and MasterIsSet reports true only once both keys are present. Equality and
 * hashing use the two keys, and saveFields and loadFields handle the fields in one fixed order.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class CreditorPrice : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public string _PrCategory;
        public string _Creditor;
        public string _InvoiceText;
        private byte _Flags;
        public double _CostPrice;
        public double _SalesPrice;

        /// <summary>
        /// Write-once: after a nonzero company id is stored, later assignments are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public bool MasterIsSet() { return Streaming.HasValue(_PrCategory) && Streaming.HasValue(_Creditor); }
        public Type GetMaster() { return typeof(Creditor); }
        /// <summary>
        /// Copies the master's company id, then fills only the key that matches the master's type:
        /// a PrCategory sets _PrCategory, a Creditor sets _Creditor, and any other type sets no
        /// key.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            this._CompanyId = MasterEntity.CompanyId;
            { var tmp = MasterEntity as PrCategory; if (tmp != null) { _PrCategory = tmp._Number; return; } }
            { var tmp = MasterEntity as Creditor; if (tmp != null) { _Creditor = tmp._Account; return; } }
        }
        public Type BaseEntityType() { return typeof(CreditorPrice); }

        #region Hash
        /// <summary>
        /// Compares both keys once either side has a category; otherwise only the same instance is
        /// equal, and null or another type never is.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as CreditorPrice;
            if (other != null && (Streaming.HasValue(other._PrCategory) || Streaming.HasValue(_PrCategory)))
                return _PrCategory == other._PrCategory && _Creditor == other._Creditor;
            return (object)this == (object)other;
        }
        public override int GetHashCode() { return Util.GetHashCode(_PrCategory) * Util.GetHashCode(_Creditor); }
        #endregion

        #region Save/Load
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 199; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Creditor, w);
            Streaming.writeString(_PrCategory, w);
            w.write(_Flags);
            Streaming.writeString(_InvoiceText, w);
            Streaming.writeMoney(_CostPrice, w);
            Streaming.writeMoney(_SalesPrice, w);
        }
        /// <summary>
        /// Reads in the order saveFields writes. Any saved version other than 1 goes to
        /// VersionException.Exit, and the company id comes from the reader rather than the stream.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                global::Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Creditor = Streaming.ReadKeyStr(r, typeof(Creditor));
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Flags = r.readByte();
            _InvoiceText = Streaming.readStringClientOrg(r, _InvoiceText, 50);
            _CostPrice = Streaming.readMoney32Null(r);
            _SalesPrice = Streaming.readMoney32Null(r);
        }
        #endregion Save/Load
    }
}
