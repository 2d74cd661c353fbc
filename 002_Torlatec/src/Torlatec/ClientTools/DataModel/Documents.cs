/*
 * Client-side bindable wrappers over three document base types: vouchers, document folders and
 * pending approvals. Each exposes stored fields as properties whose Display attributes pull labels
 * from resource classes. Setters raise PropertyChanged, often also for derived columns, so bound
 * views refresh. Enum-backed values are exposed as strings through AppEnums lists and stored as
 * numbers. Names and referenced records are looked up per read through ClientHelper, keyed by
 * CompanyId. A single folder byte on the voucher encodes either a built-in bin or a DocumentFolder
 * row, and GetFolders builds the matching list of choices.
 */
using System;
using Localization = Torlatec.ClientTools.Localization;
using System.Collections.Generic;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;
using Torlatec.ClientTools;
using TorlatecClient.Utilities;
using Torlatec.ClientTools.Util;
using System.ComponentModel.DataAnnotations;
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable voucher row. A setter whose value feeds a computed column also notifies that
    /// column, for example CostAccount notifies CostAccountName, so bound grids recompute it.
    /// </summary>
    [ClientTable(LabelKey = "PhysicalVouchers")]
    public class VouchersClient : Document, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the numeric enum value for the string DCPostType property below; the string is
        /// converted to and from this field through AppEnums.DCPostType.
        /// </summary>
        DCPostType _DCPostType;
        [Display(Name = "UserName", ResourceType = typeof(VouchersClientText))]
        public string UserName { get { return _UserName; } }

        [Display(Name = "UserLogidId", ResourceType = typeof(VouchersClientText))]
        public string UserLogidId { get { return _UserLogidId; } }

        /// <summary>
        /// Unlike most key-like values here, the row id is settable, and it is the Key member for
        /// this client type.
        /// </summary>
        [Display(Name = "RowId", ResourceType = typeof(VouchersClientText))]
        [Key]
        public int PrimaryKeyId
        {
            get { return _RowId; }
            set
            {
                _RowId = value; NotifyPropertyChanged("PrimaryKeyId");
            }
        }

        [Display(Name = "InEnvelope", ResourceType = typeof(VouchersClientText))]
        public bool InEnvelope { get { return _InEnvelope; } }

        [Display(Name = "Envelope", ResourceType = typeof(VouchersClientText))]
        public bool Envelope { get { return _Envelope; } }

        /// <summary>
        /// Read-only; converted with ToLocalTime on every read, so the returned time depends on the
        /// machine's time zone.
        /// </summary>
        [Display(Name = "CreateDate", ResourceType = typeof(VouchersClientText))]
        public DateTime Created { get { return _Created.ToLocalTime(); } }

        [Display(Name = "VoucherAttachment", ResourceType = typeof(VouchersClientText))]
        public byte[] VoucherAttachment { get { return _Data; } set { _Data = value; NotifyPropertyChanged("VoucherAttachment"); } }

        [Display(Name = "Text", ResourceType = typeof(VouchersClientText))]
        [StringLength(80)]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        [Display(Name = "Fileextension", ResourceType = typeof(VouchersClientText))]
        public FileextensionsTypes Fileextension { get { return _Fileextension; } set { _Fileextension = value; NotifyPropertyChanged("Fileextension"); } }

        /// <summary>
        /// The getter converts the stored enum value to its list string by index. The setter maps a
        /// string back with IndexOf, and a null input leaves the stored value unchanged.
        /// </summary>
        [Display(Name = "Content", ResourceType = typeof(VouchersClientText))]
        [AppEnum(EnumName = "ContentTypes")]
        [Required]
        public string Content
        {
            get { return AppEnums.ContentTypes.ToString((int)_Content); }
            set
            {
                if (value == null)
                    return;
                _Content = (ContentTypes)AppEnums.ContentTypes.IndexOf(value);
            }
        }

        /// <summary>
        /// Debit and Credit are both computed from this amount, so all three change notifications
        /// are raised together.
        /// </summary>
        [Display(Name = "Amount", ResourceType = typeof(VouchersClientText))]
        public double Amount { get { return _Amount; } set { _Amount = value; NotifyPropertyChanged("Amount"); NotifyPropertyChanged("Debit"); NotifyPropertyChanged("Credit"); } }

        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public string Invoice { get { return _Invoice; } set { _Invoice = value; NotifyPropertyChanged("Invoice"); } }

        [Display(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher { get { return _Voucher; } set { _Voucher = value; NotifyPropertyChanged("Voucher"); } }

        [Display(Name = "DocumentDate", ResourceType = typeof(VouchersClientText))]
        public DateTime DocumentDate
        {
            get { return _DocumentDate; }
            set
            {
                // Returns early when the date is unchanged, so re-assigning the same value raises
                // no event.
                if (_DocumentDate.Equals(value))
                    return;
                _DocumentDate = value; NotifyPropertyChanged("DocumentDate");
            }
        }

        [Display(Name = "PostingDate", ResourceType = typeof(VouchersClientText))]
        public DateTime PostingDate { get { return _PostingDate; } set { _PostingDate = value; NotifyPropertyChanged("PostingDate"); } }

        [Display(Name = "PaymentDate", ResourceType = typeof(VouchersClientText))]
        public DateTime PayDate { get { return _PayDate; } set { _PayDate = value; NotifyPropertyChanged("PayDate"); } }

        [Display(Name = "CostAccount", ResourceType = typeof(VouchersClientText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string CostAccount { get { return _CostAccount; } set { _CostAccount = value; NotifyPropertyChanged("CostAccount"); NotifyPropertyChanged("CostAccountName"); } }

        /// <summary>
        /// Not stored (NoSQL); each read resolves the account name from the company's GLAccount
        /// lookup using the current _CostAccount.
        /// </summary>
        [Display(Name = "CostAccountName", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string CostAccountName { get { return ClientHelper.GetName(CompanyId, typeof(GLAccount), _CostAccount); } }

        [Display(Name = "PayAccount", ResourceType = typeof(VouchersClientText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string PayAccount { get { return _PayAccount; } set { _PayAccount = value; NotifyPropertyChanged("PayAccount"); NotifyPropertyChanged("PayAccountName"); } }

        [Display(Name = "PayAccountName", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string PayAccountName { get { return ClientHelper.GetName(CompanyId, typeof(GLAccount), _PayAccount); } }

        /// <summary>
        /// PaymentId is also notified because, when no payment id of its own is set, it falls back
        /// to the creditor's payment id.
        /// </summary>
        [Display(Name = "CreditorAccount", ResourceType = typeof(VouchersClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Creditor))]
        public string CreditorAccount { get { return _CreditorAccount; } set { if (_CreditorAccount == value) return; _CreditorAccount = value; NotifyPropertyChanged("CreditorAccount"); NotifyPropertyChanged("CreditorName"); NotifyPropertyChanged("PaymentId"); } }

        [Display(Name = "CreditorName", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string CreditorName { get { return ClientHelper.GetName(CompanyId, typeof(Creditor), _CreditorAccount); } }

        [Display(Name = "Currency", ResourceType = typeof(CompanyClientText))]
        [AppEnum(EnumName = "Currencies")]
        public string Currency
        {
            // The stored currency is a byte, so the list index from IndexOf is narrowed to byte on
            // set.
            get { return AppEnums.Currencies.ToString((int)_Currency); }
            set { if (value == null) return; _Currency = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("Currency"); }
        }

        [Display(Name = "Approved", ResourceType = typeof(VouchersClientText))]
        public bool Approved { get { return _Approved; } set { _Approved = value; NotifyPropertyChanged("Approved"); } }

        [Display(Name = "Approved2", ResourceType = typeof(VouchersClientText))]
        public bool Approved2 { get { return _Approved2; } set { _Approved2 = value; NotifyPropertyChanged("Approved2"); } }

        [Display(Name = "Vat", ResourceType = typeof(GLDailyJournalLineText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string Vat { get { return _Vat; } set { if (_Vat == value) return; _Vat = value; NotifyPropertyChanged("Vat"); NotifyPropertyChanged("VatAmount"); } }

        [Display(Name = "VatOperation", ResourceType = typeof(GLDailyJournalLineText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string VatOperation { get { return _VatOperation; } set { if (_VatOperation == value) return; _VatOperation = value; NotifyPropertyChanged("VatOperation"); } }

        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        public string TransType { get { return _TransType; } set { _TransType = value; NotifyPropertyChanged("TransType"); } }

        [Display(Name = "Approver1", ResourceType = typeof(VouchersClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        public string Approver1 { get { return _Approver1; } set { if (_Approver1 == value) return; _Approver1 = value; NotifyPropertyChanged("Approver1"); NotifyPropertyChanged("Approver1Name"); } }

        [Display(Name = "Approver1Name", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string Approver1Name { get { return ClientHelper.GetName(CompanyId, typeof(Employee), _Approver1); } }

        [Display(Name = "Approver2", ResourceType = typeof(VouchersClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        public string Approver2 { get { return _Approver2; } set { if (_Approver2 == value) return; _Approver2 = value; NotifyPropertyChanged("Approver2"); NotifyPropertyChanged("Approver2Name"); } }

        [Display(Name = "Approver2Name", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string Approver2Name { get { return ClientHelper.GetName(CompanyId, typeof(Employee), _Approver2); } }

        /// <summary>
        /// DateTime.MinValue marks "not approved" and is returned unconverted, so the sentinel is
        /// not shifted by ToLocalTime and callers can still compare it to MinValue.
        /// </summary>
        [Display(Name = "ApprovedOn1", ResourceType = typeof(VouchersClientText))]
        public DateTime Approved1Date { get { return _Approved1Date != DateTime.MinValue ? _Approved1Date.ToLocalTime() : DateTime.MinValue; } }

        [Display(Name = "ApprovedOn2", ResourceType = typeof(VouchersClientText))]
        public DateTime Approved2Date { get { return _Approved2Date != DateTime.MinValue ? _Approved2Date.ToLocalTime() : DateTime.MinValue; } }

        [Display(Name = "PaymentMethod", ResourceType = typeof(VouchersClientText))]
        [AppEnum(EnumName = "PaymentMethod")]
        public string PaymentMethod { get { return AppEnums.PaymentMethod.ToString((int)_PaymentMethod); } set { if (value == null) return; _PaymentMethod = (PaymentTypes)AppEnums.PaymentMethod.IndexOf(value); NotifyPropertyChanged("PaymentMethod"); } }

        /// <summary>
        /// Uses the voucher's own _PaymentId when it is non-null. Otherwise it returns the payment
        /// id of the referenced creditor, or null when no creditor resolves. Setting null therefore
        /// brings back the creditor fallback.
        /// </summary>
        [Display(Name = "PaymentId", ResourceType = typeof(VouchersClientText))]
        [StringLength(50)]
        public string PaymentId { get { return _PaymentId ?? ((Creditor)ClientHelper.GetRef(CompanyId, typeof(Creditor), _CreditorAccount))?._PaymentId; } set { _PaymentId = value; NotifyPropertyChanged("PaymentId"); } }

        [Display(Name = "Note", ResourceType = typeof(VouchersClientText))]
        [StringLength(300)]
        public string PostingInstruction { get { return _PostingInstruction; } set { _PostingInstruction = value; NotifyPropertyChanged("PostingInstruction"); } }

        [Display(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        [ForeignKey(ForeignKeyTable = typeof(Project))]
        public string Project { get { return _Project; } set { _Project = value; NotifyPropertyChanged("Project"); NotifyPropertyChanged("ProjectName"); } }

        [Display(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText))]
        [NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(CompanyId, typeof(Project), _Project); } }

        [Display(Name = "PurchaseNumber", ResourceType = typeof(VouchersClientText))]
        [ForeignKey(ForeignKeyTable = typeof(CreditorOrder))]
        public int PurchaseNumber { get { return _PurchaseNumber; } set { _PurchaseNumber = value; NotifyPropertyChanged("PurchaseNumber"); } }

        /// <summary>
        /// Same string/number mapping as Content and Currency; a null assignment is ignored and
        /// raises no event.
        /// </summary>
        [Display(Name = "TransactionType", ResourceType = typeof(GLDailyJournalText))]
        [AppEnum(EnumName = "DCPostType")]
        public string DCPostType { get { return AppEnums.DCPostType.ToString((int)_DCPostType); } set { if (value == null) return; _DCPostType = (DCPostType)AppEnums.DCPostType.IndexOf(value); NotifyPropertyChanged("DCPostType"); } }

        [Display(Name = "SentToBilagscan", ResourceType = typeof(VouchersClientText))]
        public bool SentToBilagscan { get { return _SentToBilagscan; } set { _SentToBilagscan = value; NotifyPropertyChanged("SentToBilagscan"); } }

        [Display(Name = "OnHold", ResourceType = typeof(GLDailyJournalLineText))]
        public bool OnHold { get { return _OnHold; } set { _OnHold = value; NotifyPropertyChanged("OnHold"); } }

        /// <summary>
        /// Resolves the full project client object from the cached Project table each time it is
        /// read; used for reporting.
        /// </summary>
        [Reporting]
        public ProjectClient ProjectRef { get { return ClientHelper.GetRefClient<ProjectClient>(CompanyId, typeof(Project), _Project); } }

        [Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        [ForeignKey(ForeignKeyTable = typeof(PrCategory))]
        public string PrCategory { get { return _PrCategory; } set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); NotifyPropertyChanged("CategoryName"); } }

        [Display(Name = "CategoryName", ResourceType = typeof(PrCategoryText))]
        [NoSQL]
        public string CategoryName { get { return ClientHelper.GetName(CompanyId, typeof(PrCategory), _PrCategory); } }

        /// <summary>
        /// Splits the signed Amount into two columns: Amount 250 gives Debit 250 and Credit null,
        /// while Amount -40 gives Debit null and Credit 40. Amount 0 gives null for both.
        /// </summary>
        [Display(Name = "Debit", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double? Debit { get { var amount = _Amount; return amount > 0 ? amount : (double?)null; } set { Amount = Torlatec.Common.Utility.Util.Value(value); } }

        /// <summary>
        /// Setting Credit stores the negated value, so Credit = 40 makes Amount -40. Both setters
        /// go through Amount, so Amount, Debit and Credit are all notified.
        /// </summary>
        [Display(Name = "Credit", ResourceType = typeof(GLDailyJournalText))]
        [NoSQL]
        public double? Credit { get { var amount = _Amount; return amount < 0 ? -amount : (double?)null; } set { Amount = -Torlatec.Common.Utility.Util.Value(value); } }

        [Display(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }
        [Display(Name = "InJournal", ResourceType = typeof(VouchersClientText))]
        public bool InJournal { get { return _InJournal; } set { _InJournal = value; NotifyPropertyChanged("InJournal"); } }
        [Display(Name = "Size", ResourceType = typeof(VouchersClientText))]
        public int SizeKB { get { return _SizeKB; } }

        [Display(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText))]
        public int JournalPostedId { get { return _JournalPostedId; } }

        [Display(Name = "Reference", ResourceType = typeof(VouchersClientText))]
        [StringLength(30)]
        public string Reference { get { return _Reference; } set { _Reference = value; NotifyPropertyChanged("Reference"); } }

        /// <summary>
        /// One byte holds two kinds of folder. Values below 10 index the built-in AppEnums.ViewBin
        /// names, and higher values are a DocumentFolder RowId plus 9. For example, 12 means folder
        /// row 3.
        /// </summary>
        [Display(Name = "Folder", ResourceType = typeof(VouchersClientText))]
        public string ViewInFolder
        {
            get
            {
                if (_ViewInFolder < 10)
                    return AppEnums.ViewBin.ToString(_ViewInFolder);
                // The folder row is looked up by row id (stored value minus 9). If none is found,
                // the raw number is returned as text instead of null.
                string id = ClientHelper.GetKey(CompanyId, typeof(DocumentFolder), _ViewInFolder - 9);
                if (id == null)
                    id = NumberConvert.ToString(_ViewInFolder);
                return id;
            }
            set
            {
                if (value != null)
                {
                    // First tries the text as a built-in bin name. An index outside the ViewBin
                    // range means it is not a bin, and the text is then tried as a folder key.
                    var rowId = AppEnums.ViewBin.TryIndexOf(value);
                    if (rowId < 0 || rowId >= AppEnums.ViewBin.Count)
                    {
                        // The cache lookup needs a company. A zero CompanyId is replaced with the
                        // global company id, which also changes this voucher's CompanyId as a side
                        // effect.
                        if (CompanyId == 0)
                            CompanyId = Company.GetGlobalCompanyId();
                        // Uses the already loaded DocumentFolder cache when there is one,
                        // otherwise forces it to load. For example, a folder with RowId 5 is
                        // stored as 14.
                        var FolderCache = (ClientHelper.dlgGetCache.Invoke(CompanyId, typeof(DocumentFolder)) ?? ClientHelper.ForceLoadCache(CompanyId, typeof(DocumentFolder)));
                        var idKey = FolderCache?.Get(value);
                        if (idKey != null)
                            rowId = idKey.RowId + 9;
                        else
                        {
                            // Falls back to reading the text as a number, so the numeric text
                            // shown by the getter for an unknown folder can be assigned back. Zero
                            // or negative numbers leave rowId at the failed bin lookup.
                            int val = (int)NumberConvert.ToInt(value);
                            if (val > 0)
                                rowId = val;
                        }
                    }

                    // Only non-negative results are stored and notified; otherwise the current
                    // folder is left unchanged.
                    if (rowId >= 0)
                    {
                        _ViewInFolder = (byte)rowId;
                        NotifyPropertyChanged("ViewInFolder");
                    }
                }
            }
        }

        [Display(Name = "Split", ResourceType = typeof(GLDailyJournalLineText))]
        [ForeignKey(ForeignKeyTable = typeof(GLSplitTemplate))]
        public string Split { get { return _Split; } set { _Split = value; NotifyPropertyChanged("Split"); } }

        [Display(Name = "SplitFromDate", ResourceType = typeof(GLDailyJournalLineText))]
        public DateTime SplitFromDate { get { return _SplitFromDate; } set { _SplitFromDate = value; NotifyPropertyChanged("SplitFromDate"); } }
        [Display(Name = "SplitToDate", ResourceType = typeof(GLDailyJournalLineText))]
        public DateTime SplitToDate { get { return _SplitToDate; } set { _SplitToDate = value; NotifyPropertyChanged("SplitToDate"); } }
        [Display(Name = "EnteredVatAmount", ResourceType = typeof(GLDailyJournalText))]
        public double EnteredVatAmount { get { return _EnteredVatAmount; } set { _EnteredVatAmount = value; NotifyPropertyChanged("EnteredVatAmount"); } }
        [Display(Name = "Sender", ResourceType = typeof(VouchersClientText))]
        [StringLength(60)]
        public string FromEmail { get { return _FromEmail; } }

        [Reporting]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(CompanyId, typeof(PrCategory), _PrCategory); } }

        public bool HasOffSetAccounts { get { return _HasOffsetAccounts; } }
        /// <summary>
        /// Computed from PostingInstruction rather than stored; true for any non-empty note.
        /// </summary>
        public bool HasNote { get { return !String.IsNullOrEmpty(PostingInstruction); } }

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

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when something is subscribed, so calls made before any view binds
        /// do nothing.
        /// </summary>
        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the instance itself, so calculated properties are reached through the same
        /// object.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }

        [Reporting]
        public CreditorClient Creditor { get { return ClientHelper.GetRefClient<CreditorClient>(CompanyId, typeof(Creditor), _CreditorAccount); } }
        /// <summary>
        /// The purchase number is an int but cache keys are strings, so it is converted with
        /// ToStringNull before the lookup.
        /// </summary>
        [Reporting]
        public CreditorOrderClient CreditorOrder { get { return ClientHelper.GetRefClient<CreditorOrderClient>(CompanyId, typeof(CreditorOrder), NumberConvert.ToStringNull(_PurchaseNumber)); } }
        [Reporting]
        public EmployeeClient Approver1Ref { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Employee), _Approver1); } }
        [Reporting]
        public EmployeeClient Approver2Ref { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Employee), _Approver2); } }

        /// <summary>
        /// Returns the raw attachment only when it is not zipped; zipped data yields null here. A
        /// null _Data gives null in both cases.
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                if (_Zipped && _Data != null)
                    return null;
                return _Data;
            }
        }

        /// <summary>
        /// DefaultText has no setter and is not notified by the CreditorAccount or Invoice setters,
        /// so callers raise its change event through this method.
        /// </summary>
        public void UpdateDefaultText()
        {
            this.NotifyPropertyChanged("DefaultText");
        }
        /// <summary>
        /// Builds a default description from the creditor name and invoice. With creditor name N
        /// and invoice 1234 it returns "N &lt;localized Invoice&gt;: 1234". Without an invoice it
        /// returns just N, and with no creditor or an empty name it returns null.
        /// </summary>
        public string DefaultText
        {
            get
            {
                var cre = !String.IsNullOrEmpty(_CreditorAccount) ? CreditorName : null;
                if (String.IsNullOrEmpty(cre))
                    return null;
                // Only null is tested, so an empty invoice string still produces the formatted
                // text with nothing after the colon.
                if (_Invoice != null)
                    return string.Format("{0} {1}: {2}", cre, Localization.lookup("Invoice"), _Invoice);
                else
                    return cre;
            }
        }

        [Display(Name = "Url", ResourceType = typeof(UserDocsClientText))]
        public string Url { get { return _Url; } set { _Url = value; NotifyPropertyChanged("Url"); } }
    }

    /// <summary>
    /// Bindable folder row; its Name (up to 40 characters) is the key that voucher folder lookups
    /// resolve through the folder cache.
    /// </summary>
    [ClientTable(LabelKey = "Folders")]
    public class DocumentFolderClient : DocumentFolder
    {
        [Display(Name = "Name", ResourceType = typeof(DCOrderGroupText))]
        [Key]
        [Required]
        [StringLength(40)]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }

        /// <summary>
        /// Builds the folder choice list: all built-in ViewBin names first, then each cached
        /// folder's key in cache array order. A null cache yields only the built-in names, because
        /// cnt is then 0.
        /// </summary>
        public static List<string> GetFolders(SQLCache FolderCache)
        {
            var rows = FolderCache?.GetNotNullArray;
            int cnt = rows != null ? rows.Length : 0;
            // Capacity is reserved for the built-in names, one spare slot and the folders, so
            // adding them does not resize the list.
            var fol = new List<string>(AppEnums.ViewBin.Count + 1 + cnt);
            fol.AddRange(AppEnums.ViewBin.Values);
            for (int n = 0; n < cnt; n++)
                fol.Add(rows[n].KeyStr);
            return fol;
        }
    }
    /// <summary>
    /// Read-only client view of an approval awaiting action; it exposes the approver, sent time and
    /// name lookups but declares no change notification.
    /// </summary>
    public class DocumentApproveAwaitClient : DocumentApproveAwait
    {
        [Display(Name = "RowId", ResourceType = typeof(VouchersClientText))]
        public int PrimaryKeyId { get { return _RowId; } }

        /// <summary>
        /// Shown as the "Sent" time; converted with ToLocalTime on each read.
        /// </summary>
        [Display(Name = "Sent", ResourceType = typeof(VouchersClientText))]
        public DateTime Created { get { return _Created.ToLocalTime(); } }

        [Display(Name = "Approver", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        public string Approver { get { return _Approver; } }

        /// <summary>
        /// Not stored; resolves the approver's employee name from the company's Employee lookup on
        /// each read.
        /// </summary>
        [Display(Name = "ApproverName", ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string ApproverName { get { return ClientHelper.GetName(CompanyId, typeof(Employee), _Approver); } }

        [Reporting]
        public EmployeeClient ApproverRef { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Employee), _Approver); } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
