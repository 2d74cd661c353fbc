using System;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using ZenmeTor.Service;
using ZenmeTor.Plugin;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Definition of a computed property on a user table, holding its script and display settings.
    /// </summary>
    public class TableProperty : TorlatecChildEntity
    {
        const int FLAG_HIDE = 4;
        const int FLAG_ONLYONPROPERTYTCHANGE = 8;
        const int FLAG_ISCSHARP = 16;
        const int FLAG_ISSCRIPTTRIGGER = 32;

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
        /// Gets or sets the reference to the table holding the custom property.
        /// </summary>
        public int TableId { get { return _TableId; } set { _TableId = value; } }
        int _RowId;
        /// <summary>
        /// Gets or sets the property number of the field.
        /// </summary>
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        byte _Flags;   // bit 0 ignore, 1 unused, 2 Hide, 3 OnlyRunOnPropertyChange, 4 IsCSharp, 5 = isscripttrigger
        public CustomTypeCode _PropertyType;
        public string _Name;
        public string _Prompt;
        public string _Format;
        public string _GroupName;
        public string _Script;
        public string _OnPropertyChange;

        public TorlatecCompileResult expr;

        internal Type LastType;
        internal object LastValue;

        public bool HasException;
        public bool MasterIsSet() { return _TableId != 0; }
        public Type GetMaster() { return typeof(TableData); }
        /// <summary>
        /// Same master mapping as TableField.SetMaster. The row id is reset to 0, so equality falls
        /// back to reference comparison.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            _TableId = MasterEntity.ClassId();
            _RowId = 0;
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
        /// Gets or sets if the field should be visible in the data module 
        /// </summary>
        public bool _Hide { get { return (_Flags & FLAG_HIDE) != 0; } set { _Flags = (byte)((_Flags & ~FLAG_HIDE) | (value ? FLAG_HIDE : 0)); } }
        /// <summary>
        /// Gets or sets if the field value should only run if the field is changed.
        /// </summary>
        public bool _OnlyRunOnPropertyChange { get { return (_Flags & FLAG_ONLYONPROPERTYTCHANGE) != 0; } set { _Flags = (byte)((_Flags & ~FLAG_ONLYONPROPERTYTCHANGE) | (value ? FLAG_ONLYONPROPERTYTCHANGE : 0)); } }
        /// <summary>
        /// Gets or sets if the script is written in CSharp
        /// </summary>
        public bool _IsCSharp { get { return (_Flags & FLAG_ISCSHARP) != 0; } set { _Flags = (byte)((_Flags & ~FLAG_ISCSHARP) | (value ? FLAG_ISCSHARP : 0)); } }
        /// <summary>
        /// Gets or sets IsScriptTrigger.
        /// </summary>
        public bool _Trigger { get { return (_Flags & FLAG_ISSCRIPTTRIGGER) != 0; } set { _Flags = (byte)((_Flags & ~FLAG_ISSCRIPTTRIGGER) | (value ? FLAG_ISSCRIPTTRIGGER : 0)); } }

        #region Infrastructure
        /// <summary>
        /// Returns true if obj is equal to this.
        /// </summary>
        /// <param name="obj">The reference object</param>
        /// <returns>true if this is the same as obj</returns>
        public override bool Equals(object obj)
        {
            if (obj is TableProperty n)
            {
                // Properties with both a table id and a row id compare by that pair. Otherwise
                // only the same instance is equal.
                if (n._TableId != 0 && n._RowId != 0)
                    return _TableId == n._TableId && _RowId == n._RowId;
            }
            return this == obj;
        }
        /// <summary>
        /// Returns the hashcode for the row
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            // Consistent with Equals. Example: table 70000, row 3 gives 280000. The product may
            // overflow and wrap.
            return _TableId * (_RowId + 1);
        }
        #endregion
        #region BaseAPI
        /// <summary>
        /// Return the type of this class instance. Equal to typeof(TableProperty)
        /// </summary>
        /// <returns></returns>
        public Type BaseEntityType() { return typeof(TableProperty); }

        /// <summary>
        /// Returns the version of the object, 1.x,  0 = No support for CSharpVersion
        /// </summary>
        /// <param name="ClientAPIVersion">Clients Version</param>
        /// <returns></returns>
        public Int32 Version(Int32 ClientAPIVersion)
        {
            // Version 2 adds _OnPropertyChange, for clients at API version 49 or above.
            return ClientAPIVersion < 49 ? 1 : 2;
        }
        /// <summary>
        /// Returns the id of the actual savable table.
        /// </summary>
        /// <returns></returns>
        public int ClassId()
        {
            return 151;
        }

        /// <summary>
        /// Writes the property definition to the stream.
        /// </summary>
        /// <param name="w">The actual writer returning a byte stream</param>
        /// <param name="SaveVersion">The current version of the object being serialized</param>
        public void saveFields(CustomWriter w, Int32 SaveVersion)
        {
            w.writeNum(_TableId);
            w.writeNum(_RowId);
            w.write(_Flags);
            // Spaces in the name become underscores. A null name is written as a single zero byte.
            if (_Name != null)
                w.writeNotNullStr(_Name.Replace(' ', '_'));
            else
                w.writeByte0();
            Streaming.writeString(_Prompt, w);
            Streaming.writeString(_Format, w);
            Streaming.writeString(_GroupName, w);
            Streaming.writeString(_Script, w);
            if (SaveVersion >= 2)
                Streaming.writeString(_OnPropertyChange, w);
            w.write((byte)_PropertyType);
        }

        /// <summary>
        /// Load a value stream generated by the client into the actual object.
        /// </summary>
        /// <param name="r">The actual reader</param>
        /// <param name="SavedWithVersion">Version of the object to save</param>
        public void loadFields(CustomReader r, Int32 SavedWithVersion)
        {
            // Versions outside 1 to 2 are rejected before any bytes are consumed.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _TableId = (Int32)r.readNum();
            _RowId = (Int32)r.readNum();
            _Flags = r.readByte();
            _Name = Streaming.readStringClientOrg(r, _Name, 20);
            _Prompt = Streaming.readStringClientOrg(r, _Prompt, 50);
            // The format is read with a bound of 20 here, while TableField reads its format with a
            // bound of 200.
            _Format = Streaming.readStringClientOrg(r, _Format, 20);
            _GroupName = Streaming.readStringClientOrg(r, _GroupName, 30);
            _Script = Streaming.readStringClientOrg(r, _Script, 2000);
            
            if (SavedWithVersion >= 2)
                 _OnPropertyChange = Streaming.readStringClientOrg(r, _OnPropertyChange, 200);

            _PropertyType = (CustomTypeCode)r.readByte();
        }
        #endregion

        internal byte fieldtype { get { return (byte)_PropertyType; } }

        /// <summary>
        /// Gets the type of the property value.
        /// </summary>
        public Script.ValueType ScriptType
        {
            // Maps the stored type to a script value type. Checkbox, integer and unknown types all
            // map to Int.
            get
            {
                switch (_PropertyType)
                {
                    case CustomTypeCode.String:
                    case CustomTypeCode.FreeSize:
                        return Script.ValueType.String;
                    case CustomTypeCode.Money:
                    case CustomTypeCode.Percentage:
                    case CustomTypeCode.Single:
                        return Script.ValueType.Double;
                    case CustomTypeCode.Date:
                    case CustomTypeCode.DateTime:
                        return Script.ValueType.Date;
                    default:
                        return Script.ValueType.Int;
                }
            }
        }
    }
}
