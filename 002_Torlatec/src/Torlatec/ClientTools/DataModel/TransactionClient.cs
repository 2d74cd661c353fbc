/*
 * Wraps general-ledger data-model records in client row classes whose read-only properties and
 * attributes drive labelled grid columns, key fields, foreign-key lookups and report references.
 * GLTransSumClient shows account totals and turns stored debit and credit into amounts by dividing
 * by 100. GLTransDCSumClient shows VAT sums per debtor or creditor account and resolves that
 * account record lazily through ClientHelper.GetRef. GLTransTypeClient is the editable class:
 * every setter raises a change notification, and changing an account type clears its paired
 * account. Two comparers order the DC sums and the transaction log, GLVatText supplies localized
 * labels, and two cache filters keep either sales or purchase VAT records.
 */
using System;
using Torlatec.Common.Attributes;
using Torlatec.DataModel;
using Torlatec.Common;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Account-total rows cannot be inserted, updated or deleted through this table, and Backup is
    /// set to false.
    /// </summary>
    [ClientTable(LabelKey = "AccountTotals", CanDelete = false, CanUpdate = false, CanInsert = false, Backup= false)]
    public class GLTransSumClient : GLTransSum
    {
        /// <summary>
        /// Date and Account both carry Key, so the pair forms the composite key of a total row.
        /// </summary>
        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public DateTime Date { get { return _Date; } }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "Account", ResourceType = typeof(GLTableText))]
        [Key]
        public string Account { get { return _Account; } }

        [AppEnum(EnumName = "GLAccountTypes")]
        [Display(Name = "AccountType", ResourceType = typeof(GLTableText))]
        public string AccountType
        {
            get
            {
                // The account is looked up by company and account number on every read, and
                // nothing is cached.
                var acc = (GLAccount)ClientHelper.GetRef(_CompanyId, typeof(GLAccount), _Account);
                // A failed lookup yields null. Otherwise the account's numeric type value indexes
                // the GLAccountTypes name list in AppEnums.
                return acc == null ? null : AppEnums.GLAccountTypes.ToString((int)acc._AccountType);
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return _Dimension1; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return _Dimension2; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return _Dimension3; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return _Dimension4; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return _Dimension5; } }

        /// <summary>
        /// Stored amounts are in hundredths and the 100d literal makes the division floating point.
        /// For example, _Debit 12500 and _Credit 2500 give Amount 100.0, Debit 125.0 and Credit
        /// 25.0.
        /// </summary>
        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount { get { return (_Debit - _Credit) / 100d; } }
        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText))]
        public double Debit { get { return _Debit / 100d; } }
        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText))]
        public double Credit { get { return _Credit / 100d; } }

        /// <summary>
        /// NoSQL marks a value that is computed on the client: the name is resolved from the
        /// account number on each read.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string Name { get { return ClientHelper.GetName(_CompanyId, typeof(GLAccount), _Account); } }

        /// <summary>
        /// Each reference resolves a client wrapper from the stored code when it is read. Report
        /// consumers get the full account, dimension or company record rather than just the code.
        /// </summary>
        [Reporting]
        public GLAccountClient RefAccount { get { return ClientHelper.GetRefClient<GLAccountClient>(_CompanyId, typeof(GLAccount), _Account); } }
        [Reporting]
        public GLDimType1Client RefDimension1 { get { return ClientHelper.GetRefClient<GLDimType1Client>(_CompanyId, typeof(GLDimType1), _Dimension1); } }
        [Reporting]
        public GLDimType2Client RefDimension2 { get { return ClientHelper.GetRefClient<GLDimType2Client>(_CompanyId, typeof(GLDimType2), _Dimension2); } }
        [Reporting]
        public GLDimType3Client RefDimension3 { get { return ClientHelper.GetRefClient<GLDimType3Client>(_CompanyId, typeof(GLDimType3), _Dimension3); } }
        [Reporting]
        public GLDimType4Client RefDimension4 { get { return ClientHelper.GetRefClient<GLDimType4Client>(_CompanyId, typeof(GLDimType4), _Dimension4); } }
        [Reporting]
        public GLDimType5Client RefDimension5 { get { return ClientHelper.GetRefClient<GLDimType5Client>(_CompanyId, typeof(GLDimType5), _Dimension5); } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(_CompanyId); } }

        /// <summary>
        /// Returns the row itself, so code that reads calculated values through this member sees
        /// the same properties as the row.
        /// </summary>
        public System.Object CalculatedFields { get { return this; } }
    }

    public class GLTransDCSumCmp : System.Collections.IComparer
    {
        /// <summary>
        /// Both arguments are cast to GLTransDCSum, so passing any other type throws
        /// InvalidCastException.
        /// </summary>
        public int Compare(System.Object _x, System.Object _y)
        {
            var x = (GLTransDCSum)_x;
            var y = (GLTransDCSum)_y;

            // The rows are ordered by source account, and rows with the same account are ordered
            // by VAT code. For example, ("D1","S25") against ("D1","S12") ties on account and then
            // compares "S25" with "S12".
            var val = string.Compare(x._DCAccount, y._DCAccount);
            if (val != 0)
                return val;

            return string.Compare(x._Vat, y._Vat);
        }
    }

    /// <summary>
    /// VAT-per-account summary rows are read-only, like the account totals above.
    /// </summary>
    [ClientTable(LabelKey = "VATprDC", CanDelete = false, CanUpdate = false, CanInsert = false, Backup= false)]
    public class GLTransDCSumClient : GLTransDCSum
    {
        /// <summary>
        /// Account, AccountType, Date and Dimension1 to Dimension5 return fixed empty values (null
        /// or DateTime.MinValue). These summary rows exist per source account and VAT code, not per
        /// ledger account, date or dimension.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "Account", ResourceType = typeof(GLTableText))]
        public string Account { get { return null; } }
        [AppEnum(EnumName = "GLAccountTypes")]
        [Display(Name = "AccountType", ResourceType = typeof(GLTableText))]
        public string AccountType { get { return null; } }

        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText))]
        public DateTime Date { get { return DateTime.MinValue; } }

        /// <summary>
        /// DCAccount, Vat and VatOperation each carry Key and together identify one summary row.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "SourceAccount", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public string DCAccount { get { return _DCAccount; } }

        /// <summary>
        /// Turns the stored numeric account type into its GLAccountType name.
        /// </summary>
        [AppEnum(EnumName = "GLAccountType")]
        [Display(Name = "Reference", ResourceType = typeof(GLDailyJournalText))]
        public string DCType { get { return AppEnums.GLAccountType.ToString((int)_DCType); } }

        /// <summary>
        /// Holds the debtor or creditor record once a lookup has found it. A lookup that returns
        /// null is not stored, so a missing account is looked up again on the next read.
        /// </summary>
        DCAccount _dcRec;
        DCAccount dcRec
        {
            get
            {
                if (_dcRec != null)
                    return _dcRec;
                // Only the Creditor type reads the creditor table. Any other type value falls back
                // to the debtor table.
                var type = _DCType == (byte)GLJournalAccountType.Creditor ? typeof(Creditor) : typeof(Debtor);
                // The `as` cast gives null when the returned record is not a DCAccount, and that
                // null then flows into the properties below.
                return _dcRec = ClientHelper.GetRef(_CompanyId, type, _DCAccount) as DCAccount;
            }
        }

        /// <summary>
        /// AccountName, Group and CompanyRegNo use null propagation, so each returns null when no
        /// account record was found.
        /// </summary>
        [Display(Name = "AccountName", ResourceType = typeof(InvTransText))]
        [NoSQL]
        public string AccountName { get { return dcRec?._Name; } }

        [Display(Name = "Group", ResourceType = typeof(InvSumsText))]
        public string Group { get { return dcRec?._Group; } }

        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText))]
        [NoSQL]
        public string CompanyRegNo { get { return dcRec?._LegalIdent; } }

        /// <summary>
        /// Without an account record the country is CountryCode.Unknown. CountryName passes that
        /// value through UtilFunctions.CountryName in the same way.
        /// </summary>
        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public CountryCode Country { get { return dcRec != null ? dcRec._Country : CountryCode.Unknown; } }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName { get { return UtilFunctions.CountryName(Country); } }

        [AppEnum(EnumName = "VatZones")]
        [Display(Name = "VatZone", ResourceType = typeof(DCAccountText))]
        public string VatZone { get { var dc = dcRec; return dc == null ? null : AppEnums.VatZones.ToString((int)(byte)dc._VatZone); } }

        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = "Vat", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public string Vat { get { return _Vat; } }

        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        [Display(Name = "VatOperation", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public string VatOperation { get { return _VatOperation; } }

        [Display(Name = "VatOperationName", ResourceType = typeof(GLVatText))]
        [NoSQL]
        public string VatOperationName { get { return ClientHelper.GetName(_CompanyId, typeof(GLVatType), _VatOperation); } }

        /// <summary>
        /// Unlike GLTransSumClient, these amounts are returned as stored, with no division by 100.
        /// </summary>
        [Display(Name = "VatAmount", ResourceType = typeof(GLDailyJournalText))]
        public double AmountVat { get { return _AmountVat; } }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double Amount { get { return _Amount; } }

        /// <summary>
        /// The signed Amount is split into two non-negative columns. For example, 250 gives Debit
        /// 250 and Credit 0, and -250 gives Debit 0 and Credit 250. Zero gives 0 in both.
        /// </summary>
        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double Debit { get { return _Amount > 0 ? _Amount : 0d; } }
        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double Credit { get { return _Amount < 0 ? -_Amount : 0d; } }

        [Reporting]
        public GLVatClient VatRef { get { return ClientHelper.GetRefClient<GLVatClient>(_CompanyId, typeof(GLVat), _Vat); } }
        /// <summary>
        /// Debtor, Creditor and AssetRef each return null unless _DCType holds the value each one
        /// tests for. Only then is the client record resolved from DCAccount.
        /// </summary>
        [Reporting]
        public DebtorClient Debtor { get { return _DCType == (byte)GLJournalAccountType.Debtor ? ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Debtor), _DCAccount) : null; } }
        [Reporting]
        public CreditorClient Creditor { get { return _DCType == (byte)GLJournalAccountType.Creditor ? ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Creditor), _DCAccount) : null; } }
        [Reporting]
        public FamClient AssetRef { get { return _DCType == 3 ? ClientHelper.GetRefClient<FamClient>(_CompanyId, typeof(FAM), _DCAccount) : null; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(_CompanyId); } }

        public object CalculatedFields
        {
            get { return this; }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return null; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return null; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return null; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return null; } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return null; } }
    }

    /// <summary>
    /// Editable transaction-type rows. Each setter stores the new value and then raises
    /// PropertyChanged, so bound views update.
    /// </summary>
    [ClientTable(LabelKey = "TransTypes")]
    public class GLTransTypeClient : GLTransType, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// TransType is the required key and is limited to 40 characters. Code is limited to 10.
        /// </summary>
        [StringLength(40)]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        [Required]
        public string TransType
        {
            get { return _TransType; }
            set
            {
                _TransType = value;
                NotifyPropertyChanged("TransType");
            }
        }

        [StringLength(10)]
        [Display(Name = "LookupId", ResourceType = typeof(GLDailyJournalText))]
        public string Code
        {
            get { return _Code; }
            set
            {
                _Code = value;
                NotifyPropertyChanged("Code");
            }
        }

        [AppEnum(EnumName = "GLAccountType")]
        [Display(Name = "AccountType", ResourceType = typeof(GLDailyJournalText))]
        public string AccountType
        {
            get { return AppEnums.GLAccountType.ToString((int)_AccountType); }
            set
            {
                // A null type name is ignored, so the current type is kept rather than reset.
                if (value == null)
                    return;

                // The name is converted back to its numeric enum value through its position in the
                // GLAccountType name list.
                GLJournalAccountType newVal = (GLJournalAccountType)AppEnums.GLAccountType.IndexOf(value);

                if (newVal != _AccountType)
                {
                    _AccountType = newVal;
                    NotifyPropertyChanged("AccountType");
                    // Clearing the account goes through the Account setter. If an account was set,
                    // listeners also get Account and AccountName notifications, so no account
                    // number chosen under the old type stays paired with the new one.
                    Account = null;
                }
            }
        }
        /// <summary>
        /// No fixed foreign-key table is given and validation is off, because the table the value
        /// refers to depends on AccountType.
        /// </summary>
        [ForeignKey(ForeignKeyTable = null, IsValidate = false)]
        [Display(Name = "Account", ResourceType = typeof(GLDailyJournalText))]
        public string Account
        {
            get { return _Account; }
            set
            {
                // Blank and whitespace input is normalized to null. An empty entry then counts as
                // equal to an unset account and raises no notification.
                if (string.IsNullOrWhiteSpace(value)) value = null;
                if (_Account != value)
                {
                    _Account = value;
                    NotifyPropertyChanged("Account");
                    // AccountName is derived from _Account, so it is announced as changed along
                    // with Account.
                    NotifyPropertyChanged("AccountName");
                }
            }
        }

        [AppEnum(EnumName = "GLAccountType")]
        [Display(Name = "PostOffsetAccountType", ResourceType = typeof(GLDailyJournalText))]
        public string OffsetAccountType
        {
            get { return AppEnums.GLAccountType.ToString((int)_OffsetAccountType); }
            set
            {
                // Mirrors AccountType: null is ignored, and a real change of type clears
                // OffsetAccount through its setter.
                if (value == null)
                    return;

                GLJournalAccountType newVal = (GLJournalAccountType)AppEnums.GLAccountType.IndexOf(value);

                if (newVal != _OffsetAccountType)
                {
                    _OffsetAccountType = newVal;
                    NotifyPropertyChanged("OffsetAccountType");
                    OffsetAccount = null;
                }
            }
        }

        [ForeignKey(ForeignKeyTable = null, IsValidate = false)]
        [Display(Name = "OffsetAccount", ResourceType = typeof(GLDailyJournalText))]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set
            {
                // Same normalization as Account: whitespace becomes null, and OffsetAccountName is
                // notified with the account.
                if (string.IsNullOrWhiteSpace(value)) value = null;
                if (_OffsetAccount != value)
                {
                    _OffsetAccount = value;
                    NotifyPropertyChanged("OffsetAccount");
                    NotifyPropertyChanged("OffsetAccountName");
                }
            }
        }

        /// <summary>
        /// Both names are resolved by GLDailyJournalLineClient.getName from the account, its type
        /// as a byte and the company, and they are recomputed on each read.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string AccountName { get { return GLDailyJournalLineClient.getName(_Account, (byte)_AccountType, CompanyId); } }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string OffsetAccountName { get { return GLDailyJournalLineClient.getName(_OffsetAccount, (byte)_OffsetAccountType, CompanyId); } }

        #region  INotifyPropertyChanged interface

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke makes this a no-op when nobody has subscribed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
        public object CalculatedFields
        {
            get { return this; }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }

    }

    public class GLTransLogSort : IComparer<GLTransLogClient>, System.Collections.IComparer
    {
        /// <summary>
        /// The non-generic overload casts both arguments and delegates, so both sort paths give the
        /// same order.
        /// </summary>
        public int Compare(object x, object y)
        {
            return this.Compare(((GLTransLogClient)x), ((GLTransLogClient)y));
        }
        public int Compare(GLTransLogClient x, GLTransLogClient y)
        {
            // Arguments are compared in reversed order, so newer entries sort first. Entries with
            // the same time fall back to the posted-journal id, also descending.
            int i = DateTime.Compare(y._Time, x._Time);
            if (i != 0)
                return i;

            // Ties use the id difference. With equal times, x id 10 and y id 12 give 2, which puts
            // id 12 before id 10.
            return y._JournalPostedId - x._JournalPostedId;
        }
    }

    /// <summary>
    /// Read-only transaction log rows.
    /// </summary>
    [ClientTable(LabelKey = "GLTransLog", Backup = false, CanInsert = false, CanDelete = false, CanUpdate = false)]
    public class GLTransLogClient : GLTransLog
    {
        [Display(Name = "UserName", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string UserName { get { return _ByUserName; } }
        [Display(Name = "Uid")]
        public int ByUser { get { return _ByUser; } }

        /// <summary>
        /// The stored time is shown in local time, while GLTransLogSort compares the raw stored
        /// _Time.
        /// </summary>
        [Display(Name = "CreateDate", ResourceType = typeof(VouchersClientText))]
        [Key]
        public DateTime Time { get { return _Time.ToLocalTime(); } }

        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [Display(Name = "PostingDate", ResourceType = typeof(VouchersClientText))]
        public DateTime TransDate { get { return _TransDate; } }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount { get { return _Amount; } }
        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public int Voucher { get { return _Voucher; } }
        [Display(Name = "InvoiceNumber", ResourceType = typeof(DCInvoiceText))]
        public int Invoice { get { return _Invoice; } }
        /// <summary>
        /// Action and JournalType turn their stored enum values into names by index in the AppEnums
        /// lists.
        /// </summary>
        [AppEnum(EnumName = "TransLogActions")]
        [Display(Name = "Action", ResourceType = typeof(VouchersClientText))]
        public string Action { get { return AppEnums.TransLogActions.ToString((int)_Action); } }
        [AppEnum(EnumName = "GLDailyJournalPostedReference")]
        [Display(Name = "Reference", ResourceType = typeof(GLDailyJournalText))]
        public string JournalType { get { return AppEnums.GLDailyJournalPostedReference.ToString((int)_JournalType); } }
        [Display(Name = "ReferenceId", ResourceType = typeof(GLDailyJournalText))]
        public int Journal { get { return _Journal; } }
        [Display(Name = "Comment", ResourceType = typeof(GLDailyJournalText))]
        public string Comment
        {
            get { return _Comment; }
        }
        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        public string TransText { get { return _TransText; } }

        /// <summary>
        /// The journal name and JournalRef resolve only when the log entry refers to a daily
        /// journal, and both are null for every other reference type.
        /// </summary>
        [Display(Name = "Journal", ResourceType = typeof(GLDailyJournalText))]
        public string JournalName { get { return _JournalType == GLDailyJournalPostedReference.DailyJournal ? ClientHelper.GetName(CompanyId, typeof(GLDailyJournal), _Journal) : null; } }

        [Reporting]
        public GLDailyJournalClient JournalRef { get { return _JournalType == GLDailyJournalPostedReference.DailyJournal ? ClientHelper.GetRefClient<GLDailyJournalClient>(CompanyId, typeof(GLDailyJournal), _Journal) : null; } }

    }

    /// <summary>
    /// Label source for Display attributes that name this class as ResourceType. Each getter calls
    /// Localization.lookup on every read, and nothing is cached.
    /// </summary>
    public class GLVatText
    {
        public static string Name
        {
            get { return Torlatec.ClientTools.Localization.lookup("Name"); }
        }
        public static string Account
        {
            get { return Torlatec.ClientTools.Localization.lookup("LedgerAccount"); }
        }
        public static string OffsetAccount
        {
            get { return Torlatec.ClientTools.Localization.lookup("OffsetAccount"); }
        }
        public static string UnrealizedAccount
        {
            get { return Torlatec.ClientTools.Localization.lookup("UnrealizedVat"); }
        }
        public static string AccountRate2
        {
            // Combines two lookups. If "LedgerAccount" yields "Account" and "Rate" yields "Rate",
            // the label is "Account (Rate 2)".
            get { return string.Format("{0} ({1} 2)", Torlatec.ClientTools.Localization.lookup("LedgerAccount"), Torlatec.ClientTools.Localization.lookup("Rate")); }
        }
        public static string OffsetAccountRate2
        {
            get { return string.Format("{0} ({1} 2)", Torlatec.ClientTools.Localization.lookup("OffsetAccount"), Torlatec.ClientTools.Localization.lookup("Rate")); }
        }
        public static string Rate
        {
            get { return Torlatec.ClientTools.Localization.lookup("Rate"); }
        }
        public static string Rate2
        {
            // Appends "(2)" directly after the looked-up text with no space, unlike the "{0} ({1}
            // 2)" labels.
            get { return Torlatec.ClientTools.Localization.lookup("Rate") + "(2)"; }
        }
        public static string NewRate
        {
            get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("Rate"), Torlatec.ClientTools.Localization.lookup("FromDate")); }
        }
        public static string NewRate2
        {
            // Puts "(2)" right after the rate text and the from-date text in parentheses, for
            // example "Rate(2) (From date)".
            get { return string.Format("{0}(2) ({1})", Torlatec.ClientTools.Localization.lookup("Rate"), Torlatec.ClientTools.Localization.lookup("FromDate")); }
        }
        public static string Date
        {
            get { return Torlatec.ClientTools.Localization.lookup("FromDate"); }
        }
        public static string VATtype
        {
            get { return Torlatec.ClientTools.Localization.lookup("VATtype"); }
        }
        public static string VATmethod
        {
            get { return Torlatec.ClientTools.Localization.lookup("CalculationBase"); }
        }
        public static string Rate1Vat
        {
            get { return Torlatec.ClientTools.Localization.lookup("VatCodeOnTransaction"); }
        }
        public static string Rate2Vat
        {
            get { return Torlatec.ClientTools.Localization.lookup("VatCodeOnTransaction") + "(2)"; }
        }
        public static string ExternalCode
        {
            get { return Torlatec.ClientTools.Localization.lookup("ExternalCode"); }
        }
        public static string ModelBoxId
        {
            get { return Torlatec.ClientTools.Localization.lookup("VatBox"); }
        }
        public static string Code
        {
            get { return Torlatec.ClientTools.Localization.lookup("Code"); }
        }
        public static string Record
        {
            get { return Torlatec.ClientTools.Localization.lookup("Record"); }
        }
        public static string Text
        {
            get { return Torlatec.ClientTools.Localization.lookup("Text"); }
        }
        public static string AmountBase
        {
            get { return Torlatec.ClientTools.Localization.lookup("AmountBase"); }
        }
        public static string VATamount
        {
            get { return Torlatec.ClientTools.Localization.lookup("VATamount"); }
        }
        public static string VatOperationName
        {
            get { return Torlatec.ClientTools.Localization.lookup("VatOperationName"); }
        }
        public static string PrimaryKey
        {
            get { return Torlatec.ClientTools.Localization.lookup("PrimaryKey"); }
        }
        public static string ShowZeroOnInvoice
        {
            get { return Torlatec.ClientTools.Localization.lookup("ShowZeroOnInvoice"); }
        }
        public static string Rate2PartOfBrutto
        {
            get { return Torlatec.ClientTools.Localization.lookup("Rate2PartOfBrutto"); }
        }
        public static string FollowAccount
        {
            get { return Torlatec.ClientTools.Localization.lookup("UseTransAccount"); }
        }
        public static string FollowAccount2
        {
            get { return string.Format("{0} ({1} 2)", Torlatec.ClientTools.Localization.lookup("UseTransAccount"), Torlatec.ClientTools.Localization.lookup("Rate")); }
        }
        public static string TypeSales
        {
            // Joins the operation label and the sales label with a comma and a space. TypeBuy does
            // the same with the purchase label.
            get { return Torlatec.ClientTools.Localization.lookup("VatOperation") + ", " + Torlatec.ClientTools.Localization.lookup("Sales"); }
        }
        public static string TypeBuy
        {
            get { return Torlatec.ClientTools.Localization.lookup("VatOperation") + ", " + Torlatec.ClientTools.Localization.lookup("Purchase"); }
        }
        public static string Operation
        {
            get { return Torlatec.ClientTools.Localization.lookup("Operation"); }
        }
        public static string OffsetVatOperation
        {
            // Adds the offset-account label in parentheses after the VAT-operation label. The next
            // property does the same for the operation name.
            get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("VatOperation"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); }
        }
        public static string OffsetVatOperationName
        {
            get { return string.Format("{0} ({1})", Torlatec.ClientTools.Localization.lookup("VatOperationName"), Torlatec.ClientTools.Localization.lookup("OffsetAccount")); }
        }
        public static string VatCountry
        {
            get { return Torlatec.ClientTools.Localization.lookup("VatCountry"); }
        }
        public static string BusinessCountry
        {
            get { return Torlatec.ClientTools.Localization.lookup("BusinessCountry"); }
        }
        public static string ShipmentCountry
        {
            get { return Torlatec.ClientTools.Localization.lookup("ShipmentCountry"); }
        }
        public static string MOSSType
        {
            get { return Torlatec.ClientTools.Localization.lookup("MOSSType"); }
        }
        public static string RateType
        {
            get { return Torlatec.ClientTools.Localization.lookup("RateType"); }
        }
    }

    public class VatSalesSQLCacheFilter : Torlatec.Common.SQLCacheFilter
    {
        public VatSalesSQLCacheFilter(Torlatec.Common.SQLCache cache) : base(cache)
        {
        }
        /// <summary>
        /// Keeps only VAT records of sales type. The record is cast to GLVat, so any other record
        /// type throws InvalidCastException.
        /// </summary>
        public override bool IsValid(Object rec)
        {
            return ((Torlatec.DataModel.GLVat)rec)._VatType == Torlatec.DataModel.GLVatSaleBuy.Sales;
        }
    }
    public class VatBuySQLCacheFilter : Torlatec.Common.SQLCacheFilter
    {
        public VatBuySQLCacheFilter(Torlatec.Common.SQLCache cache) : base(cache)
        {
        }

        /// <summary>
        /// The purchase counterpart of VatSalesSQLCacheFilter: it keeps only VAT records whose type
        /// is Buy, with the same GLVat cast.
        /// </summary>
        public override bool IsValid(object rec)
        {
            return ((Torlatec.DataModel.GLVat)rec)._VatType == Torlatec.DataModel.GLVatSaleBuy.Buy;
        }
    }
}
