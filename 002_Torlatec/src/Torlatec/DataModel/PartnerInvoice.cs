/*
 * Describes one invoice line for a partner on a date, with line amount, discount and VAT
 * percentages, flag bits and country, streamed in three formats. Version maps the client API
 * version to a format. saveFields writes a fixed order in which the country and VAT slots depend
 * on that format, and loadFields reads the same order back, taking the company id from the reader.
 * Net, discount and VAT amounts are not stored; they are computed on access from the line amount
 * and percentages.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class PartnerInvoice : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public int _Pid;
        public DateTime _Date;
        public DateTime _Send;
        public byte _Flags;
        public int _Invoice;
        public int _Clients;
        public double _LineAmount;
        public double _DiscountPct;
        public double _VatPct;
        public CountryCode _Country;

        //  Flags retrieved through calculated properties
        public bool _DirectDebitActive { get { return ((_Flags & 1) != 0); } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _RoundTo100 { get { return ((_Flags & 2) != 0); } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }

        public System.Type BaseEntityType() { return typeof(PartnerInvoice); }

        public override bool Equals(object obj)
        {
            var pi = obj as PartnerInvoice;
            // Key comparison by partner id and date needs a nonzero _Pid on both sides. If either
            // is 0, only the same instance is equal.
            if (pi != null)
                if (pi._Pid != 0 && this._Pid != 0)
                    return (_Pid == pi._Pid && _Date == pi._Date);
            return this == pi;
        }

        public override int GetHashCode()
        {
            return Util.GetHashCode(_Pid) * Util.GetHashCode(_Date);
        }

        public int Version(int ClientAPIVersion)
        {
            // Client API below 50 gets format 1, 50 through 76 gets format 2, and 77 and above
            // gets format 3; for example, 60 maps to 2.
            if (ClientAPIVersion < 77)
                return (ClientAPIVersion < 50 ? 1 : 2);
            return 3;
        }

        public int ClassId()
        {
            return 313;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_Pid, w);
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeNum(_Clients, w);
            Streaming.writeNum(_Invoice, w);
            w.writeByte(_Flags);
            Streaming.writeMoney(_LineAmount, w);
            Streaming.writeMoney(_DiscountPct, w);
            // Formats before 3 still fill the country slot with a zero byte, so that _Send and
            // _VatPct stay at the same stream positions.
            if (SaveVersion >= 3)
                w.writeByte((byte)_Country);
            else
                w.writeByte0();
            Streaming.writeSmallDate(_Send, w);
            // _VatPct exists only from format 2 on, and loadFields reads it under the same test.
            if (SaveVersion >= 2)
                Streaming.writeMoney(_VatPct, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Pid = (int)r.readNum();
            _Date = Streaming.readSmallDate(r);
            _Clients = (short)r.readNum();
            _Invoice = (int)r.readNum();
            _Flags = r.readByte();
            _LineAmount = Streaming.readMoney32Null(r);
            _DiscountPct = Streaming.readMoney16Null(r);
            // For formats before 3, the country slot is consumed and discarded, and _Country is
            // left as it was.
            if (SavedWithVersion >= 3)
                _Country = (CountryCode)r.readByte();
            else
                r.readNum();

            _Send = Streaming.readSmallDateNull(r);
            if (SavedWithVersion >= 2)
                _VatPct = Streaming.readMoney16Null(r);
        }

        /// <summary>
        /// Worked example: a line of 200 with a 10% discount gives 200 × 90 / 100 = 180 before
        /// GLVat.Round. A zero discount returns the line amount with no rounding.
        /// </summary>
        public double _Amount { get { return (_DiscountPct == 0) ? _LineAmount : GLVat.Round((_LineAmount * (100d - _DiscountPct) / 100d), _RoundTo100); } }
        /// <summary>
        /// The discount comes out negative: a line of 200 at 10% gives -20.
        /// </summary>
        public double _Discount { get { return (_DiscountPct == 0) ? 0 : GLVat.Round((_LineAmount * _DiscountPct / -100d), _RoundTo100); } }
        /// <summary>
        /// VAT is taken on the discounted amount; for example, 180 at 25% gives 45 before rounding.
        /// </summary>
        public double _VatAmount { get { return GLVat.Round(_Amount * _VatPct / 100d, _RoundTo100); } }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
