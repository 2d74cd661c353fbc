/*
 * Holds one stored document record (amounts, dates, account keys, approval state, binary data and
 * custom fields) and converts it to and from a compact versioned stream. saveFields writes a
 * 64-bit presence mask followed by only the fields whose bits are set, and loadFields reads them
 * back in the same fixed order. A few fields are delta-encoded against the previous Document
 * carried in the writer's or reader's clientParm, so records must be read in the order they were
 * written. Version picks the layout number, and both methods gate newer fields on it. Custom
 * fields live as raw bytes until first access parses them into a row.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.DataModel;
using R = Torlatec.Common.StreamingManager;
using W = Torlatec.Common.StreamingManager;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A document row identified by company and row id; the company is taken from a master entity,
    /// a stream or the CompanyId setter, and the row id from a stream, the RowId setter or
    /// SelectRowId.
    /// </summary>
    [Torlatec.Common.Schema.KeyAttribute("CompanyId", "RowId")]
    public class Document : ITableFieldData, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Value 10; besides its name it also serves as layout number 10 in Version and as the
        /// layout gate for writing the Url field.
        /// </summary>
        public const int FixedFolders = 10;
        /// <summary>
        /// Not kept in the flag bytes; it travels only as the FnInJournal bit of the stream mask
        /// and is rebuilt from that bit on load.
        /// </summary>
        public bool _InJournal;

        /// <summary>
        /// Table id returned by both ClassId and UserFieldTableId, and used to look up this table's
        /// custom field definitions.
        /// </summary>
        private const int CLASSID = 66;
        /// <summary>
        /// Parsed custom field row. Once it exists it is the live copy and _CustomFields is set to
        /// null; while it is null the raw bytes in _CustomFields are the live copy.
        /// </summary>
        private TableFieldDataRow userFields;
        int _CompanyId;
        protected internal int _RowId;
        public int _Uid;
        public string _Invoice;
        public int _Voucher, _JournalPostedId;
        public int _PurchaseNumber;
        public DateTime _Created, _DocumentDate, _PostingDate, _PayDate, _Approved1Date, _Approved2Date;
        /// <summary>
        /// Packed booleans. _Flags bits: 1 attached, 2 zipped, 4 in envelope, 8 envelope, 16 on
        /// hold; it is streamed as a whole byte. _Flags2 bits: 1 approved, 2 second approval, 4
        /// sent to Bilagscan, 8 no compress; these travel only as bits in the stream mask.
        /// </summary>
        byte _Flags, _Flags2;
        public FileextensionsTypes _Fileextension;
        public ContentTypes _Content;
        public byte _Currency;
        public double _Amount;
        public double _Qty;
        public double _EnteredVatAmount;
        public string _Text, _TransType, _CreditorAccount;
        public string _CostAccount, _PayAccount, _PrCategory, _Project, _PostingInstruction;
        public string _Reference, _FromEmail;
        public short _ViewInFolder;
        public string _Vat, _VatOperation;
        public string _Dim1, _Dim2, _Dim3, _Dim4, _Dim5;
        public string _UserName, _Url, _UserLogidId;
        public string _Approver1, _Approver2, _Split;
        public DateTime _SplitFromDate, _SplitToDate;
        public PaymentTypes _PaymentMethod;
        public string _PaymentId;
        public int _SizeKB;
        /// <summary>
        /// Serialized offset account lines; null means the document has none, which is what
        /// _HasOffsetAccounts tests.
        /// </summary>
        byte[] _OffsetAccountList;

        /// <summary>
        /// Raw custom field bytes as read from the stream, kept unparsed until a getter or setter
        /// needs them.
        /// </summary>
        byte[] _CustomFields;
        /// <summary>
        /// _LoadedData keeps the array reference seen at the end of loadFields, so saveFields can
        /// skip resending _Data when the same array is still assigned. Mutating that array in place
        /// keeps the reference equal and does not by itself trigger a resend.
        /// </summary>
        public byte[] _LoadedData, _Data;

        /// <summary>
        /// Copies the master's company id, overwriting any current one; a null master leaves it
        /// unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
                _CompanyId = MasterEntity.CompanyId;
        }

        /// <summary>
        /// Returns null unless the envelope bit (8) of _Flags is set and _Data is present.
        /// Otherwise it reads _Data as an array of DocumentEnvelope entries through a pooled
        /// streaming manager and releases the manager before returning.
        /// </summary>
        public DocumentEnvelope[] GetEnvelopeContent()
        {
            if (!_Envelope)
                return null;
            StreamingManagerReuse sm;
            if (_Data != null)
                sm = StreamingManagerReuse.Create(_Data, CompanyId);
            else
                return null;
            var ar = (DocumentEnvelope[])sm.ToArray(typeof(DocumentEnvelope));
            sm.Release();
            return ar;
        }

        public bool _OnHold
        {
            get { return (_Flags & 16) != 0; }
            // Clears bit 16, then ORs it back in if value is true. Example: _Flags = 25 (bits 1,
            // 8, 16) with value false gives 25 & ~16 = 9, and the other bits are untouched.
            set { _Flags = (byte)((_Flags & ~16) | (value ? 16 : 0)); }
        }

        public bool _Approved
        {
            get { return (_Flags2 & 1) != 0; }
            // Same clear-then-set pattern as _OnHold, on bit 1 of _Flags2. The bit is saved only
            // as FnApproved in the stream mask.
            set { _Flags2 = (byte)((_Flags2 & ~1) | (value ? 1 : 0)); }
        }

        public bool _Approved2
        {
            get { return (_Flags2 & 2) != 0; }
            set { _Flags2 = (byte)((_Flags2 & ~2) | (value ? 2 : 0)); }
        }

        public bool _SentToBilagscan
        {
            get { return (_Flags2 & 4) != 0; }
            set { _Flags2 = (byte)((_Flags2 & ~4) | (value ? 4 : 0)); }
        }

        public bool _NoCompress
        {
            get { return (_Flags2 & 8) != 0; }
            set { _Flags2 = (byte)((_Flags2 & ~8) | (value ? 8 : 0)); }
        }

        /// <summary>
        /// Saved rows, meaning either side has a non-zero RowId, compare by RowId alone. When both
        /// are zero, only the same instance is equal. A non-Document argument gives false, because
        /// b is null and this is never null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as Document;
            if (b != null)
            {
                if (b._RowId != 0 || _RowId != 0)
                    return _RowId == b._RowId;
            }
            return Object.ReferenceEquals(this, b);
        }

        /// <summary>
        /// Matches Equals: equal RowIds give equal hashes, and every unsaved document hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }

        public Type BaseEntityType()
        {
            return typeof(Document);
        }
        
        /// <summary>
        /// Maps a client API version to the stream layout number that saveFields and loadFields
        /// understand. The thresholds are checked from newest to oldest. Example: 80 fails 84, 83
        /// and 82 but passes 77, giving layout 11; 74 gives FixedFolders, i.e. 10; anything below
        /// 50 gives 6.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion >= 84 ? 14 
                : ClientAPIVersion >= 83 ? 13 
                : ClientAPIVersion >= 82 ? 12 
                : ClientAPIVersion >= 77 ? 11 
                : ClientAPIVersion >= 74 ? FixedFolders 
                : ClientAPIVersion >= 73 ? 9 
                : ClientAPIVersion >= 67 ? 8 
                : ClientAPIVersion >= 50 ? 7 
                : 6;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// True once SetOffsetAccount has stored any non-null sequence, or a load found the
        /// FnOffsetAccount bit.
        /// </summary>
        public bool _HasOffsetAccounts
        {
            get { return _OffsetAccountList != null; }
        }

        /// <summary>
        /// Deserializes the stored bytes into an array of the given type through the streaming
        /// manager; null when no list is stored.
        /// </summary>
        public GLOffsetAccountLine[] GetOffsetAccount(Type type)
        {
            if (_OffsetAccountList == null)
                return null;
            else
                return (GLOffsetAccountLine[])R.ToArray(type, _OffsetAccountList, 88, _CompanyId);
        }
        /// <summary>
        /// Null clears the list. Otherwise the lines are serialized with a pooled writer for this
        /// document's company, and the resulting bytes replace the stored list.
        /// </summary>
        public void SetOffsetAccount(IEnumerable<GLOffsetAccountLine> OffsetAccounts)
        {
            if (OffsetAccounts == null)
            {
                _OffsetAccountList = null;
            }
            else
            {
                var smw = StreamingManagerReuse.Create(_CompanyId);
                smw.ToStream(OffsetAccounts, false);
                _OffsetAccountList = smw.ToByteArrayAndExit(0);
            }
        }

        public Guid GetGuid()
        {
            return GetGuid(_CompanyId, _RowId);
        }

        /// <summary>
        /// Returns Guid.Empty if either id is zero. The first four Guid bytes are RowId XOR a
        /// constant, and the next four are (CompanyId &lt;&lt; 1) XOR a product of RowId. The
        /// remaining bytes come only from RowId products. The int products wrap at 32 bits, so the
        /// decoder must recompute exactly the same product to undo the XOR.
        /// </summary>
        public static Guid GetGuid(int _CompanyId, int _RowId)
        {
            if (_RowId == 0 || _CompanyId == 0) return Guid.Empty;
            int val = _RowId ^ 1991589412;
            int val2 = (_CompanyId << 1) ^ (595976623 * _RowId);
            int val3 = 472074567 * _RowId;
            long val4 = 2179176729L * _RowId;
            return new Guid((uint)val, (ushort)val2, (UInt16)(val2 >> 16), (byte)val3, (byte)(val3 >> 8), (byte)(val3 >> 16), (byte)(val3 >> 24), (byte)val4, (byte)(val4 >> 8), (byte)(val4 >> 16), (byte)(val4 >> 24));
        }

        /// <summary>
        /// Reads four bytes little-endian into an int and XORs it with xo. This matches how
        /// Guid.ToByteArray lays out the first uint and the two ushort parts written by GetGuid.
        /// </summary>
        static int getInt(byte[] buf, int offset, int xo)
        {
            return ((int)buf[offset + 3] << 24 | (int)buf[offset + 2] << 16 | (int)buf[offset + 1] << 8 | (int)buf[offset + 0]) ^ xo;
        }

        public static Document GetDocument(Guid guid)
        {
            var buf = guid.ToByteArray();
            return GetDocument(buf);
        }

        /// <summary>
        /// Inverts GetGuid. Bytes 0 to 3 XOR the first constant give RowId. Bytes 4 to 7 hold the
        /// two 16-bit halves of val2, so XOR with the same RowId product gives CompanyId &lt;&lt;
        /// 1, and a right shift yields the company. Only the ids are filled in; the rest of the
        /// record must still be loaded.
        /// </summary>
        public static Document GetDocument(byte[] buf)
        {
            var _RowId = getInt(buf, 0, 1991589412);
            if (_RowId == 0)
                return null;
            var _CompanyId = getInt(buf, 4, (595976623 * _RowId)) >> 1;
            return new Document() { _RowId = _RowId, _CompanyId = _CompanyId };
        }

        /// <summary>
        /// Writes one record as: row id, presence mask, _Flags byte, then each present field in a
        /// fixed order that loadFields mirrors exactly. Reordering any write, or gating it on a
        /// different version, desynchronizes every later read.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            long flags = 0;
            // The previous Document written on this writer, used as the baseline for delta fields.
            // It is null on the first record, so the else branch below forces all delta fields to
            // be written.
            var LoadedObject = w.clientParm as Document;
            if (LoadedObject != null)
            {
                if (_Uid != LoadedObject._Uid) flags |= (1L << FnUid);
                if (_Created != LoadedObject._Created) flags |= (1L << FnCreated);
                if (_Content != LoadedObject._Content) flags |= (1L << FnContent);
                if (_Fileextension != LoadedObject._Fileextension) flags |= (1L << FnFileextension);
                if (_CreditorAccount != LoadedObject._CreditorAccount) flags |= (1L << FnCreditorAccount);
                if (_Approver1 != LoadedObject._Approver1 || _Approver2 != LoadedObject._Approver2) flags |= (1L << FnApprover);
                // Sender email is only streamed from layout 14. An older layout never sets this
                // bit, so the reader keeps the baseline's value.
                if (_FromEmail != LoadedObject._FromEmail && SaveVersion >= 14) flags |= (1L << FnFromEmail);
            }
            else
            {
                flags = (1L << FnUid) | (1L << FnCreated) | (1L << FnContent) | (1L << FnFileextension) | (1L << FnCreditorAccount) | (1L << FnApprover);
                if (_FromEmail != null && SaveVersion >= 14) flags |= (1L << FnFromEmail);
            }

            // Non-delta fields are written whenever they hold a value, and are reset to defaults
            // on load when their bit is absent.
            if (_Text != null) flags |= (1L << FnText);
            if (Streaming.HasValue(_Amount)) flags |= (1L << FnAmount);
            // Data is sent only if it is present and one of these holds: an internal-use writer,
            // an unsaved row (RowId 0), or a different array than the one last loaded.
            if (_Data != null && (w.InternalUse || _RowId == 0 || !ReferenceEquals(_Data, _LoadedData)))
                flags |= (1L << FnData);
            if (Streaming.HasValue(_DocumentDate)) flags |= (1L << FnDocumentDate);
            if (_Invoice != null) flags |= (1L << FnInvoice);
            if (Streaming.HasValue(_PostingDate)) flags |= (1L << FnPostingDate);
            // Approval, Bilagscan, journal and no-compress states carry no payload; the mask bit
            // alone is the value.
            if (_Approved) flags |= (1L << FnApproved);
            if (_CostAccount != null || _Vat != null) flags |= (1L << FnCostAccount);
            if (_PayAccount != null || Streaming.HasValue(_PayDate)) flags |= (1L << FnPayAccount);
            if (_TransType != null) flags |= (1L << FnTransType);
            if (_Dim1 != null || _Dim2 != null || _Dim3 != null || _Dim4 != null || _Dim5 != null) flags |= (1L << FnDimensions);
            if (_PaymentId != null) flags |= (1L << FnPaymentId);
            // VendorBankAccount is the default the reader assumes when this bit is clear, so only
            // other methods cost a byte.
            if (_PaymentMethod != PaymentTypes.VendorBankAccount) flags |= (1L << FnPaymentMethod);
            if (_Approved2) flags |= (1L << FnApproved2);
            if (_PostingInstruction != null) flags |= (1L << FnPostingInstruction);
            if (_Project != null) flags |= (1L << FnProject);
            if (_PrCategory != null) flags |= (1L << FnPrCategory);
            // Fields added in later layouts get their bit only when the target layout has them,
            // because an older reader would not consume their bytes.
            if (Streaming.HasValue(_PurchaseNumber) && SaveVersion >= 7) flags |= (1L << FnPurchaseNumber);
            if (_OffsetAccountList != null && SaveVersion >= 8) flags |= (1L << FnOffsetAccount);
            if (Streaming.HasValue(_Qty) && SaveVersion >= 9) flags |= (1L << FnQty);
            if (_Url != null && SaveVersion >= FixedFolders) flags |= (1L << FnUrl);
            if (_SentToBilagscan) flags |= (1L << FnSentToBilagscan);
            if (_InJournal) flags |= (1L << FnInJournal);
            if (_Reference != null && SaveVersion >= 12) flags |= (1L << FnReference);
            if (SaveVersion >= 13)
            {
                if (Streaming.HasValue(_ViewInFolder)) flags |= (1L << FnViewInFolder);
                if (Streaming.HasValue(_Approved1Date)) flags |= (1L << FnApproved1Date);
                if (Streaming.HasValue(_Approved2Date)) flags |= (1L << FnApproved2Date);

                if ((_Split != null || Streaming.HasValue(_SplitToDate)) && SaveVersion >= 14) flags |= (1L << FnSplit);
                if (Streaming.HasValue(_EnteredVatAmount) && SaveVersion >= 14) flags |= (1L << FnEnteredVatAmount);
            }
            if (_NoCompress) flags |= (1L << FnNoCompress);

            // The mask is a 64-bit number, enough for the bit positions 0 to 36 used by the Fn
            // constants below.
            w.writeNum(_RowId);
            w.writeNum(flags);
            w.writeByte(_Flags);

            if ((flags & (1L << FnUid)) != 0)
            {
                w.writeNum(_Uid);
                w.write(_UserName);
                w.write(_UserLogidId);
            }
            if ((flags & (1L << FnCreated)) != 0)
                W.writeSmallDateTime(_Created, w);
            if ((flags & (1L << FnContent)) != 0)
                w.writeByte((byte)_Content);
            if ((flags & (1L << FnFileextension)) != 0)
                w.writeByte((byte)_Fileextension);
            if ((flags & (1L << FnText)) != 0)
                w.writeNotNullStr(_Text);
            if ((flags & (1L << FnAmount)) != 0)
            {
                Streaming.writeMoneyNotNull(_Amount, w);
                Streaming.writeNum(_Currency, w);
            }
            if ((flags & (1L << FnDocumentDate)) != 0)
                Streaming.writeSmallDate(_DocumentDate, w);
            if ((flags & (1L << FnInvoice)) != 0)
            {
                if (SaveVersion >= 14)
                    w.writeNotNullStr(_Invoice);
                else
                    w.writeNum(NumberConvert.GetOnlyNumbers(_Invoice));
            }
            if ((flags & (1L << FnPostingDate)) != 0)
            {
                Streaming.writeSmallDate(_PostingDate, w);
                w.writeNum(_Voucher);
                w.writeNum(_JournalPostedId);
            }
            if ((flags & (1L << FnPostingInstruction)) != 0)
                w.writeNotNullStr(_PostingInstruction);
            if ((flags & (1L << FnPaymentId)) != 0)
                w.writeNotNullStr(_PaymentId);
            if ((flags & (1L << FnPurchaseNumber)) != 0)
                w.writeNum(_PurchaseNumber);
            if ((flags & (1L << FnQty)) != 0)
                Streaming.writeMoneyNotNull(_Qty, w);
            if ((flags & (1L << FnFromEmail)) != 0)
                w.write(_FromEmail);
            if ((flags & (1L << FnEnteredVatAmount)) != 0)
                Streaming.writeMoneyNotNull(_EnteredVatAmount, w);
            if ((flags & (1L << FnPaymentMethod)) != 0)
                w.writeByte((byte)_PaymentMethod);
            if ((flags & (1L << FnCostAccount)) != 0)
            {
                Streaming.writeString(_CostAccount, w);
                Streaming.writeString(_Vat, w);
                Streaming.writeString(_VatOperation, w);
            }
            if ((flags & (1L << FnPayAccount)) != 0)
            {
                Streaming.writeString(_PayAccount, w);
                Streaming.writeSmallDate(_PayDate, w);
            }
            if ((flags & (1L << FnTransType)) != 0)
                Streaming.writeString(_TransType, w);
            if ((flags & (1L << FnDimensions)) != 0)
            {
                Streaming.writeString(_Dim1, w);
                Streaming.writeString(_Dim2, w);
                Streaming.writeString(_Dim3, w);
                Streaming.writeString(_Dim4, w);
                Streaming.writeString(_Dim5, w);
            }
            if ((flags & (1L << FnCreditorAccount)) != 0)
                Streaming.writeString(_CreditorAccount, w);
            if ((flags & (1L << FnApprover)) != 0)
            {
                Streaming.writeString(_Approver1, w);
                Streaming.writeString(_Approver2, w);
            }
            if ((flags & (1L << FnProject)) != 0)
                Streaming.writeString(_Project, w);
            if ((flags & (1L << FnPrCategory)) != 0)
                Streaming.writeString(_PrCategory, w);
            if ((flags & (1L << FnSplit)) != 0)
            {
                Streaming.writeString(_Split, w);
                Streaming.writeSmallDate(_SplitFromDate, w);
                Streaming.writeSmallDate(_SplitToDate, w);
            }
            if ((flags & (1L << FnData)) != 0)
                W.writeBytes(_Data, w);
            if ((flags & (1L << FnOffsetAccount)) != 0)
                Streaming.writeBytes(_OffsetAccountList, w);
            // From layout 9 the size is always written, with no mask bit, and cast to short.
            if (SaveVersion >= 9)
                W.writeShortId((short)_SizeKB, w);
            if ((flags & (1L << FnUrl)) != 0) 
                w.writeNotNullStr(_Url);
            if ((flags & (1L << FnReference)) != 0) 
                w.writeNotNullStr(_Reference);
            if ((flags & (1L << FnViewInFolder)) != 0)
                W.writeShortId(_ViewInFolder, w);
            if ((flags & (1L << FnApproved1Date)) != 0)
                Streaming.writeSmallDateTime(_Approved1Date, w);
            if ((flags & (1L << FnApproved2Date)) != 0)
                Streaming.writeSmallDateTime(_Approved2Date, w);

            // Makes this record the delta baseline for the next record on the same writer.
            w.clientParm = this;
            // Adopts the writer's company before packing custom fields, so UserFieldDef looks up
            // this company's field definitions.
            _CompanyId = w.CompanyId;

            // Custom fields are written only for layout 11 and later. Parsed ones are packed
            // against the current definitions; if none were parsed, the raw bytes are passed
            // through unchanged.
            var customData = SaveVersion >= 11 ? userFields?.PackFieldsInStreamingManager(UserFieldDef()) : null;
            if (customData != null)
            {
                w.writeBytes(customData);
                customData.Release();
            }
            else if (SaveVersion >= 11)
                Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Bit positions in the stream mask. These numbers are part of the stored format, and they
        /// are not in declaration or write order. Reusing or moving a position makes existing
        /// streams decode into the wrong fields.
        /// </summary>
        private const byte FnUid = 0;
        private const byte FnCreated = 1;
        private const byte FnContent = 2;
        private const byte FnFileextension = 3;
        private const byte FnText = 4;

        private const byte FnAmount = 5;
        private const byte FnData = 6;
        private const byte FnDocumentDate = 8;
        private const byte FnInvoice = 9;

        private const byte FnPostingDate = 10;
        private const byte FnApproved = 11;
        private const byte FnCostAccount = 12;
        private const byte FnPayAccount = 13;

        private const byte FnTransType = 14;
        private const byte FnDimensions = 15;
        private const byte FnCreditorAccount = 7;
        private const byte FnApprover = 16;

        private const byte FnProject = 21;
        private const byte FnPrCategory = 22;
        private const byte FnPaymentId = 17;
        private const byte FnPaymentMethod = 18;
        private const byte FnApproved2 = 19;

        private const byte FnPostingInstruction = 20;
        private const byte FnPurchaseNumber = 23;
        private const byte FnOffsetAccount = 24;
        private const byte FnQty = 25;
        private const byte FnFromEmail = 33;

        private const byte FnUrl = 26;
        private const byte FnSentToBilagscan = 27;
        private const byte FnInJournal = 28;
        private const byte FnReference = 29;
        private const byte FnViewInFolder = 30;
        private const byte FnApproved1Date = 31;
        private const byte FnApproved2Date = 32;

        private const byte FnSplit = 34;
        private const byte FnEnteredVatAmount = 35;
        private const byte FnNoCompress = 36;

        /// <summary>
        /// Reads one record written by saveFields, in the same order. Layouts outside 6 to 14 are
        /// rejected through VersionException.Exit. Delta fields whose bit is clear are copied from
        /// the previous record on this reader, or kept from this instance when there is none. Most
        /// other fields are reset to null, zero or DateTime.MinValue when their bit is clear.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 6 || SavedWithVersion > 14)
                VersionException.Exit(this, SavedWithVersion);

            // Falls back to this so that delta fields left out of the very first record keep this
            // instance's current values.
            Document LoadedObject = r.clientParm as Document ?? this;
            _CompanyId = r.CompanyId;
            // The company comes from the reader, not the stream; only the row id is stored per
            // record.
            _RowId = (int)r.readNum();
            var loadFlags = r.readNum();
            _Flags = r.readByte();
            if ((loadFlags & (1L << FnUid)) != 0)
            {
                _Uid = (int)r.readNum();
                _UserName = r.readString(_UserName);
                _UserLogidId = r.readString(_UserLogidId);
            }
            else
            {
                _Uid = LoadedObject._Uid;
                _UserName = LoadedObject._UserName;
                _UserLogidId = LoadedObject._UserLogidId;
            }

            if ((loadFlags & (1L << FnCreated)) != 0)
                _Created = R.readSmallDateTime(r);
            else
                _Created = LoadedObject._Created;

            if ((loadFlags & (1L << FnContent)) != 0)
                _Content = (ContentTypes)r.readByte();
            else
                _Content = LoadedObject._Content;
            
            if ((loadFlags & (1L << FnFileextension)) != 0)
                _Fileextension = (FileextensionsTypes)r.readByte();
            else
                _Fileextension = LoadedObject._Fileextension;

            if ((loadFlags & (1L << FnText)) != 0)
                _Text = Streaming.readStringClientOrg(r, _Text, 80);
            else
                _Text = null;
            
            if ((loadFlags & (1L << FnAmount)) != 0)
            {
                _Amount = Streaming.readMoney(r);
                _Currency = Streaming.readByteNull(r);
            }
            else
            {
                _Amount = 0;
                _Currency = 0;
            }
            
            if ((loadFlags & (1L << FnDocumentDate)) != 0)
                _DocumentDate = Streaming.readSmallDateNull(r);
            else
                _DocumentDate = DateTime.MinValue;
            
            if ((loadFlags & (1L << FnInvoice)) != 0)
            {
                // Mirrors the write side: a string from layout 14, earlier a number converted back
                // with NumberConvert.ToStringNull.
                if (SavedWithVersion >= 14)
                    _Invoice = Streaming.readStringClientOrg(r, _Invoice, 20);
                else
                    _Invoice = NumberConvert.ToStringNull(r.readNum());
            }
            else
                _Invoice = null;

            if ((loadFlags & (1L << FnPostingDate)) != 0)
            {
                _PostingDate = Streaming.readSmallDate(r);
                _Voucher = (int)r.readNum();
                _JournalPostedId = (int)r.readNum();
            }
            else
            {
                _PostingDate = DateTime.MinValue;
                _Voucher = 0;
                _JournalPostedId = 0;
            }

            // These four states have no payload and are rebuilt purely from the mask. Each
            // property setter clears or sets its own bit in _Flags2.
            _Approved = (loadFlags & (1L << FnApproved)) != 0;
            _Approved2 = (loadFlags & (1L << FnApproved2)) != 0;
            _SentToBilagscan = (loadFlags & (1L << FnSentToBilagscan)) != 0;
            _InJournal = (loadFlags & (1L << FnInJournal)) != 0;

            if ((loadFlags & (1L << FnPostingInstruction)) != 0)
                _PostingInstruction = Streaming.readStringClientOrg(r, _PostingInstruction, 300);
            else
                _PostingInstruction = null;

            if ((loadFlags & (1L << FnPaymentId)) != 0)
                _PaymentId = Streaming.readStringClientOrg(r, _PaymentId, 50);
            else
                _PaymentId = null;

            if ((loadFlags & (1L << FnPurchaseNumber)) != 0)
                _PurchaseNumber = (int)r.readNum();
            else
                _PurchaseNumber = 0;

            if ((loadFlags & (1L << FnQty)) != 0)
                _Qty = Streaming.readMoney32(r);
            else
                _Qty = 0;

            if ((loadFlags & (1L << FnFromEmail)) != 0)
                _FromEmail = Streaming.readStringClientOrg(r, _FromEmail, 60);
            else
                _FromEmail = LoadedObject._FromEmail;

            if ((loadFlags & (1L << FnEnteredVatAmount)) != 0)
                _EnteredVatAmount = Streaming.readMoney32(r);
            else
                _EnteredVatAmount = 0;

            // An absent bit means the default VendorBankAccount, the same value the writer treats
            // as not worth sending.
            if ((loadFlags & (1L << FnPaymentMethod)) != 0)
                _PaymentMethod = (PaymentTypes)r.readByte();
            else
                _PaymentMethod = PaymentTypes.VendorBankAccount;


            if ((loadFlags & (1L << FnCostAccount)) != 0)
            {
                _CostAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
                _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
                _VatOperation = Streaming.ReadKeyStr(r, typeof(GLVatType));
            }
            else
                _CostAccount = _Vat = _VatOperation = null;

            if ((loadFlags & (1L << FnPayAccount)) != 0)
            {
                _PayAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
                _PayDate = Streaming.readSmallDate(r);
            }
            else
            {
                _PayAccount = null;
                _PayDate = DateTime.MinValue;
            }

            if ((loadFlags & (1L << FnTransType)) != 0)
                _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            else
                _TransType = null;

            if ((loadFlags & (1L << FnDimensions)) != 0)
            {
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            }
            else
                _Dim1 = _Dim2 = _Dim3 = _Dim4 = _Dim5 = null;

            if ((loadFlags & (1L << FnCreditorAccount)) != 0)
                _CreditorAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            else if (LoadedObject != null)
                _CreditorAccount = LoadedObject._CreditorAccount;

            if ((loadFlags & (1L << FnApprover)) != 0)
            {
                _Approver1 = Streaming.ReadKeyStr(r, typeof(Employee));
                _Approver2 = Streaming.ReadKeyStr(r, typeof(Employee));
            }
            else if (LoadedObject != null)
            {
                _Approver1 = LoadedObject._Approver1;
                _Approver2 = LoadedObject._Approver2;
            }

            if ((loadFlags & (1L << FnProject)) != 0)
                _Project = Streaming.ReadKeyStr(r, typeof(Project));
            else
                _Project = null;

            if ((loadFlags & (1L << FnPrCategory)) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            else
                _PrCategory = null;

            if ((loadFlags & (1L << FnSplit)) != 0)
            {
                _Split = Streaming.ReadKeyStr(r, typeof(GLSplitTemplate));
                _SplitFromDate = Streaming.readSmallDateNull(r);
                _SplitToDate = Streaming.readSmallDateNull(r);
            }

            if ((loadFlags & (1L << FnData)) != 0)
                _Data = R.readBytes(r);
            else
                _Data = null;

            if ((loadFlags & (1L << FnOffsetAccount)) != 0)
                _OffsetAccountList = Streaming.readBytes(r);
            else
                _OffsetAccountList = null;

            // Matches the unconditional size write for layout 9 and later; older layouts carry no
            // size.
            if (SavedWithVersion >= 9)
                _SizeKB = R.readShortId(r);
            else
                _SizeKB = 0;

            if ((loadFlags & (1L << FnUrl)) != 0)
                _Url = Streaming.readStringClientOrg(r, _Url, 255);
            else
                _Url = null;

            if ((loadFlags & (1L << FnReference)) != 0)
                _Reference = Streaming.readStringClientOrg(r, _Reference, 30);
            else
                _Reference = null;

            if ((loadFlags & (1L << FnViewInFolder)) != 0)
                _ViewInFolder = Streaming.readShortIdNull(r);
            else
                _ViewInFolder = 0;

            if ((loadFlags & (1L << FnApproved1Date)) != 0)
                _Approved1Date = Streaming.readSmallDateTimeNull(r);
            else
                _Approved1Date = DateTime.MinValue;

            if ((loadFlags & (1L << FnApproved2Date)) != 0)
                _Approved2Date = Streaming.readSmallDateTimeNull(r);
            else
                _Approved2Date = DateTime.MinValue;

            // Custom fields exist from layout 11. Any previously parsed row is dropped for
            // internal reads, or when the bytes changed, so the freshly
            // read bytes are used instead.
            if (SavedWithVersion >= 11)
            {
                _CustomFields = Streaming.readBytes(_CustomFields, r, out var same);
                if (r.InternalUse || !same)
                    userFields = null;
            }

            // Becomes the baseline for the next record on this reader, matching the writer's
            // clientParm update.
            r.clientParm = this;
            // Remembers the loaded array reference, so a later save can tell whether _Data was
            // replaced.
            _LoadedData = _Data;
        }

        #region Custom fields
        /// <summary>
        /// Returns null when there is neither a parsed row nor raw bytes. With raw bytes only,
        /// reading goes through UserField, which parses them and discards the raw copy.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields == null)
                return _CustomFields != null ? UserField[index] : null;

            return userFields[index];
        }
        public long GetUserFieldInt64(int index)
        {
            // Uses the parsed row if any, else parses raw bytes through UserField, else passes
            // null so the helper decides the empty result. The typed getters below all follow this
            // pattern.
            return TableFieldDataRowBase._getInt64(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? (_CustomFields == null ? null : UserField), index);
        }

        /// <summary>
        /// Name-based accessors resolve the index through this company's field definitions and then
        /// delegate to the index overloads.
        /// </summary>
        public long GetUserFieldInt64(string Name)
        {
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }
        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }

        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }

        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }

        public float GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }

        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }

        public string GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }

        public void SetUserFieldInt64(string Name, long value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        /// <summary>
        /// Avoids creating a parsed row for a document with no custom data when the value is the
        /// default. Example: on a fresh document, SetUserFieldInt64(3, 0) does nothing, while
        /// SetUserFieldInt64(3, 5) builds an empty row through UserField and stores 5. The other
        /// typed setters use the same rule with their own default value.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != null || _CustomFields != null)
                UserField.setValue(index, value);

        }

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0 || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            return CLASSID;
        }

        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }

        /// <summary>
        /// Unlike the typed getters, this always goes through UserField, so it parses raw bytes
        /// even when only reading.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }

        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<Torlatec.Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }
        /// <summary>
        /// Replaces the parsed row with the given values and drops the raw bytes, so the next save
        /// packs these values.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// Lazily turns raw bytes into a parsed row on first access and clears _CustomFields. From
        /// then on, saves pack this row instead of passing raw bytes through. Assigning a row
        /// replaces it directly and leaves _CustomFields as it is.
        /// </summary>
        public TableFieldDataRow UserField
        {
            get
            {
                if (userFields == null)
                {
                    userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID);
                    _CustomFields = null;
                }

                return userFields;
            }
            set { userFields = value; }
        }
        #endregion

        public Document()
        { }

        /// <summary>
        /// Builds a partial document from an envelope entry, with id, text, file extension and
        /// content type only. Company and every other field stay at their defaults.
        /// </summary>
        public Document(DocumentEnvelope Docref)
        {
            _RowId = Docref.RowId;
            _Text = Docref._Text;
            _Fileextension = Docref._Fileextension;
            _Content = Docref._Content;
        }

        /// <summary>
        /// Assigns the row id only while none is set, so an existing id is never overwritten. The
        /// RowId setter, by contrast, overwrites unconditionally.
        /// </summary>
        public void SelectRowId(int RowId)
        {
            if (_RowId == 0)
                _RowId = RowId;
        }

        /// <summary>
        /// Indicates whether a document has a document image with data
        /// </summary>
        public bool _Attached
        {
            get { return (_Flags & 1) != 0; }
        }
        public bool _Zipped
        {
            get { return (_Flags & 2) != 0; }
        }
        public bool _InEnvelope
        {
            get { return (_Flags & 4) != 0; }
        }
        public bool _Envelope
        {
            get { return (_Flags & 8) != 0; }
        }

        /// <summary>
        /// Set-once: the setter is ignored once a non-zero company is present. SetMaster,
        /// saveFields and loadFields write the field directly and can still change it.
        /// </summary>
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        [Ignore]
        public bool IsWebUrl
        {
            // Prefix test only, case-insensitive, so values beginning "HTTPS" or "Www" count. A
            // null Url gives false.
            get { return _Url != null && (_Url.StartsWith("http", StringComparison.OrdinalIgnoreCase) || _Url.StartsWith("www", StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
