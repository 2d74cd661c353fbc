/*
 * Wraps a general-ledger daily-journal line for client-side editing and data binding. Each
 * property reads or writes a backing field of the inherited entity and raises PropertyChanged,
 * including for derived values such as Amount, AccountName and HasVoucher, so that a bound view
 * refreshes. Enum-backed fields are shown as strings and translated through the AppEnums lists,
 * while reference and name properties look up related records through ClientHelper using
 * _CompanyId. The debit/credit setters keep at most one side of each pair nonzero. PostImport runs
 * after an import to fill accounts, VAT codes and dimensions from the transaction type and the
 * ledger account.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side line of a daily journal. It adds change notification and the IDefaultValues
    /// hooks to the inherited entity. All state lives in the base class's underscore fields, and
    /// properties here either forward to those fields or compute from them.
    /// </summary>
    [ClientTable(LabelKey = "LedgerDailyJournal")]
    public class GLDailyJournalLineClient : GLDailyJournalLine, INotifyPropertyChanged, IDefaultValues
    {
        /// <summary>
        /// First half of the composite key, mapped straight onto _JournalId. Unlike most setters in
        /// this class, it raises no change notification, so a bound view learns of a new journal
        /// through the Journal property instead.
        /// </summary>
        [Key]
        public int PrimaryKey1Id { get { return _JournalId; } set { _JournalId = value; } }
        /// <summary>
        /// Second key part, the row id. Setting it notifies under its own property name, so
        /// bindings on PrimaryKey2Id refresh.
        /// </summary>
        [Key]
        [Display(Name = "RowId", ResourceType = typeof(VouchersClientText))]
        public int PrimaryKey2Id { get { return _RowId; } set { _RowId = value; NotifyPropertyChanged("PrimaryKey2Id"); } }

        /// <summary>
        /// Journal is shown and entered by its key string, while only the numeric _JournalId is
        /// stored.
        /// </summary>
        [Display(Name = "Journal", ResourceType = typeof(GLDailyJournalText))]
        public string Journal
        {
            get
            {
                // An id of 0 means no journal is attached, so the getter returns null instead of a
                // lookup result.
                if (_JournalId != 0)
                {
                    // A line that is not yet bound to a company takes the global company id before
                    // the lookup. Reading this property can therefore change _CompanyId as a side
                    // effect.
                    if (_CompanyId == 0)
                        _CompanyId = Company.GetGlobalCompanyId();
                    var name = ClientHelper.GetRefForceLoad(_CompanyId, typeof(GLDailyJournal), _JournalId)?.KeyStr;
                    // If the lookup finds no journal, the raw id is shown as a number. For
                    // example, an unresolved id of 17 displays as the text form of 17.
                    return name ?? NumberConvert.ToString(_JournalId);
                }
                return null;
            }
            set
            {
                // The setter applies the same company fallback as the getter, so a lookup never
                // runs with company 0.
                if (_CompanyId == 0)
                    _CompanyId = Company.GetGlobalCompanyId();
                var obj = ClientHelper.GetRefForceLoad(_CompanyId, typeof(GLDailyJournal), value);
                if (obj != null)
                {
                    // The id is captured before SetMaster runs, so that "Journal" is raised only
                    // when SetMaster really moved the line to another journal.
                    var old = _JournalId;
                    SetMaster((TorlatecBaseEntity)obj);
                    if (old != _JournalId)
                        NotifyPropertyChanged("Journal");
                }
                else if (value != null)
                {
                    // When no journal matches the text, numeric input is stored as a raw id, and
                    // no notification is raised. A value that converts to 0 leaves the current id
                    // unchanged.
                    int id = (int)NumberConvert.ToInt(value);
                    if (id != 0)
                        _JournalId = id;
                }
            }
        }
        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText))]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                // Assigning an equal date is a no-op, which avoids redundant notifications in a
                // grid.
                if (_Date != value)
                {
                    _Date = value;
                    NotifyPropertyChanged("Date");
                }
            }
        }
        [Display(Name = "DocumentDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DocumentDate
        {
            get { return _DocumentDate; }
            set
            {
                if (_DocumentDate != value)
                {
                    _DocumentDate = value;
                    NotifyPropertyChanged("DocumentDate");
                }
            }
        }
        /// <summary>
        /// The stored byte is an index into the GLAccountType list, and the string form is what the
        /// UI displays.
        /// </summary>
        [AppEnum(EnumName = "GLAccountType")]
        [Display(Name = "AccountType", ResourceType = typeof(GLDailyJournalText))]
        public string AccountType
        {
            get { return AppEnums.GLAccountType.ToString(_AccountType); }
            set
            {
                // A null value is ignored, so the type can be changed but never cleared through
                // this setter.
                if (value != null)
                {
                    var val = (byte)AppEnums.GLAccountType.IndexOf(value);
                    if (val != _AccountType)
                    {
                        _AccountType = val;
                        NotifyPropertyChanged("AccountType");
                        // Changing the account type clears Account through its property, so a
                        // number that belonged to the old type (for example a debtor number) is
                        // not kept as a ledger account. Going through the property also raises
                        // Account and AccountName.
                        Account = null;
                    }
                }
            }
        }
        [ForeignKey(ForeignKeyTable = null, IsValidate = false)] // AccountType or 0
        [Display(Name = "Account", ResourceType = typeof(GLDailyJournalText))]
        public string Account
        {
            get { return _Account; }
            set
            {
                // Blank or whitespace input is stored as null, so "" and "  " both mean no account
                // and compare equal to an empty field.
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (_Account != value)
                {
                    _Account = value;
                    NotifyPropertyChanged("Account");
                    // AccountName is computed from _Account, so it must be announced whenever the
                    // account changes.
                    NotifyPropertyChanged("AccountName");
                }
            }
        }
        [AppEnum(EnumName = "GLAccountType")]
        [Display(Name = "PostOffsetAccountType", ResourceType = typeof(GLDailyJournalText))]
        public string OffsetAccountType
        {
            get { return AppEnums.GLAccountType.ToString(_OffsetAccountType); }
            set
            {
                // Mirrors AccountType for the offset side: null is ignored, and a real type change
                // clears OffsetAccount through its property.
                if (value != null)
                {
                    var val = (byte)AppEnums.GLAccountType.IndexOf(value);
                    if (val != _OffsetAccountType)
                    {
                        _OffsetAccountType = val;
                        NotifyPropertyChanged("OffsetAccountType");
                        OffsetAccount = null;
                    }
                }
            }
        }
        [ForeignKey(ForeignKeyTable = null, IsValidate = false)] // OffsetAccountType or 0
        [Display(Name = "OffsetAccount", ResourceType = typeof(GLDailyJournalText))]
        public string OffsetAccount
        {
            get { return _OffsetAccount; }
            set
            {
                // Blank input is normalised to null, which matches the handling of Account.
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (_OffsetAccount != value)
                {
                    _OffsetAccount = value;
                    NotifyPropertyChanged("OffsetAccount");
                    // OffsetAccountName depends on _OffsetAccount and is raised alongside it.
                    NotifyPropertyChanged("OffsetAccountName");
                }
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = "Vat", ResourceType = typeof(GLDailyJournalLineText))]
        public string Vat
        {
            get { return _Vat; }
            set
            {
                // The VAT code setters only notify on a real change, because an unchanged value
                // needs no refresh.
                if (_Vat != value)
                {
                    _Vat = value;
                    NotifyPropertyChanged("Vat");
                }
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        [Display(Name = "VatOperation", ResourceType = typeof(GLDailyJournalLineText))]
        public string VatOperation
        {
            get { return _VatOperation; }
            set
            {
                if (_VatOperation != value)
                {
                    _VatOperation = value;
                    NotifyPropertyChanged("VatOperation");
                }
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = "OffsetVat", ResourceType = typeof(GLDailyJournalLineText))]
        public string OffsetVat
        {
            get { return _OffsetVat; }
            set
            {
                if (_OffsetVat != value)
                {
                    _OffsetVat = value;
                    NotifyPropertyChanged("OffsetVat");
                }
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        [Display(Name = "VatOffsetOperation", ResourceType = typeof(GLDailyJournalLineText))]
        public string VatOffsetOperation
        {
            get { return _VatOffsetOperation; }
            set
            {
                if (_VatOffsetOperation != value)
                {
                    _VatOffsetOperation = value;
                    NotifyPropertyChanged("VatOffsetOperation");
                }
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType
        {
            get { return _TransType; }
            set
            {
                // This setter has no equality check, so every assignment raises TransType, even
                // when the value is the same.
                _TransType = value;
                NotifyPropertyChanged("TransType");
            }
        }
        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher
        {
            get { return _Voucher; }
            set
            {
                if (_Voucher != value)
                {
                    _Voucher = value;
                    NotifyPropertyChanged("Voucher");
                }
            }
        }
        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public string Invoice
        {
            get { return _Invoice; }
            set
            {
                _Invoice = value;
                NotifyPropertyChanged("Invoice");
            }
        }
        [StringLength(50)]
        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        public string Text
        {
            get { return _Text; }
            set
            {
                // The text is cut to the 50 characters allowed by StringLength(50). For example, a
                // 60-character string keeps its first 50 characters, while null and shorter
                // strings pass through unchanged.
                _Text = value == null || value.Length <= 50 ? value : value.Substring(0, 50);
                NotifyPropertyChanged("Text");
            }
        }
        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText))]
        public Double? Debit
        {
            get
            {
                // _Debit is a plain double, and the getter exposes it as a nullable value through
                // ClientHelper.DoubleTestNull.
                return ClientHelper.DoubleTestNull(_Debit);
            }
            set
            {
                // Setting a value makes the line one-sided, because the opposite column is
                // cleared. Assigning the current value returns early, so nothing is raised.
                if (value != null)
                {
                    var val = value.Value;
                    if (_Debit != val)
                    {
                        // A negative debit is moved to the credit side when the company does not
                        // allow negative amounts. For example, Debit = -25 then gives Credit 25
                        // and Debit 0, and raises Credit, Debit and Amount.
                        if (val < 0 && !SupportMinusDC())
                        {
                            _Credit = -val;
                            _Debit = 0;
                            NotifyPropertyChanged("Credit");
                        }
                        else
                        {
                            _Debit = val;
                            if (_Credit != 0.0)
                            {
                                _Credit = 0.0;
                                NotifyPropertyChanged("Credit");
                            }
                        }
                    }
                    else
                        return;
                }
                else
                {
                    // Clearing the cell (null) sets the debit to 0 but leaves the credit
                    // untouched. If the debit is already 0, nothing happens.
                    if (_Debit == 0)
                        return;
                    _Debit = 0;
                }
                // Amount is derived from both columns, so it is raised after every effective
                // change to Debit.
                NotifyPropertyChanged("Debit");
                NotifyPropertyChanged("Amount");
            }
        }

        /// <summary>
        /// Decides whether negative debit and credit values are kept as entered. A line with no
        /// company, or a company id that does not resolve, allows negatives. Otherwise the
        /// company's AllowMinusDebCre flag decides.
        /// </summary>
        bool SupportMinusDC()
        {
            if (_CompanyId == 0)
                return true; // not bind to a company it will go to neagive on sampling
            var comp = Company.Get(_CompanyId);
            return comp == null || comp.AllowMinusDebCre;
        }

        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText))]
        public Double? Credit
        {
            get
            {
                return ClientHelper.DoubleTestNull(_Credit);
            }
            set
            {
                // This setter is the mirror image of Debit: a value clears the debit column, a
                // negative credit without company support becomes a positive debit, and null only
                // zeroes the credit.
                if (value != null)
                {
                    var val = value.Value;
                    if (_Credit != val)
                    {
                        // For example, Credit = -10 when negatives are not allowed gives Debit 10
                        // and Credit 0.
                        if (val < 0 && !SupportMinusDC())
                        {
                            _Debit = -val;
                            _Credit = 0;
                            NotifyPropertyChanged("Debit");
                        }
                        else
                        {
                            _Credit = val;
                            if (_Debit != 0.0)
                            {
                                _Debit = 0.0;
                                NotifyPropertyChanged("Debit");
                            }
                        }
                    }
                    else
                        return;
                }
                else
                {
                    if (_Credit == 0)
                        return;
                    _Credit = 0;
                }
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("Amount");
            }
        }
        /// <summary>
        /// Amount is marked NoSQL because it is computed and has no column of its own. It is the
        /// signed difference, debit minus credit. For example, debit 0 and credit 40 give -40.
        /// </summary>
        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double Amount
        {
            get { return _Debit - _Credit; }
            set
            {
                // A positive amount is routed through Debit, whose setter also clears Credit. This
                // makes Amount = 30 give debit 30 and credit 0.
                if (value > 0.0d)
                {
                    Debit = value;
                }
                else if (value < 0.0d)
                {
                    // A negative amount becomes a positive credit. For example, Amount = -40 sets
                    // Credit to 40, and the Credit setter zeroes the debit.
                    Credit = -value;
                }
                else
                {
                    // Zero clears both columns. Each setter returns early if its column is already
                    // 0.
                    Debit = 0.0d;
                    Credit = 0.0d;
                }
            }
        }
        [AppEnum(EnumName = "Currencies", Enumtype = typeof(Currencies))]
        [Display(Name = "Currency", ResourceType = typeof(GLDailyJournalText))]
        public string Currency
        {
            get { return AppEnums.Currencies.ToString(_Currency); }
            set
            {
                if (value != null)
                {
                    // The currency is stored as its index in the Currencies list. A null value is
                    // ignored, so the currency cannot be cleared here.
                    byte val = (byte)AppEnums.Currencies.IndexOf(value);
                    if (val != _Currency)
                    {
                        _Currency = val;
                        NotifyPropertyChanged("Currency");
                    }
                }
            }
        }

        [Display(Name = "DebitCur", ResourceType = typeof(GLDailyJournalText))]
        public Double? DebitCur
        {
            get
            {
                return ClientHelper.DoubleTestNull(_DebitCur);
            }
            set
            {
                // Currency debit follows the same one-sided rule as Debit: a value zeroes
                // CreditCur. Unlike Debit, a negative value is kept as entered rather than moved
                // to the other column.
                if (value != null)
                {
                    var val = value.Value;
                    if (_DebitCur != val)
                    {
                        _DebitCur = val;
                        if (_CreditCur != 0.0)
                        {
                            _CreditCur = 0.0;
                            NotifyPropertyChanged("CreditCur");
                        }
                    }
                    else
                        return;
                }
                else
                {
                    // Null clears only the currency debit, and it is a no-op when the value is
                    // already 0.
                    if (_DebitCur == 0)
                        return;
                    _DebitCur = 0;
                }
                NotifyPropertyChanged("DebitCur");
                NotifyPropertyChanged("AmountCur");
            }
        }
        [Display(Name = "CreditCur", ResourceType = typeof(GLDailyJournalText))]
        public Double? CreditCur
        {
            get
            {
                return ClientHelper.DoubleTestNull(_CreditCur);
            }
            set
            {
                // Mirror of DebitCur: a value zeroes DebitCur, and null zeroes only this column.
                if (value != null)
                {
                    var val = value.Value;
                    if (_CreditCur != val)
                    {
                        _CreditCur = val;
                        if (_DebitCur != 0.0)
                        {
                            _DebitCur = 0.0;
                            NotifyPropertyChanged("DebitCur");
                        }
                    }
                    else
                        return;
                }
                else
                {
                    if (_CreditCur == 0)
                        return;
                    _CreditCur = 0;
                }
                NotifyPropertyChanged("CreditCur");
                NotifyPropertyChanged("AmountCur");
            }
        }
        [Display(Name = "AmountCur", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double AmountCur
        {
            // AmountCur is computed in the same way as Amount, from the currency columns.
            get { return _DebitCur - _CreditCur; }
            set
            {
                // The sign picks the column. For example, AmountCur = -12.5 sets CreditCur to 12.5
                // and clears DebitCur. Zero clears both columns.
                if (value > 0.0d)
                {
                    DebitCur = value;
                }
                else if (value < 0.0d)
                {
                    CreditCur = -value;
                }
                else
                {
                    DebitCur = 0.0d;
                    CreditCur = 0.0d;
                }
            }
        }
        [AppEnum(EnumName = "DCPostType")]
        [Display(Name = "TransactionType", ResourceType = typeof(GLDailyJournalText))]
        public string DCPostType
        {
            get { return AppEnums.DCPostType.ToString((byte)_DCPostType); }
            set
            {
                // The string is mapped to its DCPostType index and stored as the enum. The setter
                // notifies on every non-null assignment, including an unchanged one.
                if (value != null)
                {
                    _DCPostType = (Torlatec.DataModel.DCPostType)AppEnums.DCPostType.IndexOf(value);
                    NotifyPropertyChanged("DCPostType");
                }
            }
        }
        [AppEnum(EnumName = "SettleValueType")]
        [Display(Name = "SettleValue", ResourceType = typeof(GLDailyJournalText))]
        public string SettleValue
        {
            get { return AppEnums.SettleValueType.ToString((int)_SettleValue); }
            set
            {
                if (value != null)
                {
                    // The selected string is converted to a SettleValueType through its list
                    // index. A null value leaves the setting as it is.
                    _SettleValue = (SettleValueType)AppEnums.SettleValueType.IndexOf(value);
                    NotifyPropertyChanged("SettleValue");
                }
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(PaymentTerm))]
        [Display(Name = "Payment", ResourceType = typeof(PaymentText))]
        public string Payment
        {
            get { return _Payment; }
            set
            {
                _Payment = value;
                NotifyPropertyChanged("Payment");
            }
        }
        [Display(Name = "DueDate", ResourceType = typeof(DCTransText))]
        public DateTime DueDate
        {
            get { return _DueDate; }
            set
            {
                if (_DueDate != value)
                {
                    _DueDate = value;
                    NotifyPropertyChanged("DueDate");
                }
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(Withholding))]
        [Display(Name = "Withholding", ResourceType = typeof(GLDailyJournalText))]
        public string Withholding
        {
            get { return _Withholding; }
            set
            {
                _Withholding = value;
                NotifyPropertyChanged("Withholding");
            }
        }
        [Display(Name = "OnHold", ResourceType = typeof(GLDailyJournalLineText))]
        public bool OnHold
        {
            get { return _OnHold; }
            set
            {
                _OnHold = value;
                NotifyPropertyChanged("OnHold");
            }
        }
        [StringLength(4000)]
        [Display(Name = "Settlements", ResourceType = typeof(GLDailyJournalText))]
        public string Settlements
        {
            get { return _Settlements; }
            set
            {
                if (_Settlements != value)
                {
                    _Settlements = value;
                    NotifyPropertyChanged("Settlements");
                }
            }
        }

        [Display(Name = "HasVoucher", ResourceType = typeof(GLDailyJournalText))]
        public bool HasVoucher
        {
            // A line counts as having a voucher when a document reference is set. A value of 0
            // means no attached document.
            get { return _DocumentRef != 0; }
        }
        [Display(Name = "DocumentRef", ResourceType = typeof(GLDailyJournalLineText))]
        public int DocumentRef
        {
            get { return _DocumentRef; }
            set
            {
                _DocumentRef = value;
                NotifyPropertyChanged("DocumentRef");
                // HasVoucher reads _DocumentRef, so it is raised together with DocumentRef.
                NotifyPropertyChanged("HasVoucher");
            }
        }

        [AppEnum(EnumName = "PaymentMethod")]
        [Display(Name = "PayType", ResourceType = typeof(DCAccountText))]
        public string PaymentMethod
        {
            get { return AppEnums.PaymentMethod.ToString((byte)_PaymentMethod); }
            set
            {
                if (value != null)
                {
                    // PaymentMethod is stored as the PaymentTypes enum, taken from the string's
                    // position in the PaymentMethod list.
                    _PaymentMethod = (PaymentTypes)AppEnums.PaymentMethod.IndexOf(value);
                    NotifyPropertyChanged("PaymentMethod");
                }
            }
        }
        [StringLength(50)]
        [Display(Name = "PaymentId", ResourceType = typeof(DCAccountText))]
        public string PaymentId
        {
            get { return _PaymentId; }
            set
            {
                _PaymentId = value;
                NotifyPropertyChanged("PaymentId");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLSplitTemplate))]
        [Display(Name = "Split", ResourceType = typeof(GLDailyJournalLineText))]
        public string Split
        {
            get { return _Split; }
            set
            {
                _Split = value;
                NotifyPropertyChanged("Split");
            }
        }
        [Display(Name = "SplitFromDate", ResourceType = typeof(GLDailyJournalLineText))]
        public DateTime SplitFromDate
        {
            get { return _SplitFromDate; }
            set
            {
                _SplitFromDate = value;
                NotifyPropertyChanged("SplitFromDate");
            }
        }
        [Display(Name = "SplitToDate", ResourceType = typeof(GLDailyJournalLineText))]
        public DateTime SplitToDate
        {
            get { return _SplitToDate; }
            set
            {
                _SplitToDate = value;
                NotifyPropertyChanged("SplitToDate");
            }
        }
        [Display(Name = "UsedCachDiscount", ResourceType = typeof(GLDailyJournalLineText))]
        public double UsedCachDiscount
        {
            get { return _UsedCachDiscount; }
            set
            {
                _UsedCachDiscount = value;
                NotifyPropertyChanged("UsedCachDiscount");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(Project))]
        [Display(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        public string Project
        {
            get { return _Project; }
            set
            {
                _Project = value;
                NotifyPropertyChanged("Project");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(PrCategory))]
        [Display(Name = "PrCategory", ResourceType = typeof(PrStandardCategoryText))]
        public string PrCategory
        {
            get { return _PrCategory; }
            set
            {
                _PrCategory = value;
                NotifyPropertyChanged("PrCategory");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(ProjectTask))]
        [Display(Name = "Task", ResourceType = typeof(ProjectTransClientText))]
        public string Task
        {
            get { return _Task; }
            set
            {
                _Task = value;
                NotifyPropertyChanged("Task");
            }
        }
        [StringLength(1000)]
        [Display(Name = "ProjectText", ResourceType = typeof(GLDailyJournalText))]
        public string ProjectText
        {
            get { return _ProjectText; }
            set
            {
                _ProjectText = value;
                NotifyPropertyChanged("ProjectText");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1
        {
            get { return _Dim1; }
            set
            {
                _Dim1 = value;
                NotifyPropertyChanged("Dimension1");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2
        {
            get { return _Dim2; }
            set
            {
                _Dim2 = value;
                NotifyPropertyChanged("Dimension2");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3
        {
            get { return _Dim3; }
            set
            {
                _Dim3 = value;
                NotifyPropertyChanged("Dimension3");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4
        {
            get { return _Dim4; }
            set
            {
                _Dim4 = value;
                NotifyPropertyChanged("Dimension4");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5
        {
            get { return _Dim5; }
            set
            {
                _Dim5 = value;
                NotifyPropertyChanged("Dimension5");
            }
        }
        /// <summary>
        /// Looks up the display name of an account by its type code. The code 1 selects Debtor and
        /// 0 selects GLAccount, and any other value, such as 2, falls through to Creditor. The name
        /// itself comes from ClientHelper.GetName for the given company.
        /// </summary>
        internal static string getName(string Acc, byte AccType, int _CompanyId)
        {
            int comp = _CompanyId;
            Type T;
            switch (AccType)
            {
                case 1:
                    T = typeof(Debtor);
                    break;
                case 0:
                    T = typeof(GLAccount);
                    break;
                default:
                    T = typeof(Creditor);
                    break;
            }
            return ClientHelper.GetName(comp, T, Acc);
        }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string AccountName
        {
            // This name is recomputed on every read. The Account and AccountType setters raise
            // AccountName so that bound views pick up the change.
            get { return getName(_Account, _AccountType, _CompanyId); }
        }
        [Display(Name = "OffsetAccountName", ResourceType = typeof(GLDailyJournalLineText))]
        [NoSQL]
        public string OffsetAccountName
        {
            // Resolves the offset account's name in the same way, from the offset type code.
            get { return getName(_OffsetAccount, _OffsetAccountType, _CompanyId); }
        }
        [Display(Name = "EnteredVatAmount", ResourceType = typeof(GLDailyJournalText))]
        public double EnteredVatAmount
        {
            get { return _EnteredVatAmount; }
            set
            {
                _EnteredVatAmount = value;
                NotifyPropertyChanged("EnteredVatAmount");
            }
        }
        [Display(Name = "ForceSettlement", ResourceType = typeof(GLDailyJournalLineText))]
        public bool ForceSettlement
        {
            get { return _ForceSettlement; }
            set
            {
                _ForceSettlement = value;
                NotifyPropertyChanged("ForceSettlement");
            }
        }
        [StringLength(300)]
        [Display(Name = "Note", ResourceType = typeof(DCOrderText))]
        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                NotifyPropertyChanged("Note");
                // HasNote is derived from _Note and is raised with every note change.
                NotifyPropertyChanged("HasNote");
            }
        }
        public bool HasNote
        {
            // Both null and an empty string count as no note.
            get { return !string.IsNullOrEmpty(_Note); }
        }
        /// <summary>
        /// The line number is part of the key, and it is a float.
        /// </summary>
        [Display(Name = "LineNumber", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public float LineNumber
        {
            get { return _LineNumber; }
            set
            {
                _LineNumber = value;
                NotifyPropertyChanged("LineNumber");
            }
        }
        [Display(Name = "Approved", ResourceType = typeof(GLDailyJournalLineText))]
        public bool Approved
        {
            get { return _Approved; }
            set
            {
                _Approved = value;
                NotifyPropertyChanged("Approved");
            }
        }
        [StringLength(20)]
        [Display(Name = "ReferenceNumber", ResourceType = typeof(DCOrderText))]
        public string ReferenceNumber
        {
            get { return _ReferenceNumber; }
            set
            {
                _ReferenceNumber = value;
                NotifyPropertyChanged("ReferenceNumber");
            }
        }

        [Display(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty
        {
            get { return _Qty; }
            set
            {
                _Qty = value;
                NotifyPropertyChanged("Qty");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(FAM))]
        [Display(Name = "Asset", ResourceType = typeof(FamText))]
        public string Asset
        {
            get { return _Asset; }
            set
            {
                // Blank input is stored as null. AssetName is raised because it is looked up from
                // _Asset.
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (value != _Asset)
                {
                    _Asset = value;
                    NotifyPropertyChanged("Asset");
                    NotifyPropertyChanged("AssetName");
                }
            }
        }
        [Display(Name = "AssetName", ResourceType = typeof(FamText))]
        [NoSQL]
        public string AssetName
        {
            // The asset name is resolved on each read for the line's company.
            get { return ClientHelper.GetName(_CompanyId, typeof(FAM), _Asset); }
        }
        [AppEnum(EnumName = "FAMTransCodes")]
        [Display(Name = "AssetPostType", ResourceType = typeof(GLDailyJournalLineText))]
        public string AssetPostType
        {
            get { return AppEnums.FAMTransCodes.ToString((byte)_AssetPostType); }
            set
            {
                // The asset posting code is compared as an enum, so that only a real change
                // notifies.
                if (value != null)
                {
                    Torlatec.DataModel.FAMTransCodes val = (Torlatec.DataModel.FAMTransCodes)AppEnums.FAMTransCodes.IndexOf(value);
                    if (val != _AssetPostType)
                    {
                        _AssetPostType = val;
                        NotifyPropertyChanged("AssetPostType");
                    }
                }
            }
        }

        [StringLength(11)]
        [Display(Name = "SWIFT")]
        public string SWIFT
        {
            get { return _SWIFT; }
            set
            {
                _SWIFT = value;
                NotifyPropertyChanged("SWIFT");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(CreditorPaymentFormat))]
        [Display(Name = "PaymentFormat", ResourceType = typeof(PaymentFormatText))]
        public string PaymentFormat
        {
            get { return _PaymentFormat; }
            set
            {
                _PaymentFormat = value;
                NotifyPropertyChanged("PaymentFormat");
            }
        }

        [Display(Name = "HasBankMatch", ResourceType = typeof(GLDailyJournalText))]
        public bool HasBankMatch
        {
            // A bank match is indicated by a nonzero _BankStatementLine. This class has no setter
            // for that field, so no notification is raised for HasBankMatch.
            get { return _BankStatementLine != 0; }
        }

        [Reporting]
        public GLDailyJournalClient Master
        {
            // The owning journal is looked up from _JournalId each time this property is read, and
            // nothing is cached here.
            get { return ClientHelper.GetRefClient<GLDailyJournalClient>(_CompanyId, typeof(GLDailyJournal), _JournalId); }
        }
        [Reporting]
        public DebtorClient DebtorRef
        {
            get
            {
                // The debtor is taken from the main account when its type code is 1, and otherwise
                // from the offset account. If neither side is type 1, the result is null.
                if (_AccountType == 1)
                    return ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Debtor), _Account);
                if (_OffsetAccountType == 1)
                    return ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Debtor), _OffsetAccount);
                return null;
            }
        }
        [Reporting]
        public CreditorClient CreditorRef
        {
            get
            {
                // Same pattern as DebtorRef, with type code 2 selecting a creditor on either side,
                // the main account checked first.
                if (_AccountType == 2)
                    return ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Creditor), _Account);
                if (_OffsetAccountType == 2)
                    return ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Creditor), _OffsetAccount);
                return null;
            }
        }
        [Reporting]
        public ProjectClient ProjectRef
        {
            get { return ClientHelper.GetRefClient<ProjectClient>(_CompanyId, typeof(Project), _Project); }
        }
        [Reporting]
        public ProjectTaskClient ProjectTaskRef
        {
            get
            {
                // The task is found through its project. When the project reference is a loaded
                // Project, the task is searched within it. Otherwise the task is fetched with
                // GetServerRef, keyed by the project reference. Without a project, the result is
                // null.
                var prGID = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.Project), _Project);
                if (prGID != null)
                {
                    if (prGID is Torlatec.DataModel.Project pr)
                        return pr.FindTask(_Task);

                    return ClientHelper.GetServerRef<ProjectTaskClient>(prGID, typeof(ProjectTask), _Task);
                }
                return null;
            }
        }

        [Reporting]
        public FamClient AssetRef
        {
            get { return ClientHelper.GetRefClient<FamClient>(_CompanyId, typeof(FAM), _Asset); }
        }
        [Reporting]
        public CreditorPaymentFormatClient PaymentFormatRef
        {
            get { return ClientHelper.GetRefClient<CreditorPaymentFormatClient>(CompanyId, typeof(CreditorPaymentFormat), _PaymentFormat); }
        }
        [Reporting]
        public GLDimType1Client RefDimension1
        {
            get { return ClientHelper.GetRefClient<GLDimType1Client>(_CompanyId, typeof(GLDimType1), _Dim1); }
        }

        [Reporting]
        public GLDimType2Client RefDimension2
        {
            get { return ClientHelper.GetRefClient<GLDimType2Client>(_CompanyId, typeof(GLDimType2), _Dim2); }
        }

        [Reporting]
        public GLDimType3Client RefDimension3
        {
            get { return ClientHelper.GetRefClient<GLDimType3Client>(_CompanyId, typeof(GLDimType3), _Dim3); }
        }

        [Reporting]
        public GLDimType4Client RefDimension4
        {
            get { return ClientHelper.GetRefClient<GLDimType4Client>(_CompanyId, typeof(GLDimType4), _Dim4); }
        }

        [Reporting]
        public GLDimType5Client RefDimension5
        {
            get { return ClientHelper.GetRefClient<GLDimType5Client>(_CompanyId, typeof(GLDimType5), _Dim5); }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // The handler is checked for null because raising an event with no subscribers would
            // throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Copies defaults from a ledger account onto the line. Only values the account actually
        /// has (non-null) overwrite the line, so dimensions it leaves empty keep their current
        /// values. The assignments go through the properties, so each one raises a notification.
        /// </summary>
        public void SetGLDim(GLAccount Acc)
        {
            if (Acc._Dim1 != null)
                Dimension1 = Acc._Dim1;
            if (Acc._Dim2 != null)
                Dimension2 = Acc._Dim2;
            if (Acc._Dim3 != null)
                Dimension3 = Acc._Dim3;
            if (Acc._Dim4 != null)
                Dimension4 = Acc._Dim4;
            if (Acc._Dim5 != null)
                Dimension5 = Acc._Dim5;
            if (Acc._Withholding != null)
                Withholding = Acc._Withholding;
            // An account marked NoVat clears both the VAT code and the VAT operation, so no VAT is
            // calculated for the line.
            if (Acc._MandatoryTax == VatOptions.NoVat)
            {
                Vat = null;
                VatOperation = null;
            }
        }

        /// <summary>
        /// Part of IDefaultValues. This class sets no defaults at initialisation.
        /// </summary>
        public void OnInit(DefaultValuesFiller parm)
        {
        }
        /// <summary>
        /// Runs after an import to complete the line. Fields are written directly, so apart from
        /// SetGLDim no change notifications are raised. The company comes from the import API, not
        /// from _CompanyId.
        /// </summary>
        public void PostImport(DefaultValuesFiller parm)
        {
            var Comp = parm.api.CompanyId;
            // The transaction type only fills accounts that are still empty. An imported account
            // is never overwritten, and each account takes its type from the transaction type
            // together with its number.
            if (_TransType != null)
            {
                var t = ClientHelper.GetRef(Comp, typeof(GLTransType), _TransType) as GLTransType;
                if (t != null)
                {
                    if (t._Account != null && _Account == null)
                    {
                        _Account = t._Account;
                        _AccountType = (byte)t._AccountType;
                    }
                    if (t._OffsetAccount != null && _OffsetAccount == null)
                    {
                        _OffsetAccount = t._OffsetAccount;
                        _OffsetAccountType = (byte)t._OffsetAccountType;
                    }
                }
            }
            // The main account is checked first. If it is a ledger account with a VAT code, that
            // code and the account's dimensions are applied, and the method returns without
            // looking at the offset side.
            if (_AccountType == (byte)GLAccountType.Finance)
            {
                var g = ClientHelper.GetRef(Comp, typeof(GLAccount), _Account) as GLAccount;
                if (g != null && g._Vat != null)
                {
                    _Vat = g._Vat;
                    SetGLDim(g);
                    return;
                }
            }
            // The offset account only supplies VAT when the main account did not. The journal's
            // _TwoVatCodes flag decides whether the code goes to _OffsetVat or to _Vat. If the
            // journal cannot be resolved, nothing is set.
            if (_OffsetAccountType == (byte)GLAccountType.Finance && _OffsetAccount != null)
            {
                var g = ClientHelper.GetRef(Comp, typeof(GLAccount), _OffsetAccount) as GLAccount;
                if (g != null && g._Vat != null)
                {
                    var jrn = ClientHelper.GetRef(Comp, typeof(GLDailyJournal), _JournalId) as GLDailyJournal;
                    if (jrn != null)
                    {
                        if (jrn._TwoVatCodes)
                            _OffsetVat = g._Vat;
                        else
                            _Vat = g._Vat;
                    }
                }
            }
        }
        public object CalculatedFields
        {
            // Calculated fields are exposed on the line object itself.
            get { return this; }
        }
        [Reporting]
        public CompanyClient CompanyRef
        {
            get { return Global.CompanyRef(CompanyId); }
        }

        /// <summary>
        /// Stores a numeric invoice number as text, and null clears it. The field is written
        /// directly, so Invoice is not raised.
        /// </summary>
        public void set_Invoice(long? invoice)
        {
            if (invoice != null)
                _Invoice = NumberConvert.ToStringNull(invoice.Value);
            else
                _Invoice = null;
        }
    }
}
