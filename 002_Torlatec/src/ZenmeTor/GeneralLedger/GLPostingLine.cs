/*
 * Describes one journal line to post and streams it with a presence bitmask. Optional fields are
 * written only when they differ from their default, and loadFields reads them back in the same
 * fixed order. Account, Amount, Voucher, Date, the flags byte and a dimension count always travel.
 * The account doubles as dimension slot 0, and the internal Dimensions array holds slots 1 to 5,
 * reached through GetDim and SetDim. Three booleans live in _Flags, while VatHasBeenDeducted,
 * DoNotAllocate and Correction travel only as bits of the presence mask.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace ZenmeTor.GeneralLedger
{
    public class GLPostingLine : TorlatecStreamableEntity
    {
        public DateTime Date;
        public DateTime DueDate;
        public DateTime DocumentDate;
        public double Qty;
        public double Amount;
        public double AmountCur;
        public double UsedCachDiscount;
        public double VatAmountFixed;
        public Currencies? Currency;
        public string Project;
        public string Task;
        public string PrCategory;
        public string WorkSpace;
        public string TransType;
        public string Vat;
        public string Asset;
        public DCPostType DCPostType;
        public GLJournalAccountType AccountType;
        public string Account;
        public int Voucher;
        public string Invoice;
        public int DocumentRef;
        public bool VatHasBeenDeducted;
        public bool DoNotAllocate;
        public bool Correction;
        public string Text;
        public string Note;
        public string ReferenceNumber;
        private byte _Flags;

        /// <summary>
        /// Comma sepated string or postings to be settled.
        /// </summary>
        public string Settlements;
        public SettleValueType SettleType;

        public int SplitRowId; // if 0 then not spilt, else RowId of split line in table SplitPrPeriod
        public short SplitStartDate;   // instead of Date - used in Controller Creditor Revision to spread an amount over a long period
        public short SplitEndDate; // instead of DueDate
        public bool SettleIsVoucher { get { return (SettleType == SettleValueType.Voucher); } set { SettleType = (SettleValueType)(value ? 1 : 0); } }
        /// <summary>
        /// _Flags bits are 1 IgnoreCurDif, 2 ForceSettlement and 4 UseVATEntered. Each setter
        /// clears its bit and then sets it from the value.
        /// </summary>
        public bool IgnoreCurDif { get { return 0 != (this._Flags & 1); } set { this._Flags = (byte)((this._Flags & ~1) | (value ? 1 : 0)); } }
        public bool ForceSettlement { get { return 0 != (this._Flags & 2); } set { this._Flags = (byte)((this._Flags & ~2) | (value ? 2 : 0)); } }
        /// <summary>
        /// If this flag is true, then the Vat-Amount is not calculated and used as is.
        /// </summary>
        public bool UseVATEntered { get { return 0 != (this._Flags & 4); } set { this._Flags = (byte)((this._Flags & ~4) | (value ? 4 : 0)); } }
        /// <summary>
        /// SkipLineOnPosting, PaymentId, SWIFT, PaymentMethod and ProjectText-free fields below
        /// other than ProjectText are not written by saveFields or read by loadFields, so they keep
        /// their values only in memory.
        /// </summary>
        public bool SkipLineOnPosting;

        public string PaymentId;
        public string SWIFT;
        public byte PaymentMethod;
        public string ProjectText;
        /// <summary>
        /// Array of dimensions. [0] is set from the Account property and [1..4] from Dim1 .. Dim4
        /// It is null if Account and all Dim's are null.
        /// If no values are set, then they will be set from values in Master-table, when Posting Journal-lines.
        /// </summary>
        internal string[] Dimensions;
        /// <summary>
        /// Index 0 returns Account, and an index n from 1 up returns Dimensions[n - 1]; for
        /// example, GetDim(2) gives Dimensions[1]. Negative indexes, indexes past the array and a
        /// null array give null.
        /// </summary>
        public string GetDim(int index)
        {
            if (index < 0)
                return null;
            if (index == 0)
                return Account;
            if (Dimensions != null && index <= Dimensions.Length)
                return Dimensions[index - 1];
            return null;
        }

        /// <summary>
        /// Accepts indexes 0 to 5 and ignores any other. The array is created only when a non-null
        /// value arrives, so clearing a dimension on a line without dimensions keeps Dimensions
        /// null.
        /// </summary>
        public void SetDim(int index, string value)
        {
            if (index < 0 || index > 5)
                return;
            if (index == 0)
            {
                Account = value;
                return;
            }
            if (Dimensions == null)
            {
                if (value == null)
                    return;
                Dimensions = new string[5];
            }
            Dimensions[index - 1] = value;
        }

        /// <summary>
        /// Client API 84 and above gets version 8, which stores Invoice as a string. Older clients
        /// get 7, where it travels as a number.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return (ClientAPIVersion < 84) ? 7 : 8;
        }
        public int ClassId()
        {
            return 114;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Each bit marks a field that the matching test below will write. VatHasBeenDeducted,
            // DoNotAllocate and Correction carry no payload beyond their bit.
            var p = 0;
            if (this.Invoice != null) p |= 1;
            if (this.Text != null) p |= 2;
            if (Streaming.HasValue(DueDate)) p |= 4;
            if (Streaming.HasValue(DocumentDate)) p |= 8;
            if (DCPostType != DCPostType.Other) p |= 16;
            if (AccountType != GLJournalAccountType.Finans) p |= 32;
            if (VatHasBeenDeducted) p |= 64;
            // Currency is written only together with AmountCur, so a currency on a line with zero
            // AmountCur is not saved.
            if (AmountCur != 0) p |= 128;
            if (Streaming.HasValue(Vat)) p |= 256;
            if (Streaming.HasValue(TransType)) p |= 512;
            if (DoNotAllocate) p |= 1024;
            if (Settlements != null)
            {
                p |= 2048;
                // Settle type only travels when settlements are present; on load the bit restores
                // only Voucher or Invoice.
                if (SettleType != SettleValueType.Invoice) p |= 4096;
            }
            if (Streaming.HasValue(Project)) p |= 8192;
            if (Streaming.HasValue(PrCategory)) p |= 16384;
            if (SplitRowId != 0) p |= 32768;
            if (Note != null) p |= 65536;
            if (UsedCachDiscount != 0) p |= 131072;
            if (VatAmountFixed != 0) p |= 262144;
            if (Correction) p |= 524288;
            if (DocumentRef != 0) p |= 1048576;
            if (ReferenceNumber != null) p |= 2097152;
            if (Qty != 0) p |= 4194304;
            // Task is written only inside the Project block, so a Task without a Project is
            // dropped even when this bit is set.
            if (Streaming.HasValue(Task)) p |= 8388608;
            if (ProjectText != null) p |= 16777216;
            if (Streaming.HasValue(WorkSpace)) p |= 33554432;

            // The mask goes first because the reader needs it before it can decide which optional
            // fields follow.
            w.writeNum(p);
            w.write(Account);
            Streaming.writeMoney(Amount, w);
            w.writeNum(Voucher);
            if ((p & 1) != 0)
            {
                // Version 7 writes the number that NumberConvert.GetOnlyNumbers produces from
                // Invoice. loadFields turns it back into a string with NumberConvert.ToStringNull.
                if (SaveVersion >= 8)
                    w.writeNotNullStr(Invoice);
                else
                    w.writeNum(NumberConvert.GetOnlyNumbers(Invoice));
            }
            if ((p & 1048576) != 0)
                w.writeNum(DocumentRef);
            if ((p & 2) != 0)
                w.writeNotNullStr(Text);
            Streaming.writeSmallDate(Date, w);
            if ((p & 4) != 0)
                Streaming.writeSmallDate(DueDate, w);
            if ((p & 8) != 0)
                Streaming.writeSmallDate(DocumentDate, w);
            if ((p & 16) != 0)
                w.writeByte((byte)DCPostType);
            if ((p & 32) != 0)
                w.writeByte((byte)AccountType);
            // Written even when zero, since loadFields reads it unconditionally at this point.
            w.writeByte(_Flags);
            if ((p & 512) != 0)
                w.write(TransType);
            if ((p & 256) != 0)
                w.write(Vat);
            if ((p & 8192) != 0)
            {
                w.write(Project);
                if ((p & 8388608) != 0)
                    w.write(Task);
            }
            if ((p & 16384) != 0)
                w.write(PrCategory);
            if ((p & 33554432) != 0)
                w.write(WorkSpace);
            if ((p & 131072) != 0) Streaming.writeMoney(UsedCachDiscount, w);
            if ((p & 262144) != 0) Streaming.writeMoney(VatAmountFixed, w);

            if ((p & 128) != 0)
            {
                Streaming.writeMoney(AmountCur, w);
                Streaming.writeNum((byte?)Currency, w);
            }
            if ((p & 2048) != 0)
            {
                w.writeNotNullStr(Settlements);
            }
            if ((p & 32768) != 0)
                w.writeNum(SplitRowId);
            if ((p & 65536) != 0)
                w.writeNotNullStr(Note);
            if ((p & 2097152) != 0)
                w.writeNotNullStr(ReferenceNumber);
            if ((p & 4194304) != 0)
                Streaming.writeMoney(Qty, w);
            if ((p & 16777216) != 0)
                w.writeNotNullStr(ProjectText);
            // A null array becomes a zero count, which loadFields reads as no dimensions.
            if (Dimensions == null)
            {
                w.writeByte0();
                return;
            }
            // Trailing null slots are trimmed and the rest are written last to first. For example,
            // [A, null, C, null, null] writes count 3, then C, null, A.
            var ix = Dimensions.Length;
            while (ix > 0 && Dimensions[ix - 1] == null)
                ix--;
            w.writeByte((byte)ix);
            while (--ix >= 0)
                Streaming.writeString(Dimensions[ix], w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only 7 and 8 are accepted, matching the two values Version can return.
            if (SavedWithVersion < 7 || SavedWithVersion > 8)
                VersionException.Exit(this, SavedWithVersion);
            var p = (int)r.readNum();
            Account = r.readString();
            Amount = Streaming.readMoney(r);
            Voucher = (int)r.readNum();
            if ((p & 1) != 0)
            {
                if (SavedWithVersion >= 8)
                    Invoice = r.readString(20);
                else
                    Invoice = NumberConvert.ToStringNull(r.readNum());
            }
            if ((p & 1048576) != 0)
                DocumentRef = (int)r.readNum();
            if ((p & 2) != 0)
                Text = StreamingManager.readString(r, 50);
            Date = Streaming.readSmallDate(r);
            if ((p & 4) != 0)
                DueDate = Streaming.readSmallDate(r);
            if ((p & 8) != 0)
                DocumentDate = Streaming.readSmallDate(r);
            if ((p & 16) != 0)
                DCPostType = (DCPostType)r.readByte();
            if ((p & 32) != 0)
                AccountType = (GLJournalAccountType)r.readByte();
            this._Flags = r.readByte();
            if ((p & 512) != 0)
                TransType = r.readString();
            if ((p & 256) != 0)
                Vat = r.readString();
            if ((p & 8192) != 0)
            {
                Project = r.readString();
                if ((p & 8388608) != 0)
                    Task = r.readString();
            }
            if ((p & 16384) != 0)
                PrCategory = r.readString();
            if ((p & 33554432) != 0)
                WorkSpace = r.readString();
            // These booleans are assigned whether or not their bit is set, so an absent bit clears
            // them. An absent optional field, by contrast, keeps whatever value the object already
            // had.
            this.VatHasBeenDeducted = 0 != (p & 64);
            this.Correction = 0 != (p & 524288);
            this.DoNotAllocate = 0 != (p & 1024);
            if ((p & 131072) != 0) UsedCachDiscount = Streaming.readMoney(r);
            if ((p & 262144) != 0) VatAmountFixed = Streaming.readMoney(r);

            if ((p & 128) != 0)
            {
                AmountCur = Streaming.readMoney(r);
                Currency = (Currencies)r.readByte();
            }
            if ((p & 2048) != 0)
            {
                Settlements = r.readString();
                SettleType = (0 != (p & 4096)) ? SettleValueType.Voucher : SettleValueType.Invoice;
            }
            if ((p & 32768) != 0)
                SplitRowId = (int)r.readNum();
            if ((p & 65536) != 0)
                Note = StreamingManager.readString(r, 300);
            if ((p & 2097152) != 0)
                ReferenceNumber = StreamingManager.readString(r, 20);
            if ((p & 4194304) != 0)
                Qty = Streaming.readMoney(r);
            if ((p & 16777216) != 0)
                ProjectText = r.readString(1000);

            // The loop counts cnt down, so the first string read lands in the highest slot,
            // mirroring the reversed write; for example, count 3 fills slot 2, then 1, then 0.
            // Strings beyond five are read to keep the stream aligned but are dropped. A zero
            // count leaves Dimensions untouched.
            int cnt = r.readByte();
            if (cnt > 0)
            {
                Dimensions = new string[5];
                while (--cnt >= 0)
                {
                    var dim = r.readString();
                    if (cnt < Dimensions.Length)
                        Dimensions[cnt] = dim;
                }
            }
        }
    }
}
