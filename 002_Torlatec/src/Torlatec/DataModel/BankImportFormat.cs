using System;
using System.ComponentModel;
using System.Linq;
using Torlatec.Common;
using ZenmeTor.System;
using Newtonsoft.Json;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Fixed length import format for bank import
    /// </summary>
    public class BankImportFormat : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        int _CompanyId;
        int _RowId;

        /// <summary>
        /// Name of the import format
        /// </summary>
        public string _Name;

        /// <summary>
        /// Journal used for the import
        /// </summary>
        public string _Journal;

        /// <summary>
        /// Bank account used for the import
        /// </summary>
        public string _BankAccount;

        /// <summary>
        /// Payment identifier
        /// </summary>
        public string _PaymentIdentifier;

        /// <summary>
        /// Debit marker identifier
        /// </summary>
        public string _DebetIdentifier;

        /// <summary>
        /// Credit marker identifier
        /// </summary>
        public string _CreditIdentifier;

        /// <summary>
        /// Login id
        /// </summary>
        public string _LoginId;

        /// <summary>
        /// Password
        /// </summary>
        public string _Password;

        /// <summary>
        /// Bank account number
        /// </summary>
        public string _BankAccountNo;

        /// <summary>
        /// Country id
        /// </summary>
        public byte _CountryId;

        /// <summary>
        /// Flag bits: 1 reverse, 2 bank account position, 4 import target (also read by the bank
        /// reconciliation property), 8 no bank, 0x10 lines on hold, 0x20 add voucher number.
        /// </summary>
        byte _Flags;

        /// <summary>
        /// Time of last import
        /// </summary>
        public DateTime _LastImport;

        /// <summary>
        /// Format1 packs one byte per field: bits 0-7 separator, 8-15 skip lines, 16-23 date, 24-31
        /// text, 32-39 amount, 40-47 reference, 48-55 voucher, 56-63 date format.
        /// </summary>
        long _Format1;
        /// <summary>
        /// Format2 packs document, account, invoice, identifier amount, format type, offset
        /// account, debit/credit marker and IBAN format, one byte each from the lowest byte up.
        /// </summary>
        long _Format2;
        /// <summary>
        /// Format3 packs note, currency, currency amount, info and phys positions in bytes 0 to 4;
        /// bytes 5 to 7 are not used by any property here.
        /// </summary>
        long _Format3;

        /// <summary>
        /// Separator in Number and DotFormat
        /// </summary>
        [UCDecimalOnly]
        public char _Seperator { get { return (char)(_Format1 & 0xff); } set { _Format1 = ((_Format1 & ~0xffL) | (uint)(value & 0xff)); } }

        /// <summary>
        /// Number of lines to skip before import
        /// </summary>
        [UCDecimalOnly]
        public byte _SkipLines { get { return (byte)((ulong)(_Format1 & (0x00ffL << 8)) >> 8); } set { _Format1 = ((_Format1 & ~(0x00ffL << 8)) | ((long)value << 8)); } }

        /// <summary>
        /// The column position for date
        /// </summary>
        [UCDecimalOnly]
        public byte _DatePos { get { return (byte)((ulong)(_Format1 & (0x00ffL << 16)) >> 16); } set { _Format1 = ((_Format1 & ~(0x00ffL << 16)) | ((long)value << 16)); } }

        /// <summary>
        /// The column position for text
        /// </summary>
        [UCDecimalOnly]
        public byte _TextPos { get { return (byte)((ulong)(_Format1 & (0x00ffL << 24)) >> 24); } set { _Format1 = ((_Format1 & ~(0x00ffL << 24)) | ((long)value << 24)); } }

        /// <summary>
        /// The column/row position for amount
        /// </summary>
        [UCDecimalOnly]
        public byte _AmountPos { get { return (byte)((ulong)(_Format1 & (0x00ffL << 32)) >> 32); } set { _Format1 = ((_Format1 & ~(0x00ffL << 32)) | ((long)value << 32)); } }

        /// <summary>
        /// The column/row position for reference
        /// </summary>
        [UCDecimalOnly]
        public byte _RefPos { get { return (byte)((ulong)(_Format1 & (0x00ffL << 40)) >> 40); } set { _Format1 = ((_Format1 & ~(0x00ffL << 40)) | ((long)value << 40)); } }

        /// <summary>
        /// The column position for voucher
        /// </summary>
        [UCDecimalOnly]
        public byte _VoucherPos { get { return (byte)((ulong)(_Format1 & (0x00ffL << 48)) >> 48); } set { _Format1 = ((_Format1 & ~(0x00ffL << 48)) | ((long)value << 48)); } }

        /// <summary>
        /// Date Format
        /// </summary>
        [UCDecimalOnly]
        public byte _DateFormat { get { return (byte)((ulong)(_Format1 & (0x00ffL << 56)) >> 56); } set { _Format1 = ((_Format1 & ~(0x000fL << 56)) | ((long)(value & 0x000f) << 56)); } }

        /// <summary>
        /// The column/row position for document no
        /// </summary>
        [UCDecimalOnly]
        public byte _DocumentPos { get { return (byte)(_Format2 & 0xff); } set { _Format2 = ((_Format2 & ~0xffL) | value); } }

        /// <summary>
        /// The column/row position for account
        /// </summary>
        [UCDecimalOnly]
        public byte _AccountPos { get { return (byte)((ulong)(_Format2 & (0x00ffL << 8)) >> 8); } set { _Format2 = ((_Format2 & ~(0x00ffL << 8)) | ((long)value << 8)); } }

        /// <summary>
        /// The column/row position for Invoice. if there is a prefix before number, use a - to indicate negative number
        /// </summary>
        [UCDecimalOnly]
        public byte _InvoicePos { get { return (byte)((ulong)(_Format2 & (0x00ffL << 16)) >> 16); } set { _Format2 = ((_Format2 & ~(0x00ffL << 16)) | ((long)value << 16)); } }

        /// <summary>
        /// The column position for Identifier Amount
        /// </summary>
        [UCDecimalOnly]
        public byte _IdentifierAmountPos { get { return (byte)((ulong)(_Format2 & (0x00ffL << 24)) >> 24); } set { _Format2 = ((_Format2 & ~(0x00ffL << 24)) | ((long)value << 24)); } }

        /// <summary>
        /// Used to determine which special format that can is being imported e.g Nordea
        /// </summary>
        public BankImportFormatType _Format { get { return (BankImportFormatType)((ulong)(_Format2 & (0x00ffL << 32)) >> 32); } set { _Format2 = ((_Format2 & ~(0x00ffL << 32)) | ((long)(byte)value << 32)); } }

        /// <summary>
        /// The Offset account POS
        /// </summary>
        [UCDecimalOnly]
        public byte _OffsetAccountPos { get { return (byte)((ulong)(_Format2 & (0x00ffL << 40)) >> 40); } set { _Format2 = ((_Format2 & ~(0x00ffL << 40)) | ((long)value << 40)); } }

        /// <summary>
        /// Debit or Kredit marker identifier column/row
        /// </summary>
        [UCDecimalOnly]
        public byte _DCIdentifierPos { get { return (byte)((ulong)(_Format2 & (0x00ffL << 48)) >> 48); } set { _Format2 = ((_Format2 & ~(0x00ffL << 48)) | ((long)value << 48)); } }

        /// <summary>
        /// IBAN format used for makeing payments
        /// </summary>
        [UCDecimalOnly]
        public byte _IBANFormat { get { return (byte)((ulong)(_Format2 & (0x00ffL << 56)) >> 56); } set { _Format2 = ((_Format2 & ~(0x003fL << 56)) | ((long)(value & 0x003f) << 56)); } }

        /// <summary>
        /// The column position for note
        /// </summary>
        [UCDecimalOnly]
        public byte _NotePos { get { return (byte)(_Format3 & 0xff); } set { _Format3 = ((_Format3 & ~0xffL) | value); } }

        /// <summary>
        /// The column position for currency
        /// </summary>
        [UCDecimalOnly]
        public byte _CurrencyPos { get { return (byte)((ulong)(_Format3 & (0x00ffL << 8)) >> 8); } set { _Format3 = ((_Format3 & ~(0x00ffL << 8)) | ((long)value << 8)); } }

        /// <summary>
        /// The column/row position for currency amount
        /// </summary>
        [UCDecimalOnly]
        public byte _CurrencyAmountPos { get { return (byte)((ulong)(_Format3 & (0x00ffL << 16)) >> 16); } set { _Format3 = ((_Format3 & ~(0x00ffL << 16)) | ((long)value << 16)); } }

        /// <summary>
        /// The column/row position for Info or return code from the bank
        /// </summary>
        [UCDecimalOnly]
        public byte _InfoPos { get { return (byte)((ulong)(_Format3 & (0x00ffL << 24)) >> 24); } set { _Format3 = ((_Format3 & ~(0x00ffL << 24)) | ((long)value << 24)); } }

        /// <summary>
        /// The column/row position for RecIndicator which indicates if it is reconsiled by the bank.
        /// </summary>
        [UCDecimalOnly]
        public byte _PhysPos { get { return (byte)((ulong)(_Format3 & (0x00ffL << 32)) >> 32); } set { _Format3 = ((_Format3 & ~(0x00ffL << 32)) | ((long)value << 32)); } }


        /// <summary>
        /// This property is set to distibute the object data to specified class fields.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            if (MasterEntity != null)
            {
                _CompanyId = MasterEntity.CompanyId;
            }
        }

        /// <summary>
        /// This property indicate if this object can be updated by the logged in user
        /// </summary>
        public bool _ReadOnly
        {
            // A negative company id marks a format that the logged in user cannot change, the
            // opposite of CanEdit.
            get { return _CompanyId < 0; }
        }

        /// <summary>
        /// Entity Country used to interpret date format in Number Format
        /// </summary>
        public CountryCode Country
        {
            get { return (CountryCode)_CountryId; }
        }

        /// <summary>
        /// Torlatec counts the minus as debit, which means that a transaction will be posted on the debit side of the accounting as well.
        /// </summary>
        public bool _Reverse
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)((_Flags & ~1) | (byte)(value ? 1 : 0)); }
        }

        /// <summary>
        /// The file has the Bank account in eather the Header or in a column in the file
        /// </summary>
        public int _BankAccountPos
        {
            get
            {
                // Only one bit is stored, so this returns 0 or 1; the setter keeps only the lowest
                // bit of the value, so 2 is stored as 0 and 3 as 1.
                return (_Flags & 2) >> 1;
            }
            set { _Flags = (byte)((_Flags & ~2) | (byte)((value & 1) << 1)); }
        }

        /// <summary>
        /// Set the import target to General Ledger or HighVolumeBankImport
        /// </summary>
        public int _ImportInto
        {
            // Bit 4 is shared with _BankReconciliation, so setting either property changes the
            // other.
            get { return (_Flags & 4) >> 2; }
            set { _Flags = (byte)((_Flags & ~4) | (byte)((value & 1) << 2)); }
        }

        /// <summary>
        /// Obsolete. Bankimport is now integrateded in gl-daily journal
        /// </summary>
        public bool _BankReconciliation
        {
            get { return (_Flags & 4) != 0; }
            set { _Flags = (byte)((_Flags & ~4) | (byte)(value ? 4 : 0)); }
        }

        /// <summary>
        /// Set this flag if no bank is used in the transactions within the file
        /// </summary>
        public bool _NoneBank
        {
            get { return (_Flags & 8) != 0; }
            set { _Flags = (byte)((_Flags & ~8) | (byte)(value ? 8 : 0)); }
        }

        /// <summary>
        /// Lines can be placed on hold right after they have been imported
        /// </summary>
        public bool _PutLinesOnHold
        { get { return (_Flags & 0x10) != 0; } set { _Flags = (byte)((_Flags & ~0x10) | (value ? 0x10 : 0)); } }

        /// <summary>
        /// It will ensure that record is inserted in the same order as the file.  For this to work the Payment identifier need to be specified with $inc= setting.
        /// For Nordea file interpreter will do this automatically. 
        /// If payment identifier is not specified, a warning will be given while importing the file.
        /// </summary>
        public bool _AddVoucherNumber
        { get { return (_Flags & 0x20) != 0; } set { _Flags = (byte)((_Flags & ~0x20) | (value ? 0x20 : 0)); } }

        /// <summary>
        /// This method returns the type of current object.
        /// </summary>
        public Type BaseEntityType()
        {
            return typeof(BankImportFormat);
        }

        /// <summary>
        /// This property comare this object to other objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            BankImportFormat obj2 = obj as BankImportFormat;
            if (obj2 != null)
            {
                // Once either side has a row id, equality goes by row id alone; two unsaved
                // objects are equal only when they are the same instance.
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
            // The hash uses only the row id, which matches Equals for saved rows; the row id
            // should not change while the object is in a hashed collection.
            return _RowId;
        }

        /// <summary>
        /// This method returns the version of current object.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            // Client API versions below 53 get version 5, 53 to 63 get 6, 64 to 69 get 7, 70 to 81
            // get 8, and 82 or above get 9.
            if (ClientAPIVersion < 82)
            {
                if (ClientAPIVersion < 70)
                {
                    if (ClientAPIVersion < 64)
                    {
                        if (ClientAPIVersion < 53)
                            return 5;
                        return 6;
                    }
                    return 7;
                }
                return 8;
            }
            return 9;
        }

        /// <summary>
        /// This method returns the class id of the current object.
        /// </summary>
        public int ClassId()
        {
            return 117;
        }

        /// <summary>
        /// This method serialize the object. It is used internally.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeNum(_CompanyId, w);
            Streaming.writeNum(_RowId, w);
            Streaming.writeString(_Name, w);
            w.write(_CountryId);
            // sinde version 6
            if (SaveVersion >= 6)
            {
                // From version 6 the packed words replace the single position bytes and the
                // separator, so one number holds every position field.
                Streaming.writeNum(_Format1, w);
                Streaming.writeNum(_Format2, w);
                if (SaveVersion >= 8)
                    Streaming.writeNum(_Format3, w);
            }
            else
            {
                // Versions below 6 write each position as its own byte. The order here must match
                // the read order in loadFields.
                w.write(_SkipLines);
                w.write(_DateFormat);
                w.write(_AmountPos);
                w.write(_TextPos);
                w.write(_DatePos);
                w.write(_RefPos);
                w.write(_VoucherPos);
                w.write(_DocumentPos);
                w.write(_AccountPos);
                w.write(_InvoicePos);
            }
            Streaming.writeSmallDateTime(_LastImport, w);
            Streaming.writeString(_PaymentIdentifier, w);
            // Before version 6 the separator was written separately as one byte after the payment
            // identifier. From version 6 it travels in the low byte of Format1.
            if (SaveVersion < 6)
                w.write((byte)_Seperator);

            if (SaveVersion >= 7)
            {
                Streaming.writeString(_DebetIdentifier, w);
                Streaming.writeString(_CreditIdentifier, w);
            }
            // Login, password and bank account number go only to version 9 readers; older readers
            // never receive them.
            if (SaveVersion >= 9)
            {
                w.write(_LoginId);
                w.write(_Password);
                w.write(_BankAccountNo);
            }
            Streaming.writeString(_Journal, w);
            Streaming.writeString(_BankAccount, w);
            // The flags byte is always written last. loadFields reads it last too, so the field
            // order in both methods must stay the same.
            w.write(_Flags);
        }

        /// <summary>
        /// This method deserialize the object. It is used internally.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 5 to 9 can be read; any other version is passed to
            // VersionException.Exit before a field is read.
            if (SavedWithVersion < 5 || SavedWithVersion > 9)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = (int)r.readNum();
            _RowId = (int)r.readNum();
            // The numbers passed to readString, such as 40 here, are maximum lengths and should
            // match the column sizes of the fields.
            _Name = r.readString(40);
            _CountryId = r.readByte();
            if (SavedWithVersion >= 6)
            {
                _Format1 = r.readNum();
                _Format2 = r.readNum();
                // When data saved with version 6 or 7 is read, Format3 is left as it was, so its
                // position fields keep their earlier values.
                if (SavedWithVersion >= 8)
                    _Format3 = r.readNum();
            }
            else
            {
                _SkipLines = r.readByte();
                // Through the _DateFormat setter, only the low 4 bits of the old date format byte
                // are kept.
                _DateFormat = r.readByte();
                _AmountPos = r.readByte();
                _TextPos = r.readByte();
                _DatePos = r.readByte();
                _RefPos = r.readByte();
                _VoucherPos = r.readByte();
                _DocumentPos = r.readByte();
                _AccountPos = r.readByte();
                _InvoicePos = r.readByte();
            }
            // The time is read with the null-aware reader even though it was written with
            // writeSmallDateTime.
            _LastImport = Streaming.readSmallDateTimeNull(r);
            _PaymentIdentifier = r.readString(20);
            if (SavedWithVersion < 6)
                _Seperator = (char)r.readByte();
            if (SavedWithVersion >= 7)
            {
                _DebetIdentifier = r.readString(10);
                _CreditIdentifier = r.readString(10);
            }
            if (SavedWithVersion >= 9)
            {
                _LoginId = r.readString(50);
                _Password = r.readString(50);
                _BankAccountNo = r.readString(30);
            }
            // Journal and bank account are read as keys of a GL daily journal and a GL account.
            _Journal = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDailyJournal));
            _BankAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
            _Flags = r.readByte();
        }

        public BankImportFormat()
        { 
        }

        /// <summary>
        /// This method set the company id to Zero.
        /// </summary>
        public void ClearCompany()
        {
            _CompanyId = 0;
        }

        /// <summary>
        /// This property gets or sets the CompanyId of the current object.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyId")]
        public int CompanyId
        { 
            get { return _CompanyId; }
            // The company id can be set only while it is 0; after that only ClearCompany can reset
            // it.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }

        /// <summary>
        /// This property gets or sets the primary key of the current object.
        /// </summary>
        [JsonProperty(PropertyName = "RowId")]
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }

        [Browsable(false)]
        public bool CanEdit { get { return _CompanyId >= 0; } }
    }
}
