/*
 * Holds one company's payment-file agreement record and streams it through saveFields and
 * loadFields, which must list the same fields in the same order: row id, seven strings, then the
 * shipment number. The company id is not written; loadFields takes it from the reader. Equality
 * and hash follow RowId once either side has one, so a stored row and a freshly loaded copy
 * compare equal.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Agreement data for a payment-file service: data sender, agreement id, contractor number
    /// and account, credit account, KID and the running shipment number.
    /// </summary>
    public class CompanyPaymentSetup : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = 5013;

        int _CompanyId;
        /// <summary>
        /// Set once: the setter ignores any value while an id is already stored, so only
        /// loadFields, which writes the field directly, can replace it.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public string _Name;
        public string _DataSender;
        public string _AgreementId;
        public string _ContractorNumber;
        public string _ContractorAccount;
        public string _CreditAccount;
        public string _Kid;
        public long _ShipmentNumber;

        public Type BaseEntityType() { return typeof(CompanyPaymentSetup); }

        public override bool Equals(object obj)
        {
            var s = obj as CompanyPaymentSetup;
            // When either side has a RowId, equality is by RowId alone; two unsaved rows (both 0)
            // fall back to reference identity, and a null or other type gives false.
            if (s != null && (s._RowId != 0 || _RowId != 0))
                return _RowId == s._RowId;
            return (object)this == s;
        }
        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_DataSender, w);
            Streaming.writeString(_AgreementId, w);
            Streaming.writeString(_ContractorNumber, w);
            Streaming.writeString(_ContractorAccount, w);
            Streaming.writeString(_CreditAccount, w);
            Streaming.writeString(_Kid, w);
            w.writeNum(_ShipmentNumber);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 exists; any other saved version goes to VersionException.Exit before
            // a field is read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Name = Streaming.readString(r, 40);
            _DataSender = Streaming.readString(r, 20);
            _AgreementId = Streaming.readString(r, 20);
            _ContractorNumber = Streaming.readString(r, 20);
            _ContractorAccount = Streaming.readString(r, 20);
            _CreditAccount = Streaming.readString(r, 20);
            _Kid = Streaming.readString(r, 30);
            _ShipmentNumber = r.readNum();
        }
    }
}
