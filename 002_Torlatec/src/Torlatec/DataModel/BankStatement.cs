using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Store definitions for a bank account so that can be connected to a bigvolume payment or a direct payment.
    /// </summary>
    public class BankStatement : TorlatecBaseEntity, TorlatecStreamableEntity, IdKeyName, IdKey, IRowId
    {
        #region properties
        /// <summary>
        /// Days allowed for slip
        /// </summary>
        public int _DaysSlip
        {
            // The low 6 bits hold days of slip, from 0 to 63; 70 is stored as 70 & 63 = 6.
            get { return _Flags & 0x3f; }
            set { _Flags = (byte)((_Flags & ~0x3f) | (byte)(value & 0x3f)); }
        }

        /// <summary>
        /// A zero transaction will be made to the general ledger, based on the transtype
        /// </summary>
        public bool _BankConnect2Journal
        {
            get { return (_Flags & 0x40) != 0; }
            set { _Flags = (byte)((_Flags & ~0x40) | (value ? 0x40 : 0)); }
        }

        /// <summary>
        /// For cash transactions the dim1 will be replaced
        /// </summary>
        public bool _BankAsOffset
        {
            // Bit 0x10 lies inside the 0x3f days mask, so setting days of slip can change this
            // flag and the reverse. For example, days 16 turns it on.
            get { return (_Flags & 0x10) != 0; }
            set { _Flags = (byte)((_Flags & ~0x10) | (value ? 0x10 : 0)); }
        }

        #endregion

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public string KeyName { get { return _Name; } }

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public string PropertyOfKeyStr { get { return "Account"; } }

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public DateTime UpdatedAt { get; set; }

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public bool HasNotes { get { return false; } set { } }

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public bool HasDocs { get { return false; } set { } }

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public Object Attachment { get; set; }

        int _CompanyId;
        int _RowId;

        /// <summary>
        /// Reference to the bank import format
        /// </summary>
        public int _BankImportId;

        /// <summary>
        /// Name of the bank account
        /// </summary>
        public string _Name;

        byte _Flags;

        /// <summary>
        /// Ledger account
        /// </summary>
        public string _Account;

        /// <summary>
        /// Start balance
        /// </summary>
        public double _StartBalance;

        /// <summary>
        /// Transaction balance
        /// </summary>
        public double _TransBalance;

        /// <summary>
        /// Allowed difference in match
        /// </summary>
        public double _AllowedDifInMatch;

        /// <summary>
        /// Date of last transaction
        /// </summary>
        public DateTime _LastTransaction;

        /// <summary>
        /// Currency
        /// </summary>
        public byte _Currency;

        /// <summary>
        /// Journal
        /// </summary>
        public string _Journal;

        /// <summary>
        /// Transaction type
        /// </summary>
        public string _TransType;

        /// <summary>
        /// Dimension 1
        /// </summary>
        public string _Dim1;

        /// <summary>
        /// Dimension 2
        /// </summary>
        public string _Dim2;

        /// <summary>
        /// Dimension 3
        /// </summary>
        public string _Dim3;

        /// <summary>
        /// Dimension 4
        /// </summary>
        public string _Dim4;

        /// <summary>
        /// Dimension 5
        /// </summary>
        public string _Dim5;

        /// <summary>
        /// Bank account part 1
        /// </summary>
        public string _BankAccountPart1;

        /// <summary>
        /// Bank account part 2
        /// </summary>
        public string _BankAccountPart2;

        /// <summary>
        /// IBAN
        /// </summary>
        public string _IBAN;

        /// <summary>
        /// SWIFT
        /// </summary>
        public string _SWIFT;

        /// <summary>
        /// Contract id
        /// </summary>
        public string _ContractId;

        /// <summary>
        /// Company id at the bank
        /// </summary>
        public string _BankCompanyId;

        #region Serilization methods

        public Type BaseEntityType()
        {
            return typeof(Torlatec.DataModel.BankStatement);
        }
        
        public override bool Equals(object obj)
        {
            var obj2 = obj as BankStatement;
            // Only the other object's row id is checked; an unsaved object compared with a saved
            // one falls through to a reference check.
            if (obj2 != null && obj2.RowId != 0)
                return RowId == obj2.RowId;
            return ((object)this == (object)obj2);
        }
        
        public override int GetHashCode()
        {
            return RowId;
        }
        
        public int Version(int ClientAPIVersion)
        {
            // Client API versions below 49 get version 3, 49 to 55 get 4, and 56 or above get 5.
            if (ClientAPIVersion < 49)
                return 3;
            if (ClientAPIVersion < 56)
                return 4;
            return 5;
        }
        
        public int ClassId()
        {
            return 121;
        }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The company id is not written; on load it comes from the reader's context.
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Journal, w);
            Streaming.writeString(_TransType, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeMoney(_AllowedDifInMatch, w);
            Streaming.writeNum(_Currency, w);
            Streaming.writeString(_BankAccountPart1, w);
            Streaming.writeString(_BankAccountPart2, w);
            Streaming.writeString(_IBAN, w);
            Streaming.writeString(_SWIFT, w);
            Streaming.writeString(_ContractId, w);
            if (SaveVersion >= 4)
                Streaming.writeString(_BankCompanyId, w);

            // The import format link was added in version 5. When older data is read,
            // _BankImportId keeps its previous value.
            if (SaveVersion >= 5)
                Streaming.writeNum(_BankImportId,w);

            Streaming.writeString(_Name, w);
            w.write(_Flags);
            Streaming.writeMoney(_StartBalance, w);
            Streaming.writeMoney(_TransBalance, w);
            Streaming.writeSmallDate(_LastTransaction, w);
        }
        
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 3 || SavedWithVersion > 5)
                VersionException.Exit(this, SavedWithVersion);
            
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            // The cached record for the same row, or this object when none is cached, supplies the
            // current values passed to the readString calls below.
            var defBankStatement = (BankStatement)Company.GetRecordFromCache(_CompanyId, typeof(BankStatement), _RowId) ?? this;
            _Account = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
            _Journal = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDailyJournal));
            _TransType = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLTransType));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5));

            _AllowedDifInMatch = Streaming.readMoney(r);
            // Currency 0 means no currency; CurrencyEnum reports it as null.
            _Currency = Streaming.readByteNull(r);
            _BankAccountPart1 = Streaming.readString(r, defBankStatement._BankAccountPart1, 8);
            _BankAccountPart2 = Streaming.readString(r, defBankStatement._BankAccountPart2, 20);
            _IBAN = Streaming.readString(r, defBankStatement._IBAN, 40);
            _SWIFT = Streaming.readString(r, defBankStatement._SWIFT, 11);
            _ContractId = Streaming.readString(r, defBankStatement._ContractId, 20);

            if (SavedWithVersion >= 4)
                _BankCompanyId = Streaming.readString(r, defBankStatement._BankCompanyId, 20);
            if (SavedWithVersion >= 5)
                _BankImportId = Streaming.readNum32Null(r);

            _Name = Streaming.readString(r, defBankStatement._Name, 50);
            _Flags = r.readByte();
            _StartBalance = Streaming.readMoney(r);
            _TransBalance = Streaming.readMoney(r);
            _LastTransaction = Streaming.readSmallDate(r);
        }
        #endregion

        /// <summary> Entity Interface </summary>
        [JsonIgnore]
        public string KeyStr { get { return _Account; } set { _Account = value; } }

        /// <summary>
        /// Returns an instance of <see cref="BankStatement"/> 
        /// </summary>
        public BankStatement()
        {
        }

        /// <summary>Property <c>CompanyId</c>Mandatory field used for rowlevel security. </summary>
        [JsonProperty(PropertyName = "CompanyId")][Browsable(false)]
        public int CompanyId
        {
            get { return _CompanyId; }
            // The company id can be assigned only once, while it is still 0.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }

        /// <summary>Property <c>rowid</c>- Indentifier column.  Collects Id for the database table.</summary>
        [JsonProperty(PropertyName = "RowId")]
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }

        /// <summary>
        /// Gets or sets the currency of this object using the enumeration Currencies as type
        /// </summary>
        [Torlatec.Common.Utility.EnumDataType(typeof(Currencies))]
        public Currencies? CurrencyEnum
        {
            get
            {
                // A byte is never below 0, so only 0 gives null here.
                if (_Currency <= 0)
                    return null;
                return (Currencies)_Currency;
            }
            set
            {
                _Currency = (byte)(value.HasValue ? (byte)value.Value : 0);
            }
        }
    }
}
