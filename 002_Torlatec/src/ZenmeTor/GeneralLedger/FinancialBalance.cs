/*
 * Holds one account balance row read from a compact stream, in which a leading property byte says
 * which fields follow. Amounts are kept as long hundredths and exposed as doubles divided by 100.
 * Each load stores the row in the reader's clientParm. A row that omits account number and name
 * copies them from the row read before it, so rows must be read in stream order.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.GeneralLedger
{
    public class FinancialBalance : TorlatecStreamableEntity, IdKey, IRowId
    {
        public int AccountRowId, VatRowId;
        public byte VatOperation;
        public int[] Dimensions;
        public long _Debit, _Credit, _AmountBase;
        public string _AccountNumber, _Name;

        public int RowId { get { return AccountRowId; } }

        public string KeyStr { get { return null; } set { } }
        public string KeyName { get { return null; } }

        public DateTime UpdatedAt { get { return DateTime.MinValue; } set { } }

        public bool HasNotes { get { return false; } set { } }

        public bool HasDocs { get { return false; } set { } }

        public object Attachment { get { return null; } set { } }

        public int CompanyId { get { return 0; } }
        public string PropertyOfKeyStr { get { return null; } }

        /// <summary>
        /// For example, _Debit 12345 gives 123.45.
        /// </summary>
        public double Debit { get { return _Debit / 100.0; } }
        public double Credit { get { return _Credit / 100.0; } }
        public double AmountBase { get { return _AmountBase / 100.0; } }

        /// <summary>
        /// Client API below 12 gives 1, 12 to 69 gives 2, 70 to 80 gives 3, and 81 or above gives
        /// 4. loadFields accepts only 3 and 4.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 81 ? ClientAPIVersion < 70 ? ClientAPIVersion < 12 ? 1 : 2 : 3 : 4;
        }
        public int ClassId()
        {
            return 124;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 3 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);
            // Bits are 1 debit, 2 credit, 4 base amount, 8 VAT, 16 account number and name, and 32
            // dimensions. An absent bit leaves that field at its default.
            var prop = (int)r.readByte();
            AccountRowId = (int)r.readNum();
            if ((prop & 8) != 0)
            {
                // VatRowId travels as a single byte, and VatOperation follows only when it is
                // non-zero.
                VatRowId = (int)r.readByte();
                if (VatRowId != 0)
                    VatOperation = r.readByte();
            }
            if ((prop & 1) != 0)
                _Debit = r.readNum();
            if ((prop & 2) != 0)
                _Credit = r.readNum();
            if ((prop & 4) != 0)
                _AmountBase = r.readNum();
            if ((prop & 16) != 0)
            {
                _AccountNumber = r.readString();
                _Name = r.readString();
            }
            else if (r.clientParm != null)
            {
                var p = r.clientParm as FinancialBalance;
                _AccountNumber = p._AccountNumber;
                _Name = p._Name;
            }
            r.clientParm = this;

            if ((prop & 32) != 0)
            {
                Dimensions = new int[5];
                int cnt = (int)r.readByte();
                // Ids beyond the fifth are still read to keep the stream aligned, but they are
                // dropped. Slots not sent stay 0.
                for (int i = 0; i < cnt; i++)
                {
                    var id = StreamingManager.readShortId(r);
                    if (i < Dimensions.Length)
                        Dimensions[i] = id;
                }
            }
        }
    }
}
