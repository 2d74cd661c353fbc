/*
 * Holds one transaction row (GLTrans) whose money fields are stored as whole cents, whose boolean
 * attributes are packed into one short, and whose user-defined fields are kept either as raw bytes
 * or as an unpacked row, plus a small export-summary record (GLTransExported). GLTrans streams
 * itself as a delta: saveFields compares against the record previously written on the same writer
 * (w.clientParm) and emits only a bit mask plus the fields that changed, and loadFields rebuilds
 * each field either from the stream or from the record previously read (r.clientParm). Both
 * methods end by storing the current record as that baseline, so records must be read back in
 * exactly the order they were written. The save version is picked from the client API version, and
 * versions below 6 use a 3-byte mask whose bit positions are remapped on both sides.
 * GLTransExported writes a fixed sequence of fields with a single save version.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

#nullable enable
namespace Torlatec.DataModel
{
    public class GLTrans : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// CLASSID is returned both by ClassId and by UserFieldTableId, so the same number
        /// identifies the class in streams and selects its user-field definitions.
        /// </summary>
        public const int CLASSID = 5;
        /// <summary>
        /// Only the company id is taken from the master entity.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; }
        public int JournalId;
        public int JourRowId;
        public int BankStatementLine;
        
        /// <summary>
        /// Unpacked user-field row; when null, _CustomFields holds the only copy, and the UserField
        /// getter builds and caches a row from those bytes on first use.
        /// </summary>
        private TableFieldDataRow? userFields;
        public string? _Dimension1;
        public string? _Dimension2;
        public string? _Dimension3;
        public string? _Dimension4;
        public string? _Dimension5;
        public string? _Account;
        internal int _CompanyId;
        public DateTime _Date;
        public DateTime _DocumentDate;
        public int _Voucher;
        public int _Invoice;
        public string? _NumberSerie;
        public string? _TransType;
        public int _JournalPostedId;
        public int _VoucherLine;
        public string? _Text;
        public string? _ReferenceNumber;
        /// <summary>
        /// Bit set for the boolean properties below, using values 1 through 4096; saveFields writes
        /// it only when nonzero, flagged by bit 15 of the stream mask.
        /// </summary>
        short _Flags;
        /// <summary>
        /// Mask 6 covers the _PrimoTrans bit (2) and the _YearTransfer bit (4), so this is true
        /// when either is set; it has no setter of its own.
        /// </summary>
        public bool _FirstInYear { get { return (_Flags & 6) != 0; } }
        /// <summary>
        /// Each setter clears its own bit and then ORs it back only when value is true, leaving the
        /// other bits untouched; for example with _Flags = 3, setting _Correction to false gives 3
        /// &amp; ~1 = 2.
        /// </summary>
        public bool _Correction { get { return (_Flags & 1) != 0; } set { _Flags = (short)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _PrimoTrans { get { return (_Flags & 2) != 0; } set { _Flags = (short)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _YearTransfer { get { return (_Flags & 4) != 0; } set { _Flags = (short)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _Allocation { get { return (_Flags & 8) != 0; } set { _Flags = (short)((_Flags & ~8) | (value ? 8 : 0)); } }
        public bool _Canceled { get { return (_Flags & 16) != 0; } set { _Flags = (short)((_Flags & ~16) | (value ? 16 : 0));} }
        public bool _Accrual { get { return (_Flags & 32) != 0; } set { _Flags = (short)((_Flags & ~32) | (value ? 32 : 0));} }
        public bool _Accrued { get { return (_Flags & 64) != 0; } set { _Flags = (short)((_Flags & ~64) | (value ? 64 : 0));} }
        public bool _Allocated { get { return (_Flags & 128) != 0; } set { _Flags = (short)((_Flags & ~128) | (value ? 128 : 0));} }
        public bool _Void { get { return (_Flags & 256) != 0; } set { _Flags = (short)((_Flags & ~256) | (value ? 256 : 0));} }
        public bool _Reconciled { get { return (_Flags & 512) != 0; } set { _Flags = (short)((_Flags & ~512) | (value ? 512 : 0));} }
        public bool _PostCalculated { get { return (_Flags & 1024) != 0; } set { _Flags = (short)((_Flags & ~1024) | (value ? 1024 : 0));} }
        public bool _VatEntered { get { return (_Flags & 2048) != 0; } set { _Flags = (short)((_Flags & ~2048) | (value ? 2048 : 0));} }
        public bool _HasNote { get { return (_Flags & 4096) != 0; } set { _Flags = (short)((_Flags & ~4096) | (value ? 4096 : 0));} }
        public short Flags { get { return _Flags; } }
        public string? _Vat;
        public string? _VatOperation;
        public byte _Currency;
        public int _DocumentRef;
        public GLTransRefType _DCType;
        public string? _DCAccount;
        public double _Qty;
        /// <summary>
        /// Amounts are kept as long cents; the read-only double properties below divide by 100, so
        /// 12345 reads back as 123.45.
        /// </summary>
        public long _AmountCent;
        public long _AmountCurCent;
        public long _AmountVatCent;
        public long _AmountBaseCent;
        public string? _Project;
        public string? _PrCategory;
        public FAMTransCodes _AssetPostType;
        public double _Amount { get { return _AmountCent / 100d; } }
        public double _AmountCur { get { return _AmountCurCent / 100d; } }
        public double _AmountVat { get { return _AmountVatCent / 100d; } }
        public double _AmountBase { get { return _AmountBaseCent / 100d; } }

        public Guid GetDocumentGuid()
        {
            // Combines the company id with _DocumentRef after passing it through Util.Value.
            return Torlatec.DataModel.Document.GetGuid(_CompanyId, Util.Value(_DocumentRef));
        }

        public override bool Equals(object obj)
        {
            var other = obj as GLTrans;
            // Only voucher, voucher line, date, posted journal id, amount and account take part;
            // rows that differ only in texts, dimensions, flags or other fields compare equal.
            return (other != null) && (_Voucher == other._Voucher && _VoucherLine == other._VoucherLine && _Date == other._Date && _JournalPostedId == other._JournalPostedId && _Amount == other._Amount && _Account == other._Account);
        }

        public override int GetHashCode()
        {
            // Uses only fields that Equals also compares, so equal rows hash alike; the +1 terms
            // stop a zero voucher, journal id or line from zeroing the product, though a zero date
            // or account hash still does, and the int product wraps on overflow unless checked
            // arithmetic is enabled.
            return (_Voucher + 1) * (_JournalPostedId + 1) * (_VoucherLine + 1) * (_Date.GetHashCode()) * Util.GetHashCode(_Account);
        }

        private byte[]? _CustomFields;

        public int Version(int ClientAPIVersion)
        {
            return _version(ClientAPIVersion);
        }

        internal static int _version(int ClientAPIVersion)
        { 
            // Maps client API version to save version: below 65 gives 4, 65 to 70 gives 5, 71 to
            // 80 gives 6, 81 to 87 gives 7, 88 and above gives 8; for example 75 is below 81 but
            // not below 71, so 6. loadFields accepts exactly 4 to 8.
            return ClientAPIVersion < 81 ?
                (ClientAPIVersion < 71 ? (ClientAPIVersion < 65 ? 4 : 5) : 6) :
                (ClientAPIVersion >= 88 ? 8 : 7);
        }

        public int ClassId()
        {
            return CLASSID;
        }

#nullable disable
        /// <summary>
        /// Builds a 64-bit mask (flagcols) saying which optional fields follow, writes the mask,
        /// then writes the fields in a fixed order that loadFields reads back in the same order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            long flagcols;
            GLTrans old = w.clientParm as GLTrans;
            // An empty VAT code becomes null because the VAT amount is written only when _Vat is
            // non-null, while loadFields reads it only when _Vat is non-empty; normalizing keeps
            // both sides agreeing on whether that amount is in the stream.
            if (_Vat != null && _Vat.Length == 0)
                _Vat = null;

            int uvoucher, ujournalid, udate;
            // With no previous record every inherited field is flagged whatever its value, so the
            // reader, which copies clear-bit fields from its previous record, has no predecessor
            // to rely on; date, voucher and journal id are written as absolute values here.
            if (old == null)
            {
                udate = SmallDate.Pack(_Date);
                ujournalid = _JournalPostedId;
                uvoucher = _Voucher;
                flagcols = (1L << 0) | (1L << 1) | (1L << 2) | (1L << 4) | (1L << 5) | (1L << 6) | (1L << 8) | (1L << 9) | (1L << 10) | (1L << 11) | (1L << 12) | (1L << 13) | (1L << 26) | (1L << 27);
                // _DCType occupies bits 16 and 17 (the reader masks with 0x3); bits 18 and 20
                // force the DC account and VAT operation to be written.
                flagcols |= ((long)_DCType << 16) | (1L << 18) | (1L << 20);
                // Project gets bit 28 only from save version 7, since older readers have no slot
                // for it.
                if (_Project != null && SaveVersion >= 7)
                    flagcols |= 1L << 28;
            }
            else
            { // only stream difference compressed with old value
                flagcols = 0L;
                // Each field gets its bit only when it differs from the previously written record;
                // a clear bit tells the reader to copy the value from its own previous record.
                if (_Dimension1 != old._Dimension1) flagcols |= 1L << 0;
                if (_Dimension2 != old._Dimension2) flagcols |= 1L << 1;
                if (_Dimension3 != old._Dimension3) flagcols |= 1L << 2;
                if (_Dimension4 != old._Dimension4) flagcols |= 1L << 26;
                if (_Dimension5 != old._Dimension5) flagcols |= 1L << 27;
                // Text equality goes through StreamingManager.equal rather than the string
                // operator used for the other fields.
                if (!StreamingManager.equal(_Text, old._Text)) flagcols |= 1L << 5;
                if (_TransType != old._TransType) flagcols |= 1L << 6;
                if (_Vat != old._Vat) flagcols |= 1L << 8;
                if (_NumberSerie != old._NumberSerie) flagcols |= 1L << 10;
                if (_Account != old._Account) flagcols |= 1L << 13;
                // From version 5 date, voucher and journal id are written as differences from the
                // previous record; for example old voucher 100 and new 103 writes 3 and sets bit
                // 11, while an unchanged date leaves bit 9 clear and writes nothing.
                if (SaveVersion >= 5)
                {
                    if (_Date == old._Date)
                    {
                        udate = 0;
                    }
                    else
                    {
                        udate = (int)(_Date - old._Date).TotalDays;
                        flagcols |= 1L << 9;
                    }
                    uvoucher = _Voucher - old._Voucher;
                    if (uvoucher != 0) flagcols |= 1L << 11;
                    ujournalid = _JournalPostedId - old._JournalPostedId;
                    if (ujournalid != 0) flagcols |= 1L << 12;
                }
                else
                {
                    // Before version 5 a changed date, voucher or journal id is written as its
                    // absolute value, not a difference.
                    if (_Date != old._Date)
                    {
                        udate = SmallDate.Pack(_Date);
                        flagcols |= 1L << 9;
                    }
                    else
                        udate = 0;
                    if (_Voucher != old._Voucher)
                    {
                        uvoucher = _Voucher;
                        flagcols |= 1L << 11;
                    }
                    else
                        uvoucher = 0;
                    if (_JournalPostedId != old._JournalPostedId)
                    {
                        ujournalid = _JournalPostedId;
                        flagcols |= 1L << 12;
                    }
                    else
                        ujournalid = 0;
                }
                
                // The DC type is never compared with the previous record; its two bits are always
                // in the mask.
                flagcols |= (long)_DCType << 16;
                if (_DCAccount != old._DCAccount)
                    flagcols |= 1L << 18;
                if (_VatOperation != old._VatOperation)
                    flagcols |= 1L << 20;
                if (_VoucherLine != old._VoucherLine)
                    flagcols |= 1L << 4;
                if (_Project != old._Project && SaveVersion >= 7)
                    flagcols |= 1L << 28;
            }
            // The bits from here on do not depend on the previous record: each is set whenever its
            // field holds a value and the save version supports it, and the reader resets these
            // fields to defaults when the bit is clear.
            if (JournalId != 0 && SaveVersion >= 6)
                flagcols |= 1L << 30;
            if (_Flags != 0)
                flagcols |= 1L << 15;
            if (Streaming.HasValue(_Currency))
                flagcols |= 1L << 14;
            if (Streaming.HasValue(_DocumentRef))
                flagcols |= 1L << 7;
            if (Streaming.HasValue(_AmountBase))
                flagcols |= 1L << 19;
            if (Streaming.HasValue(_Invoice))
                flagcols |= 1L << 3;
            if (Streaming.HasValue(_DocumentDate))
                flagcols |= 1L << 22;
            if (Streaming.HasValue(_Qty) && SaveVersion >= 6)
                flagcols |= 1L << 24;
            if (_ReferenceNumber != null && SaveVersion >= 6)
                flagcols |= 1L << 25;
            if (Streaming.HasValue(_PrCategory) && SaveVersion >= 7)
                flagcols |= 1L << 29;

            if (_AssetPostType != 0 && SaveVersion >= 6)
                flagcols |= 1L << 31;

            // Bit 32 lies beyond the 3-byte mask of old versions, so user fields are streamed only
            // from version 6.
            if ((userFields != null || _CustomFields != null) && SaveVersion >= 6)
                flagcols |= 1L << 32;

            // Version 6 and up write the full mask as one number; older versions write bits 0 to
            // 23 as three bytes after remapping 4 to 23, 27 to 4, 3 to 21 and 26 to 3, which
            // loadFields reverses.
            if (SaveVersion >= 6)
                w.writeNum(flagcols);
            else
            {
                long oldFlags = flagcols;
                const long remove1 = 1L << 4, remove2 = 1L << 27;
                // Each test reads the untouched flagcols while changes go into oldFlags, so a bit
                // moved into position 4 or 3 is not moved a second time; for example bit 27 set
                // alone ends at 4, not 23.
                if ((flagcols & remove1) != 0)
                {
                    oldFlags &= ~remove1;
                    oldFlags |= 1L << 23;
                }
                if ((flagcols & remove2) != 0)
                {
                    oldFlags &= ~remove2;
                    oldFlags |= 1L << 4;
                }
                const long prev3 = 1L << 3, new3 = 1L << 21;
                if ((flagcols & prev3) != 0)
                {
                    oldFlags &= ~prev3;
                    oldFlags |= new3;
                }
                const long prev4 = 1L << 26, new4 = 1L << 3;
                if ((flagcols & prev4) != 0)
                {
                    oldFlags &= ~prev4;
                    oldFlags |= new4;
                }

                w.writeByte((byte)oldFlags);
                w.writeByte((byte)(oldFlags >> 8));
                w.writeByte((byte)(oldFlags >> 16));
            }
            // From here the field order is fixed and must match loadFields read for read.
            if ((flagcols & (1L << 11)) != 0) w.writeNum(uvoucher);
            if ((flagcols & (1L << 9)) != 0)
            {
                // Version 5 and up write the day difference, or the packed date when there was no
                // previous record; older versions write a small date.
                if (SaveVersion >= 5)
                    w.writeNum(udate);
                else
                    Streaming.writeSmallDate(_Date, w);
            }
            if ((flagcols & (1L << 5)) != 0) w.write(_Text);

            if ((flagcols & (1L << 12)) != 0) w.writeNum(ujournalid);
            if ((flagcols & (1L << 15)) != 0) StreamingManager.writeShortId(_Flags, w);
            if ((flagcols & (1L << 19)) != 0) Streaming.writeMoneyNotNull(_AmountBase, w);
            if ((flagcols & (1L << 3)) != 0) w.writeNum(_Invoice);
            if ((flagcols & (1L << 22)) != 0) Streaming.writeSmallDate(_DocumentDate, w);
            if ((flagcols & (1L << 4)) != 0) StreamingManager.writeShortId((short)_VoucherLine, w);
            if ((flagcols & (1L << 24)) != 0) Streaming.writeMoneyNotNull(_Qty, w);
            if ((flagcols & (1L << 25)) != 0) w.writeNotNullStr(_ReferenceNumber);
            
            // The amount has no mask bit and is written for every record; currency and currency
            // amount travel together under bit 14.
            Streaming.writeMoney(_Amount, w);
            if ((flagcols & (1L << 14)) != 0)
            {
                Streaming.writeNum(_Currency, w);
                Streaming.writeMoney(_AmountCur, w);
            }
            if ((flagcols & (1L << 7)) != 0) w.writeNum(_DocumentRef);
            if ((flagcols & (1L << 18)) != 0) Streaming.writeString(_DCAccount, w);
            if ((flagcols & (1L << 13)) != 0) Streaming.writeString(_Account, w);
            if ((flagcols & (1L << 10)) != 0) Streaming.writeString(_NumberSerie, w);
            if ((flagcols & (1L << 8)) != 0) Streaming.writeString(_Vat, w);
            if ((flagcols & (1L << 6)) != 0) Streaming.writeString(_TransType, w);
            if ((flagcols & (1L << 0)) != 0) Streaming.writeString(_Dimension1, w);
            if ((flagcols & (1L << 1)) != 0) Streaming.writeString(_Dimension2, w);
            if ((flagcols & (1L << 2)) != 0) Streaming.writeString(_Dimension3, w);
            if ((flagcols & (1L << 26)) != 0) Streaming.writeString(_Dimension4, w);
            if ((flagcols & (1L << 27)) != 0) Streaming.writeString(_Dimension5, w);

            // The VAT amount has no mask bit; its presence follows _Vat, which the reader must
            // have read or inherited just before, so it cannot be moved ahead of the VAT code.
            if (_Vat != null)
               Streaming.writeMoney(_AmountVat, w);
            if ((flagcols & (1L << 20)) != 0) Streaming.writeString(_VatOperation, w);
            if ((flagcols & (1L << 28)) != 0) Streaming.writeString(_Project, w);
            if ((flagcols & (1L << 29)) != 0) Streaming.writeString(_PrCategory, w);
            if ((flagcols & (1L << 31)) != 0) w.writeByte((byte)_AssetPostType);
            // An unpacked row is repacked against the current user-field definitions, and the
            // company id is taken from the writer first because UserFieldDef looks definitions up
            // by _CompanyId; a null pack is written as a single zero byte, and without a row the
            // raw _CustomFields bytes go out as they are.
            if ((flagcols & (1L << 32)) != 0)
            {
                if (userFields != null)
                {
                    _CompanyId = w.CompanyId;
                    var packed = userFields.PackFieldsInStreamingManager(UserFieldDef());
                    if (packed != null)
                    {
                        w.writeBytes(packed);
                        // The packed buffer is released once written.
                        packed.Release();
                    }
                    else
                        w.writeByte0();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }

            // Journal id, journal row and bank statement line are written last and only when
            // JournalId is nonzero from version 6.
            if ((flagcols & (1L << 30)) != 0)
            {
                w.writeNum(JournalId);
                w.writeNum(JourRowId);
                w.writeNum(BankStatementLine);
            }

            // Makes this record the baseline that the next saveFields call on this writer compares
            // against.
            w.clientParm = this;
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Versions outside 4 to 8, the range _version can produce, are rejected through
            // VersionException.Exit.
            if (SavedWithVersion < 4 || SavedWithVersion > 8)
                VersionException.Exit(this, SavedWithVersion);
            // The previously read record on this reader; any field whose bit is clear is copied
            // from it.
            var old = r.clientParm as GLTrans;
            _CompanyId = r.CompanyId;
            long flagcols;
            if (SavedWithVersion >= 6)
                flagcols = r.readNum();
            else
            {
                // Rebuilds the new bit layout from the 3-byte mask by reversing the writer's
                // remapping: 4 to 27, 23 to 4, 3 to 26, 21 to 3. Each move is done before the one
                // that fills its old position, so a bit moved into 4 or 3 stays there; for example
                // a stored bit 23 becomes bit 4, the voucher line.
                flagcols = r.readByte() + (r.readByte() << 8) + (r.readByte() << 16);
                const int prev1 = 1 << 4, new1 = 1 << 27;
                if ((flagcols & prev1) != 0)
                {
                    flagcols &= ~prev1;
                    flagcols |= new1;
                }
                const int prev2 = 1 << 23, new2 = 1 << 4;
                if ((flagcols & prev2) != 0)
                {
                    flagcols &= ~prev2;
                    flagcols |= new2;
                }
                const int prev3 = 1 << 3, new3 = 1 << 26;
                if ((flagcols & prev3) != 0)
                {
                    flagcols &= ~prev3;
                    flagcols |= new3;
                }
                const int prev4 = 1 << 21, new4 = 1 << 3;
                if ((flagcols & prev4) != 0)
                {
                    flagcols &= ~prev4;
                    flagcols |= new4;
                }
            }

            // Relies on the writer having set bit 11 for any record without a predecessor, so the
            // copy from old is reached only when a previous record exists; from version 5 the
            // value is a difference added to the old voucher.
            if ((flagcols & (1 << 11)) != 0)
            {
                if (SavedWithVersion >= 5 && old != null)
                    _Voucher = old._Voucher + (int)r.readNum();
                else
                    _Voucher = (int)r.readNum();
            }
            else
                _Voucher = old._Voucher;
            if ((flagcols & (1 << 9)) != 0)
            {
                if (SavedWithVersion >= 5)
                {
                    // From version 5 the date is a day count added to the previous date, or a
                    // packed small date when there is no previous record, matching what saveFields
                    // wrote in each case.
                    if (old != null)
                        _Date = old._Date.AddDays(r.readNum());
                    else
                        _Date = SmallDate.Unpack((short)r.readNum());
                }
                else
                    _Date = Streaming.readSmallDate(r);
            }
            else
                _Date = old._Date;
            if ((flagcols & (1 << 5)) != 0) _Text = r.readString(); else _Text = old._Text;
            if ((flagcols & (1 << 12)) != 0)
            {
                if (SavedWithVersion >= 5 && old != null)
                    _JournalPostedId = old._JournalPostedId + (int)r.readNum();
                else
                    _JournalPostedId = (int)r.readNum();
            }
            else
                _JournalPostedId = old._JournalPostedId;
            // _Flags is reset to zero when bit 15 is clear, because the writer sets that bit
            // whenever the flags are nonzero.
            if ((flagcols & (1 << 15)) != 0) _Flags = StreamingManager.readShortId(r); else _Flags = 0;
            if ((flagcols & (1 << 19)) != 0) _AmountBaseCent = r.readNum(); else _AmountBaseCent = 0L;
            // These fields are not inherited from the previous record, so they are reset to
            // defaults before the optional reads below.
            _Invoice = 0; _DocumentDate = DateTime.MinValue; _Qty = 0; _ReferenceNumber = null;

            if ((flagcols & (1 << 3)) != 0) _Invoice = (int)r.readNum();
            if ((flagcols & (1 << 22)) != 0) _DocumentDate = Streaming.readSmallDate(r);
            // The voucher line is inherited when its bit is clear, falling back to zero when there
            // is no previous record.
            if ((flagcols & (1 << 4)) != 0) _VoucherLine = StreamingManager.readShortId(r); else if (old != null) _VoucherLine = old._VoucherLine; else _VoucherLine = 0;
            if ((flagcols & (1 << 24)) != 0) _Qty = Streaming.readMoney32(r);
            if ((flagcols & (1 << 25)) != 0) _ReferenceNumber = r.readString();

            // Read without a mask bit, mirroring the unconditional write of the amount.
            _AmountCent = r.readNum();
            if ((flagcols & (1 << 14)) != 0)
            {
                _Currency = r.readByte();
                _AmountCurCent = r.readNum();
            }
            else
            {
                _Currency = 0;
                _AmountCurCent = 0L;
            }
            
            if ((flagcols & (1 << 7)) != 0) _DocumentRef = (int)r.readNum(); else _DocumentRef = 0;
            // The DC type from bits 16 and 17 chooses the key type for the DC account: 0 uses
            // GLAccount, Debtor and Creditor use their own types, any other value uses FAM.
            _DCType = (GLTransRefType)((flagcols >> 16) & 0x3);
            if ((flagcols & (1 << 18)) != 0) _DCAccount = Streaming.ReadKeyStr(r, _DCType == 0 ? typeof(GLAccount) : (_DCType == GLTransRefType.Debtor) ? typeof(Debtor) : (_DCType == GLTransRefType.Creditor) ? typeof(Creditor) : typeof(FAM)); else _DCAccount = old._DCAccount;
            if ((flagcols & (1 << 13)) != 0) _Account = Streaming.ReadKeyStr(r, typeof(GLAccount)); else _Account = old._Account;
            if ((flagcols & (1 << 10)) != 0) _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie)); else _NumberSerie = old._NumberSerie;
            if ((flagcols & (1 << 8)) != 0) _Vat = Streaming.ReadKeyStr(r, typeof(GLVat)); else _Vat = old._Vat;
            if ((flagcols & (1 << 6)) != 0) _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType)); else _TransType = old._TransType;

            if ((flagcols & (1 << 0)) != 0) _Dimension1 = Streaming.ReadKeyStr(r, typeof(GLDimType1)); else _Dimension1 = old._Dimension1;
            if ((flagcols & (1 << 1)) != 0) _Dimension2 = Streaming.ReadKeyStr(r, typeof(GLDimType2)); else _Dimension2 = old._Dimension2;
            if ((flagcols & (1 << 2)) != 0) _Dimension3 = Streaming.ReadKeyStr(r, typeof(GLDimType3)); else _Dimension3 = old._Dimension3;
            if ((flagcols & (1 << 26)) != 0) _Dimension4 = Streaming.ReadKeyStr(r, typeof(GLDimType4)); else _Dimension4 = old._Dimension4;
            if ((flagcols & (1 << 27)) != 0) _Dimension5 = Streaming.ReadKeyStr(r, typeof(GLDimType5)); else _Dimension5 = old._Dimension5;

            // Mirrors the writer: a VAT amount follows only when a VAT code is present.
            if (!string.IsNullOrEmpty(_Vat)) _AmountVatCent = r.readNum(); else _AmountVatCent = 0L;

            if ((flagcols & (1 << 20)) != 0) _VatOperation = Streaming.ReadKeyStr(r, typeof(GLVatType)); else _VatOperation = old._VatOperation;
            // Project falls back to the previous record only when one exists, while the project
            // category is not inherited at all and becomes null when its bit is clear.
            if ((flagcols & (1 << 28)) != 0) _Project = Streaming.ReadKeyStr(r, typeof(Project)); else _Project = old != null ? old._Project : null;
            if ((flagcols & (1 << 29)) != 0) _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory)); else _PrCategory = null;

            if ((flagcols & (1L << 31)) != 0) _AssetPostType = (FAMTransCodes)r.readByte(); else _AssetPostType = FAMTransCodes.None;

            // The raw bytes are read into the existing buffer; the cached unpacked row is kept
            // only when readBytes reports the bytes as the same and the reader is not InternalUse,
            // otherwise it is dropped so UserField unpacks the new bytes.
            if ((flagcols & (1L << 32)) != 0)
            {
                bool same;
                _CustomFields = Streaming.readBytes(_CustomFields, r, out same);
                if (r.InternalUse || !same)
                    userFields = null;
            }
            else
            {
                _CustomFields = null;
                userFields = null;
            }

            // When bit 30 is clear these three fields are left as they already were on this
            // object.
            if ((flagcols & (1 << 30)) != 0)
            {
                JournalId = (int)r.readNum();
                JourRowId = (int)r.readNum();
                BankStatementLine = (int)r.readNum();
            }

            // Makes this record the baseline for the next loadFields call on this reader.
            r.clientParm = this;
        }

        /// <summary>
        /// Always use property indexes
        /// </summary>
        public object? GetUserFieldIdx(int index) { return userFields == null ? ((_CustomFields == null) ? null : UserField[index]) : userFields[index]; }
        /// <summary>
        /// Prefers the cached row; without one it goes through UserField, which unpacks and caches,
        /// only when raw bytes exist, and otherwise hands null to the helper.
        /// </summary>
        public long GetUserFieldInt64(int index) { return TableFieldDataRowBase._getInt64(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        public DateTime GetUserFieldDateTime(int index) { return TableFieldDataRowBase._getDateTime(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        public DateTime? GetUserFieldDateTimeNull(int index) { return TableFieldDataRowBase._getDateTimeNull(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        public double GetUserFieldDouble(int index) { return TableFieldDataRowBase._getDouble(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        public float GetUserFieldSingle(int index) { return TableFieldDataRowBase._getSingle(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        public bool GetUserFieldBoolean(int index) { return TableFieldDataRowBase._getBoolean(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        public string? GetUserFieldString(int index) { return TableFieldDataRowBase._getString(userFields ?? ((_CustomFields == null) ? null : UserField), index); }
        /// <summary>
        /// The name overloads resolve the index for this company and CLASSID and then defer to the
        /// index overloads.
        /// </summary>
        public long GetUserFieldInt64(string Name) { return GetUserFieldInt64(GetUserFieldIndex(Name)); }
        public DateTime GetUserFieldDateTime(string Name) { return GetUserFieldDateTime(GetUserFieldIndex(Name)); }
        public DateTime? GetUserFieldDateTimeNull(string Name) { return GetUserFieldDateTimeNull(GetUserFieldIndex(Name)); }
        public double GetUserFieldDouble(string Name) { return GetUserFieldDouble(GetUserFieldIndex(Name)); }
        public float GetUserFieldSingle(string Name) { return GetUserFieldSingle(GetUserFieldIndex(Name)); }
        public bool GetUserFieldBoolean(string Name) { return GetUserFieldBoolean(GetUserFieldIndex(Name)); }
        public string? GetUserFieldString(string Name) { return GetUserFieldString(GetUserFieldIndex(Name)); }
        public void SetUserFieldInt64(string Name, long value) { SetUserFieldInt64(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTime(string Name, DateTime value) { SetUserFieldDateTime(GetUserFieldIndex(Name), value); }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value) { SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value ); }
        public void SetUserFieldDouble(string Name, double value) { SetUserFieldDouble(GetUserFieldIndex(Name), value ); }
        public void SetUserFieldSingle(string Name, float value) { SetUserFieldSingle(GetUserFieldIndex(Name), value ); } 
        public void SetUserFieldBoolean(string Name, bool value) { SetUserFieldBoolean(GetUserFieldIndex(Name), value); } 
        public void SetUserFieldString(string Name, string? value) { SetUserFieldString(GetUserFieldIndex(Name), value); }
        // set valus
        public void SetUserFieldInt64(int index, long value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0L || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDateTime(int index, DateTime value) { if (userFields != null) userFields.setValue(index, value); else if (value != DateTime.MinValue || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDateTimeNull(int index, DateTime? value) { if (userFields != null) userFields.setValue(index, value); else if (value != null || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldDouble(int index, double value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0 || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldSingle(int index, float value) { if (userFields != null) userFields.setValue(index, value); else if (value != 0 || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldBoolean(int index, bool value) { if (userFields != null) userFields.setValue(index, value); else if (value || _CustomFields != null) UserField.setValue(index, value); }
        public void SetUserFieldString(int index, string? value) { if (userFields != null) userFields.setValue(index, value); else if (!(string.IsNullOrEmpty(value)) || _CustomFields != null) UserField.setValue(index, value); }
        public int UserFieldTableId() { return CLASSID; }
        /// <summary>
        /// Definitions are looked up by _CompanyId, so the company must be set before this is used.
        /// </summary>
        public TableField[] UserFieldDef() { return TableFieldDataRow.GetFieldDef(_CompanyId, UserFieldTableId()); }
        public int GetUserFieldIndex(string Name) { return TableField.GetUserFieldIndex(_CompanyId, UserFieldTableId(), Name); }
        public object? GetUserField(string Name) { return TableField.GetUserField(_CompanyId, UserFieldTableId(), UserField, Name); }
        public bool SetUserField(string Name, object? value) { return TableField.SetUserField(_CompanyId, UserFieldTableId(), UserField, Name, value); }
        /// <summary>
        /// Always goes through UserField, creating the row if needed, even for a default value.
        /// </summary>
        public void SetUserFieldIdx(int index, object? value) { UserField[index] = value; }
        public IEnumerable<UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Replaces the cached row; _CustomFields stays as it was, but saveFields prefers the row
        /// when one exists.
        /// </summary>
        public void SetUserFields(object?[] Values) { userFields = new TableFieldDataRow(Values); }
        /// <summary>
        /// Builds the row from _CustomFields, which may be null, together with company and table
        /// id, and caches it for later calls.
        /// </summary>
        public TableFieldDataRow UserField { get { return userFields ?? (userFields = new TableFieldDataRow(_CustomFields, _CompanyId, UserFieldTableId())); } set { userFields = value; } }
        public virtual Type BaseEntityType() { return typeof(GLTrans); }

        /// <summary>
        /// The setter takes effect only while the id is still 0; SetMaster, loadFields and
        /// saveFields assign the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
#nullable enable
    }

    /// <summary>
    /// Export summary record with a fixed field order and a single save version, 1.
    /// </summary>
    public class GLTransExported : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; }

        private int _CompanyId;
        public DateTime _ToDate;
        public DateTime _FromDate;
        public int _Lines;
        public int _MaxJournalPostedId;
        public int _ExportedBy;
        public int _SuppLines;
        public int _SuppJournalPostedId;
        public int _SupplementBy;
        public DateTime _Exported;
        public DateTime _LastSupplement;
        public string? _ExportedByUser;
        public string? _SupplementByUser;
        public string? _Comment;

        public Type BaseEntityType() { return typeof(GLTransExported); }

        public override bool Equals(object o)
        {
            var other = o as GLTransExported;
            // When the other record lacks a _ToDate while this one has it, only the same instance
            // counts as equal; in every other case the two _ToDate values are compared, so
            // swapping the operands can change the result.
            return other != null ? (!Streaming.HasValue(other._ToDate) && Streaming.HasValue(_ToDate) ? (object)this == (object)other : _ToDate == other._ToDate) : false;
        }
        public override int GetHashCode()
        {
            // Hashes only _ToDate, the single field Equals compares when the two records are not
            // the same instance.
            return Util.GetHashCode(_ToDate);
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 252;
        }
#nullable disable
        /// <summary>
        /// Writes every field in a fixed order; the supplement block follows only when
        /// _LastSupplement has a value, and loadFields reads the same sequence.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeSmallDate(_ToDate, w);
            Streaming.writeSmallDate(_FromDate, w);
            StreamingManager.writeNum(_Lines, w);
            StreamingManager.writeNum(_MaxJournalPostedId, w);
            StreamingManager.writeSmallDateTime(_Exported, w);
            Streaming.writeString(_Comment, w);
            StreamingManager.writeNum(_ExportedBy, w);
            Streaming.writeString(_ExportedByUser, w);
            StreamingManager.writeSmallDateTime(_LastSupplement, w);
            if (Streaming.HasValue(_LastSupplement))
            {
                Streaming.writeNum(_SuppLines, w);
                Streaming.writeNum(_SupplementBy, w);
                Streaming.writeNum(_SuppJournalPostedId, w);
                Streaming.writeString(_SupplementByUser, w);
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 exists, matching Version.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _ToDate = Streaming.readSmallDate(r);
            _FromDate = Streaming.readSmallDate(r);
            _Lines = (int)r.readNum();
            _MaxJournalPostedId = (int)r.readNum();
            _Exported = StreamingManager.readSmallDateTime(r);
            _Comment = r.readString(50);
            _ExportedBy = (int)r.readNum();
            _ExportedByUser = r.readString();
            // When there is no supplement the supplement fields are not reset and keep whatever
            // this object held before.
            _LastSupplement = Streaming.readSmallDateTimeNull(r);
            if (Streaming.HasValue(_LastSupplement))
            {
                _SuppLines = (int)r.readNum();
                _SupplementBy = (int)r.readNum();
                _SuppJournalPostedId = (int)r.readNum();
                _SupplementByUser = r.readString();
            }
        }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
#nullable enable
    }
}
