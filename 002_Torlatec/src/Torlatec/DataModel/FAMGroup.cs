using System;
using Newtonsoft.Json;
using Torlatec.Common;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Asset group holding ledger posting accounts and offset accounts. Streamed with class id 201
    /// in a layout with no presence mask.
    /// </summary>
    public class FAMGroup : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, Torlatec.Common.IdKeyName
    {
        /// <summary>
        /// Field _CompanyId (Type BigInt, Index 2, Size 0)<br/>
        /// F50 CompanyId NA B _: Reserved for system
        /// </summary>
        internal Int32 _CompanyId;
        /// <summary>
        /// Field _RowNo (Type SmallInt, Index 3, Size 0)<br/>
        /// F51 RowId NA B U: Record number
        /// </summary>
        Int16 _RowNo;
        /// <summary>
        /// Field _Group (Type Nvarchar, Index 4, Size 10)<br/>
        /// F1 Code NA A G: Code for asset group
        /// </summary>
        public string _Group;
        /// <summary>
        /// Field _AutoNumber (Type Nvarchar, Index 6, Size 10, ForeignKey: NumberSerie)<br/>
        /// F30 AutoNumbering NA Y G: Auto numbering serie
        /// </summary>
        public string _AutoNumber;
        /// <summary>
        /// Field _Name (Type Nvarchar, Index 8, Size 40)<br/>
        /// F8 Name NA A G: Name of asset group
        /// </summary>
        public string _Name;
        /// <summary>
        /// Field _Flags (Type TinyInt, Index 9, Size 0)<br/>
        /// F36 Default BO N R: Default
        /// </summary>
        byte _Flags;
        /// <summary>
        /// Field _AcquisitionAccount (Type Nvarchar, Index 10, Size 10, ForeignKey: GLAccount)<br/>
        /// F18 AcquisitionAccount NA N G: Asset account
        /// </summary>
        public string _AcquisitionAccount;
        /// <summary>
        /// Field _WriteUpAccount (Type Nvarchar, Index 11, Size 10, ForeignKey: GLAccount)<br/>
        /// F19 WriteUpAccount NA N G: Write-up account
        /// </summary>
        public string _WriteUpAccount;
        /// <summary>
        /// Field _WriteDownAccount (Type Nvarchar, Index 12, Size 10, ForeignKey: GLAccount)<br/>
        /// F20 WriteDownAccount NA N G: Write-down account
        /// </summary>
        public string _WriteDownAccount;
        /// <summary>
        /// Field _DepreciationAccount (Type Nvarchar, Index 13, Size 10, ForeignKey: GLAccount)<br/>
        /// F21 DepreciationAccount NA N G: Depreciation account
        /// </summary>
        public string _DepreciationAccount;
        /// <summary>
        /// Field _SalesAccount (Type Nvarchar, Index 14, Size 10, ForeignKey: GLAccount)<br/>
        /// F22 SalesAccount NA N G: Sales account
        /// </summary>
        public string _SalesAccount;
        /// <summary>
        /// Field _WriteOffAccount (Type Nvarchar, Index 16, Size 10, ForeignKey: GLAccount)<br/>
        /// F100043 WriteOffAccount NA N G
        /// </summary>
        public string _WriteOffAccount;
        /// <summary>
        /// Field _AcquisitionOffset (Type Nvarchar, Index 17, Size 10, ForeignKey: GLAccount)<br/>
        /// F12 AcquisitionOffset NA N G: Offset account for asset account
        /// </summary>
        public string _AcquisitionOffset;
        /// <summary>
        /// Field _WriteUpOffset (Type Nvarchar, Index 18, Size 10, ForeignKey: GLAccount)<br/>
        /// F13 WriteUpOffset NA N G: Offset account for Write-up
        /// </summary>
        public string _WriteUpOffset;
        /// <summary>
        /// Field _WriteDownOffset (Type Nvarchar, Index 19, Size 10, ForeignKey: GLAccount)<br/>
        /// F14 WriteDownOffset NA N G: Offset account for write-down
        /// </summary>
        public string _WriteDownOffset;
        /// <summary>
        /// Field _DepreciationOffset (Type Nvarchar, Index 20, Size 10, ForeignKey: GLAccount)<br/>
        /// F15 DepreciationOffset NA N G: Offset account for depreciation
        /// </summary>
        public string _DepreciationOffset;
        /// <summary>
        /// Field _SalesOffset (Type Nvarchar, Index 21, Size 10, ForeignKey: GLAccount)<br/>
        /// F16 SalesOffset NA N G: Offset account for sales
        /// </summary>
        public string _SalesOffset;
        /// <summary>
        /// Field _WriteOffOffset (Type Nvarchar, Index 22, Size 10, ForeignKey: GLAccount)<br/>
        /// F100044 WriteOffOffset NA N G
        /// </summary>
        public string _WriteOffOffset;
        #region methods

        /// <summary>
        /// Determine if master have been set or not
        /// </summary>
        /// <returns>true if master have been set else false</returns>
        public bool MasterIsSet()
        {

            return true;
        }
        /// <summary>
        /// Get company master type
        /// </summary>
        /// <returns>The type of the master</returns>
        public Type GetMaster()
        {

            return typeof(Company);
        }
        /// <summary>
        /// Set master/parent key
        /// </summary>
        /// <param name="MasterEntity">master/parent record</param>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {

            if (MasterEntity != null) {
                _CompanyId = ((TorlatecBaseEntity)MasterEntity).CompanyId;
                _RowNo = 0; 
            }
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        /// <summary>
        /// The setter truncates to Int16. For example, 40000 becomes -25536.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (Int16)value; } }
        [IgnoreDataMember]
        public string KeyStr { get { return _Group; } set { _Group = value; } }
        [IgnoreDataMember]
        public string KeyName { get { return _Name; } }
        [IgnoreDataMember]
        public string PropertyOfKeyStr { get { return "Group"; } }

        [IgnoreDataMember]
        public DateTime UpdatedAt { get; set;  }
        /// <summary>
        /// Groups carry no notes or documents, so the attachment setters do nothing.
        /// </summary>
        [IgnoreDataMember]
        public bool HasNotes { get { return false; }  set  {   }  }
        [IgnoreDataMember]
        /// <summary>
        /// Getter or setter for attachment field
        /// </summary>
        public bool HasDocs { get { return false; }  set  {   }  }
        [IgnoreDataMember]
        /// <summary>
        /// Getter or setter for attachment field
        /// </summary>
        public object Attachment { get; set;  }

        /// <summary>
        /// Bit 0 of _Flags. The other bits are preserved.
        /// </summary>
        public bool _Default { get { return (_Flags & (byte)1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public Type BaseEntityType()
        {
            return typeof(FAMGroup);
        }


        /// <summary>
        /// Compares by row number once either side has one, otherwise by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rec = obj as FAMGroup;
            if (rec != null && (rec._RowNo != 0 || this._RowNo != 0))
                return _RowNo == rec._RowNo;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return _RowNo;
        }
        #region methods

        /// <summary>
        /// Formats 2 to 4 use the same layout, so the version only has to be one that loadFields
        /// accepts.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 84)
                return 4;
            if (ClientAPIVersion >= 82)
                return 3;
            return 2;
        }

        public int ClassId() { return 201; }

        /// <summary>
        /// Pack object to StreamingManager
        /// </summary>
        /// <param name="w">Destination data</param>
        /// <param name="SaveVersion">Version to save the data with</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Fixed order with every field always present. Adding a field means changing both
            // methods and the versioning, since old streams have no marker for it.
            Torlatec.Common.StreamingManager.writeShortId(_RowNo, w);
            w.write(_Group);
            w.write(_Name);
            w.write(_Flags);
            Streaming.writeString(_AcquisitionAccount, w);
            Streaming.writeString(_WriteUpAccount, w);
            Streaming.writeString(_WriteDownAccount, w);
            Streaming.writeString(_DepreciationAccount, w);
            Streaming.writeString(_SalesAccount, w);
            // AutoNumber sits between the sales account and the write-off account, not next to its
            // declaration. loadFields reads it in the same position.
            Streaming.writeString(_AutoNumber, w);
            Streaming.writeString(_WriteOffAccount, w);
            Streaming.writeString(_AcquisitionOffset, w);
            Streaming.writeString(_WriteUpOffset, w);
            Streaming.writeString(_WriteDownOffset, w);
            Streaming.writeString(_DepreciationOffset, w);
            Streaming.writeString(_SalesOffset, w);
            Streaming.writeString(_WriteOffOffset, w);
        }
        /// <summary>
        /// Unpack object from StreamingManager
        /// </summary>
        /// <param name="r">Source data</param>
        /// <param name="SavedWithVersion">Version of the saved data</param>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            switch (SavedWithVersion) { case 2: case 3: case 4: break; default: VersionException.Exit(this, SavedWithVersion); break; }
            _CompanyId = r.CompanyId;
            // The row number is read before the cache lookup because it is the cache key.
            _RowNo = Torlatec.Common.StreamingManager.readShortId(r);
            // A cached group with the same row number, or this group itself, supplies fallback
            // values for the key strings.
            var defaultValues = (FAMGroup)Company.GetRecordFromCache(_CompanyId, typeof(FAMGroup), _RowNo)
                ?? this;
            _Group = Streaming.readString(r, defaultValues._Group, 10);
            _Name = Streaming.readString(r, defaultValues._Name, 40);
            _Flags = r.readByte();
            _AcquisitionAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _WriteUpAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _WriteDownAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _DepreciationAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _SalesAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _AutoNumber = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            _WriteOffAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _AcquisitionOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _WriteUpOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _WriteDownOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _DepreciationOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _SalesOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _WriteOffOffset = Streaming.ReadKeyStr(r, typeof(GLAccount));
        }
        #endregion
        #endregion
    }
}
