/*
 * Carries the options that go with a journal post: number series, transaction type, date, comment,
 * a fixed voucher number, a generate-voucher switch, and seven boolean options packed into one
 * flags byte. Each option property reads or writes only its own bit of _Flags, so setting one
 * leaves the rest as they were. saveFields and loadFields handle the fields in the same order
 * under version 1, so a change to one needs the same change to the other.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace ZenmeTor.GeneralLedger
{
    /// <summary>
    /// Header information transferred by Journal.Post()
    /// </summary>
    public class GLPostingHeader : TorlatecStreamableEntity
    {
        public bool GenerateVoucher;
        /// <summary>
        /// Bits are 1 OneVoucherForAll, 2 NoDateSum (read inverted by DateMustBeZero), 4
        /// VoucherMustBeZero, 8 ThisIsConversion, 16 UseApproved, 32 VeryLargeImport and 64
        /// NewVoucherPerLine.
        /// </summary>
        private byte _Flags;
        public int FixedVoucherNumber;
        public string Comment;
        public string NumberSerie;
        public string TransType;
        public DateTime Date;

        public bool OneVoucherForAll
        {
            get { return 0 != (this._Flags & 1); }
            // Clears the bit, then sets it when value is true. For example, _Flags 6 set to true
            // becomes 7, and 7 set to false becomes 6.
            set { this._Flags = (byte)((this._Flags & ~1) | (value ? 1 : 0)); }
        }
        public bool NoDateSum
        {
            get { return 0 != (this._Flags & 2); }
            set { this._Flags = (byte)((this._Flags & ~2) | (value ? 2 : 0)); }
        }
        /// <summary>
        /// Reverse of NoDateSum
        /// </summary>
        public bool DateMustBeZero
        {
            get { return 0 == (this._Flags & 2); }
            // Setting true clears bit 2, the same bit NoDateSum sets, so the two properties always
            // read as opposites.
            set { this._Flags = (byte)((this._Flags & ~2) | (value ? 0 : 2)); }
        }
        public bool VoucherMustBeZero
        {
            get { return 0 != (this._Flags & 4); }
            set { this._Flags = (byte)((this._Flags & ~4) | (value ? 4 : 0)); }
        }
        /// <summary>
        /// Together with TransType assigned to lines without trans-type
        /// </summary>
        public bool ThisIsConversion
        {
            get { return 0 != (this._Flags & 8); }
            set { this._Flags = (byte)((this._Flags & ~8) | (value ? 8 : 0)); }
        }
        /// <summary>
        /// Store line to be approved 
        /// </summary>
        public bool UseApproved
        {
            get { return 0 != (this._Flags & 16); }
            set { this._Flags = (byte)((this._Flags & ~16) | (value ? 16 : 0)); }
        }

        /// <summary>
        /// Only for web-import - store the lines as EUC in a way to speed up the process. 
        /// </summary>
        public bool VeryLargeImport
        {
            get { return 0 != (this._Flags & 32); }
            set { this._Flags = (byte)((this._Flags & ~32) | (value ? 32 : 0)); }
        }
        /// <summary>
        /// When posting with accounts, this flag indicates to generate new vouchers for each line.
        /// </summary>
        public bool NewVoucherPerLine
        {
            get { return 0 != (this._Flags & 64); }
            set { this._Flags = (byte)((this._Flags & ~64) | (value ? 64 : 0)); }
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 115;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(NumberSerie, w);
            Streaming.writeString(TransType, w);
            Streaming.writeSmallDate(Date, w);
            w.write(GenerateVoucher);
            // The whole flags byte travels as is, so all seven options round-trip together.
            w.write(_Flags);
            Streaming.writeString(Comment, w);
            StreamingManager.writeNum(FixedVoucherNumber, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            NumberSerie = r.readString();
            TransType = r.readString();
            Date = Streaming.readSmallDate(r);
            GenerateVoucher = r.readBoolean();
            _Flags = r.readByte();
            // Comment is read with a length argument of 40, unlike the other strings in this
            // class.
            Comment = StreamingManager.readString(r, 40);
            FixedVoucherNumber = (int)r.readNum();
        }
    }
}
