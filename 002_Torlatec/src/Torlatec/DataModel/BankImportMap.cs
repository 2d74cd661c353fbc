using System;
using System.ComponentModel;
using Torlatec.Common;

using ZenmeTor.System;
using Newtonsoft.Json;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Used to adjust accounts in the ledger base on keywords in text of the imported row.
    /// </summary>
    public class BankImportMap : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// master field: Reference to Parent BankImport
        /// </summary>
        int _BankImportId;

        /// <summary>
        /// This method returns whether the object is set to master or still standalone.
        /// </summary>
        public bool MasterIsSet()
        {
            return _BankImportId != 0;
        }

        /// <summary>
        /// This method returns the type of master entity.
        /// </summary>
        public Type GetMaster()
        {
            return typeof(BankImportFormat);
        }

        /// <summary>
        /// This procedure setups the mapping for master detail relationship between objects.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // SetMaster expects a master that is not null; unlike BankImportFormat.SetMaster it
            // reads CompanyId without a null check.
            _CompanyId = MasterEntity.CompanyId;
            // A master company id of -1 is turned into 0, so this map row is not read-only the way
            // its master is.
            if (_CompanyId == -1)
                _CompanyId = 0;
            var BankImport = MasterEntity as BankImportFormat;
            if (BankImport != null)
            {
                _BankImportId = BankImport.RowId;
                // Linking to a format clears the row id, so the map is stored as a new row under
                // that format.
                _RowId = 0;
                return;
            }
            var BankStatement = MasterEntity as BankStatement;
            if (BankStatement != null)
            {
                // Under a bank statement, the map takes the statement's import format id and keeps
                // its own row id.
                _BankImportId = BankStatement._BankImportId;
                return;
            }
       }
        int _RowId;

        int _CompanyId;
        
        /// <summary>
        /// Text in import to search for
        /// </summary>
        public string _Text;

        /// <summary>
        /// The account that will be changed to this Account
        /// </summary>
        public string _Account;

        /// <summary>
        /// The account that will be changed to the offset this offset Account.
        /// </summary>
        public string _OffsetAccount;

        /// <summary>
        ///  Account type of the mapped account
        /// </summary>
        public GLJournalAccountType _AccountType;

        /// <summary>
        ///  Account type of the mapped offsetaccount
        /// </summary>
        public GLJournalAccountType _OffsetAccountType;

        byte _Flags;

        /// <summary>
        /// This method returns the type of current object.
        /// </summary>
        public Type BaseEntityType()
        {
            return typeof(BankImportMap);
        }
       
        /// <summary>
        /// This property comare this object to other objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            BankImportMap obj2 = obj as BankImportMap;
            if (obj2 != null)
            {
                if ((obj2._RowId != 0 || this._RowId != 0))
                    return (_RowId == obj2._RowId);
            }
            return ((object)this == (object)obj2);
        }
        
        /// <summary>
        /// This property returns the hash code of this object.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }
        
        /// <summary>
        /// This method returns the version of current object.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            // Client API versions below 56 get version 1, 56 and 57 get 2, and 58 or above get 3.
            // The stored fields are the same in every version.
            if (ClientAPIVersion < 56)
                return 1;
            if (ClientAPIVersion < 58)
                return 2;
            return 3;
        }
        
        /// <summary>
        /// This method returns the class id of the current object.
        /// </summary>
        public int ClassId()
        {
            return 89;
        }
        
        /// <summary>
        /// This method serialize the object. It is used internally.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.writeNum(_BankImportId);
            w.write(_Text);
            w.write((byte)_AccountType);
            w.write(_Account);
            w.write((byte)_OffsetAccountType);
            w.write(_OffsetAccount);
            w.writeByte(_Flags);
        }

        /// <summary>
        /// This method deserialize the object. It is used internally.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);
            // The company id is not part of the stream; it comes from the reader's context.
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _BankImportId = (int)r.readNum();
            _Text = Streaming.readStringClientOrg(r, _Text, 40);
            _AccountType = (GLJournalAccountType)r.readByte();
            // Account type 0 means a GL account and Debtor means a debtor account. Every other
            // type is read as a creditor key.
            var type = _AccountType == 0 ? typeof(GLAccount) : _AccountType == GLJournalAccountType.Debtor ? typeof(Debtor) : typeof(Creditor);
            _Account = Streaming.ReadKeyStr(r, type);
            _OffsetAccountType = (GLJournalAccountType)r.readByte();
            type = _OffsetAccountType == 0 ? typeof(GLAccount) : _OffsetAccountType == GLJournalAccountType.Debtor ? typeof(Debtor) : typeof(Creditor);
            _OffsetAccount = Streaming.ReadKeyStr(r, type);
            _Flags = r.readByte();
        }

        public BankImportMap()
        {
        }

        /// <summary>
        /// This property gets or sets the BankImportId used in distribution of object data.
        /// </summary>
        [JsonProperty(PropertyName = "BankImportId")][UCDecimalOnly]
        public int BankImportId
        { 
            // The property has no setter, so the import id can be set only through SetMaster or
            // loadFields.
            get { return _BankImportId; }
        } 

        /// <summary>
        /// This property gets or sets the primary key of  the current object.
        /// </summary>
        [JsonProperty(PropertyName = "RowId")]
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
        [JsonProperty(PropertyName = "CompanyId")]
        [Browsable(false)]
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        /// <summary>
        /// These match flags are inverted: a cleared bit means true, so a new map with flags 0 has
        /// Equal, StartsWith and Contains all on.
        /// </summary>
        public bool _Equal
        {
            get { return (_Flags & 0x10) == 0; }
            set { _Flags = (byte)((_Flags & ~0x10) | (value ? 0 : 0x10)); }
        }

        public bool _StartsWith
        {
            get { return (_Flags & 0x20) == 0; }
            set { _Flags = (byte)((_Flags & ~0x20) | (value ? 0 : 0x20)); }
        }

        public bool _Contains
        {
            get { return (_Flags & 0x40) == 0; }
            set { _Flags = (byte)((_Flags & ~0x40) | (value ? 0 : 0x40)); }
        }

        public MapTypeEnum _MapType
        {
            // Map type uses the two low bits, so only values 0 to 3 survive the round trip; the
            // setter drops higher bits.
            get { return (MapTypeEnum)(_Flags & 3); }
            set { _Flags = (byte)((_Flags & ~3) | (byte)((byte)value & 3)); }
        }
    }
}
