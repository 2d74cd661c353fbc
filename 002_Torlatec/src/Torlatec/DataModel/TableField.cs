using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.Script;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Definition of one user-defined field. Flags and layout hints are packed into _Flags and
    /// written in a versioned binary format whose optional parts are chosen by a leading presence
    /// byte.
    /// </summary>
    public class TableField : TorlatecChildEntity, UserDefinedField
    {
        /// <summary>
        /// Fallback lookup used by GetUserFieldIndex when the company cache has no index for the
        /// name.
        /// </summary>
        public delegate Int32 GetUserFieldIndexDl(int CompanyId, int TableId, string Name);
        public static GetUserFieldIndexDl dlgGetUserFieldIndex;
        public const int CLASSID = 63;

        const int FLAG_DELETE = 1;
        const int FLAG_MANDATORY = 2;
        const int FLAG_HIDE = 4;
        const int FLAG_READONLY = 8;
        const int FLAG_PRIMARYKEY = 16;
        const int FLAG_MULTILINE = 32;
        const int FLAG_UNICODE = 64;
        const int FLAG_NOTNULLVALUES = 128;
        /// <summary>
        /// Two-bit integer size field in bits 8 and 9. 768 is 3 &lt;&lt; 8.
        /// </summary>
        const int FLAGS_INTSIZE = 768;
        const int FLAGS_INTSIZEVALUE = 3;
        /// <summary>
        /// Two-bit date type field in bits 10 and 11. 3072 is 3 &lt;&lt; 10.
        /// </summary>
        const int FLAGS_DATETYPE = 3072;
        const int FLAGS_DATETYPEVALUE = 3;
        const int FLAG_MATH = 4096;
        const int FLAG_MULTISELECTION = 8192;
        const int FLAG_HIDEINGRID = 16384;

        /// <summary>
        /// Presence bits for the byte written before the field body in save versions 4 and later.
        /// They are separate from the _Flags bits.
        /// </summary>
        const int FLDPROMPT = 1;
        const int FLDFORMAT = 2;
        const int FLDGROUPNAME = 4;
        const int FLDREFTABLE = 8;
        const int FLDLENGTH = 16;
        const int FLDMAXWIDTH = 32;
        const int FLDORDER = 64;

        internal object LastValue;
        /// <summary>
        /// Enums supported on Fields. This is the sequensce of fields with , like enums seperated
        /// </summary>
        public string[] EnumLst;
        int _CompanyId;
        /// <summary>
        /// Gets or sets the company id.
        /// </summary>
        public int CompanyId
        {
            get { return _CompanyId; }
            // The company id can be set only once. Later assignments are ignored until it is reset
            // by SetMaster or by loading.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        int _TableId;
        /// <summary>
        /// Gets the object id of the table holding the field.
        /// </summary>
        public int TableId { get { return _TableId; } }

        short _FieldNo;
        /// <summary>
        /// Gets the field number of the field.
        /// </summary>
        public int FieldNo { get { return _FieldNo; } }

        short _Flags;              // bit 0 Delete, 1 Mandatory, 2 Hide, 3 ReadOnly, 4 PrimaryKey, 5 MultiLine, 6 Unicode,  >7 NotNullOnServer, 9/8 Integer size,  10/11 DateType
        public CustomTypeCode _FieldType;
        public Int32 _Length;
        /// <summary>
        ///  Declare the column width to be used as default value when this record is used in layouts (combo, grid, popup, form etc)
        /// </summary>
        public Int32 _MaxWidth;
        /// <summary>
        ///  Declare where this record should be shown in the combo, grid, popup or form. The value 0 = ignore, if not set and use the same as FieldNo on torlatecuserTable
        /// </summary>
        public byte _Order;
        public string _Name;
        public string _Prompt;
        public string _Format;
        public string _GroupName;
        public string _RefTable;
        internal byte FieldTypeInternal() { return (byte)_FieldType; }

        /// <summary>
        /// Gets the field property name.
        /// </summary>
        public string PropName { get { return _Name; } }
        /// <summary>
        /// Gets the field index.
        /// </summary>
        public int Index { get { return _FieldNo - 1; } }
        /// <summary>
        /// A field counts as attached to a master only once SetMaster or loading has set a nonzero
        /// table id.
        /// </summary>
        public bool MasterIsSet() { return _TableId != 0; }
        public Type GetMaster() { return typeof(TableData); }
        /// <summary>
        /// Takes the company and table id from the master. Table rows and headers replace the class
        /// id with the id their user fields are keyed by. The field number is reset to 0, so
        /// equality falls back to reference comparison.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            _TableId = MasterEntity.ClassId();
            _FieldNo = 0;
            if (_TableId == TableData.CLASS_ID)
            {
                var td = MasterEntity as TableData;
                if (td != null)
                    _TableId = td.UserFieldTableId();
            }
            else if (_TableId == TableTrans.CLASS_ID)
            {
                var td = MasterEntity as TableTrans;
                if (td != null)
                    _TableId = td.UserFieldTableId();
            }
            else if (_TableId == TableHeader.CLASS_ID)
            {
                var td = MasterEntity as TableHeader;
                if (td != null)
                    _TableId = td.ClassIdForTableData();
            }
        }

        /// <summary>
        /// Returns the zero-based index of a named user field, or -1. The company cache is tried
        /// first, then the static delegate. A CompanyId of 0 throws because no company could be
        /// resolved.
        /// </summary>
        public static int GetUserFieldIndex(int CompanyId, int TableId, string Name)
        {
            if (CompanyId == 0)
                throw new TorlatecException(string.Format("CompanyId not set for TableId={0}, Field={1} in call GetUserFieldIndex(). Call SetMaster(api) first", TableId, Name));
            var Comp = Company.Get(CompanyId);
            if (Comp != null)
            {
                var i = Comp.GetUserFieldIndex(TableId, Name);
                if (i >= 0)
                    return i;
            }
            if (dlgGetUserFieldIndex != null)
                return dlgGetUserFieldIndex(CompanyId, TableId, Name);
            return -1;
        }

        public static object GetUserField(int CompanyId, int TableId, TableFieldDataRow UserField, string Name)
        {
            // A negative index means the name is unknown, so null is returned without touching the
            // row.
            var i = GetUserFieldIndex(CompanyId, TableId, Name);
            if (i < 0)
                return null;
            return UserField[i];
        }

        /// <summary>
        /// Returns false and leaves the row unchanged when the name cannot be resolved.
        /// </summary>
        public static bool SetUserField(int CompanyId, int TableId, TableFieldDataRow UserField, string Name, object obj)
        {
            var i = GetUserFieldIndex(CompanyId, TableId, Name);
            if (i >= 0)
            {
                UserField[i] = obj;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Editable only when none of Delete, Hide or ReadOnly is set.
        /// </summary>
        public bool _IsEditable { get { return (_Flags & (FLAG_DELETE | FLAG_HIDE | FLAG_READONLY)) == 0; } }

        /// <summary>
        /// Gets or sets the field should be deleted or not. Every field deleted will be set back to default value, data is lost when a column is changed to deleted.
        /// </summary>
        public bool _Delete { get { return (_Flags & FLAG_DELETE) != 0; } set { _Flags = (short)((_Flags & ~FLAG_DELETE) | (value ? FLAG_DELETE : 0)); } }

        /// <summary>
        /// Gets or sets the mandatory flag. If the field is mandatory, a value must be specified otherwise a javascript failure occure when trying to save a row. <info kbid='10128'/>
        /// </summary>
        public bool _Mandatory { get { return (_Flags & FLAG_MANDATORY) != 0; } set { _Flags = (short)((_Flags & ~FLAG_MANDATORY) | (value ? FLAG_MANDATORY : 0)); } }
        /// <summary>
        /// Gets or sets the hide flag. If hide it will not be shown in the design view as a column.
        /// </summary>
        public bool _Hide { get { return (_Flags & FLAG_HIDE) != 0; } set { _Flags = (short)((_Flags & ~FLAG_HIDE) | (value ? FLAG_HIDE : 0)); } }
        /// <summary>
        /// Gets or sets the read only flag. If the field is in read only mode the column will be displayed as text without the ability to edit, inline edit in a grid will not be possible.
        /// </summary>
        public bool _ReadOnly { get { return (_Flags & FLAG_READONLY) != 0; } set { _Flags = (short)((_Flags & ~FLAG_READONLY) | (value ? FLAG_READONLY : 0)); } }
        /// <summary>
        /// Gets or sets the primary key flag. This flag only have an effect on fields holding a number <see cref="Torlatec.DataModel.NumberSeriesLine">NumberSeriesLine</see> has a list of setup of numberseries.
        /// </summary>
        public bool _PrimaryKey { get { return (_Flags & FLAG_PRIMARYKEY) != 0; } set { _Flags = (short)((_Flags & ~FLAG_PRIMARYKEY) | (value ? FLAG_PRIMARYKEY : 0)); } }
        /// <summary>
        /// Gets or sets the multi line flag. If set to true the it will be possible to write more than one line in the field (Carriage Returns are possible). This flag has an effect on EDM - UI and will open multi line edit boxes in the UI.
        /// </summary>
        public bool _MultiLine { get { return (_Flags & FLAG_MULTILINE) != 0; } set { _Flags = (short)((_Flags & ~FLAG_MULTILINE) | (value ? FLAG_MULTILINE : 0)); } }
        /// <summary>
        /// Gets or sets the unicode flag. UTF8 is used when passing information between the client and server. the standard used is that the DB will be Unicode (big endian)  
        /// </summary>
        public bool _Unicode { get { return (_Flags & FLAG_UNICODE) != 0; } set { _Flags = (short)((_Flags & ~FLAG_UNICODE) | (value ? FLAG_UNICODE : 0)); } }
        /// <summary>
        /// Gets or sets the null values flag. If the field is not allowed to hold null then set this to false
        /// </summary>
        public bool _NullValues { get { return (_Flags & FLAG_NOTNULLVALUES) == 0; } set { _Flags = (short)((_Flags & ~FLAG_NOTNULLVALUES) | (value ? 0 : FLAG_NOTNULLVALUES)); } }
        /// <summary>
        /// Gets or sets the integer size flag. This flag only have an effect if a fields store an Int. 1 - Int16, 2 - Int32, 3 - Int64
        /// </summary>
        public int _IntSize { get { return (_Flags & FLAGS_INTSIZE) >> 8; } set { _Flags = (Int16)((_Flags & ~FLAGS_INTSIZE) | ((value & FLAGS_INTSIZEVALUE) << 8)); } }

        /// <summary>
        /// Not Used, should be removed
        /// </summary>
        public int _DateType { get { return (_Flags & FLAGS_DATETYPE) >> 10; } set { _Flags = (short)((_Flags & ~FLAGS_DATETYPE) | ((value & FLAGS_DATETYPEVALUE) << 10)); } }

        /// <summary>
        /// Gets or sets if the field should be visible in the data module 
        /// </summary>
        public bool _Math { get { return (_Flags & FLAG_MATH) != 0; } set { _Flags = (short)((_Flags & ~FLAG_MATH) | (value ? FLAG_MATH : 0)); } }
        /// <summary>
        /// When the field format contains an enum, update so more than one value is sellectable at a given time. If this flag is set, the flag _MULTILINE cannot be set.
        /// </summary>
        public bool _MultiSelection { get { return (_Flags & FLAG_MULTISELECTION) != 0; } set { _Flags = (short)((_Flags & ~FLAG_MULTISELECTION) | (value ? FLAG_MULTISELECTION : 0)); } }
        /// <summary>
        /// if hide in grid, the column will only be displayed in a form and in reports
        /// </summary>
        public bool _HideInGrid { get { return (_Flags & (FLAG_HIDEINGRID | FLAG_HIDE)) != 0; } set { _Flags = (short)((_Flags & ~FLAG_HIDEINGRID) | (value ? FLAG_HIDEINGRID : 0)); } }

        #region Infrastructure

        /// <summary>
        /// Returns true if obj is equal to this.
        /// </summary>
        /// <param name="obj">The reference object</param>
        /// <returns>true if this is the same as obj</returns>
        public override bool Equals(object obj)
        {
            // Fields with both a table id and a field number compare by that pair. Otherwise only
            // the same instance is equal.
            if (obj is TableField n)
            {
                if (n._TableId != 0 && n._FieldNo != 0)
                    return _TableId == n._TableId && _FieldNo == n._FieldNo;
            }
            return this == obj;
        }
        /// <summary>
        /// Returns the hashcode for the row
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            // Consistent with Equals: equal (table, field) pairs give equal hashes. Example: table
            // 70000, field 2 gives 210000. The product can overflow and wrap, which is harmless
            // for a hash.
            return _TableId * (_FieldNo + 1);
        }
        #endregion
        #region BaseAPI
        /// <summary>
        /// Return the type of this class instance. Equal to typeof(TableField)
        /// </summary>
        /// <returns></returns>
        public Type BaseEntityType() { return typeof(TableField); }

        /// <summary>
        /// Returns the version of the object, 1.x,  0 = No support for CSharpVersion
        /// </summary>
        /// <param name="ClientAPIVersion">Clients Version</param>
        /// <returns></returns>
        public Int32 Version(Int32 ClientAPIVersion)
        {
            // Maps the client API version to the save format. Below 64 gives 2, 64 to 79 gives 3,
            // 80 to 87 gives 4, and 88 or higher gives 5. loadFields accepts only 2 through 5.
            return ClientAPIVersion < 88
                  ? ClientAPIVersion < 80
                         ? ClientAPIVersion < 64 ? 2 : 3
                      : 4
                  : 5;
        }

        /// <summary>
        /// Returns the id of the actual savable table. Equal to CLASS-ID
        /// </summary>
        /// <returns></returns>
        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Save all values not equal to default values. Please remember that all fields must start with a boolean indicator telling if the field
        /// is serialized or not. Use values that have to not equal to default values to avoid storing too much information, that will have a negative performance impact.
        /// </summary>
        /// <param name="w">The actual writer returning a byte stream</param>
        /// <param name="SaveVersion">The current version of the object being serialized</param>
        public void saveFields(CustomWriter w, Int32 SaveVersion)
        {
            int flds = 0;
            // Version 4 and later write a presence byte so null or default members can be skipped.
            // Order (FLDORDER) exists only from version 5. Older versions always write prompt,
            // format, group name, reference table and length.
            if (SaveVersion >= 4)
            {
                if (_Prompt != null) flds |= FLDPROMPT;
                if (_Format != null) flds |= FLDFORMAT;
                if (_GroupName != null) flds |= FLDGROUPNAME;
                if (_RefTable != null) flds |= FLDREFTABLE;
                if (Streaming.HasValue(_Length)) flds |= FLDLENGTH;
                if (Streaming.HasValue(_MaxWidth)) flds |= FLDMAXWIDTH;
                if (Streaming.HasValue(_Order) && SaveVersion >= 5) flds |= FLDORDER;
                w.write((byte)flds);
            }
            else
                flds = FLDPROMPT | FLDFORMAT | FLDGROUPNAME | FLDREFTABLE | FLDLENGTH;
            // The write order here must match the read order in loadFields exactly, because there
            // are no field tags in the stream.
            w.writeNum(_TableId);
            StreamingManager.writeShortId(_FieldNo, w);
            // Before version 3 the flags fit in one byte, so bits 8 and up, including int size and
            // date type, are lost for old clients.
            if (SaveVersion >= 3)
            {
                w.writeNum(_Flags);
                if ((flds & FLDLENGTH) != 0)
                    Streaming.writeNum(_Length, w);
            }
            else
                w.write((byte)_Flags);
            // Spaces in the name become underscores, so it can be used as a property name. A null
            // name is written as a single zero byte.
            if (_Name != null)
                w.write(_Name.Replace(' ', '_'));
            else
                w.writeByte0();
            if ((flds & FLDPROMPT) != 0) w.write(_Prompt);
            if ((flds & FLDFORMAT) != 0) w.write(_Format);
            if ((flds & FLDGROUPNAME) != 0) w.write(_GroupName);
            if ((flds & FLDREFTABLE) != 0) w.write(_RefTable);
            if ((flds & FLDMAXWIDTH) != 0) Streaming.writeNum(_MaxWidth, w);
            if ((flds & FLDORDER) != 0) w.write(_Order);
            w.write((byte)_FieldType);
        }

        /// <summary>
        /// Load a value stream generated by the client into the actual object.
        /// </summary>
        /// <param name="r">The actual reader</param>
        /// <param name="SavedWithVersion">Version of the object to save</param>
        public void loadFields(CustomReader r, Int32 SavedWithVersion)
        {
            // Versions outside 2 to 5 are rejected before any bytes are consumed.
            if (SavedWithVersion < 2 || SavedWithVersion > 5)
                VersionException.Exit(this, SavedWithVersion);
            int flds;
            if (SavedWithVersion >= 4)
                flds = r.readByte();
            else
                flds = FLDPROMPT | FLDFORMAT | FLDGROUPNAME | FLDREFTABLE | FLDLENGTH;
            // The company comes from the reader, not the stream.
            _CompanyId = r.CompanyId;
            _TableId = (Int32)r.readNum();
            _FieldNo = StreamingManager.readShortId(r);
            if (SavedWithVersion >= 3)
            {
                _Flags = (Int16)r.readNum();
                if ((flds & FLDLENGTH) != 0)
                    _Length = Streaming.readNum16Null(r);
            }
            else
                _Flags = r.readByte();

            // The numeric second argument is a length bound per member: 20 for the name, 50 for
            // the prompt, 200 for the format, and 30 for the group name and reference table.
            _Name = Streaming.readString(r, 20);
            if ((flds & FLDPROMPT) != 0) _Prompt = Streaming.readString(r, 50);
            if ((flds & FLDFORMAT) != 0) _Format = Streaming.readString(r, 200);
            if ((flds & FLDGROUPNAME) != 0) _GroupName = Streaming.readString(r, 30);
            if ((flds & FLDREFTABLE) != 0) _RefTable = Streaming.readString(r, 30);
            if ((flds & FLDMAXWIDTH) != 0) _MaxWidth = Streaming.readNum16Null(r);
            if ((flds & FLDORDER) != 0) _Order = Streaming.readByteNull(r);
            _FieldType = (CustomTypeCode)r.readByte();
        }
        #endregion

        internal byte fieldtype { get { return (byte)_FieldType; } }

        /// <summary>
        /// Gets the type of the field value.
        /// </summary>
        public Type PropertyType
        {
            // CLR type used for values of this field. Unknown and HTML types fall back to string.
            get
            {
                switch (_FieldType)
                {
                    case CustomTypeCode.String:
                    case CustomTypeCode.FreeSize:
                        return typeof(string);
                    case CustomTypeCode.Money:
                        return typeof(double);
                    case CustomTypeCode.Percentage:
                        return typeof(double);
                    case CustomTypeCode.Boolean:
                        return typeof(bool);
                    case CustomTypeCode.Date:
                    case CustomTypeCode.DateTime:
                        return typeof(DateTime);
                    case CustomTypeCode.NumericAutoIncrement:
                    case CustomTypeCode.Integer:
                        return typeof(long);
                    case CustomTypeCode.Single:
                        return typeof(Single);
                    default: // All html fields will today return as string
                        return typeof(string);
                }
            }
        }

        /// <summary>
        /// Copies user field values from one record to another. A source field matches when it has
        /// the same type and name, or the same non-null prompt. Returns true if any value was
        /// copied.
        /// </summary>
        public static bool SetUserFieldsFromRecord(ITableFieldData fromRecord, ITableFieldData ToRecord)
        {
            var FromFields = fromRecord?.UserFieldDef();
            if (FromFields == null)
                return false;
            var ToFields = ToRecord.UserFieldDef();
            if (ToFields == null)
                return false;
            var retVal = false;
            // NotifyPropertyChanged is found by reflection once per call and reused for every
            // copied field. When the target has no such method, notification is skipped.
            MethodInfo notifyMethod = null;
            Object[] param = null;
            for (int i = 0; i < ToFields.Length; i++)
            {
                var Tofield = ToFields[i];
                for (int j = 0; j < FromFields.Length; j++)
                {
                    var Fromfield = FromFields[j];
                    if ((Fromfield._FieldType == Tofield._FieldType && Fromfield._Name == Tofield._Name) || (Fromfield._Prompt != null && Fromfield._Prompt == Tofield._Prompt))
                    {
                        var val = fromRecord.GetUserFieldIdx(j);
                        // A null source value stops the search for this target field, so the
                        // target keeps its current value.
                        if (val == null)
                            break;
                        ToRecord.SetUserFieldIdx(i, val);
                        retVal = true;
                        if (notifyMethod == null)
                        {
                            notifyMethod = ToRecord.GetType().GetMethod("NotifyPropertyChanged");
                            if (notifyMethod != null)
                                param = new Object[1];
                        }
                        if (notifyMethod != null)
                        {
                            // Raises change notifications both for the UserField collection and
                            // for the individual field name.
                            param[0] = nameof(IPropertyGet.UserField);
                            notifyMethod.Invoke(ToRecord, param);
                            param[0] = Tofield._Name;
                            notifyMethod.Invoke(ToRecord, param);
                        }
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Known enum strings. EnumLst wins, otherwise the format is split on semicolons. Returns
        /// null when neither is set.
        /// </summary>
        string[] getArray()
        {
            var lst = EnumLst;
            if (lst == null)
            {
                var f = _Format;
                if (f == null)
                    return null;
                lst = f.Split(IdObject.SemicolonArr);
            }
            return lst;
        }

        /// <summary>
        /// Reads a length-prefixed string. If it equals one of the known enum strings, the existing
        /// instance is returned so equal values share one string.
        /// </summary>
        internal unsafe string GetInstance(Unistream r)
        {
            int start = r.position;
            Int32 n = r.Read7BitEncodedInt();
            // A length of zero reads as null.
            if (n == 0)
                return null;
            // Long strings are re-read by the normal string reader from the saved position. This
            // also keeps stackalloc from being asked for a large buffer.
            if (n > 10000)
            {
                r.Position = start;
                return r.readString();
            }
            int i;
            var ptrBuf = stackalloc byte[n];
            char* chars = stackalloc char[n];
            bool needsUTF8conversion = false;
            for (i = 0; i < n; i++)
            {
                char c = (char)r.readByte();
                chars[i] = c;
                // Any byte above 127 means the raw bytes were UTF-8 rather than ASCII, so they are
                // decoded again below. n becomes the decoded character count, which is never more
                // than the byte count.
                if (c > 127)
                    needsUTF8conversion = true;
            }

            if (needsUTF8conversion)
            {
                for (i = 0; i < n; i++)
                    ptrBuf[i] = (byte)chars[i];

                n = UTF8Encoding.UTF8.GetChars(ptrBuf, n, chars, n);
            }

            var existingStrs = getArray();
            if (existingStrs != null)
            {
                for (int j = 0; j < existingStrs.Length; j++)
                {
                    var existingStr = existingStrs[j];
                    if (existingStr.Length == n)
                    {
                        for (i = 0; i < n; i++)
                            if (existingStr[i] != chars[i])
                                break;

                        if (i == n)
                            return existingStr;
                    }
                }
            }
            return new string(chars, 0, n);
        }

        /// <summary>
        /// Returns the shared enum instance equal to keystr, or keystr itself when no entry
        /// matches.
        /// </summary>
        internal string GetInstance(string keystr)
        {
            var existingStrs = getArray();
            if (existingStrs != null)
            {
                for (int j = 0; j < existingStrs.Length; j++)
                {
                    var existingStr = existingStrs[j];
                    if (existingStr == keystr)
                        return existingStr;
                }
            }
            return keystr;
        }
    }
}
