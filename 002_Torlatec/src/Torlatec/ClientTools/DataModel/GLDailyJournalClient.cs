/*
 * Supplies the localized labels and the bindable properties for a general-ledger daily journal
 * setup record. GLDailyJournalText exposes one static string per label. Each label is resolved
 * through Localization.lookup at the moment it is read, sometimes by joining two keys or adding a
 * suffix. GLDailyJournalClient derives from GLDailyJournal and wraps the inherited backing fields
 * in public properties. Each property's Display attribute names a GLDailyJournalText member, so
 * the label a field shows is whatever that static member returns. Setters write the inherited
 * fields and raise PropertyChanged through NotifyPropertyChanged; several properties convert
 * between a stored enum or a pair of flags and the text of an AppEnums list.
 */
using Torlatec.DataModel;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.ServiceClient;
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Holds no state: every getter calls the lookup again on each read, so a label follows the
    /// language active when it is read, not when it was first used. DisplayAttribute finds these
    /// members by taking the Name string together with ResourceType, so each member must keep
    /// exactly the name a Display attribute refers to. Renaming one breaks that field's label
    /// lookup, and the compiler will not report it because the link is only a string.
    /// </summary>
    public class GLDailyJournalText
    {
        static public string Journal { get { return Torlatec.ClientTools.Localization.lookup("Journal"); } }
        static public string AccountType { get { return Torlatec.ClientTools.Localization.lookup("AccountType"); } }
        static public string Account { get { return Torlatec.ClientTools.Localization.lookup("Account"); } }
        static public string OffsetAccount { get { return Torlatec.ClientTools.Localization.lookup("OffsetAccount"); } }
        static public string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        static public string PostAccountType { get { return Torlatec.ClientTools.Localization.lookup("PostAccountType"); } }
        static public string PostOffsetAccountType { get { return Torlatec.ClientTools.Localization.lookup("PostOffsetAccountType"); } }
        static public string Vat { get { return Torlatec.ClientTools.Localization.lookup("Vat"); } }
        static public string VatOperation { get { return Torlatec.ClientTools.Localization.lookup("VatOperation"); } }
        static public string NumberSerie { get { return Torlatec.ClientTools.Localization.lookup("NumberSerie"); } }
        static public string Blocked { get { return Torlatec.ClientTools.Localization.lookup("Blocked"); } }
        static public string DeletePostedLines { get { return Torlatec.ClientTools.Localization.lookup("DeletePostedLines"); } }
        static public string GenerateVoucher { get { return Torlatec.ClientTools.Localization.lookup("GenerateVoucher"); } }
        static public string OneVoucherForAll { get { return Torlatec.ClientTools.Localization.lookup("OneVoucherForAll"); } }
        static public string Voucher { get { return Torlatec.ClientTools.Localization.lookup("Voucher"); } }
        static public string Invoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
        static public string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        static public string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
        static public string TransType { get { return Torlatec.ClientTools.Localization.lookup("TransType"); } }
        /// <summary>
        /// The member name and the resource key differ here: Total reads the "Sum" entry, so a
        /// search of the resource keys for "Total" will not find this label.
        /// </summary>
        static public string Total { get { return Torlatec.ClientTools.Localization.lookup("Sum"); } }
        static public string TotalCur { get { return Torlatec.ClientTools.Localization.lookup("TotalCur"); } }
        static public string Amount { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        static public string AmountCur { get { return Torlatec.ClientTools.Localization.lookup("AmountCur"); } }
        /// <summary>
        /// The key is spelled "VATamount" with that casing. The next member joins two entries with
        /// a comma and a space, giving "&lt;VATamount&gt;, &lt;OffsetAccount&gt;".
        /// </summary>
        static public string VatAmount { get { return Torlatec.ClientTools.Localization.lookup("VATamount"); } }
        static public string VatAmountOffset { get { return Torlatec.ClientTools.Localization.lookup("VATamount") + ", " + Torlatec.ClientTools.Localization.lookup("OffsetAccount"); } }
        static public string AmountBase { get { return Torlatec.ClientTools.Localization.lookup("AmountBase"); } }
        static public string Debit { get { return Torlatec.ClientTools.Localization.lookup("Debit"); } }
        static public string Credit { get { return Torlatec.ClientTools.Localization.lookup("Credit"); } }
        /// <summary>
        /// Display(Name = "DateFunction") on the client resolves here, and the text actually comes
        /// from the "PostingDatePrinciple" key.
        /// </summary>
        static public string DateFunction { get { return Torlatec.ClientTools.Localization.lookup("PostingDatePrinciple"); } }
        static public string ReferenceId { get { return Torlatec.ClientTools.Localization.lookup("ReferenceId"); } }
        /// <summary>
        /// Reuses the plain "Name" key, so ReferenceName and Name always show the same text.
        /// </summary>
        static public string ReferenceName { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        static public string Reference { get { return Torlatec.ClientTools.Localization.lookup("Reference"); } }
        static public string Comment { get { return Torlatec.ClientTools.Localization.lookup("Comment"); } }
        static public string TransactionType { get { return Torlatec.ClientTools.Localization.lookup("TransactionType"); } }
        static public string Settlements { get { return Torlatec.ClientTools.Localization.lookup("Settlements"); } }
        static public string Withholding { get { return Torlatec.ClientTools.Localization.lookup("Withholding"); } }
        static public string SettleValue { get { return Torlatec.ClientTools.Localization.lookup("SettlementValue"); } }
        static public string DocumentDate { get { return Torlatec.ClientTools.Localization.lookup("DocumentDate"); } }
        /// <summary>
        /// Appends a literal "X" directly to the Voucher text, with no separator, to form the
        /// prefix label.
        /// </summary>
        static public string VoucherPrefix { get { return Torlatec.ClientTools.Localization.lookup("Voucher") + "X"; } }
        static public string Open { get { return Torlatec.ClientTools.Localization.lookup("Open"); } }
        static public string Correction { get { return Torlatec.ClientTools.Localization.lookup("Correction"); } }

        static public string Primo { get { return Torlatec.ClientTools.Localization.lookup("Primo"); } }
        static public string PrimoTrans { get { return Torlatec.ClientTools.Localization.lookup("PrimoTrans"); } }

        static public string JournalPostedId { get { return Torlatec.ClientTools.Localization.lookup("JournalPostedId"); } }
        static public string PostedOn { get { return Torlatec.ClientTools.Localization.lookup("PostedOn"); } }
        static public string PostedBy { get { return Torlatec.ClientTools.Localization.lookup("PostedBy"); } }
        /// <summary>
        /// Reads the "Lines" key. The client's NumberOfLines property uses this label.
        /// </summary>
        static public string NumberOfLines { get { return Torlatec.ClientTools.Localization.lookup("Lines"); } }
        
        /// <summary>
        /// VoucherLine and BankLine both read "LineNo", so the two labels are always identical.
        /// </summary>
        static public string VoucherLine { get { return Torlatec.ClientTools.Localization.lookup("LineNo"); } }
        static public string BankLine { get { return Torlatec.ClientTools.Localization.lookup("LineNo"); } }

        static public string Currency { get { return Torlatec.ClientTools.Localization.lookup("Currency"); } }
        /// <summary>
        /// Builds "&lt;Debit&gt;(&lt;Currency&gt;)" with no space before the parenthesis. CreditCur
        /// on the next line does the same for Credit.
        /// </summary>
        static public string DebitCur { get { return Torlatec.ClientTools.Localization.lookup("Debit") + "(" + Torlatec.ClientTools.Localization.lookup("Currency") + ")"; } }
        static public string CreditCur { get { return Torlatec.ClientTools.Localization.lookup("Credit") + "(" + Torlatec.ClientTools.Localization.lookup("Currency") + ")"; } }

        static public string HasVoucher { get { return Torlatec.ClientTools.Localization.lookup("HasVoucher"); } }
        static public string Canceled { get { return Torlatec.ClientTools.Localization.lookup("Canceled"); } }
        static public string Simulated { get { return Torlatec.ClientTools.Localization.lookup("Simulated"); } }
        static public string Allocated { get { return Torlatec.ClientTools.Localization.lookup("Allocated"); } }
        static public string YearTransfer { get { return Torlatec.ClientTools.Localization.lookup("YearTransfer"); } }
        static public string Allocation { get { return Torlatec.ClientTools.Localization.lookup("Allocation"); } }
        static public string Accrued { get { return Torlatec.ClientTools.Localization.lookup("Accrued"); } }
        static public string Reconciled { get { return Torlatec.ClientTools.Localization.lookup("Reconciled"); } }
        static public string Void { get { return Torlatec.ClientTools.Localization.lookup("Void"); } }
        
        static public string PostCalculated { get { return Torlatec.ClientTools.Localization.lookup("PostCalculated"); } }
        /// <summary>
        /// SumMarked reads the "Marked" key, while the member called Marked further down reads
        /// "SelectedRows". The member names and their keys are crossed, so check the key before
        /// reusing either one.
        /// </summary>
        static public string SumMarked { get { return Torlatec.ClientTools.Localization.lookup("Marked"); } }
        static public string Dif { get { return Torlatec.ClientTools.Localization.lookup("Dif"); } }
        static public string ManualAllocation { get {   return Torlatec.ClientTools.Localization.lookup("ManualAllocation"); } }
        static public string TraceAccount { get { return Torlatec.ClientTools.Localization.lookup("TraceAccount"); } }
        /// <summary>
        /// TraceAccount2 through TraceAccount6 add a space and a digit to the single TraceAccount
        /// text. For example, slot 3 shows "&lt;TraceAccount&gt; 3". The six client trace
        /// properties are told apart only by this suffix.
        /// </summary>
        static public string TraceAccount2 { get { return Torlatec.ClientTools.Localization.lookup("TraceAccount") + " 2"; } }
        static public string TraceAccount3 { get { return Torlatec.ClientTools.Localization.lookup("TraceAccount") + " 3"; } }
        static public string TraceAccount4 { get { return Torlatec.ClientTools.Localization.lookup("TraceAccount") + " 4"; } }
        static public string TraceAccount5 { get { return Torlatec.ClientTools.Localization.lookup("TraceAccount") + " 5"; } }
        static public string TraceAccount6 { get { return Torlatec.ClientTools.Localization.lookup("TraceAccount") + " 6"; } }

        /// <summary>
        /// Uses the ConfirmOBJ text as a composite format string and passes the UseSettleAmount
        /// text as argument {0}. string.Format throws a FormatException if a translation of
        /// ConfirmOBJ refers to any placeholder index above {0}, because only one argument is
        /// passed.
        /// </summary>
        static public string AskOverwriteAmount { get { return string.Format(Torlatec.ClientTools.Localization.lookup("ConfirmOBJ"), Torlatec.ClientTools.Localization.lookup("UseSettleAmount")); } }
        static public string TraceBalance { get { return Torlatec.ClientTools.Localization.lookup("TraceBalance"); } }
        
        static public string FromDate { get { return Localization.lookup("FromDate"); } }
        static public string ToDate { get { return Localization.lookup("ToDate"); } }
        static public string Deleted { get { return Localization.lookup("Deleted"); } }
        static public string DeletedBy { get { return Localization.lookup("DeletedBy"); } }

        static public string TwoVATCodes { get { return Localization.lookup("TwoVATCodes"); } }
        static public string EmptyAccountOnHold { get { return Localization.lookup("EmptyAccountOnHold"); } }
        static public string FirstField { get { return Localization.lookup("FirstField"); } }
        static public string ShowUnbalance { get { return Localization.lookup("ShowUnbalance"); } }
        static public string JumpOnUnbalance { get { return Localization.lookup("JumpOnUnbalance"); } }
        /// <summary>
        /// DCAccount reads the "DebtorAndCreditor" key, not a key named after the member.
        /// </summary>
        static public string DCAccount { get { return Localization.lookup("DebtorAndCreditor"); } }
        static public string UseDCVat { get { return Localization.lookup("UseDCVat"); } }
        static public string EnteredVatAmount { get { return Localization.lookup("EnteredVatAmount"); } }
        static public string VatEntered { get { return Localization.lookup("VatEntered"); } }
        static public string LookupId { get { return Localization.lookup("LookupId"); } }
        static public string DateMustBeZero { get { return Localization.lookup("DateMustBeZero"); } }
        static public string VoucherMustBeZero { get { return Localization.lookup("VoucherMustBeZero"); } }
        /// <summary>
        /// CheckForInvoice reads the "CheckInvoiceUsed" key. The client's CheckForInvoice property
        /// gets its label from here.
        /// </summary>
        static public string CheckForInvoice { get { return Localization.lookup("CheckInvoiceUsed"); } }
        static public string LineNumber { get { return Localization.lookup("LineNumber"); } }
        static public string SaveDocumentOnPayment { get { return Localization.lookup("SaveDocumentOnPayment"); } }
        static public string AutoSave { get { return Localization.lookup("AutoSave"); } }
        static public string GenOffsetAmount { get { return Localization.lookup("GenOffsetAmount"); } }
        /// <summary>
        /// UseApproved reads "LinesNeedApproval", and Marked on the next line reads "SelectedRows".
        /// In both, the member name is not the key.
        /// </summary>
        static public string UseApproved { get { return Localization.lookup("LinesNeedApproval"); } }
        static public string Marked { get { return Localization.lookup("SelectedRows"); } }
        static public string NoVATCalculation { get { return Localization.lookup("NoVATCalculation"); } }
        static public string SeqNumber { get { return Localization.lookup("SeqNumber"); } }
        static public string SourceAccount { get { return Localization.lookup("SourceAccount"); } }
        static public string AssignVoucherNumber { get { return Localization.lookup("AssignVoucherNumber"); } }
        static public string NewVoucherPerLine { get { return Localization.lookup("NewVoucherPerLine"); } }
        static public string OriginalText { get { return Localization.lookup("OriginalText"); } }
        static public string VATCalcMethod { get { return Localization.lookup("VATCalcMethod"); } }
        static public string Info { get { return Localization.lookup("Info"); } }
        static public string ProjectText { get { return Localization.lookup("ProjectText"); } }
        static public string VoucherTotal { get { return Localization.lookup("VoucherTotal"); } }
        static public string LedgerAccount { get { return Localization.lookup("LedgerAccount"); } }
        static public string HasBankMatch { get { return Localization.lookup("HasBankMatch"); } }
    }



    /// <summary>
    /// Most wrapped properties have the same shape: the getter returns the inherited backing field,
    /// and the setter stores the value and raises PropertyChanged with the property's own name.
    /// Unless a setter below says otherwise, it raises the event even when the new value equals the
    /// old one. Properties without a setter, and the plain auto-properties, raise nothing.
    /// </summary>
    [ClientTable(LabelKey="Journal")]
    public class GLDailyJournalClient : GLDailyJournal, INotifyPropertyChanged
    {
        /// <summary>
        /// Lookup caches behind AccountSource and OffsetAccountSource. They are declared here
        /// rather than inherited, start as null and are set only through those two properties.
        /// </summary>
        private SQLCache accntSource, offsetAccntSource;

        /// <summary>
        /// The journal code is the record's key. Required rejects null, empty or whitespace-only
        /// text, and StringLength caps it at 10 characters. Like every Display here, the label
        /// comes from the GLDailyJournalText member whose name matches the Name string.
        /// </summary>
        [Display(Name = "Journal", ResourceType = typeof(GLDailyJournalText)), StringLength(10), Key]
        [Required]
        public string Journal
        {
            get
            {
                return _Journal;
            }
            set
            {
                _Journal = value;
                NotifyPropertyChanged("Journal");
            }
        }

        /// <summary>
        /// Limited to 30 characters. It shares its label text with ReferenceName because both read
        /// the "Name" key.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLDailyJournalText)), StringLength(30)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Labelled with the FirstField text and limited to 20 characters. The setter raises the
        /// event unconditionally, like the plain setters.
        /// </summary>
        [Display(Name = "FirstField", ResourceType = typeof(GLDailyJournalText)), StringLength(20)]
        public string NextLineField
        {
            get
            {
                return _NextLineField;
            }
            set
            {
                _NextLineField = value;
                NotifyPropertyChanged("NextLineField"); }
        }

        /// <summary>
        /// Stored as a GLJournalAccountType enum but exposed as text from the GLAccountType list.
        /// The getter uses the enum's numeric value as a position in that list. The setter looks
        /// the text up by position, narrows the index to a byte and casts it back. For example, the
        /// entry at position 2 is stored as (GLJournalAccountType)2. The enum values must therefore
        /// match the list order.
        /// </summary>
        [Display(Name = "PostAccountType", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "GLAccountType")]
        public string DefaultAccountType
        {
            get { return AppEnums.GLAccountType.ToString((int)_DefaultAccountType); }
            set
            {
                // Null is ignored. Unlike most setters, the event fires only when the converted
                // value differs from the stored one.
                if (value == null)
                    return;
                var val = (GLJournalAccountType)(byte)AppEnums.GLAccountType.IndexOf(value);
                if (val != _DefaultAccountType)
                {
                    _DefaultAccountType = val;
                    NotifyPropertyChanged("DefaultAccountType");
                }
            }
        }

        /// <summary>
        /// The account text is limited to 20 characters. AccountSource announces this property
        /// again when the lookup cache is replaced.
        /// </summary>
        [Display(Name = "Account", ResourceType = typeof(GLDailyJournalText)), StringLength(20)]
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
                NotifyPropertyChanged("Account");
            }
        }

        /// <summary>
        /// Uses the same position-based conversion and the same change check as DefaultAccountType,
        /// but for the offset side's stored account type.
        /// </summary>
        [Display(Name = "PostOffsetAccountType", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "GLAccountType")]
        public string DefaultOffsetAccountType
        {
            get { return AppEnums.GLAccountType.ToString((int)_DefaultOffsetAccountType); }
            set
            {
                if (value == null)
                    return;
                var val = (GLJournalAccountType)(byte)AppEnums.GLAccountType.IndexOf(value);
                if (val != _DefaultOffsetAccountType)
                {
                    _DefaultOffsetAccountType = val;
                    NotifyPropertyChanged("DefaultOffsetAccountType");
                }
            }
        }

        /// <summary>
        /// Limited to 20 characters. OffsetAccountSource announces this property again whenever its
        /// cache instance changes.
        /// </summary>
        [Display(Name = "OffsetAccount", ResourceType = typeof(GLDailyJournalText)), StringLength(20)]
        public string OffsetAccount
        {
            get
            {
                return _OffsetAccount;
            }
            set
            {
                _OffsetAccount = value;
                NotifyPropertyChanged("OffsetAccount");
            }
        }

        /// <summary>
        /// References a row of the GLVat table through the ForeignKey attribute.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = "Vat", ResourceType = typeof(GLDailyJournalText))]
        public string Vat
        {
            get
            {
                return _Vat;
            }
            set
            {
                _Vat = value;
                NotifyPropertyChanged("Vat");
            }
        }

        /// <summary>
        /// Required, and a foreign key into the NumberSerie table. The full namespace is written
        /// out because this class also has a property named NumberSerie.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.NumberSerie))]
        [Display(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText))]
        [Required]
        public string NumberSerie
        {
            get
            {
                return _NumberSerie;
            }
            set
            {
                _NumberSerie = value;
                NotifyPropertyChanged("NumberSerie");
            }
        }

        /// <summary>
        /// Foreign key into GLTransType. This is a plain wrapped property like the others.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLTransType))]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType
        {
            get 
            { 
                return _TransType;
            }
            set
            {
                _TransType = value;
                NotifyPropertyChanged("TransType"); 
            }
        }

        [Display(Name = "Blocked", ResourceType = typeof(GLDailyJournalText))]
        public bool Blocked
        {
            get
            {
                return _Blocked;
            }
            set
            {
                _Blocked = value;
                NotifyPropertyChanged("Blocked");
            }
        }

        [Display(Name = "TwoVATCodes", ResourceType = typeof(GLDailyJournalText))]
        public bool TwoVatCodes
        {
            get
            {
                return _TwoVatCodes;
            }
            set
            {
                _TwoVatCodes = value;
                NotifyPropertyChanged("TwoVatCodes");
            }
        }

        [Display(Name = "EmptyAccountOnHold", ResourceType = typeof(GLDailyJournalText))]
        public bool EmptyAccountOnHold
        {
            get
            {
                return _EmptyAccountOnHold;
            }
            set
            {
                _EmptyAccountOnHold = value;
                NotifyPropertyChanged("EmptyAccountOnHold");
            }
        }

        [Display(Name = "ShowUnbalance", ResourceType = typeof(GLDailyJournalText))]
        public bool ShowUnbalance
        {
            get
            {
                return _ShowUnbalance;
            }
            set
            {
                _ShowUnbalance = value;
                NotifyPropertyChanged("ShowUnbalance");
            }
        }

        [Display(Name = "JumpOnUnbalance", ResourceType = typeof(GLDailyJournalText))]
        public bool JumpOnUnbalance
        {
            get
            {
                return _JumpOnUnbalance;
            }
            set
            {
                _JumpOnUnbalance = value;
                NotifyPropertyChanged("JumpOnUnbalance");
            }
        }

        [Display(Name = "UseDCVat", ResourceType = typeof(GLDailyJournalText))]
        public bool UseDCVat
        {
            get
            {
                return _UseDCVat;
            }
            set
            {
                _UseDCVat = value;
                NotifyPropertyChanged("UseDCVat");
            }
        }
        /// <summary>
        /// DeleteLines is labelled by the DeletePostedLines text. Here and in CheckForInvoice, the
        /// setter returns early when the value is unchanged, so assigning the same value again
        /// raises no event.
        /// </summary>
        [Display(Name = "DeletePostedLines", ResourceType = typeof(GLDailyJournalText))]
        public bool DeleteLines
        {
            get
            {
                return _DeleteLines;
            }
            set
            {
                if (_DeleteLines == value)
                    return;
                _DeleteLines = value;
                NotifyPropertyChanged("DeleteLines");
            }
        }

        [Display(Name = "CheckForInvoice", ResourceType = typeof(GLDailyJournalText))]
        public bool CheckForInvoice
        {
            get
            {
                return _CheckForInvoice;
            }
            set
            {
                if (_CheckForInvoice == value)
                    return;
                _CheckForInvoice = value;
                NotifyPropertyChanged("CheckForInvoice");
            }
        }

        /// <summary>
        /// Converts between the GLJournalDate enum and its AppEnums text by list position. Unlike
        /// the account types, there is no byte narrowing and no change check, so every non-null
        /// assignment raises the event. Null is ignored.
        /// </summary>
        [Display(Name = "DateFunction", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "GLJournalDate", Enumtype = typeof(GLJournalDate))]
        public string DateFunction
        {
            get { return AppEnums.GLJournalDate.ToString((int)_DateFunction); }
            set
            {
                if (value == null)
                    return;
                _DateFunction = (GLJournalDate)(AppEnums.GLJournalDate.IndexOf(value));
                NotifyPropertyChanged("DateFunction");
            }
        }

        /// <summary>
        /// Also announces OneVoucherForAll, so anything bound to it reads it again after this flag
        /// changes. The stored OneVoucherForAll value itself is not touched.
        /// </summary>
        [Display(Name = "GenerateVoucher", ResourceType = typeof(GLDailyJournalText))]
        public bool GenerateVoucher
        {
            get
            {
                return _GenerateVoucher;
            }
            set
            {
                _GenerateVoucher = value;
                NotifyPropertyChanged("GenerateVoucher");
                NotifyPropertyChanged("OneVoucherForAll");
            }
        }

        [Display(Name = "OneVoucherForAll", ResourceType = typeof(GLDailyJournalText))]
        public bool OneVoucherForAll
        {
            get
            {
                return _OneVoucherForAll;
            }
            set
            {
                _OneVoucherForAll = value;
                NotifyPropertyChanged("OneVoucherForAll");
            }
        }

        [Display(Name = "NewVoucherPerLine", ResourceType = typeof(GLDailyJournalText))]
        public bool NewVoucherPerLine
        {
            get
            {
                return _NewVoucherPerLine;
            }
            set
            {
                _NewVoucherPerLine = value;
                NotifyPropertyChanged("NewVoucherPerLine");
            }
        }

        /// <summary>
        /// Combines NewVoucherPerLine and OneVoucherForAll into one three-way choice from the
        /// AssignVoucher list. The two flag properties and this one all read the same two backing
        /// fields.
        /// </summary>
        [Display(Name = "AssignVoucherNumber", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "AssignVoucher")]
        public string AssignVoucher
        {
            get
            {
                int val;
                // NewVoucherPerLine takes priority: if both flags are true, the getter still
                // reports position 2. Only OneVoucherForAll true gives 1, and neither flag gives
                // 0.
                if (_NewVoucherPerLine)
                    val = 2;
                else if (_OneVoucherForAll)
                    val = 1;
                else
                    val = 0;
                return AppEnums.AssignVoucher.ToString(val);
            }
            set
            {
                // Null is ignored. The setter writes both backing fields directly and keeps them
                // mutually exclusive: index 2 sets per-line only, index 1 sets one-for-all only,
                // and any other index clears both. Only AssignVoucher is announced;
                // NewVoucherPerLine and OneVoucherForAll raise no event of their own on this path.
                if (value != null)
                {
                    int val = AppEnums.AssignVoucher.IndexOf(value);
                    if (val == 2)
                    {
                        _NewVoucherPerLine = true;
                        _OneVoucherForAll = false;
                    }
                    else if (val == 1)
                    {
                        _NewVoucherPerLine = false;
                        _OneVoucherForAll = true;
                    }
                    else
                    {
                        _NewVoucherPerLine = false;
                        _OneVoucherForAll = false;
                    }
                    NotifyPropertyChanged("AssignVoucher");
                }
            }
        }

        /// <summary>
        /// Also announces GenerateVoucher so anything bound to that flag reads it again.
        /// GenerateVoucher's stored value does not change here.
        /// </summary>
        [Display(Name = "ManualAllocation", ResourceType = typeof(GLDailyJournalText))]
        public bool ManualAllocation
        {
            get
            {
                return _ManualAllocation;
            }
            set
            {
                _ManualAllocation = value;
                NotifyPropertyChanged("ManualAllocation");
                NotifyPropertyChanged("GenerateVoucher");
            }
        }

        [Display(Name = "DateMustBeZero", ResourceType = typeof(GLDailyJournalText))]
        public bool DateMustBeZero
        {
            get
            {
                return _DateMustBeZero;
            }
            set
            {
                _DateMustBeZero = value;
                NotifyPropertyChanged("DateMustBeZero");
            }
        }

        [Display(Name = "VoucherMustBeZero", ResourceType = typeof(GLDailyJournalText))]
        public bool VoucherMustBeZero
        {
            get
            {
                return _VoucherMustBeZero;
            }
            set
            {
                _VoucherMustBeZero  = value;
                NotifyPropertyChanged("VoucherMustBeZero");
            }
        }

        /// <summary>
        /// The first of six trace account slots, each a foreign key into GLAccount with the same
        /// wrapping. The labels differ only by the numeric suffix added in GLDailyJournalText.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "TraceAccount", ResourceType = typeof(GLDailyJournalText))]
        public string TraceAccount
        {
            get
            {
                return _TraceAccount;
            }
            set
            {
                _TraceAccount = value;
                NotifyPropertyChanged("TraceAccount");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "TraceAccount2", ResourceType = typeof(GLDailyJournalText))]
        public string TraceAccount2
        {
            get
            {
                return _TraceAccount2;
            }
            set
            {
                _TraceAccount2 = value;
                NotifyPropertyChanged("TraceAccount2");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "TraceAccount3", ResourceType = typeof(GLDailyJournalText))]
        public string TraceAccount3
        {
            get
            {
                return _TraceAccount3;
            }
            set
            {
                _TraceAccount3 = value;
                NotifyPropertyChanged("TraceAccount3");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "TraceAccount4", ResourceType = typeof(GLDailyJournalText))]
        public string TraceAccount4
        {
            get
            {
                return _TraceAccount4;
            }
            set
            {
                _TraceAccount4 = value;
                NotifyPropertyChanged("TraceAccount4");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "TraceAccount5", ResourceType = typeof(GLDailyJournalText))]
        public string TraceAccount5
        {
            get
            {
                return _TraceAccount5;
            }
            set
            {
                _TraceAccount5 = value;
                NotifyPropertyChanged("TraceAccount5");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "TraceAccount6", ResourceType = typeof(GLDailyJournalText))]
        public string TraceAccount6
        {
            get
            {
                return _TraceAccount6;
            }
            set
            {
                _TraceAccount6 = value;
                NotifyPropertyChanged("TraceAccount6");
            }
        }

        /// <summary>
        /// Converts between the SettleValueType enum and its list text by position. It ignores null
        /// and, like DateFunction, raises the event on every other assignment.
        /// </summary>
        [Display(Name = "SettleValue", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "SettleValueType")]
        public string SettleValue
        {
            get { return AppEnums.SettleValueType.ToString((int)_SettleValue); }
            set
            {
                if (value == null)
                    return;
                _SettleValue = (SettleValueType)(AppEnums.SettleValueType.IndexOf(value));
                NotifyPropertyChanged("SettleValue");
            }
        }

        [Display(Name = "SaveDocumentOnPayment", ResourceType = typeof(GLDailyJournalText))]
        public bool SaveDocumentOnPayment
        {
            get
            {
                return _SaveDocumentOnPayment;
            }
            set
            {
                _SaveDocumentOnPayment = value;
                NotifyPropertyChanged("SaveDocumentOnPayment");
            }
        }

        [Display(Name = "AutoSave", ResourceType = typeof(GLDailyJournalText))]
        public bool AutoSave
        {
            get
            {
                return _AutoSave;
            }
            set
            {
                _AutoSave = value;
                NotifyPropertyChanged("AutoSave");
            }
        }

        [Display(Name = "GenOffsetAmount", ResourceType = typeof(GLDailyJournalText))]
        public bool GenOffsetAmount
        {
            get
            {
                return _GenOffsetAmount;
            }
            set
            {
                _GenOffsetAmount = value;
                NotifyPropertyChanged("GenOffsetAmount");
            }
        }

        [Display(Name = "UseApproved", ResourceType = typeof(GLDailyJournalText))]
        public bool UseApproved
        {
            get
            {
                return _UseApproved;
            }
            set
            {
                _UseApproved = value;
                NotifyPropertyChanged("UseApproved");
            }
        }

        [Display(Name = "NoVATCalculation", ResourceType = typeof(GLDailyJournalText))]
        public bool NoVATCalculation
        {
            get
            {
                return _NoVATCalculation;
            }
            set
            {
                _NoVATCalculation = value;
                NotifyPropertyChanged("NoVATCalculation");
            }
        }

        /// <summary>
        /// A plain counter labelled with the "Lines" text. The setter raises the event
        /// unconditionally.
        /// </summary>
        [Display(Name = "NumberOfLines", ResourceType = typeof(GLDailyJournalText))]
        public int NumberOfLines
        {
            get { return _NumberOfLines; }
            set
            {
                _NumberOfLines = value;
                NotifyPropertyChanged("NumberOfLines");
            }
        }

        /// <summary>
        /// Encodes two inherited flags, _NoVATCalculation and _UseVATEntered, as one three-way
        /// choice from the VATCalcMethod list.
        /// </summary>
        [Display(Name = "VATCalcMethod", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "VATCalcMethod")]
        public string VATCalcMethod
        {
            get
            {
                // Returns 0 while calculation is on, whatever _UseVATEntered holds; 1 when
                // calculation is off and entered VAT is not used; 2 when both flags are true.
                return AppEnums.VATCalcMethod.ToString(_NoVATCalculation ? (_UseVATEntered ? 2 : 1) : 0);
            }
            set
            {
                // Null is ignored. Index 0 turns calculation on and clears _UseVATEntered, index 1
                // turns calculation off, and index 2 turns it off and sets _UseVATEntered. For
                // example, choosing index 2 makes NoVATCalculation read true. Only VATCalcMethod
                // is announced. Assigning NoVATCalculation directly changes what this getter
                // returns without announcing VATCalcMethod.
                if (value != null)
                {
                    int val = AppEnums.VATCalcMethod.IndexOf(value);
                    _NoVATCalculation = (val != 0);
                    _UseVATEntered = (val == 2);
                    NotifyPropertyChanged("VATCalcMethod");
                }
            }
        }

        /// <summary>
        /// Its label is the composite confirmation text built by string.Format in
        /// GLDailyJournalText.AskOverwriteAmount.
        /// </summary>
        [Display(Name = "AskOverwriteAmount", ResourceType = typeof(GLDailyJournalText))]
        public bool AskOverwriteAmount
        {
            get
            {
                return _AskOverwriteAmount;
            }
            set
            {
                _AskOverwriteAmount = value;
                NotifyPropertyChanged("AskOverwriteAmount");
            }
        }

        /// <summary>
        /// Dimension1 to Dimension5 wrap _Dim1 to _Dim5. Each is a foreign key into the dimension
        /// type table with the same number. They have no Display attribute, so they take no label
        /// from GLDailyJournalText.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1
        {
            get
            {
                return _Dim1;
            }
            set
            {
                _Dim1 = value;
                NotifyPropertyChanged("Dimension1");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2
        {
            get
            {
                return _Dim2;
            }
            set
            {
                _Dim2 = value;
                NotifyPropertyChanged("Dimension2");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3
        {
            get
            {
                return _Dim3;
            }
            set
            {
                _Dim3 = value;
                NotifyPropertyChanged("Dimension3");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4
        {
            get
            {
                return _Dim4;
            }
            set
            {
                _Dim4 = value;
                NotifyPropertyChanged("Dimension4");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5
        {
            get
            {
                return _Dim5;
            }
            set
            {
                _Dim5 = value;
                NotifyPropertyChanged("Dimension5");
            }
        }

        /// <summary>
        /// Plain auto-properties: assigning a new sequence to Lines or JournalsPosted raises no
        /// PropertyChanged event.
        /// </summary>
        public IEnumerable<GLDailyJournalLineClient> Lines {get;set;}
        public IEnumerable<GLDailyJournalPostedClient> JournalsPosted { get; set;}

        /// <summary>
        /// Compared by reference, so assigning the same cache instance again does nothing. A
        /// different instance fires the events even if it holds the same rows. Account is announced
        /// as well, so controls bound to it read its value again against the new source.
        /// </summary>
        public SQLCache AccountSource
        {
            get { return accntSource; }
            set
            {
                if (!ReferenceEquals(accntSource, value))
                {
                    accntSource = value;
                    NotifyPropertyChanged("AccountSource");
                    NotifyPropertyChanged("Account");
                }
            }
        }

        /// <summary>
        /// Mirrors AccountSource for the offset side: reference comparison, then announces both the
        /// source and OffsetAccount.
        /// </summary>
        public SQLCache OffsetAccountSource
        {
            get { return offsetAccntSource; }
            set
            {
                if (!ReferenceEquals(offsetAccntSource, value))
                {
                    offsetAccntSource = value;
                    NotifyPropertyChanged("OffsetAccountSource");
                    NotifyPropertyChanged("OffsetAccount");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public so other code can raise the event. The name is passed through unchecked, and
        /// nothing happens when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns this same object, typed as object.
        /// </summary>
        public object CalculatedFields
        {
            get { return this; }
        }

        /// <summary>
        /// Marked with the Reporting attribute and looked up through Global.CompanyRef from
        /// CompanyId on every read. It has no setter and is never announced, so a change to
        /// CompanyId raises no event for it.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef
        {
            get { return Global.CompanyRef(this.CompanyId); }
        }
    }
}
