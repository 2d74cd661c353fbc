/*
 * Holds one ledger total for a date, account and five dimensions. It streams date, account,
 * dimensions one to five, debit and credit, and loadFields reads them back in the same order, each
 * key against its own entity type. The company id comes from the reader, not the stream, and only
 * version 1 is accepted.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Ledger totals per date, account and dimensions. Debit and credit are in cents.
    /// </summary>
    public class GLTransSum : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5010;

        internal int _CompanyId;
        /// <summary>
        /// Set-once: ignored after a non-zero company id is stored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public DateTime _Date;
        public string _Account;
        /// <summary>
        /// All five dimensions are streamed on every save, so each keeps a fixed position in the
        /// stream whether or not it holds a value.
        /// </summary>
        public string _Dimension1, _Dimension2, _Dimension3, _Dimension4, _Dimension5;
        public long _Debit;
        public long _Credit;

        public Type BaseEntityType() { return typeof(GLTransSum); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The date is written with writeSmallDate, and loadFields must read it back with
            // readSmallDate as the first value.
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Dimension1, w);
            Streaming.writeString(_Dimension2, w);
            Streaming.writeString(_Dimension3, w);
            Streaming.writeString(_Dimension4, w);
            Streaming.writeString(_Dimension5, w);
            // Debit and credit are longs written with writeNum, unlike the double amounts that
            // GLTransDCSum streams with writeMoney.
            w.writeNum(_Debit);
            w.writeNum(_Credit);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Date = Streaming.readSmallDate(r);
            _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _Dimension1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _Dimension2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _Dimension3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _Dimension4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _Dimension5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            _Debit = r.readNum();
            _Credit = r.readNum();
        }
    }
}
