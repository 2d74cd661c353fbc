/*
 * Defines three company-scoped child entities that serialize themselves through CustomWriter and
 * CustomReader. The first is a document or image attached to a master row, the second a change-log
 * entry for a row, and the third a named template for a table. Each gets its owner from SetMaster.
 * The first two shorten the stream with a column mask that flags only the fields that differ from
 * the previous record, which the writer and reader hold in clientParm. Records must therefore be
 * loaded in the order they were saved, and each loadFields must mirror its saveFields field for
 * field in every format. The attachment also holds user-defined fields either as packed bytes or
 * as an unpacked row, and switches between the two lazily.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.ComponentModel.DataAnnotations;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Attachment record: a document or photo linked to a master row by _TableId and _TableRowId,
    /// carrying its bytes in _Data, document-type flags in _Flags and optional user-defined fields.
    /// </summary>
    public class TableAddOnData : TorlatecChildEntity, ITableFieldData
    {
        public const int MaxDocSize = 20480000;

        /// <summary>
        /// Returned by ClassId and also used as the user field table id when looking up field
        /// definitions for these records.
        /// </summary>
        const int CLASSID = 65;
        /// <summary>
        /// Unpacked user field row, built on demand from _CustomFields by UserField, which then
        /// nulls _CustomFields.
        /// </summary>
        TableFieldDataRow userFields;
        public byte[] _Data;
        protected internal int _CompanyId;

        /// <summary>
        ///  Id of tab for userdefined fields 
        /// </summary>
        public int _TableId;

        /// <summary>
        /// Table master.
        /// </summary>
        public int _TableRowId;

        /// <summary>
        /// Reference to file in Torlatec.Attachments / Reference to image in inv item table
        /// </summary>
        public int _RowId;

        /// <summary>
        /// Image / Doc version
        /// </summary>
        public int _Uid;

        /// <summary>
        /// UserName of client. Needed in static save as doc inserted when inserting other entities.
        /// </summary>
        public string _UserName;

        /// <summary>
        /// Optional type accounttype; debtor, creditor etc.
        /// </summary>
        public string _Group;

        /// <summary>
        /// From generic window, to indicate where the document is saved from.
        /// </summary>
        public string _Text;

        /// <summary>
        /// Optiona path or link to the document or file.
        /// </summary>
        public string _Url;

        public DateTime _Created;
        public DateTime _UpdatedAt;

        /// <summary>
        /// Type pdf/png etc
        /// </summary>
        public FileextensionsTypes _DocumentType;

        /// <summary>
        /// Bits 0 to 4 mark invoice, offer, confirmation, pack note and requisition; bit 5 is no
        /// compression and bit 6 save on invoice. The byte is streamed only when nonzero.
        /// </summary>
        byte _Flags;

        /// <summary>
        /// Packed user field bytes as read from the stream, kept until first unpacked through
        /// UserField.
        /// </summary>
        byte[] _CustomFields;

        /// <summary>
        /// Used in attachment sync.
        /// </summary>
        public Guid _DocumentGuid;

        /// <summary>
        /// Streamed only from save format 7 on.
        /// </summary>
        public short _SizeKB;

        /// <summary>
        /// This will be true when typtTableaddon data is empty - the item does not really exits - 
        /// used when navigating from Table View -> using keyboard to next to previous item
        /// </summary>
        internal bool IsEmpty;

        /// <summary>
        /// Needs both ids; a TableHeader master sets only the table id, so that alone does not make
        /// this true.
        /// </summary>
        public bool MasterIsSet()
        {
            return _TableId != 0 && _TableRowId != 0;
        }

        public Type GetMaster()
        {
            return typeof(Company);
        }

        /// <summary>
        /// Copies the company id, then picks the owning table and row from the master's class id. A
        /// Company master fills them in only while _TableId is still 0, so an owner set earlier is
        /// kept. Every other master first sets _TableId to its class id, and the inner switch may
        /// then replace it.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;

            int cid = MasterEntity.ClassId();
            switch (cid)
            {
                case Company.CLASS_ID:
                    if (_TableId == 0)
                    {
                        _TableId = Company.CLASS_ID;
                        _TableRowId = _CompanyId;
                    }
                    break;
                default:
                    _TableId = cid;
                    switch (_TableId)
                    {
                        // Table rows use their user field table id instead of their class id, and
                        // their RowId as the row.
                        case TableData.CLASS_ID:
                            var td = MasterEntity as TableData;
                            if (td != null)
                            {
                                _TableId = td.UserFieldTableId();
                                _TableRowId = td.RowId;
                            }
                            break;

                        case TableTrans.CLASS_ID:
                            var tt = MasterEntity as TableTrans;
                            if (tt != null)
                            {
                                _TableId = tt.UserFieldTableId();
                                _TableRowId = tt.RowId;
                            }
                            break;

                        // Only the table id changes here; _TableRowId keeps whatever it held
                        // before.
                        case TableHeader.CLASS_ID:
                            var th = MasterEntity as TableHeader;
                            if (th != null)
                                _TableId = th.ClassIdForTableData();
                            break;

                        // Points the attachment at the record behind the campaign member: the row
                        // comes from _DCRowId and the table from _DCType. A type outside the four
                        // cases leaves _TableId at the campaign member class id.
                        case CrmCampaignMember.CLASS_ID:
                            var cm = MasterEntity as CrmCampaignMember;
                            if (cm == null)
                                break;
                            _TableRowId = cm._DCRowId;
                            var mtype = (byte)cm._DCType;
                            switch (mtype)
                            {
                                case (byte)DCTypes.Debtor:
                                    _TableId = Debtor.CLASSID;
                                    break;
                                case (byte)DCTypes.Creditor:
                                    _TableId = Creditor.CLASSID;
                                    break;
                                case (byte)DCTypes.CrmContact:
                                    _TableId = CrmProspect.CLASSID;
                                    break;
                                case (byte)DCTypes.CrmLead:
                                    _TableId = Contact.CLASS_ID;
                                    break;
                            }
                            break;

                        // Items and variants also copy their _Photo into _RowId, tying this record
                        // to the item's image.
                        case InvItem.CLASSID: // item photo, use for master
                            var item = MasterEntity as InvItem;
                            if (item != null)
                            {
                                _TableRowId = item.RowId;
                                _RowId = item._Photo;
                            }
                            break;

                        case InvVariantDetail.CLASSID:
                            var variant = MasterEntity as InvVariantDetail;
                            if (variant != null)
                            {
                                _TableRowId = variant.RowId;
                                _RowId = variant._Photo;
                            }
                            break;

                        // Debtor orders, debtor offers and creditor orders flag the document for
                        // saving on the invoice. The row id comes from IdKey first and IRowId
                        // second, and stays unchanged if the master is neither.
                        default:
                            if (_TableId == DebtorOrder.CLASSID || _TableId == DebtorOffer.CLASSID || _TableId == CreditorOrder.CLASSID)
                                _SaveOnInvoice = true;

                            var ik = MasterEntity as IdKey;
                            if (ik != null)
                                _TableRowId = ik.RowId;
                            else
                            {
                                var row = (MasterEntity as IRowId);
                                if (row != null)
                                    _TableRowId = row.RowId;
                            }
                            break;
                    }
                    break;

            }
        }

        #region Save Invoice
        /// <summary>
        /// Document for internal use only.
        /// </summary>
        public bool _InternalDoc { get { return (_Flags & (1 << 6 | 1 << 4 | 1 << 3 | 1 << 2 | 1 << 1 | 1 << 0)) == (1 << 6); } }

        /// <summary>
        /// Each setter clears its bit and ORs it back in when value is true. For example, with
        /// _Flags 0x41, setting _Invoice to false gives 0x40. That makes _InternalDoc true, since
        /// it needs bit 6 set and bits 0 to 4 clear and ignores bit 5.
        /// </summary>
        public bool _Invoice { get { return (_Flags & (1 << 0)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 0)) | (value ? (1 << 0) : 0)); } }
        public bool _Offer { get { return (_Flags & (1 << 1)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 1)) | (value ? (1 << 1) : 0)); } }
        public bool _Confirmation { get { return (_Flags & (1 << 2)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 2)) | (value ? (1 << 2) : 0)); } }
        public bool _PackNote { get { return (_Flags & (1 << 3)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 3)) | (value ? (1 << 3) : 0)); } }
        public bool _Requisition { get { return (_Flags & (1 << 4)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 4)) | (value ? (1 << 4) : 0)); } }
        public bool _NoCompression { get { return (_Flags & (1 << 5)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 5)) | (value ? (1 << 5) : 0)); } }
        public bool _SaveOnInvoice { get { return (_Flags & (1 << 6)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 6)) | (value ? (1 << 6) : 0)); } }
        #endregion

        #region Hashcode and comparison

        /// <summary>
        /// When the other record has a table id, equality needs the same table, row, Uid and
        /// _Created; otherwise the result comes from the == operator on the two references.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TableAddOnData;
            if (o != null && o._TableId != 0)
                return _TableId == o._TableId && _TableRowId == o._TableRowId && _Uid == o._Uid && _Created == o._Created;
            return this == o;
        }

        /// <summary>
        /// Product of the four values, so a zero Uid or row id gives a hash of 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (_TableId * _TableRowId * _Uid * _Created.GetHashCode());
        }

        public Type BaseEntityType()
        {
            return typeof(TableAddOnData);
        }
        #endregion

        #region persistance Read/Write
        /// <summary>
        /// Maps the client API version to a save format: 86 and up gives 7, 85 gives 6, 84 gives 5,
        /// 83 gives 4, 74 to 82 gives 3, and below 74 gives 2. For example, client 80 gets format
        /// 3, which has a URL but no column mask.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 86)
                return 7;
            if (ClientAPIVersion >= 85)
                return 6;
            if (ClientAPIVersion >= 84)
                return 5;
            if (ClientAPIVersion >= 83)
                return 4;
            if (ClientAPIVersion >= 74)
                return 3;
            return 2;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Writes the record as a delta against w.clientParm. From format 5 a column mask leads the
        /// record; earlier formats write no mask and assume a fixed one.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int columnMask;
            var obj = w.clientParm as TableAddOnData;
            if (SaveVersion >= 5)
            {
                if (obj != null)
                {
                    // Bits 0 to 4 flag a changed table id, row id, Uid (with user name), document
                    // type and group compared with the previous record. For example, a previous
                    // record with the same table but row 10 instead of 11 sets only bit 1, so the
                    // mask starts as 2.
                    columnMask =
                        ((_TableId != obj._TableId) ? 1 << 0 : 0) |
                        ((_TableRowId != obj._TableRowId) ? 1 << 1 : 0) |
                        ((_Uid != obj._Uid) ? 1 << 2 : 0) |
                        ((_DocumentType != obj._DocumentType) ? 1 << 3 : 0) |
                        ((_Group != obj._Group) ? 1 << 4 : 0);
                }
                else
                    columnMask = ((1 << 5) - 1);

                // Bits 5 to 8 record whether flags, URL, user fields and update time are present
                // at all, regardless of the previous record; nonzero flags would turn the mask 2
                // from above into 34.
                if (_Flags != 0)
                    columnMask = columnMask | (1 << 5);

                if (_Url != null)
                    columnMask = columnMask | (1 << 6);

                if (_CustomFields != null)
                    columnMask = columnMask | (1 << 7);
                else if(userFields != null)
                    columnMask = columnMask | (1 << 7);

                // Format 6 writes the mask as a variable-length number so bit 8 fits. Format 5
                // writes one byte, which holds bits 0 to 7, and bit 8 is set only from format 6.
                if (SaveVersion >= 6)
                {
                    if (Streaming.HasValue(_UpdatedAt))
                        columnMask = columnMask | (1 << 8);
                    w.writeNum(columnMask);
                }
                else
                    w.write((Byte)columnMask);
            }
            else
            {
                // Formats below 5 act as if bits 0 to 6 were set (127): every field except user
                // fields and update time. Formats below 3 also drop the URL bit, leaving 63.
                columnMask = (1 << 7) - 1;
                if (SaveVersion < 3)
                    columnMask = columnMask - (1 << 6);
            }

            if ((columnMask & (1 << 0)) != 0)
                w.writeNum(_TableId);

            if ((columnMask & (1 << 1)) != 0)
                w.writeNum(_TableRowId);

            // _RowId has no mask bit and is written for every record from format 4 on.
            if (SaveVersion >= 4)
                w.writeNum(_RowId);

            if ((columnMask & (1 << 2)) != 0)
                w.writeNum(_Uid);

            // Creation time, text and data bytes are written for every record whatever the mask
            // says.
            StreamingManager.writeSmallDateTime(_Created, w);

            if ((columnMask & (1 << 8)) != 0)
                Streaming.writeSmallDateTime(_UpdatedAt, w);

            if ((columnMask & (1 << 5)) != 0)
                w.write(_Flags);

            if ((columnMask & (1 << 3)) != 0)
                w.write((byte)_DocumentType);

            w.write(_Text);

            if ((columnMask & (1 << 6)) != 0)
                w.write(_Url);

            if (SaveVersion >= 7)
                w.writeNum(_SizeKB);

            // The user name shares the Uid bit, so it is written only when Uid changed or there is
            // no previous record.
            if ((columnMask & (1 << 2)) != 0)
                Streaming.writeString(_UserName, w);

            if ((columnMask & (1 << 4)) != 0)
                Streaming.writeString(_Group, w);

            StreamingManager.writeBytes(_Data, w);

            // Set before the user fields go out; the next record is compared against this one.
            w.clientParm = this;

            if ((columnMask & (1 << 7)) != 0)
            {
                // Taken from the writer before packing because UserFieldDef looks up field
                // definitions by company.
                _CompanyId = w.CompanyId;
                // An unpacked row is packed against the current definitions, and the packed buffer
                // is released after writing. Without a row, the raw _CustomFields bytes are
                // written unchanged.
                var packed = userFields?.PackFieldsInStreamingManager(UserFieldDef());
                if (packed != null)
                {
                    w.writeBytes(packed);
                    packed.Release();
                }
                else
                    Streaming.writeBytes(_CustomFields, w);
            }
        }

        /// <summary>
        /// Reads formats 2 to 7, rebuilding the mask the same way saveFields built it. Fields whose
        /// bit is clear are copied from r.clientParm, the record read just before, so records must
        /// be read in the order they were written.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 7)
                VersionException.Exit(this, SavedWithVersion);

            var obj = r.clientParm as TableAddOnData;

            int columnMask;

            if (SavedWithVersion >= 6)
                columnMask = (int)r.readNum();
            else if (SavedWithVersion >= 5)
                columnMask = r.readByte();
            else
            {
                columnMask = (1 << 7) - 1;
                if (SavedWithVersion < 3)
                    columnMask -= 1 << 6;
            }

            // The company comes from the reader, not from the stream.
            _CompanyId = r.CompanyId;

            if ((columnMask & (1 << 0)) != 0)
                _TableId = (int)r.readNum();
            else _TableId = obj._TableId;

            if ((columnMask & (1 << 1)) != 0)
                _TableRowId = (int)r.readNum();
            else _TableRowId = obj._TableRowId;

            if (SavedWithVersion >= 4)
                _RowId = (int)r.readNum();

            if ((columnMask & (1 << 2)) != 0)
                _Uid = (int)r.readNum();
            else _Uid = obj._Uid;

            _Created = StreamingManager.readSmallDateTime(r);
            // A missing update time loads as DateTime.MinValue and missing flags as 0 rather than
            // being copied from the previous record. This mirrors saveFields, which sets bit 8
            // only when a time is present and bit 5 only for nonzero flags.
            if ((columnMask & (1 << 8)) != 0)
                _UpdatedAt = StreamingManager.readSmallDateTime(r);
            else
                _UpdatedAt = DateTime.MinValue;

            if ((columnMask & (1 << 5)) != 0)
                _Flags = r.readByte();
            else 
                _Flags = 0;

            if ((columnMask & (1 << 3)) != 0)
                _DocumentType = (FileextensionsTypes)r.readByte();
            else _DocumentType = obj._DocumentType;

            // Text is capped at 1000 characters and the URL at 255; the current value is passed
            // along to readStringClientOrg.
            _Text = Streaming.readStringClientOrg(r, _Text, 1000);
            if ((columnMask & (1 << 6)) != 0)
                _Url = Streaming.readStringClientOrg(r, _Url, 255);
            else
                _Url = null;

            // Format 7 and later carry the size; older records leave _SizeKB as it was.
            if (SavedWithVersion >= 7)
                _SizeKB = (short)r.readNum();

            if ((columnMask & (1 << 2)) != 0)
                _UserName = r.readString();
            else _UserName = obj._UserName;

            if ((columnMask & (1 << 4)) != 0)
                _Group = Streaming.ReadKeyStr(r, typeof(AttachmentGroup));
            else _Group = obj._Group;

            _Data = StreamingManager.readBytes(r);
            if ((columnMask & (1 << 9)) != 0)
                _DocumentGuid = r.GetGuid();
            // Set before the user fields are read, matching the write order.
            r.clientParm = this;

            if ((columnMask & (1 << 7)) != 0)
            {
                _CustomFields = Streaming.readBytes(_CustomFields, r, out var same);
                // The unpacked user fields are dropped unless readBytes reported the bytes
                // unchanged and the reader is not for internal use; this keeps userFields from going
                // stale against the new _CustomFields.
                if (r.InternalUse || !same)
                    userFields = null;
            }
            else
            {
                // Without the user field bit, both representations are cleared.
                _CustomFields = null;
                userFields = null;
            }
        }
        #endregion

        #region User Field methods
        /// <summary>
        /// Reads from the unpacked row if one exists. Otherwise it unpacks through UserField only
        /// when packed bytes exist, and returns null when neither holds anything.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            if (userFields != null)
                return userFields[index];
            else
            {
                if (_CustomFields != null)
                    return UserField[index];
                else
                    return null;
            }
        }

        /// <summary>
        /// Typed getters pass TableFieldDataRowBase the existing row, a freshly unpacked one, or
        /// null when the record has no user fields.
        /// </summary>
        public long GetUserFieldInt64(int index)
        {
            return TableFieldDataRowBase._getInt64(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRowBase._getDateTime(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRowBase._getDateTimeNull(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRowBase._getDouble(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public Single GetUserFieldSingle(int index)
        {
            return TableFieldDataRowBase._getSingle(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRowBase._getBoolean(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        public string GetUserFieldString(int index)
        {
            return TableFieldDataRowBase._getString(userFields ?? ((_CustomFields != null) ? UserField : null), index);
        }

        /// <summary>
        /// Name overloads resolve the index with GetUserFieldIndex for this company and class id,
        /// then call the index overloads.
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

        public Single GetUserFieldSingle(string Name)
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

        public void SetUserFieldSingle(string Name, Single value)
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
        /// Writes into an existing row. With no row, it creates one through UserField only when the
        /// value is not the type's default or packed bytes exist, so setting 0 on a record without
        /// user fields allocates nothing.
        /// </summary>
        public void SetUserFieldInt64(int index, long value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != 0 || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                // DateTime.MinValue counts as the default here, just as null, 0, false and an
                // empty string do in the sibling setters.
                if (value != DateTime.MinValue || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != null || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != 0d || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldSingle(int index, Single value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != 0f || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (value != false || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else
            {
                if (!String.IsNullOrEmpty(value) || _CustomFields != null)
                    UserField.setValue(index, value);
            }
        }

        public int UserFieldTableId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Field definitions for this company and class id, so _CompanyId must be set before
        /// calling.
        /// </summary>
        public TableField[] UserFieldDef()
        {
            return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }

        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }

        /// <summary>
        /// Goes through UserField, so packed bytes get unpacked or a row is created on first use.
        /// </summary>
        public object GetUserField(string Name)
        {
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }

        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }

        /// <summary>
        /// Also goes through UserField, so it unpacks or creates the row before assigning.
        /// </summary>
        public void SetUserFieldIdx(int index, object value)
        {
            UserField[index] = value;
        }

        public IEnumerable<UserDefinedField> UserFields => UserFieldDef();

        /// <summary>
        /// Replaces the user fields with a row built from the given values and drops the packed
        /// bytes, leaving the new row as the only source.
        /// </summary>
        public void SetUserFields(object[] Values)
        {
            this.userFields = new TableFieldDataRow(Values);
            _CustomFields = null;
        }

        /// <summary>
        /// On first access, unpacks _CustomFields for this company and class id, then nulls
        /// _CustomFields so the row is the only copy.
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
            // Assigning here leaves _CustomFields as it is; saveFields writes this row whenever
            // one is set.
            set
            {
                userFields = value;
            }
        }
        #endregion

        /// <summary>
        /// The setter takes effect only while _CompanyId is 0, so a value set earlier cannot be
        /// replaced through this property.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public bool IsWebUrl
        {
            get
            {
                return _Url != null && (_Url.StartsWith("http", StringComparison.OrdinalIgnoreCase) || _Url.StartsWith("www", StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Copies owner identity, photo reference, flags and document type only; data, Uid, text,
        /// URL, dates and user fields keep their own values.
        /// </summary>
        public void Copy(TableAddOnData o)
        {
            _CompanyId = o._CompanyId;
            _TableId = o._TableId;
            _TableRowId = o._TableRowId;
            _RowId = o._RowId;
            _Flags = o._Flags;
            _DocumentType = o._DocumentType;
        }
    }

    /// <summary>
    /// Change-log entry recording an action on one row of a table, with its time, Uid and user
    /// name.
    /// </summary>
    public class TableChangeLog : TorlatecChildEntity
    {
        public const int CLASSID = 64;

        public int _CompanyId;

        public int _TableId;
        public int _TableRowId;
        public int _Uid;
        public byte _Action;
        public DateTime _Time;
        public String _UserName;

        /// <summary>
        /// Only the table id is required here, unlike the attachment record.
        /// </summary>
        public bool MasterIsSet()
        {
            return _TableId != 0;
        }

        public Type GetMaster()
        {
            return typeof(Company);
        }

        /// <summary>
        /// The table id is the master's class id; the row id comes from IdKey, else from IRowId,
        /// else stays unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _TableId = MasterEntity.ClassId();
            _CompanyId = MasterEntity.CompanyId;
            var ik = MasterEntity as IdKey;
            if (ik != null)
                _TableRowId = ik.RowId;
            else
            {
                var row = (MasterEntity as IRowId);
                if (row != null)
                    _TableRowId = row.RowId;
            }
        }

        /// <summary>
        /// When the other entry has a nonzero Uid, it compares table and row only; otherwise the
        /// result comes from the == operator on the references.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TableChangeLog;
            if (o != null && o._Uid != 0)
                return _TableId == o._TableId && _TableRowId == o._TableRowId;
            return this == o;
        }

        public override int GetHashCode()
        {
            return (_TableId * _TableRowId);
        }

        public Type BaseEntityType()
        {
            return typeof(TableChangeLog);
        }

        #region persistance Read/Write
        /// <summary>
        /// Client API below 73 gets format 2, which has no mask; every other client gets format 3.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 73)
                return 2;
            return 3;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Format 3 writes a one-byte mask flagging a changed time, Uid (with user name), action
        /// and table id compared with the entry in w.clientParm. With no previous entry, or in
        /// format 2, all four bits (15) are set and format 2 writes no mask byte.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int columnMask;
            var obj = w.clientParm as TableChangeLog;
            if (obj != null && SaveVersion >= 3)
            {
                columnMask =
                    ((_Time != obj._Time) ? 1 << 0 : 0) |
                    ((_Uid != obj._Uid) ? 1 << 1 : 0) |
                    ((_Action != obj._Action) ? 1 << 2 : 0) |
                    ((_TableId != obj._TableId) ? 1 << 3 : 0);
            }
            else
                columnMask = ((1 << 4) - 1);

            if (SaveVersion >= 3)
                w.writeByte((byte)columnMask);

            if ((columnMask & (1 << 3)) != 0)
                w.writeNum(_TableId);

            // The row id has no bit and is written for every entry.
            w.writeNum(_TableRowId);

            if ((columnMask & (1 << 1)) != 0)
                w.writeNum(this._Uid);

            if ((columnMask & (1 << 0)) != 0)
                StreamingManager.writeSmallDateTime(_Time, w);
            if ((columnMask & (1 << 2)) != 0)
                w.writeByte(_Action);

            if ((columnMask & (1 << 1)) != 0)
                Streaming.writeString(this._UserName, w);
            w.clientParm = this;
        }

        /// <summary>
        /// Mirrors saveFields: fields whose bit is clear are copied from r.clientParm, the entry
        /// read just before.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 2 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            int columnMask;
            var obj = r.clientParm as TableChangeLog;
            if (SavedWithVersion >= 3)
                columnMask = r.readByte();
            else
                columnMask = (1 << 4) - 1;

            _CompanyId = r.CompanyId;

            if ((columnMask & (1 << 3)) != 0)
                _TableId = (int)r.readNum();
            else _TableId = obj._TableId;

            _TableRowId = (int)r.readNum();

            if ((columnMask & (1 << 1)) != 0)
                _Uid = (int)r.readNum();
            else _Uid = obj._Uid;

            if ((columnMask & (1 << 0)) != 0)
                _Time = StreamingManager.readSmallDateTime(r);
            else _Time = obj._Time;

            if ((columnMask & (1 << 2)) != 0)
                _Action = r.readByte();
            else _Action = obj._Action;

            // A null name string keeps the current _UserName unless _Uid is 0, in which case the
            // name is cleared.
            if ((columnMask & (1 << 1)) != 0)
            {
                string readStr = r.readString();
                if (readStr != null)
                    _UserName = readStr;
                else if (_Uid == 0)
                    _UserName = null;
            }
            else _UserName = obj._UserName;
            r.clientParm = this;
        }
        #endregion

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int TableId { get { return _TableId; } }
        public int TableRowId { get { return _TableRowId; } }
        public int Uid { get { return _Uid; } }
        public byte Action { get { return _Action; } }
        public DateTime Time { get { return _Time; } }
    }

    /// <summary>
    /// Named template bytes for a table, identified by table id and name; _Default is its only
    /// flag.
    /// </summary>
    public class TableTemplate : TorlatecChildEntity
    {
        int _CompanyId;

        public int _TableId;
        public string _Name;
        public byte[] _Template;
        byte _Flags;

        public bool MasterIsSet()
        {
            return _TableId != 0;
        }

        public Type GetMaster()
        {
            return typeof(Company);
        }

        /// <summary>
        /// The table id comes from the master's class id; templates have no row id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _TableId = MasterEntity.ClassId();
            _CompanyId = MasterEntity.CompanyId;
        }

        #region Save Invoice
        public bool _Default { get { return (_Flags & (1 << 0)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 0)) | (value ? (1 << 0) : 0)); } }
        #endregion

        #region Hashcode and comparison

        /// <summary>
        /// Compares table and name when the other template has a name; otherwise the result comes
        /// from the == operator on the references.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TableTemplate;
            if (o != null && o._Name != null)
                return _TableId == o._TableId && _Name == o._Name;
            return this == o;
        }

        /// <summary>
        /// The +1 keeps a table id of 0 from making every hash 0; table 0 simply yields the name
        /// hash times 1.
        /// </summary>
        public override int GetHashCode()
        {
            return (_TableId + 1) * Util.GetHashCode(_Name);
        }

        public Type BaseEntityType()
        {
            return typeof(TableTemplate);
        }
        #endregion

        #region persistance Read/Write
        /// <summary>
        /// Client API 70 and up gets format 2, which adds the flag byte.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 70)
                return 2;
            return 1;
        }

        public int ClassId()
        {
            return 146;
        }

        /// <summary>
        /// No delta mask: every field is written for each template, and the flags only from format
        /// 2 on.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_TableId);
            w.write(_Name);
            Streaming.writeBytes(_Template, w);
            if (SaveVersion >= 2)
                w.writeByte(_Flags);
        }

        /// <summary>
        /// Format 1 records leave _Flags, and so _Default, as they were; the name is capped at 40
        /// characters.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;

            _TableId = (int)r.readNum();

            _Name = Streaming.readStringClientOrg(r, _Name, 40);
            _Template = Streaming.readBytes(r);
            if (SavedWithVersion >= 2)
                _Flags = r.readByte();
        }
        #endregion

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
