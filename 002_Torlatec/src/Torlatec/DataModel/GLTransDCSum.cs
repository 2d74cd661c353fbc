/*
 * Holds one ledger total per counterpart account and VAT code. It streams the type byte, account,
 * VAT code, VAT operation, amount and VAT amount, in that order. On load the company id is taken
 * from the reader, and only version 1 is accepted.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Ledger totals per debtor, creditor or asset (_DCType 1, 2 or 3) and VAT code, with the VAT
    /// amount beside the amount.
    /// </summary>
    public class GLTransDCSum : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5011;

        internal int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public byte _DCType;
        public string _DCAccount;
        public string _Vat;
        public string _VatOperation;
        public double _Amount;
        public double _AmountVat;

        public Type BaseEntityType() { return typeof(GLTransDCSum); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The type byte is written first because loadFields needs it to choose the entity type
            // for the account key.
            w.writeByte(_DCType);
            Streaming.writeString(_DCAccount, w);
            Streaming.writeString(_Vat, w);
            Streaming.writeString(_VatOperation, w);
            Streaming.writeMoney(_Amount, w);
            Streaming.writeMoney(_AmountVat, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _DCType = r.readByte();
            // Type 3 reads the key against FAM and 2 against Creditor. Every other value, 1
            // included, reads it against Debtor.
            _DCAccount = Streaming.ReadKeyStr(r, _DCType == 3 ? typeof(FAM) : _DCType == 2 ? typeof(Creditor) : typeof(Debtor));
            _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _VatOperation = Streaming.ReadKeyStr(r, typeof(GLVatType));
            _Amount = Streaming.readMoney(r);
            _AmountVat = Streaming.readMoney(r);
        }
    }
}
