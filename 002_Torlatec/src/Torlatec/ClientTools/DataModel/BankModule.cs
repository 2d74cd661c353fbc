/*
 * Wraps a bank statement record and its statement lines as client-side objects that a view can
 * bind to. Each property reads or writes a backing field of the base record and raises
 * PropertyChanged, so a bound view refreshes. The attributes supply labels from resource classes,
 * key columns, foreign-key lookups and enum pickers. On a line, amounts are kept as whole cents
 * and exposed as doubles divided by 100, and Debit, Credit and Diff are all derived from those
 * same cent fields. Setters that feed a derived value also announce that value, and the statement
 * and its lines refer to each other through Lines and BankRef.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;
using System.Collections.Generic;
using System.Collections;
using ZenmeTor.Service;
using Torlatec.Common.Utility;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The table attribute turns off insert and delete, so a grid can only edit lines that already
    /// exist. Bank, Date and LineNo together form the key, and none of the three has a setter.
    /// </summary>
    [ClientTable(LabelKey = "Lines", CanInsert=false, CanDelete=false)]
    public class BankStatementLineClient : BankStatementLine, INotifyPropertyChanged
    {
        /// <summary>
        /// Derives the text key of the owning statement from CompanyId and BankId through
        /// ClientHelper.GetKey on every read. Nothing is stored here.
        /// </summary>
        [Display(Name = nameof(Bank), ResourceType = typeof(GLDailyJournalLineText)), Key]
        public string Bank { get { return ClientHelper.GetKey(CompanyId, typeof(BankStatement), BankId); } }
        [Display(Name = nameof(Date), ResourceType = typeof(GLDailyJournalText)), Key]
        public DateTime Date { get { return _Date; } }
        [Display(Name = "BankLine", ResourceType = typeof(GLDailyJournalText)), Key]
        public int LineNo { get { return LineNumber; } }
        [Display(Name = nameof(PostedDate), ResourceType = typeof(GLDailyJournalLineText))]
        public DateTime PostedDate { get { return _PostedDate; } set { _PostedDate = value; NotifyPropertyChanged(nameof(PostedDate)); } }
        [Display(Name = nameof(AccountType), ResourceType = typeof(GLDailyJournalText)), AppEnum(EnumName = "GLAccountType")]
        public string AccountType
        {
            // _AccountType holds a position in the GLAccountType list, and that position is turned
            // back into its name for display.
            get { return AppEnums.GLAccountType.ToString(_AccountType); }
            // A null value is ignored. Any other name is mapped to its list position and stored as
            // a byte. A real change also clears Account, so an account number chosen under the old
            // type is not kept under the new one.
            set { if (value == null) return; var v = (byte)AppEnums.GLAccountType.IndexOf(value); if (v != _AccountType) { _AccountType = v; NotifyPropertyChanged(nameof(AccountType)); Account = null; } }
        }
        [ForeignKey(ForeignKeyTable = null, IsValidate = false)]
        [Display(Name = nameof(Account), ResourceType = typeof(GLDailyJournalText))]
        public string Account
        {
            get { return _Account; }
            set
            {
                // Blank or whitespace input becomes null. This means "" and "  " count as the same
                // as no account, and re-entering either on an empty line raises no event.
                if (String.IsNullOrWhiteSpace(value))
                    value = null;
                if (_Account != value)
                {
                    _Account = value;
                    NotifyPropertyChanged(nameof(Account));
                    // AccountName is looked up from _Account on each read, so it has to be
                    // re-announced whenever the account changes.
                    NotifyPropertyChanged(nameof(AccountName));
                }
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = nameof(Vat), ResourceType = typeof(GLDailyJournalLineText))]
        public string Vat
        {
            get { return _Vat; }
            set { if (_Vat == value) return; _Vat = value; NotifyPropertyChanged(nameof(Vat)); NotifyPropertyChanged("VatAmount"); }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        [Display(Name = nameof(VatOperation), ResourceType = typeof(GLDailyJournalLineText))]
        public string VatOperation
        {
            get { return _VatOperation; }
            set { if (_VatOperation == value) return; _VatOperation = value; NotifyPropertyChanged(nameof(VatOperation)); }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        [Display(Name = nameof(TransType), ResourceType = typeof(GLDailyJournalText))]
        public string TransType
        {
            get { return _TransType; }
            set { _TransType = value; NotifyPropertyChanged(nameof(TransType)); }
        }
        [Display(Name = nameof(Voucher), ResourceType = typeof(GLDailyJournalText))]
        public int Voucher
        {
            get { return _Voucher; }
            set { _Voucher = value; NotifyPropertyChanged(nameof(Voucher)); }
        }
        [Display(Name = nameof(VoucherLine), ResourceType = typeof(GLDailyJournalText))]
        public int VoucherLine
        {
            get { return _VoucherLine; }
            set { _VoucherLine = value; NotifyPropertyChanged(nameof(VoucherLine)); }
        }
        [Display(Name = nameof(Invoice), ResourceType = typeof(GLDailyJournalText))]
        public string Invoice
        {
            get { return _Invoice; }
            set { _Invoice = value; NotifyPropertyChanged(nameof(Invoice)); }
        }
        [StringLength(60), Display(Name = nameof(Text), ResourceType = typeof(GLDailyJournalText))]
        public string Text
        {
            get { return _JournalText ?? _Text; }
            // An override is kept only when it differs from the bank's own text and is not blank.
            // For example, with original text "Rent", setting "Rent" or "" stores null, so Text
            // falls back to OriginalText, while setting "Rent May" stores the override.
            set { _JournalText = (value == _Text || string.IsNullOrWhiteSpace(value)) ? null : value; NotifyPropertyChanged(nameof(Text)); }
        }
        [StringLength(60), Display(Name = nameof(OriginalText), ResourceType = typeof(GLDailyJournalText))]
        public string OriginalText { get { return _Text; } }
        [Display(Name = nameof(Amount), ResourceType = typeof(GLDailyJournalText))]
        public double Amount { get { return _AmountCent / 100d; } }
        [Display(Name = nameof(Debit), ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double Debit { get { if (_AmountCent > 0) return _AmountCent / 100d; else return 0d; } }
        [Display(Name = nameof(Credit), ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double Credit { get { if (_AmountCent < 0) return _AmountCent / -100d; return 0d; } }
        [Display(Name = nameof(OnHold), ResourceType = typeof(GLDailyJournalLineText))]
        public bool OnHold { get { return _OnHold; } set { _OnHold = value; NotifyPropertyChanged(nameof(OnHold)); } }
        [Display(Name = nameof(Void), ResourceType = typeof(GLDailyJournalLineText))]
        public bool Void { get { return _Void; } set { _Void = value; NotifyPropertyChanged(nameof(Void)); } }
        [Display(Name = nameof(MultiLine), ResourceType = typeof(GLDailyJournalLineText))]
        public bool MultiLine { get { return _MultiLine; } }
        [Display(Name = nameof(Reconciled), ResourceType = typeof(GLDailyJournalLineText))]
        public bool Reconciled { get { return _Reconciled; } }
        [Display(Name = nameof(JournalPostedId), ResourceType = typeof(GLDailyJournalText))]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [StringLength(200), Display(Name = "Settlements", ResourceType = typeof(GLDailyJournalText))]
        public string Settlement
        {
            get { return _Settlement; }
            set { _Settlement = value; NotifyPropertyChanged(nameof(Settlement)); }
        }
        [Display(Name = nameof(SettleValue), ResourceType = typeof(GLDailyJournalText)), AppEnum(EnumName = "SettleValueType")]
        public string SettleValue
        {
            get { return AppEnums.SettleValueType.ToString((int)_SettleValue); }
            // Null is ignored, and any other name is stored by its list position cast to the enum.
            // Unlike Currency, this setter raises the event even when the value has not changed.
            set { if (value == null) return; var v = AppEnums.SettleValueType.IndexOf(value); _SettleValue = (SettleValueType)v; NotifyPropertyChanged(nameof(SettleValue)); }
        }
        [Display(Name = nameof(HasVoucher), ResourceType = typeof(GLDailyJournalText))]
        public bool HasVoucher { get { return _DocumentRef != 0; } }
        [Display(Name = "DocumentRef", ResourceType = typeof(GLDailyJournalLineText))]
        public int VoucherReference { get { return _DocumentRef; } set { _DocumentRef = value; NotifyPropertyChanged(nameof(VoucherReference)); NotifyPropertyChanged(nameof(HasVoucher)); } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return _Dim1; } set { _Dim1 = value; NotifyPropertyChanged("Dimension1"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return _Dim2; } set { _Dim2 = value; NotifyPropertyChanged("Dimension2"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return _Dim3; } set { _Dim3 = value; NotifyPropertyChanged("Dimension3"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return _Dim4; } set { _Dim4 = value; NotifyPropertyChanged("Dimension4"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return _Dim5; } set { _Dim5 = value; NotifyPropertyChanged("Dimension5"); } }

        [Display(ResourceType = typeof(GLTableText), Name = "Name"), NoSQL]
        public string AccountName { get { return GLDailyJournalLineClient.getName(_Account, _AccountType, CompanyId); } }
        [StringLength(40), Display(Name = nameof(IBAN))]
        public string IBAN { get { return _IBAN; } }
        [StringLength(300), Display(Name = nameof(Note), ResourceType = typeof(DCOrderText))]
        public string Note { get { return _Note; } set { _Note = value; NotifyPropertyChanged("Note"); NotifyPropertyChanged(nameof(HasNote)); } }
        /// <summary>
        /// An empty or null note both give false. The Note setter announces this property alongside
        /// Note.
        /// </summary>
        public bool HasNote { get { return !String.IsNullOrEmpty(_Note); } }

        #region reconciled  / Diff
        [Display(Name = nameof(SumMarked), ResourceType = typeof(GLDailyJournalText))]
        public double SumMarked { get { return _SumMarkedCent / 100d; } }
        [Display(Name = "Dif", ResourceType = typeof(GLDailyJournalText))]
        public double Diff { get { return (_AmountCent - _SumMarkedCent) / 100d; } }
        #endregion

        [Display(Name = "Currency", ResourceType = typeof(GLDailyJournalText)), AppEnum(EnumName = "Currencies", Enumtype = typeof(Currencies))]
        public string Currency
        {
            get { return AppEnums.Currencies.ToString((byte)_Currency); }
            // The name is mapped to its list position and cast to the Currencies enum, and the
            // event fires only on a real change. A null value leaves the currency as it is.
            set { if (value == null) return; var v = (Currencies)(byte)AppEnums.Currencies.IndexOf(value); if (v != _Currency) { _Currency = v; NotifyPropertyChanged(nameof(Currency)); } }
        }
        [Display(Name = nameof(AmountCur), ResourceType = typeof(GLDailyJournalText))]
        public double? AmountCur
        {
            get { return ClientHelper.DoubleTestNull(_AmountCur); }
            set
            {
                // Only a changed value is stored, and a repeat returns early without an event.
                if (value != null)
                {
                    var v = value.Value;
                    if (_AmountCur != v)
                        _AmountCur = v;
                    else
                        return;
                }
                else
                {
                    // Null is stored as 0, so clearing an amount that is already 0 does nothing
                    // and raises nothing.
                    if (_AmountCur != 0)
                        _AmountCur = 0;
                    else
                        return;
                }
                NotifyPropertyChanged(nameof(AmountCur));
            }
        }
        [StringLength(300), Display(Name = nameof(Info), ResourceType = typeof(GLDailyJournalText))]
        public string Info
        {
            get { return _Info; }
            set { _Info = value; NotifyPropertyChanged(nameof(Info)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Setters call it after storing
        /// the field, so handlers already read the new value.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [Reporting]
        public BankStatementClient BankRef { get { return ClientHelper.GetRefClient<BankStatementClient>(CompanyId, typeof(BankStatement), BankId); } }
        /// <summary>
        /// Returns the object itself, so calculated fields are read from the same instance.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }

    /// <summary>
    /// A bank account set up for statement import. Its key is the ledger account, and it carries
    /// the journal, balances and matching settings, plus the bank identifiers and dimensions.
    /// </summary>
    [ClientTable(LabelKey = nameof(BankStatement))]
    public class BankStatementClient : BankStatement, INotifyPropertyChanged
    {
        /// <summary>
        /// The ledger account is both the required key and a lookup into GLAccount, and GLAccount
        /// below resolves it to its client record.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLAccount)), Key, Required, Display(Name = "LedgerAccount", ResourceType = typeof(GLDailyJournalText))]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged(nameof(Account)); } }
        [StringLength(50), Display(Name = nameof(Name), ResourceType = typeof(GLDailyJournalText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged(nameof(Name)); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDailyJournal)), Display(Name = "Journal", ResourceType = typeof(GLDailyJournalText))]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged(nameof(Journal)); } }
        [Display(Name = "CurBalance", ResourceType = typeof(GLTableText)), NoSQL]
        public double Balance { get { return _StartBalance + _TransBalance; } }
        [Display(Name = "OpeningBalance", ResourceType = typeof(GLDailyJournalLineText))]
        public double StartBalance { get { return _StartBalance; } set { _StartBalance = value; NotifyPropertyChanged(nameof(StartBalance)); } }

        [Display(Name = "MaxPennyDif", ResourceType = typeof(CompanySettingsClientText))]
        public double AllowedDifInMatch { get { return _AllowedDifInMatch; } set { _AllowedDifInMatch = value; NotifyPropertyChanged(nameof(AllowedDifInMatch)); } }
        [Display(Name = "Days", ResourceType = typeof(PaymentText))]
        public int DaysSlip { get { return _DaysSlip; } set { _DaysSlip = value; NotifyPropertyChanged(nameof(DaysSlip)); } }
        [Display(Name = "LastDate", ResourceType = typeof(GLDailyJournalLineText))]
        public DateTime LastTransaction { get { return _LastTransaction; } }
        [StringLength(11), Display(Name = nameof(SWIFT))]
        public string SWIFT { get { return _SWIFT; } set { _SWIFT = value; NotifyPropertyChanged(nameof(SWIFT)); } }
        [StringLength(8), Display(Name = "BankPart1", ResourceType = typeof(CompanyClientText))]
        public string BankAccountPart1 { get { return _BankAccountPart1; } set { _BankAccountPart1 = value; NotifyPropertyChanged(nameof(BankAccountPart1)); } }
        [StringLength(20), Display(Name = "BankAccount", ResourceType = typeof(CompanyClientText))]
        public string BankAccountPart2 { get { return _BankAccountPart2; } set { _BankAccountPart2 = value; NotifyPropertyChanged(nameof(BankAccountPart2)); } }
        [StringLength(40), Display(Name = nameof(IBAN))]
        public string IBAN { get { return _IBAN; } set { _IBAN = value; NotifyPropertyChanged(nameof(IBAN)); } }
        [StringLength(20), Display(Name = nameof(ContractId), ResourceType = typeof(CompanyClientText))]
        public string ContractId { get { return _ContractId; } set { _ContractId = value; NotifyPropertyChanged(nameof(ContractId)); } }
        [StringLength(20), Display(Name = nameof(BankCompanyId), ResourceType = typeof(CompanyClientText))]
        public string BankCompanyId { get { return _BankCompanyId; } set { _BankCompanyId = value; NotifyPropertyChanged(nameof(BankCompanyId)); } }
        [Display(Name = nameof(BankConnect2Journal), ResourceType = typeof(GLTableText))]
        public bool BankConnect2Journal { get { return _BankConnect2Journal; } set { _BankConnect2Journal = value; NotifyPropertyChanged(nameof(BankConnect2Journal)); } }
        [Display(Name = "Currency", ResourceType = typeof(DCAccountText)), AppEnum(EnumName = "Currencies")]
        public string Currency
        {
            get { return AppEnums.Currencies.ToString(_Currency); }
            // Here the currency is kept as a raw byte list position, whereas the statement line
            // stores the Currencies enum. A null value is ignored, and the event fires only on a
            // change.
            set { if (value == null) return; var v = (byte)AppEnums.Currencies.IndexOf(value); if (v != _Currency) { _Currency = v; NotifyPropertyChanged(nameof(Currency)); } }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return _Dim1; } set { _Dim1 = value; NotifyPropertyChanged(nameof(Dimension1)); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return _Dim2; } set { _Dim2 = value; NotifyPropertyChanged(nameof(Dimension2)); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return _Dim3; } set { _Dim3 = value; NotifyPropertyChanged(nameof(Dimension3)); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return _Dim4; } set { _Dim4 = value; NotifyPropertyChanged(nameof(Dimension4)); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return _Dim5; } set { _Dim5 = value; NotifyPropertyChanged(nameof(Dimension5)); } }
        [Reporting]
        public GLAccountClient GLAccount { get { return ClientHelper.GetRefClient<GLAccountClient>(CompanyId, typeof(Torlatec.DataModel.GLAccount), _Account); } }
        /// <summary>
        /// A plain auto-property, so replacing the collection raises no PropertyChanged.
        /// </summary>
        public IEnumerable<BankStatementLineClient> Lines { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged only when a handler is attached, and is called after each
            // setter stores its field.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
