using System;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using ZenmeTor.Service;
using ZenmeTor.GeneralLedger;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Definition of one user-defined table. The row id identifies it, and ClassIdForTableData
    /// turns that into the class id of its rows.
    /// </summary>
    public class TableHeader : TorlatecChildEntity
    {
        public const int CLASS_ID = 64;

        const int FLAG_DELETE = 1;
        const int FLAG_DETAIL = 2;
        const int FLAG_HIDE = 4;
        const int FLAG_READONLY = 8;
        const int FLAG_ATTACH = 16;
        const int FLAG_EDITLINE = 32;
        const int FLAG_PRIMARYKEY = 64;
        const int FLAG_AUTOKEY = 128;
        const int FLAG_SQLIDENT = 256;
        const int FLAG_MANDATORYMASTER = 512;
        /// <summary>
        /// Two-bit table type field in bits 10 and 11. 3072 is 3 &lt;&lt; 10.
        /// </summary>
        const int FLAG_TABLETYPE = 3072;
        const int FLAG_TABLETYPEVALUE = 3;

        public int _MasterTableId;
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

        int _RowId;
        /// <summary>
        /// Gets or sets the Row Id.
        /// </summary>
        public int RowId { get { return _RowId; } set { _RowId = value; } }

        public byte _MenuPosition;
        public byte _AccessGroup;
        short _Flags;   // bit 0-Delete, 1-Detail, 2-Hide, 3-ReadOnly, 4-Attachments, 5-EditLines, 6-PrimaryKey, 7-Autokey, 8-SQLIdent, 9-Mandatory master, 10-11 TableBaseType
        public string _Name;
        public string _Prompt;
        public string _PKprompt;
        public string _AutoNumber;
        /// <summary>
        /// Gets or sets the table list in temporary. If the property is left empty this DataModel module will not integrate into the module tree.
        /// If the value is set it use the TableList to where to integrate the module in the module tree.
        /// Example setting the value to "Project" will integrate the module into Contact/Project in the module tree.
        /// Use Settings - Modules setup to find the right module name (Settings-ButtonGroup).
        /// Examples Name=Order - ParentTable=Order - it will be integrated in Debtor/Order main window tab Orders, Name=OrderLine - ParentTable=Order - It will be integrated in Debtor/Order main window tab Orderlines where line can be seen and edited.
        /// Name=Project - ParentTable=Project - it will be integrated in Contact/Project main window tab -User maintained at the group - User maintained-
        /// </summary>
        public string _MasterTable;
        public int _UserDefinedId;
        public int _SharedFromCompanyId;

        public bool MasterIsSet() { return true; }
        public Type GetMaster() { return typeof(Company); }
        /// <summary>
        /// Attaching to a company clears the row id, so the header compares by reference until it
        /// is saved.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            _RowId = 0;
        }

        /// <summary>
        /// Gets the base type of the rows in this table.
        /// </summary>
        public Type BaseTable
        {
            get
            {
                // A primary key wins over the table type. _HasPrimaryKey is already false when any
                // table-type bit is set.
                if (_HasPrimaryKey)
                    return typeof(TableDataWithKey);
                if (_TableType == TableBaseType.Transaction)
                    return typeof(TableTrans);
                return typeof(TableData);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the table is deleted
        /// </summary>
        public bool _Delete
        {
            get { return (_Flags & FLAG_DELETE) != 0; }

            set
            {
                _Flags = (short)((_Flags & ~FLAG_DELETE) | (value ? FLAG_DELETE : 0));
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the table is to be considered a detail table. This flag is not used and will be removed from the system in the future
        /// </summary>
        public bool _Detail { get { return (_Flags & FLAG_DETAIL) != 0; } set { _Flags = (short)((_Flags & ~FLAG_DETAIL) | (value ? FLAG_DETAIL : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the table should be shown in the module tree. 
        /// </summary>

        public bool _Hide { get { return (_Flags & FLAG_HIDE) != 0; } set { _Flags = (short)((_Flags & ~FLAG_HIDE) | (value ? FLAG_HIDE : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the table shown in the module tree is enabled for edit
        /// </summary>
        public bool _ReadOnly { get { return (_Flags & FLAG_READONLY) != 0; } set { _Flags = (short)((_Flags & ~FLAG_READONLY) | (value ? FLAG_READONLY : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the table should support attachments in the module tree.
        /// </summary>
        public bool _Attachment { get { return (_Flags & FLAG_ATTACH) != 0; } set { _Flags = (short)((_Flags & ~FLAG_ATTACH) | (value ? FLAG_ATTACH : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the table should support edit lines in the module tree. This property only has an effect if PrimaryKey or Autokey is true.
        /// </summary>
        public bool _EditLines { get { return (_Flags & FLAG_EDITLINE) != 0; } set { _Flags = (short)((_Flags & ~FLAG_EDITLINE) | (value ? FLAG_EDITLINE : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the table is to be considered a table with primary key.
        /// </summary>
        public bool _HasPrimaryKey { get { return (_Flags & (FLAG_TABLETYPE | FLAG_PRIMARYKEY)) == FLAG_PRIMARYKEY; } set { _Flags = (short)((_Flags & ~FLAG_PRIMARYKEY) | (value ? FLAG_PRIMARYKEY : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the table is an autokey. If not empty PrimaryKey must be true.
        /// </summary>
        public bool _AutoKey { get { return (_Flags & (FLAG_TABLETYPE | FLAG_AUTOKEY)) == FLAG_AUTOKEY; } set { _Flags = (short)((_Flags & ~FLAG_AUTOKEY) | (value ? FLAG_AUTOKEY : 0)); } }
        /// <summary>
        /// Gets or sets a value indicating whether the developer has configured table and field directives in the sql script.
        /// </summary>
        public bool _SQLIdent { get { return (_Flags & FLAG_SQLIDENT) != 0; } set { _Flags = (short)((_Flags & ~FLAG_SQLIDENT) | (value ? FLAG_SQLIDENT : 0)); } }
        /// <summary>
        /// Gets or sets mandatory master, meaning that if the table has a master a value is required before this record is saved.<info kbid='10129'/>
        /// </summary>
        public bool _MandatoryMaster { get { return (_Flags & FLAG_MANDATORYMASTER) != 0; } set { _Flags = (short)((_Flags & ~FLAG_MANDATORYMASTER) | (value ? FLAG_MANDATORYMASTER : 0)); } }
        /// <summary>
        /// Gets or sets the table Type. none, Master, Transaction.
        /// </summary>
        public TableBaseType _TableType { get { return (TableBaseType)((_Flags & FLAG_TABLETYPE) >> 10); } set { _Flags = (short)((_Flags & ~FLAG_TABLETYPE) | (((byte)value & FLAG_TABLETYPEVALUE) << 10)); } }
        #region Infrastructure
        /// <summary>
        /// Returns true if obj is equal to this.
        /// </summary>
        /// <param name="obj">The reference object</param>
        /// <returns>true if this is the same as obj</returns>
        public override bool Equals(object obj)
        {
            if (obj is TableHeader n)
            {
                // Compares by row id when either side has one. Otherwise only the same instance is
                // equal.
                if (n._RowId != 0 || _RowId != 0)
                    return _RowId == n._RowId;
            }
            return this == obj;
        }
        /// <summary>
        /// Returns the hashcode for the row
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            return _RowId;
        }
        #endregion
        #region BaseAPI
        /// <summary>
        /// Return the type of this class instance. Equal to typeof(TableHeader)
        /// </summary>
        /// <returns></returns>
        public Type BaseEntityType() { return typeof(TableHeader); }

        /// <summary>
        /// Returns the version of the object, 1.x,  0 = No support for CSharpVersion
        /// </summary>
        /// <param name="ClientAPIVersion">Clients Version</param>
        /// <returns></returns>
        public Int32 Version(Int32 ClientAPIVersion)
        {
            // Below 64 gives 3, 64 to 69 gives 4, 70 to 76 gives 5, and 77 or higher gives 6.
            // loadFields accepts only 3 through 6.
            return ClientAPIVersion < 77
                ? ClientAPIVersion < 70
                    ? ClientAPIVersion < 64
                        ? 3
                        : 4
                    : 5
                : 6;
        }
        /// <summary>
        /// Returns the id of the actual savable table. Equal to CLASS-ID
        /// </summary>
        /// <returns></returns>
        public int ClassId()
        {
            return CLASS_ID;
        }

        /// <summary>
        /// Class ids of user tables start at 65536, so they cannot collide with built-in class ids.
        /// Example: row 5 gives 65541.
        /// </summary>
        public int ClassIdForTableData()
        {
            return _RowId + 65536;
        }

        /// <summary>
        /// Save all values not equal to default values. Please remember that all fields must start with a boolean indicator telling if the field
        /// is serialized or not. Use values that have to not equal to default values to avoid storing too much information, that will have a negative performance impact.
        /// </summary>
        /// <param name="w">The actual writer returning a byte stream</param>
        /// <param name="SaveVersion">The current version of the object being serialized</param>
        public void saveFields(CustomWriter w, Int32 SaveVersion)
        {
            // Saving clears the delete flag on this instance itself, so the flag never reaches the
            // stream.
            _Delete = false;
            w.writeNum(_RowId);
            if (SaveVersion >= 4)
            {
                w.writeNum(_Flags);
                w.write(_AutoNumber);
                // _SharedFromCompanyId is written only for version 6 and later, as loadFields
                // reads it.
                if (SaveVersion >= 6)
                    w.writeNum(_SharedFromCompanyId);
            }
            else
                w.write((byte)_Flags);

            // Before version 5 a zero byte fills the slot of the master table. loadFields skips it
            // with readNum.
            if (SaveVersion >= 5)
                w.write(_MasterTable);
            else
                w.writeByte0();

            w.write(_Name);
            w.write(_Prompt);
            w.write(_AccessGroup);
            w.write(_MenuPosition);
            Streaming.writeNum(_UserDefinedId, w);
            w.write(_PKprompt);
        }

        /// <summary>
        /// Load a value stream generated by the client into the actual object.
        /// </summary>
        /// <param name="r">The actual reader</param>
        /// <param name="SavedWithVersion">Version of the object to save</param>
        public void loadFields(CustomReader r, Int32 SavedWithVersion)
        {
            if (SavedWithVersion < 3 || SavedWithVersion > 6)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (Int32)r.readNum();
            var obj = this;
            if (SavedWithVersion >= 4)
            {
                _Flags = (Int16)r.readNum();
                // A delete flag arriving in the stream is dropped.
                _Delete = false;
                _AutoNumber = Streaming.ReadKeyStr(r, typeof(NumberSerie));
                if (SavedWithVersion >= 6)
                    _SharedFromCompanyId = (int)r.readNum();
            }
            else
                _Flags = r.readByte();
            if (SavedWithVersion >= 5)
                _MasterTable = Streaming.readString(r, obj._MasterTable, 30);
            else
                r.readNum();
            _Name = Streaming.readString(r, obj._Name, 20);
            _Prompt = Streaming.readString(r, obj._Prompt, 50);
            var AccessGroup = r.readByte();
            // An access group above 3 is ignored, and the previous value is kept.
            if (AccessGroup <= 3)
                _AccessGroup = AccessGroup;
            _MenuPosition = r.readByte();
            _UserDefinedId = Streaming.readNum32Null(r);
            _PKprompt = Streaming.readString(r, obj._PKprompt, 30);
        }
        #endregion

        /// <summary>
        /// Gets the master table from where the runtime type of this table should be read from. 
        /// </summary>
        /// <returns> type</returns>
        public System.Type GetMasterType()
        {
            // Resolves the master type by name within the Torlatec.DataModel namespace. Returns
            // null when there is no master table name, when the type is not found, or when
            // resolution throws.
            try
            {
                if (_MasterTable != null)
                    return Type.GetType("Torlatec.DataModel." + _MasterTable);
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        internal Type _generatedType;
        /// <summary>
        /// The generated runtime type is cached after the first success. A null result is not
        /// cached, so the next call tries again.
        /// </summary>
        public Type UserType
        {
            get
            {
                if (_generatedType != null)
                    return _generatedType;
                var comp = Company.Get(_CompanyId);
                if (comp != null)
                    return _generatedType = ClientTools.DataModel.Global.GetUserTable(comp, this);
                return null;
            }
        }
    }
}
