/*
 * Provides the client-side, bindable view of bank-statement import settings: a static class of
 * localized labels, a wrapper over BankImportFormat, a wrapper over BankImportMap rows, and a
 * comparer for statement lines. The two wrapper classes keep no state of their own; each property
 * reads or writes an inherited backing field, and most setters then raise PropertyChanged so bound
 * controls refresh. Display attributes that name BankImportFormatClientText as ResourceType
 * resolve their Name against that class's static properties, so each label is looked up through
 * Localization when it is read. String properties tagged with AppEnum translate between a display
 * string and a stored index by way of the matching AppEnums list. The comparer orders
 * BankStatementLine objects by date and then by line number.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using ZenmeTor.Service;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Label source for the Display attributes below. Each getter calls Localization.lookup on
    /// every read and caches nothing, so a change of language shows on the next read. Property
    /// names do not always match the lookup key: for example, CountryId reads "CountryCode" and
    /// DatePosition reads "Date".
    /// </summary>
    public class BankImportFormatClientText
    {
        public static string FormatName { get { return Localization.lookup("BankFormatName"); } }
        public static string Journal { get { return Localization.lookup("Journal"); } }
        public static string BankAccount { get { return Localization.lookup("BankAccount"); } }
        public static string Seperator { get { return Localization.lookup("Seperator"); } }
        public static string CountryId { get { return Localization.lookup("CountryCode"); } }
        public static string DateFormat { get { return Localization.lookup("DateFormat"); } }
        public static string SkipLines { get { return Localization.lookup("SkipLines"); } }
        public static string DatePosition { get { return Localization.lookup("Date"); } }
        public static string TextPosition { get { return Localization.lookup("Text"); } }
        public static string AmountPosition { get { return Localization.lookup("Amount"); } }
        public static string VoucherPos { get { return Localization.lookup("Voucher"); } }
        public static string AccountPos { get { return Localization.lookup("Account"); } }
        public static string InvoicePos { get { return Localization.lookup("Invoice"); } }
        public static string DocumentPos { get { return Localization.lookup("PhysicalVoucher"); } }
        public static string ReferencePosition { get { return Localization.lookup("PaymentReference"); } }
        public static string ReverseSorting { get { return Localization.lookup("ReverseSorting"); } }
        public static string LastDate { get { return Localization.lookup("LastDate"); } }
        public static string ImportInto { get { return Localization.lookup("ImportInto"); } }
        public static string BankAccountPos { get { return Localization.lookup("BankAccountPos"); } }
        public static string SearchText { get { return Localization.lookup("SearchText"); } }
        public static string OffsetAccountPos { get { return Localization.lookup("OffsetAccount"); } }
        public static string Format { get { return Localization.lookup("Format"); } }
        public static string PaymentIdentification { get { return Localization.lookup("PaymentIdentification"); } }
        /// <summary>
        /// Builds a label from two lookups. If "Amount" resolves to A and "PaymentIdentification"
        /// to P, the result is "A (P)".
        /// </summary>
        public static string IdentifierAmountPos { get { return String.Format("{0} ({1})", Localization.lookup("Amount"), Localization.lookup("PaymentIdentification")); } }
        public static string MapType { get { return Localization.lookup("MapType"); } }
        public static string PutLinesOnHold { get { return Localization.lookup("PutLinesOnHold"); } }
        public static string NotePos { get { return Localization.lookup("Note"); } }
        public static string DCIdentifierPos { get { return String.Format("{0} ({1})", Localization.lookup("Position"), Localization.lookup("Identification")); } }
        public static string DebetIdentifier { get { return String.Format("{0} - {1}", Localization.lookup("Identification"), Localization.lookup("Debit")); } }
        public static string CreditIdentifier { get { return String.Format("{0} - {1}", Localization.lookup("Identification"), Localization.lookup("Credit")); } }
        public static string AddVoucherNumber { get { return Localization.lookup("AssignVoucherNumber"); } }
        public static string LoginId { get { return Localization.lookup("LoginId"); } }
        public static string Password { get { return Localization.lookup("Password"); } }
        public static string InfoPos { get { return Localization.lookup("Information"); } }
        public static string CurrencyPos { get { return Localization.lookup("Currency"); } }
        public static string CurrencyAmountPos { get { return Localization.lookup("AmountCur"); } }
        public static string PhysPos { get { return Localization.lookup("Documents"); } }
        public static string Equal { get { return Localization.lookup("Equal"); } }
        public static string StartsWith { get { return Localization.lookup("StartsWith"); } }
        public static string Contains { get { return Localization.lookup("Contains"); } }
    }
    /// <summary>
    /// Exposes BankImportFormat's inherited fields as bindable properties. Apart from the read-only
    /// LastImport and the derived CountryName, each setter stores the value in its backing field
    /// and then announces the property by name.
    /// </summary>
    [ClientTable(LabelKey = "BankFormatName")]
    public class BankImportFormatClient : BankImportFormat, INotifyPropertyChanged
    {
        /// <summary>
        /// FormatName is the record key and is stored in the inherited _Name field. It is required
        /// and limited to 40 characters.
        /// </summary>
        [Display(Name = "FormatName", ResourceType = typeof(BankImportFormatClientText)), Key, StringLength(40), Required]
        public string FormatName
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("FormatName"); }
        }
        
        [Display(Name = "LastDate", ResourceType = typeof(BankImportFormatClientText))]
        public DateTime LastImport
        {
            // DateTime.MinValue is returned as is, so an unset import date stays recognisable as
            // MinValue. Any other stored value is passed through ToLocalTime before it is shown.
            // The property has no setter.
            get { return _LastImport == DateTime.MinValue ? _LastImport : _LastImport.ToLocalTime(); }
        }

        /// <summary>
        /// ForeignKey ties the value to the GLDailyJournal table. BankAccount below points at
        /// GLAccount in the same way.
        /// </summary>
        [Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText)), ForeignKey(ForeignKeyTable = typeof(GLDailyJournal))]
        public string Journal
        {
            get { return _Journal; }
            set { _Journal = value; NotifyPropertyChanged("Journal"); }
        }
        
        [Display(Name = "BankAccount", ResourceType = typeof(BankImportFormatClientText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string BankAccount
        {
            get { return _BankAccount; }
            set { _BankAccount = value; NotifyPropertyChanged("BankAccount"); }
        }

        /// <summary>
        /// Limited to 20 characters. It is stored in _PaymentIdentifier.
        /// </summary>
        [Display(Name = "PaymentIdentification", ResourceType = typeof(BankImportFormatClientText)), StringLength(20)]
        public string PaymentIdentifier
        {
            get { return _PaymentIdentifier; }
            set { _PaymentIdentifier = value; NotifyPropertyChanged("PaymentIdentifier"); }
        }
        [Display(Name = "Seperator", ResourceType = typeof(BankImportFormatClientText))]
        public char Seperator { get { return _Seperator; } set { _Seperator = value; NotifyPropertyChanged("Seperator"); } }
        [Display(Name = "CountryId", ResourceType = typeof(BankImportFormatClientText))]
        public CountryCode CountryId { get { return (CountryCode)_CountryId; } set { _CountryId = (byte)value; NotifyPropertyChanged("CountryId"); NotifyPropertyChanged("CountryName");} }
        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            // Derived each time from CountryId through UtilFunctions.CountryName.
            get { return UtilFunctions.CountryName(CountryId); }
            set
            {
                // The current CountryId is passed to SetCountry along with the typed name. The
                // backing field is written directly rather than through the CountryId setter, so
                // only CountryName is announced here.
                _CountryId = (byte)UtilFunctions.SetCountry(value, CountryId);
                NotifyPropertyChanged("CountryName");
            }
        }
        [AppEnum(EnumName = "DateFormat"), Display(Name = "DateFormat", ResourceType = typeof(BankImportFormatClientText))]
        public string DateFormat
        {
            // The stored byte is an index into the AppEnums.DateFormat list, and this getter turns
            // it back into that list's display string.
            get { return AppEnums.DateFormat.ToString(_DateFormat); }

            set
            {
                // A null assignment is ignored, which leaves the stored format and the
                // notifications unchanged.
                if (value != null)
                {
                    // IndexOf finds the position of the display string, and the result is narrowed
                    // to byte for storage.
                    _DateFormat = (byte)AppEnums.DateFormat.IndexOf(value);
                    NotifyPropertyChanged("DateFormat");
                }
            }
        }

        /// <summary>
        /// Stored as a byte, so the count can range from 0 to 255.
        /// </summary>
        [Display(Name = "SkipLines", ResourceType = typeof(BankImportFormatClientText))]
        public byte SkipLines { get { return _SkipLines; } set { _SkipLines = value; NotifyPropertyChanged("SkipLines"); } }
        /// <summary>
        /// Each position property from here on stores a byte (0 to 255) and often writes a field
        /// with a shorter name. DatePosition writes _DatePos, TextPosition writes _TextPos and
        /// ReferencePosition writes _RefPos. The name passed to NotifyPropertyChanged is the public
        /// property name, not the field name.
        /// </summary>
        [Display(Name = "DatePosition", ResourceType = typeof(BankImportFormatClientText))]
        public byte DatePosition { get { return _DatePos; } set { _DatePos = value; NotifyPropertyChanged("DatePosition"); } }
        [Display(Name = "TextPosition", ResourceType = typeof(BankImportFormatClientText))]
        public byte TextPosition { get { return _TextPos; } set { _TextPos = value; NotifyPropertyChanged("TextPosition"); } }
        [Display(Name = "AmountPosition", ResourceType = typeof(BankImportFormatClientText))]
        public byte AmountPosition { get { return _AmountPos; } set { _AmountPos = value; NotifyPropertyChanged("AmountPosition"); } }
        [Display(Name = "VoucherPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte VoucherPos { get { return _VoucherPos; } set { _VoucherPos = value; NotifyPropertyChanged("VoucherPos"); } }
        [Display(Name = "InvoicePos", ResourceType = typeof(BankImportFormatClientText))]
        public byte InvoicePos { get { return _InvoicePos; } set { _InvoicePos = value; NotifyPropertyChanged("InvoicePos"); } }
        [Display(Name = "ReferencePosition", ResourceType = typeof(BankImportFormatClientText))]
        public byte ReferencePosition { get { return _RefPos; } set { _RefPos = value; NotifyPropertyChanged("ReferencePosition"); } }
        [Display(Name = "DocumentPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte DocumentPos { get { return _DocumentPos; } set { _DocumentPos = value; NotifyPropertyChanged("DocumentPos"); } }
        [Display(Name = "AccountPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte AccountPos { get { return _AccountPos; } set { _AccountPos = value; NotifyPropertyChanged("AccountPos"); } }
        [Display(Name = "IdentifierAmountPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte IdentifierAmountPos { get { return _IdentifierAmountPos; } set { _IdentifierAmountPos = value; NotifyPropertyChanged("IdentifierAmountPos"); } }
        [Display(Name = "OffsetAccountPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte OffsetAccountPos { get { return _OffsetAccountPos; } set { _OffsetAccountPos = value; NotifyPropertyChanged("OffsetAccountPos"); } }
        [Display(Name = "CurrencyPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte CurrencyPos { get { return _CurrencyPos; } set { _CurrencyPos = value; NotifyPropertyChanged("CurrencyPos"); } }
        [Display(Name = "CurrencyAmountPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte CurrencyAmountPos { get { return _CurrencyAmountPos; } set { _CurrencyAmountPos = value; NotifyPropertyChanged("CurrencyAmountPos"); } }
        [Display(Name = "InfoPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte InfoPos { get { return _InfoPos; } set { _InfoPos = value; NotifyPropertyChanged("InfoPos"); } }


        /// <summary>
        /// Stores the BankImportFormatType enum directly, with no index translation.
        /// </summary>
        [Display(Name = "Format", ResourceType = typeof(BankImportFormatClientText))]
        public BankImportFormatType Format { get { return _Format; } set { _Format = value; NotifyPropertyChanged("Format"); } }
        /// <summary>
        /// The property is named Reverse, but its label comes from the ReverseSorting lookup.
        /// </summary>
        [Display(Name = "ReverseSorting", ResourceType = typeof(BankImportFormatClientText))]
        public bool Reverse { get { return _Reverse; } set { _Reverse = value; NotifyPropertyChanged("Reverse"); } }

        /// <summary>
        /// Mapped through the AppEnums.AccountSide list in both directions.
        /// </summary>
        [AppEnum(EnumName = "AccountSide"), Display(Name = "BankAccountPos", ResourceType = typeof(BankImportFormatClientText))]
        public string BankAccountPos
        {
            get { return AppEnums.AccountSide.ToString(_BankAccountPos); }
            set
            {
                if (value != null)
                {
                    // Unlike DateFormat, the IndexOf result is assigned here without a cast to
                    // byte.
                    _BankAccountPos = AppEnums.AccountSide.IndexOf(value);
                    NotifyPropertyChanged("BankAccountPos");
                }
            }
        }
        
        /// <summary>
        /// Same index translation as BankAccountPos, using the BankImportInto list. A null
        /// assignment is ignored.
        /// </summary>
        [AppEnum(EnumName = "BankImportInto"), Display(Name = "ImportInto", ResourceType = typeof(BankImportFormatClientText))]
        public string ImportInto
        {
            get { return AppEnums.BankImportInto.ToString(_ImportInto); }

            set
            {
                if (value != null)
                {
                    _ImportInto = AppEnums.BankImportInto.IndexOf(value);
                    NotifyPropertyChanged("ImportInto");
                }
            }
        }

        [Display(Name = "PutLinesOnHold", ResourceType = typeof(BankImportFormatClientText))]
        public bool PutLinesOnHold { get { return _PutLinesOnHold; } set { _PutLinesOnHold = value; NotifyPropertyChanged("PutLinesOnHold"); } }
        /// <summary>
        /// DCIdentifierPos holds a position. The two string properties that follow each allow at
        /// most 10 characters.
        /// </summary>
        [Display(Name = "DCIdentifierPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte DCIdentifierPos { get { return _DCIdentifierPos; } set { _DCIdentifierPos = value; NotifyPropertyChanged("DCIdentifierPos"); } }
        [Display(Name = "DebetIdentifier", ResourceType = typeof(BankImportFormatClientText)), StringLength(10)]
        public string DebetIdentifier { get { return _DebetIdentifier; } set { _DebetIdentifier = value; NotifyPropertyChanged("DebetIdentifier"); } }
        [Display(Name = "CreditIdentifier", ResourceType = typeof(BankImportFormatClientText)), StringLength(10)]
        public string CreditIdentifier { get { return _CreditIdentifier; } set { _CreditIdentifier = value; NotifyPropertyChanged("CreditIdentifier"); } }

        /// <summary>
        /// No ResourceType is given, so the Name "IBAN" is used literally as the label instead of
        /// being looked up.
        /// </summary>
        [Display(Name = "IBAN")]
        public byte IBANFormat { get { return _IBANFormat; } set { _IBANFormat = value; NotifyPropertyChanged("IBANFormat"); } }

        [Display(Name = "NotePos", ResourceType = typeof(BankImportFormatClientText))]
        public byte NotePos { get { return _NotePos; } set { _NotePos = value; NotifyPropertyChanged("NotePos"); } }

        [Display(Name = "AddVoucherNumber", ResourceType = typeof(BankImportFormatClientText))]
        public bool AddVoucherNumber { get { return _AddVoucherNumber; } set { _AddVoucherNumber = value; NotifyPropertyChanged("AddVoucherNumber"); } }

        /// <summary>
        /// LoginId and Password are plain strings kept in the inherited fields. They raise the same
        /// change notification as the other settings.
        /// </summary>
        [Display(Name = "LoginId", ResourceType = typeof(BankImportFormatClientText))]
        public string LoginId { get { return _LoginId; } set { _LoginId = value; NotifyPropertyChanged("LoginId"); } }

        [Display(Name = "Password", ResourceType = typeof(BankImportFormatClientText))]
        public string Password { get { return _Password; } set { _Password = value; NotifyPropertyChanged("Password"); } }
        [Display(Name = "PhysPos", ResourceType = typeof(BankImportFormatClientText))]
        public byte PhysPos { get { return _PhysPos; } set { _PhysPos = value; NotifyPropertyChanged("PhysPos"); } }

        /// <summary>
        /// Shared by every notifying setter in this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is null when nothing has subscribed, so the check prevents a
        /// NullReferenceException. The method is public, so outside code can also announce a
        /// property.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// One row of a format's mapping table. It pairs a search text and match flags with an account
    /// and an offset account, each of which has its own account type.
    /// </summary>
    public class BankImportMapClient : BankImportMap, INotifyPropertyChanged
    {
        /// <summary>
        /// The two read-only key properties together form the composite row key: BankImportId plus
        /// RowId. NoSQL keeps them out of storage because they only mirror existing fields.
        /// </summary>
        [Key, NoSQL]
        public int PrimaryKey1Id { get { return BankImportId; } }
        [Key, NoSQL]
        public int PrimaryKey2Id { get { return RowId; } }

        /// <summary>
        /// Required and limited to 40 characters. Unlike the other setters, this one stores the
        /// value without raising PropertyChanged.
        /// </summary>
        [Display(Name = "SearchText", ResourceType = typeof(BankImportFormatClientText)), StringLength(40), Required]
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
            }
        }
  
        [AppEnum(EnumName = "GLAccountType"), Display(Name = "AccountType", ResourceType = typeof(GLDailyJournalText))]
        public string AccountType
        {
            // The enum is cast to int so it can be used as an index into the GLAccountType list.
            get { return AppEnums.GLAccountType.ToString((int)_AccountType); }
            set
            {
                // A null assignment is ignored.
                if (value == null) return;
                var v = (GLJournalAccountType)AppEnums.GLAccountType.IndexOf(value);

                // Re-selecting the current type is a no-op. Only a real change fires the
                // notification and clears the account.
                if (v != _AccountType)
                {
                    _AccountType = v;
                    NotifyPropertyChanged("AccountType");
                    // An account number only means something for the type it was chosen under, so
                    // a new type clears it. The clear goes through the Account setter, which
                    // raises Account and AccountName only if an account was actually set.
                    Account = null;
                }
            }
        }

        [Display(Name = "Account", ResourceType = typeof(GLDailyJournalText)), ForeignKey(ForeignKeyTable = null, IsValidate = false)]
        public string Account
        {
            get { return _Account; }
            set
            {
                // Empty and whitespace-only input are normalised to null. Setting "  " when the
                // account is already null therefore changes nothing and raises nothing.
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (_Account != value)
                {
                    _Account = value;
                    NotifyPropertyChanged("Account");
                    // AccountName is derived from _Account, so it is announced together with it.
                    NotifyPropertyChanged("AccountName");
                }
            }
        }

        [AppEnum(EnumName = "GLAccountType"), Display(Name = "PostOffsetAccountType", ResourceType = typeof(GLDailyJournalText))]
        public string OffsetAccountType
        {
            get { return AppEnums.GLAccountType.ToString((int)_OffsetAccountType); }
            set
            {
                if (value == null) return;
                var v = (GLJournalAccountType)AppEnums.GLAccountType.IndexOf(value);

                if (v != _OffsetAccountType)
                {
                    _OffsetAccountType = v;
                    NotifyPropertyChanged("OffsetAccountType");
                    // Changing the offset type clears OffsetAccount for the same reason that a new
                    // AccountType clears Account.
                    OffsetAccount = null;
                }
            }
        }

        [Display(Name = "OffsetAccount", ResourceType = typeof(GLDailyJournalText)), ForeignKey(ForeignKeyTable = null, IsValidate = false)]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set
            {
                // Same normalisation as Account: blank input becomes null, and only a real change
                // is stored and announced, along with OffsetAccountName.
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (_OffsetAccount != value)
                {
                    _OffsetAccount = value;
                    NotifyPropertyChanged("OffsetAccount");
                    NotifyPropertyChanged("OffsetAccountName");
                }
            }
        }

        [Display(Name = "Name", ResourceType = typeof(GLTableText)), NoSQL]
        public string AccountName { get { return GLDailyJournalLineClient.getName(_Account, (byte)_AccountType, CompanyId); } }

        [Display(Name = "Name", ResourceType = typeof(GLTableText)), NoSQL]
        public string OffsetAccountName { get { return GLDailyJournalLineClient.getName(_OffsetAccount, (byte)_OffsetAccountType, CompanyId); } }


        [AppEnum(EnumName = "MapType"), Display(Name = "MapType", ResourceType = typeof(BankImportFormatClientText))]
        public string MapType
        {
            // Index translation through the MapType list. A null value or the current value leaves
            // the field untouched and raises nothing.
            get { return AppEnums.MapType.ToString((int)_MapType); }

            set
            {
                if (value == null) return;
                var v = (MapTypeEnum)AppEnums.MapType.IndexOf(value);

                if (v != _MapType)
                {
                    _MapType = v;
                    NotifyPropertyChanged("MapType");
                }
            }
        }

        /// <summary>
        /// Equal, StartsWith and Contains are three independent booleans. Nothing in this class
        /// stops more than one of them from being set at the same time.
        /// </summary>
        [Display(Name = "Equal", ResourceType = typeof(BankImportFormatClientText))]
        public bool Equal { get { return _Equal; } set { _Equal = value; NotifyPropertyChanged("Equal"); } }

        [Display(Name = "StartsWith", ResourceType = typeof(BankImportFormatClientText))]
        public bool StartsWith { get { return _StartsWith; } set { _StartsWith = value; NotifyPropertyChanged("StartsWith"); } }

        [Display(Name = "Contains", ResourceType = typeof(BankImportFormatClientText))]
        public bool Contains { get { return _Contains; } set { _Contains = value; NotifyPropertyChanged("Contains"); } }

        /// <summary>
        /// Same notification pattern as in BankImportFormatClient: the null check covers the case
        /// where there are no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A non-generic IComparer, for example for ArrayList.Sort. Both arguments are cast to
    /// BankStatementLine, so any other type throws an InvalidCastException. A null argument fails
    /// when its date is read.
    /// </summary>
    public class BankStatementLineSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (BankStatementLine)_x;
            var y = (BankStatementLine)_y;

            int res = DateTime.Compare(x._Date,y._Date);
            if (res != 0) return res;
            return x.LineNumber - y.LineNumber;
        }
    }
}
