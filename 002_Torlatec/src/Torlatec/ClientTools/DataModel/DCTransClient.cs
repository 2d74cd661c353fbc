/*
 * Client-side views of order project lines and customer ledger transactions, built on data-model
 * base classes. Two non-generic comparers sort project lines by line number and transactions by
 * date, voucher and account. The project-line and transaction clients turn the base classes'
 * underscore fields into bindable properties, and they resolve related records (owning order,
 * debtor, project, number series, company) through ClientHelper or Global each time a property is
 * read. A few setters write a field and then raise PropertyChanged. DCTransText supplies localized
 * labels, which the Display attributes reach through ResourceType.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common.Utility;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Comparer for DCOrderProjectLine instances passed as plain objects. Both arguments are cast
    /// directly, so an argument of any other type throws InvalidCastException instead of being
    /// ordered.
    /// </summary>
    public class DCProjectOrderLineSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (DCOrderProjectLine)_x;
            var y = (DCOrderProjectLine)_y;

            // Sorts ascending by _LineNumber. When line numbers tie, the sign of the RowId
            // difference decides: lines numbered 2 with RowIds 7 and 5 give 7 - 5 = 2, so RowId 5
            // sorts first.
            if (x._LineNumber > y._LineNumber)
                return 1;
            else if (x._LineNumber < y._LineNumber)
                return -1;
            else
                return x.RowId - y.RowId;
        }
    }
    /// <summary>
    /// Line of a project invoice proposal with lookup properties for its owning proposal, found by
    /// OrderRowId. An OrderRowId of 0 means there is no owner, and every lookup here then returns
    /// null without calling ClientHelper.
    /// </summary>
    public class ProjectInvoiceProjectLineClient : ProjectInvoiceProjectLine
    {
        /// <summary>
        /// Computed on every read from the proposal's name, not stored on the line.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string Name { get { return OrderRowId == 0 ? null : ClientHelper.GetName(CompanyId, typeof(ProjectInvoiceProposal), OrderRowId); } }

        /// <summary>
        /// GetRef's result is cast with `as`, so a missing reference or one that is not a DCOrder
        /// gives a null Account through `?.` instead of an exception.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "DAccount", ResourceType = typeof(DCOrderText))]
        [NoSQL]
        public string Account { get { return OrderRowId == 0 ? null : (ClientHelper.GetRef(CompanyId, typeof(ProjectInvoiceProposal), OrderRowId) as DCOrder)?._DCAccount; } }


        /// <summary>
        /// Typed client object for the owning proposal, fetched anew on each access rather than
        /// cached on the line.
        /// </summary>
        [Reporting]
        public ProjectInvoiceProposalClient Order
        {
            get
            {
                if (this.OrderRowId == 0)
                    return null;
                return ClientHelper.GetRefClient<ProjectInvoiceProposalClient>(CompanyId, typeof(ProjectInvoiceProposal), OrderRowId);
            }
        }
    }
    /// <summary>
    /// Same pattern as ProjectInvoiceProjectLineClient, but the owner is resolved as a DebtorOrder.
    /// </summary>
    public class DebtorOrderProjectLineClient : DebtorOrderProjectLine
    {
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string Name { get { return OrderRowId == 0 ? null : ClientHelper.GetName(CompanyId, typeof(DebtorOrder), OrderRowId); } }

        /// <summary>
        /// A reference that is missing or is not a DCOrder yields null through the `as` cast and
        /// `?.`.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "DAccount", ResourceType = typeof(DCOrderText))]
        [NoSQL]
        public string Account { get { return OrderRowId == 0 ? null : (ClientHelper.GetRef(CompanyId, typeof(DebtorOrder), OrderRowId) as DCOrder)?._DCAccount; } }


        /// <summary>
        /// Returns null when OrderRowId is 0; otherwise asks ClientHelper for the DebtorOrderClient
        /// on each read.
        /// </summary>
        [Reporting]
        public DebtorOrderClient Order
        {
            get
            {
                if (this.OrderRowId == 0)
                    return null;
                return ClientHelper.GetRefClient<DebtorOrderClient>(CompanyId, typeof(DebtorOrder), OrderRowId);
            }
        }
    }
    /// <summary>
    /// Comparer for DCTrans objects that orders by date, then voucher, then account. Both arguments
    /// are cast directly, so any other type throws InvalidCastException.
    /// </summary>
    public class DCTransSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (DCTrans)_x;
            var y = (DCTrans)_y;

            if (x._Date > y._Date)
                return 1;
            else if (x._Date < y._Date)
                return -1;
            else
            {
                // The sign of the voucher difference is returned as the result. Example: on the
                // same date, vouchers 10 and 12 give -2, so voucher 10 sorts first.
                var v = x._Voucher - y._Voucher;
                if (v != 0)
                    return v;

                // Last tie-breaker. The two-argument string.Compare uses the current culture, and
                // a null account sorts before any non-null one.
                return string.Compare(x._Account, y._Account);
            }
        }
    }
    /// <summary>
    /// Debtor-specific transaction view that the ClientTable attribute marks as not insertable,
    /// updatable or deletable. It reports type code 1 through the __DCType override and adds debtor
    /// lookups keyed by the account fields.
    /// </summary>
    [ClientTable(LabelKey = "DebtorTransactions", CanDelete = false, CanUpdate = false, CanInsert = false)]
    public class DebtorTransClient : DCTransClient
    {
        /// <summary>
        /// Plain method, not an override, naming DebtorTrans as the entity type behind this client.
        /// </summary>
        public Type BaseEntityType() { return typeof(DebtorTrans); }
        public override byte __DCType() { return (byte)1; }

        /// <summary>
        /// Carries [Key] together with the inherited Date and PrimaryKeyId properties. It is
        /// read-only and returns the raw _Account.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "DAccount", ResourceType = typeof(DCTransText))]
        [Key]
        public string Account { get { return _Account; } }

        /// <summary>
        /// Looks up the debtor's name by _Account on every read.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLTableText)), NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Debtor), _Account); } }

        /// <summary>
        /// Read-only. Like Account, it has a foreign key to the Debtor table.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "DeliveryAccount", ResourceType = typeof(DCOrderText))]
        public string DeliveryAccount { get { return _DeliveryAccount; } }
        public Guid InvoiceGuid { get { return _InvoiceGuid; } }
        [Display(Name = "FromCreditor", ResourceType = typeof(DCTransText))]
        [NoSQL]
        public bool FromCreditor { get { return _FromCreditor; } }

        /// <summary>
        /// Resolves the full DebtorClient for _Account on each access, with no caching in this
        /// class.
        /// </summary>
        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Debtor), _Account); } }

        /// <summary>
        /// Same lookup as Debtor, but keyed by _DeliveryAccount.
        /// </summary>
        [Reporting]
        public DebtorClient DeliveryAccountRef { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Debtor), _DeliveryAccount); } }
    }

    

    /// <summary>
    /// Debtor transaction row that also carries aggregate values. Its four public fields are
    /// assigned from outside and stay 0 until then, and the matching properties only read them
    /// back.
    /// </summary>
    public class DebtorTransClientTotal : DebtorTransClient
    {
        /// <summary>
        /// Public fields with no notification: assigning them raises no PropertyChanged.
        /// </summary>
        public double _SumAmount;
        public double _SumAmountCur;
        public double _OverDue;
        public double _OverDueCur;

        [Display(Name = "Total", ResourceType = typeof(GLDailyJournalText))]
        public double SumAmount { get { return _SumAmount; } }

        [Display(Name = "TotalCur", ResourceType = typeof(GLDailyJournalText))]
        public double SumAmountCur { get { return _SumAmountCur; } }

        /// <summary>
        /// Unlike the sum and overdue values, DueDate, AmountOpen and AmountOpenCur read fields
        /// inherited from DCTrans.
        /// </summary>
        [Display(Name = "DueDate", ResourceType = typeof(DCTransText))]
        public DateTime DueDate { get { return _DueDate; } }

        [Display(Name = "Remaining", ResourceType = typeof(DCTransText)), NoSQL]
        public double AmountOpen { get { return _AmountOpen; } }

        [Display(Name = "OverDue", ResourceType = typeof(DCTransText)), NoSQL]
        public double OverDue { get { return _OverDue; } }

        [Display(Name = "RemainingCur", ResourceType = typeof(DCTransText)), NoSQL]
        public double AmountOpenCur { get { return _AmountOpenCur; } }

        [Display(Name = "OverDueCur", ResourceType = typeof(DCTransText)), NoSQL]
        public double OverDueCur { get { return _OverDueCur; } }

        /// <summary>
        /// Calls the inherited _ViewInvoiceLink method on every read, so the link is not stored on
        /// this object.
        /// </summary>
        [Display(Name = "ViewInvoiceLink", ResourceType = typeof(DCTransText))]
        public string ViewInvoiceLink { get { return _ViewInvoiceLink(); } }

        /// <summary>
        /// Calls the inherited _MobilePayLink method on each read, the same way.
        /// </summary>
        [Display(Name = "MobilePayLink", ResourceType = typeof(DCTransText))]
        public string MobilePayLink { get { return _MobilePayLink(); } }

    }
    /// <summary>
    /// Abstract base for ledger transaction views. Most properties are read-only projections of
    /// DCTrans fields. The setters on Invoice, InvoiceAN, PostType, TransType and Text write the
    /// underlying data and raise PropertyChanged so that bound views refresh.
    /// </summary>
    public abstract class DCTransClient : DCTrans, INotifyPropertyChanged
    {
        /// <summary>
        /// Key exposing the inherited RowId.
        /// </summary>
        [Key, NoSQL]
        public int PrimaryKeyId { get { return RowId; } }

        [Display(Name = "Date", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public DateTime Date { get { return _Date; } }

        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher { get { return _Voucher; } }

        /// <summary>
        /// Looks up the NumberSerie record named by _NumberSerie on each read. If that record is
        /// missing or its prefix is null, only the converted voucher number is returned; otherwise
        /// the prefix goes in front of it.
        /// </summary>
        [Display(Name = "VoucherPrefix", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public string VoucherX
        {
            get
            {
                var ns = ClientHelper.GetRef(CompanyId, typeof(NumberSerie), _NumberSerie) as NumberSerie;
                if (ns != null && ns._Prefix != null)
                    return ns._Prefix + NumberConvert.ToString(Voucher);
                return NumberConvert.ToString(_Voucher);
            }
        }

        [Display(Name = "Open", ResourceType = typeof(GLDailyJournalText))]
        public bool Open { get { return _Open; } }

        /// <summary>
        /// The setter raises PropertyChanged only for "Invoice".
        /// </summary>
        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public long Invoice
        {
            get { return _Invoice; }
            set
            {
                _Invoice = value;
                NotifyPropertyChanged("Invoice");
            }
        }
        /// <summary>
        /// The getter prefers _InvoiceAN and falls back to the numeric _Invoice converted by
        /// NumberConvert.ToStringNull. The setter hands the text to SetInvoice and then raises
        /// PropertyChanged for both Invoice and InvoiceAN, so bindings to either one refresh.
        /// </summary>
        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public string InvoiceAN
        {
            get { return _InvoiceAN ?? NumberConvert.ToStringNull(_Invoice); }
            set
            {
                SetInvoice(value);
                NotifyPropertyChanged(nameof(Invoice));
                NotifyPropertyChanged(nameof(InvoiceAN));
            }
        }


        /// <summary>
        /// Exposes the byte _PostType as a DCPostType enum name. The getter converts the index to
        /// text, and the setter turns a name back into its index through IndexOf before storing it
        /// as a byte.
        /// </summary>
        [AppEnum(EnumName = "DCPostType")]
        [Display(Name = "TransactionType", ResourceType = typeof(GLDailyJournalText))]
        public string PostType
        {
            get
            {
                return Torlatec.ClientTools.AppEnums.DCPostType.ToString((int)_PostType);
            }
            set
            {
                // Assigning null is ignored: the field stays unchanged and no notification is
                // raised.
                if (value == null) return;
                _PostType = (byte)Torlatec.ClientTools.AppEnums.DCPostType.IndexOf(value);
                NotifyPropertyChanged("PostType");
            }
        }

        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText))]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [Display(Name = "Amount", ResourceType = typeof(GLDailyJournalText))]
        public double Amount { get { return _Amount; } }

        /// <summary>
        /// Splits the signed amount into two columns. An amount of 150 gives Debit 150 and Credit
        /// null, -80 gives Debit null and Credit 80, and 0 leaves both null.
        /// </summary>
        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double? Debit { get { return _Amount > 0 ? _Amount : (double?)null; } }

        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double? Credit { get { return _Amount < 0 ? -_Amount : (double?)null; } }

        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType
        {
            get { return _TransType; }
            set
            {
                _TransType = value;
                NotifyPropertyChanged("TransType");
            }
        }

        /// <summary>
        /// A stored currency of 0 means none and shows as null; any other value is cast to
        /// Currencies.
        /// </summary>
        [Display(Name = "Currency", ResourceType = typeof(GLDailyJournalText))]
        public Currencies? Currency { get { return _Currency == 0 ? (Currencies?)null : (Currencies)_Currency; } }

        [Display(Name = "AmountCur", ResourceType = typeof(GLDailyJournalText))]
        public double? AmountCur { get { return ClientHelper.DoubleTestNull(_AmountCur); } }

        /// <summary>
        /// Same sign split as Debit and Credit, applied to _AmountCur. For example, -25 gives
        /// DebitCur null and CreditCur 25.
        /// </summary>
        [Display(Name = "DebitCur", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double? DebitCur { get { return _AmountCur > 0 ? _AmountCur : (double?)null; } }

        [Display(Name = "CreditCur", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public double? CreditCur { get { return _AmountCur < 0 ? -_AmountCur : (double?)null; } }

        [Display(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText))]
        public string NumberSerie { get { return _NumberSerie; } }

        /// <summary>
        /// Client-side flag that is not backed by any DCTrans field. It starts false and is set
        /// only through IsSettled, which raises no notification.
        /// </summary>
        bool _isSettled;
        public bool IsSettled { get { return _isSettled; } set { _isSettled = value; } }

        /// <summary>
        /// Chooses a localized label from IsSettled: false looks up "HasSettled" and true looks up
        /// "IsSettled".
        /// </summary>
        [Display(Name = "SettlementType", ResourceType = typeof(DCTransText))]
        public string SettlementType
        {
            get
            {
                if (!this.IsSettled)
                    return Torlatec.ClientTools.Localization.lookup("HasSettled");
                return Torlatec.ClientTools.Localization.lookup("IsSettled");
            }
        }

        [Display(Name = "SettleAmount", ResourceType = typeof(DCTransText))]
        public double SettleAmount { get { return _SettleAmount; } }

        [Display(Name = "ExchangeRegulated", ResourceType = typeof(DCTransText))]
        public double ExchangeRegulated { get { return _ExchangeRegulated; } }

        /// <summary>
        /// Computed as _Amount minus SettleAmount, for example 1000 - 400 = 600. ExchangeRegulated
        /// does not enter the result.
        /// </summary>
        [Display(Name = "Remaining", ResourceType = typeof(DCTransText)), NoSQL]
        public double Remaining { get { return _Amount - SettleAmount; } }

        /// <summary>
        /// True whenever _DocumentRef is non-zero. DocumentRef and VoucherReference expose the same
        /// field.
        /// </summary>
        [Display(Name = "HasVoucher", ResourceType = typeof(GLDailyJournalText)), NoSQL]
        public bool HasVoucher { get { return _DocumentRef != 0; } }

        [Display(Name = "DocumentRef", ResourceType = typeof(GLDailyJournalLineText)), NoSQL]
        public int DocumentRef { get { return _DocumentRef; } }

        /// <summary>
        /// The getter returns TextFormat, while the setter writes _Text, so the text read back need
        /// not equal the value just assigned. StringLength caps the text at 50 characters.
        /// </summary>
        [StringLength(50)]
        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        public string Text
        {
            get { return TextFormat; }
            set
            {
                _Text = value;
                NotifyPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Same value as DocumentRef, but without Display or NoSQL attributes.
        /// </summary>
        public int VoucherReference { get { return _DocumentRef; } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project))]
        [Display(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        public string Project { get { return _Project; } }

        [Display(Name = "IsDCInvoice", ResourceType = typeof(DCTransText)), NoSQL]
        public bool IsDCInvoice { get { return _IsDCInvoice; } }

        /// <summary>
        /// Resolves the ProjectClient for _Project on each access.
        /// </summary>
        [Reporting]
        public ProjectClient ProjectRef { get { return ClientHelper.GetRefClient<ProjectClient>(CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so code outside the class can raise a change for any property name. The
        /// null-conditional call skips raising when there are no subscribers.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the instance itself, so calculated properties can be reached through this
        /// member.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Company record resolved through Global by this row's CompanyId.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }

    #region DCTransText
    /// <summary>
    /// Static label source named by the Display attributes' ResourceType above. Each property runs
    /// Localization.lookup on every read, so labels follow the language in effect at that moment.
    /// </summary>
    public class DCTransText
    {

        /// <summary>Hold the resource string 'Account'</summary>
        public static string Account { get { return Torlatec.ClientTools.Localization.lookup("Account"); } }

        /// <summary>Hold the resource string 'DAccount'</summary>
        public static string DAccount { get { return Torlatec.ClientTools.Localization.lookup("DAccount"); } }

        /// <summary>Hold the resource string 'CAccount'</summary>
        public static string CAccount { get { return Torlatec.ClientTools.Localization.lookup("CAccount"); } }

        /// <summary>Hold the resource string 'InvoiceAmount'</summary>
        public static string InvoiceAmount { get { return Torlatec.ClientTools.Localization.lookup("InvoiceAmount"); } }

        /// <summary>Hold the resource string 'Remaining'</summary>
        public static string Remaining { get { return Torlatec.ClientTools.Localization.lookup("Remaining"); } }

        /// <summary>Hold the resource string 'RemainingCur'</summary>
        public static string RemainingCur { get { return Torlatec.ClientTools.Localization.lookup("RemainingCur"); } }

        /// <summary>Hold the resource string 'CashDiscount'</summary>
        public static string CashDiscount { get { return Torlatec.ClientTools.Localization.lookup("CashDiscount"); } }

        /// <summary>Hold the resource string 'CashDiscountDate'</summary>
        public static string CashDiscountDate { get { return Torlatec.ClientTools.Localization.lookup("CashDiscountDate"); } }

        /// <summary>Hold the resource string 'DueDate'</summary>
        public static string DueDate { get { return Torlatec.ClientTools.Localization.lookup("DueDate"); } }

        /// <summary>Hold the resource string 'PaymentCode'</summary>
        public static string PaymentCode { get { return Torlatec.ClientTools.Localization.lookup("PaymentCode"); } }

        /// <summary>Hold the resource string 'Comment'</summary>
        public static string Comment { get { return Torlatec.ClientTools.Localization.lookup("Comment"); } }

        /// <summary>Hold the resource string 'LastInterest'</summary>
        public static string LastInterest { get { return Torlatec.ClientTools.Localization.lookup("LastInterest"); } }

        /// <summary>Hold the resource string 'CollectionsLetters'</summary>
        public static string CollectionsLetters { get { return Torlatec.ClientTools.Localization.lookup("CollectionsLetters"); } }

        /// <summary>Hold the resource string 'LastCollectionLetter'</summary>
        public static string LastCollectionLetter { get { return Torlatec.ClientTools.Localization.lookup("LastCollectionLetter"); } }

        /// <summary>Hold the resource string 'VATamount'</summary>
        public static string VatAmount { get { return Torlatec.ClientTools.Localization.lookup("VATamount"); } }

        /// <summary>Hold the resource string 'SettlementType'</summary>
        public static string SettlementType { get { return Torlatec.ClientTools.Localization.lookup("SettlementType"); } }

        /// <summary>Hold the resource string 'SettleAmount'</summary>
        public static string SettleAmount { get { return Torlatec.ClientTools.Localization.lookup("SettleAmount"); } }
        
        /// <summary>Hold the resource string 'PaymentAmount'</summary>
        public static string PaymentAmount { get { return Torlatec.ClientTools.Localization.lookup("PaymentAmount"); } }

        /// <summary>Hold the resource string 'FeeAmount'</summary>
        public static string FeeAmount { get { return Torlatec.ClientTools.Localization.lookup("FeeAmount"); } }


        /// <summary>Hold the resource string 'Paid'</summary>
        public static string Paid { get { return Torlatec.ClientTools.Localization.lookup("Paid"); } }

        /// <summary>Hold the resource string 'OnHold'</summary>
        public static string OnHold { get { return Torlatec.ClientTools.Localization.lookup("OnHold"); } }

        /// <summary>Hold the resource string 'Collection'</summary>
        public static string SendToCollection { get { return Torlatec.ClientTools.Localization.lookup("Collection"); } }

        /// <summary>Hold the resource string 'ExchangeRegulated'</summary>
        public static string ExchangeRegulated { get { return Torlatec.ClientTools.Localization.lookup("ExchangeRegulated"); } }

        /// <summary>Hold the resource string 'PaymentDate'</summary>
        public static string PaymentDate { get { return Torlatec.ClientTools.Localization.lookup("PaymentDate"); } }

        /// <summary>Hold the resource string 'Message'</summary>
        public static string Message { get { return Torlatec.ClientTools.Localization.lookup("Message"); } }

        /// <summary>Hold the resource string 'PaymentReferenceId'</summary>
        public static string PaymentRefId { get { return Torlatec.ClientTools.Localization.lookup("PaymentReferenceId"); } }
        
        /// <summary>Hold the resource string 'MergePayments'</summary>
        public static string MergePaymId { get { return Torlatec.ClientTools.Localization.lookup("MergePayments"); } }

        /// <summary>Hold the resource string 'StatusInfo'</summary>
        public static string StatusInfo { get { return Torlatec.ClientTools.Localization.lookup("StatusInfo"); } }

        /// <summary>Hold the resource string 'PaymentStatus'</summary>
        public static string PaymentStatus { get { return Torlatec.ClientTools.Localization.lookup("PaymentStatus"); } }
        
        /// <summary>Hold the resource string 'PartialPayment'</summary>
        public static string PartialPaymentAmount { get { return Torlatec.ClientTools.Localization.lookup("PartialPayment"); } }

        /// <summary>Hold the resource string 'VatOfCashDiscount'</summary>
        public static string VatOfCashDiscount { get { return Torlatec.ClientTools.Localization.lookup("VATAmount") + " (" + Torlatec.ClientTools.Localization.lookup("CashDiscount") + ")"; } }
        
        /// <summary>Hold the resource string 'TransactionText'</summary>
        public static string TransactionText { get { return Torlatec.ClientTools.Localization.lookup("TransactionText"); } }

        /// <summary>Hold the resource string 'SystemInfo'</summary>
        public static string SystemInfo { get { return Torlatec.ClientTools.Localization.lookup("SystemInfo"); } }

        /// <summary>Hold the resource string 'PaymentEndToEndId'</summary>
        public static string PaymentEndToEndId { get { return Torlatec.ClientTools.Localization.lookup("PaymentEndToEndId"); } }

        /// <summary>Hold the resource string 'PaymentCharge'</summary>
        public static string PaymentCharge { get { return Torlatec.ClientTools.Localization.lookup("PaymentCharge"); } }

        /// <summary>Hold the resource string 'AllowReplacement'</summary>
        public static string AllowReplacement { get { return Torlatec.ClientTools.Localization.lookup("AllowReplacement"); } }
        
        /// <summary>Hold the resource string 'MobilePayLink'</summary>
        public static string MobilePayLink { get { return Torlatec.ClientTools.Localization.lookup("MobilePayLink"); } }

        /// <summary>Hold the resource string 'InvoiceLink'</summary>
        public static string ViewInvoiceLink { get { return Torlatec.ClientTools.Localization.lookup("InvoiceLink"); } }

        /// <summary>Hold the resource string 'FromCreditor'</summary>
        public static string FromCreditor { get { return Torlatec.ClientTools.Localization.lookup("FromCreditor"); } }

        /// <summary>Hold the resource string 'FromDebtor'</summary>
        public static string FromDebtor { get { return Torlatec.ClientTools.Localization.lookup("FromDebtor"); } }

        /// <summary>Hold the resource string 'OverDue'</summary>
        public static string OverDue { get { return Torlatec.ClientTools.Localization.lookup("OverDue"); } }

        /// <summary>Hold the resource string 'OverDueCur'</summary>
        public static string OverDueCur { get { return Torlatec.ClientTools.Localization.lookup("OverDueCur"); } }

        /// <summary>
        /// Label for the IsDCInvoice property of DCTransClient. Its lookup key is the same as the
        /// property name.
        /// </summary>
        public static string IsDCInvoice { get { return Torlatec.ClientTools.Localization.lookup("IsDCInvoice"); } }

    }
    #endregion

}
