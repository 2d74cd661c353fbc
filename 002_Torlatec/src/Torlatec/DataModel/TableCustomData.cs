using System;
using Torlatec.Common;
using ZenmeTor.Service;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Table TableCustomData 0x101/257.
    /// Table used for saving custom data for a specific table.
    /// </summary>
    public abstract class TableCustomData : TorlatecChildEntity, IRowId
    {
        /// <summary>
        /// Table used for saving custom data for a specific table.
        /// </summary>
        public const int CLASS_ID = 257;

        /// <summary>
        /// Foreign key, no underlying field.
        /// </summary>
        int _CompanyId;

        /// <summary>
        /// The value for the RowId property is stored in this protected member. 
        /// </summary>
        int _RowId;

        /// <summary>
        /// Written to the stream on save but skipped on load. Each subclass supplies its own value.
        /// </summary>
        public abstract long _ModuleId { get; }

        /// <summary>
        /// The value for the TableId property is stored in this protected member. 
        /// </summary>
        ///<remarks>
        /// Contains the unique id of the class. 
        ///</remarks>
        public int _TableId;
        /// <summary>
        /// The value for the TableRowId property is stored in this protected member. 
        /// </summary>
        ///<remarks>
        /// If this field is being referenced, contains the RowId of the record referenced. 
        ///</remarks>
        public int _TableRowId;
        /// <summary>
        /// The value for the Data property is stored in this protected member. 
        /// </summary>
        ///<remarks>
        /// Data packet matching ModuleId and RowId.
        ///</remarks>
        public byte[] _Data;
        /// <summary>
        /// Returns true when the master table has been set.
        /// </summary>
        public bool MasterIsSet()
        {
            return (_TableId != 0);
        }

        /// <summary>
        /// Returns the type of the master of the TableCustomData instance.
        /// </summary>
        public Type GetMaster()
        {
            return typeof(Company);
        }
        /// <summary>
        /// Sets the Master of the TableCustomData instance.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // Points the record at its master. The table id is mapped from the master's class id,
            // and the row id is taken from the master when one is available. The class ids checked
            // below are the master types that get special mapping.
            _CompanyId = MasterEntity.CompanyId;
            _TableId = MasterEntity.ClassId();
            if (_TableId == 61)
            {
                var table = MasterEntity as TableData;
                if (table != null)
                {
                    // For this master, the record links to the table's user-field table id and its
                    // row, not to the generic table class.
                    _TableId = table.UserFieldTableId();
                    _TableRowId = table.RowId;
                }
            }
            else if (_TableId == 64)
            {
                var header = MasterEntity as TableHeader;
                if (header != null)
                    _TableId = header.ClassIdForTableData();
            }
            else if (_TableId == 187)
            {
                var ce = MasterEntity as CrmCampaignMember;
                if (ce != null)
                {
                    // A campaign member is stored against the debtor, creditor, prospect or contact it
                    // refers to. Any other DC type keeps class id 187.
                    _TableRowId = ce._DCRowId;
                    switch (ce._DCType)
                    {
                        case CrmCampaignMemberType.Debtor:
                        case CrmCampaignMemberType.Creditor:
                            _TableId = ((byte)ce._DCType) - 1 + 50; // enum values 1 and 2 map to ClassId 50 and 51
                            break;
                        case CrmCampaignMemberType.Prospect:
                            _TableId = 184;
                            break;
                        case CrmCampaignMemberType.Contact:
                            _TableId = 60;
                            break;
                    }
                }
            }
            else
            {
                var idkey = MasterEntity as IdKey;
                if (idkey != null)
                    _TableRowId = idkey.RowId;
                else
                {
                    var rowId = MasterEntity as IRowId;
                    if (rowId != null)
                        _TableRowId = rowId.RowId;
                }
            }
        }

        public Type BaseEntityType()
        {
            return typeof(TableCustomData);
        }

        /// <summary>
        /// Two records are equal when either has a RowId and the RowIds match. When both RowIds are
        /// 0, only the same instance counts as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var Obj = obj as TableCustomData;
            if (Obj != null)
            {
                if (Obj._RowId != 0 || _RowId != 0)
                    return (_RowId == Obj._RowId);
            }
            return (Object)this == (Object)Obj;
        }
        /// <summary>
        /// Agrees with Equals only for saved records. Every unsaved record hashes to 0.
        /// </summary>
        public override int GetHashCode() { return _RowId; }

        /// <summary>
        /// Returns the class version. 
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            // Must match the version that loadFields accepts, or saved records can no longer be
            // read.
            return 1; // Remember to check loadFields
        }

        public int ClassId()
        {
            return CLASS_ID;
        }


        /// <summary>
        /// Writes the fields of the TableCustomData class using the CustomWriter. 
        /// This function is used by the client to send itself to the server.
        /// </summary>
        ///<param name="w">The CustomWriter the class writes itself to.</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The field order must match loadFields exactly.
            w.writeNum(_TableId);
            w.writeNum(_TableRowId);
            w.writeNum(_ModuleId);
            w.writeNum(_RowId);
            Streaming.writeBytes(_Data, w);
        }

        /// <summary>
        /// Load the fields of the TableCustomData class using the CustomReader. 
        /// This function is used to read a class, from the server, or when used in a database file stream or ordinary stream.
        /// </summary>
        ///<param name="r">The CustomReader, the class reads itself from.</param>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 can be read. Any other version fails through VersionException.
            if (SavedWithVersion != 1)
            {
                VersionException.Exit(this, SavedWithVersion);
            }
            // The company id comes from the reader context, because saveFields never writes it.
            _CompanyId = r.CompanyId;
            _TableId = (int)r.readNum();
            _TableRowId = (int)r.readNum();
            r.readNum(); // _ModuleId
            _RowId = (int)r.readNum();
            _Data = Streaming.readBytes(r);
        }

        public TableCustomData()
        {
        }

        /// <summary>
        /// Gets or sets the value of the CompanyId, Foreign key, no underlying field..
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        /// <summary>
        /// Gets or sets the value of the RowId.
        /// </summary>
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
