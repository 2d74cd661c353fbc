/*
 * Presents the order's stored fields as bindable properties with display names and foreign-key
 * markers. Setters write the matching underscore field and raise PropertyChanged through
 * NotifyPropertyChanged. Read-only properties derive names, discounts and local-time dates from
 * those fields. Properties marked ReportingAttribute turn stored keys into client objects through
 * ClientHelper using _CompanyId, so they depend on the company id being set. A small slot array
 * holds report collections that are assigned from outside. A few setters skip storing and
 * notifying when the value is unchanged, but most notify on every assignment.
 */
using System;
using System.Collections.Generic;
using ZenmeTor.Service;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common.Utility;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using Torlatec.ClientTools.Util;

namespace Torlatec.DataModel
{
    public abstract partial class DCOrder
    {
        #region Display attributes
        [Display(Name = "EndDiscountPct", ResourceType = typeof(DCOrderText))]
        public double EndDiscountPct { get { return _EndDiscountPct; } set { _EndDiscountPct = value; NotifyPropertyChanged(nameof(EndDiscountPct)); } }

        [ForeignKey(ForeignKeyTable = typeof(PaymentTerm)), Display(Name = "Payment", ResourceType = typeof(PaymentText))]
        public string Payment { get { return _Payment; } set { _Payment = value; NotifyPropertyChanged(nameof(Payment)); } }

        /// <summary>
        /// Assigning an equal value returns early, so no events fire. A real change also raises
        /// ProjectName, because that name is looked up from _Project and bound views would
        /// otherwise keep showing the old name.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Project)), Display(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        public string Project
        {
            get { return _Project; }
            set
            {
                if (_Project == value)
                    return;
                _Project = value;
                NotifyPropertyChanged(nameof(Project));
                NotifyPropertyChanged(nameof(ProjectName));
            }
        }

        /// <summary>
        /// Sameness is decided by ClientHelper.KeyEqual rather than ==. A change also raises
        /// CategoryName, which is derived from _PrCategory.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(PrCategory)), Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        public string PrCategory
        {
            get { return _PrCategory; }
            set
            {
                if (ClientHelper.KeyEqual(_PrCategory, value))
                    return;
                _PrCategory = value;
                NotifyPropertyChanged(nameof(PrCategory));
                NotifyPropertyChanged(nameof(CategoryName));
            }
        }

        /// <summary>
        /// Not stored (NoSQL). It is looked up by key in the company's Project table on every read.
        /// </summary>
        [Display(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(_CompanyId, typeof(Project), _Project); } }

        [Display(Name = "CategoryName", ResourceType = typeof(PrCategoryText)), NoSQL]
        public string CategoryName { get { return ClientHelper.GetName(_CompanyId, typeof(PrCategory), _PrCategory); } }

        /// <summary>
        /// Settlements reads and writes _VoidInvoice, the field that saveFields streams under sf
        /// bit 512 and that CopyFrom fills from an invoice's numeric void-invoice value.
        /// </summary>
        [Display(Name = "Settlement", ResourceType = typeof(DCOrderText))]
        public string Settlements { get { return _VoidInvoice; } set { _VoidInvoice = value; NotifyPropertyChanged(nameof(Settlements)); } }

        [AppEnum(EnumName = "Currencies"), Display(Name = "Currency", ResourceType = typeof(DCAccountText))]
        public string Currency
        {
            // When AppEnums.Currencies is not loaded, the enum member's own name is returned.
            // Otherwise the result is the list entry at the enum's numeric value.
            get { return Torlatec.ClientTools.AppEnums.Currencies == null ? _Currency.ToString() : AppEnums.Currencies.ToString((int)_Currency); }
            set
            {
                // A null assignment is ignored. Otherwise the name's position in
                // AppEnums.Currencies becomes the enum value, so the list order has to line up
                // with the Currencies enum. SetCurrency raises the change only if the value
                // differs.
                if (value != null)
                    SetCurrency((Currencies)AppEnums.Currencies.IndexOf(value));
            }
        }

        /// <summary>
        /// Read-only. _OrderTotal is filled by loadFields from the stream, and Discount and
        /// TotalBeforeVAT below are derived from it.
        /// </summary>
        [Display(Name = "LineTotal", ResourceType = typeof(DCAccountText))]
        public double OrderTotal { get { return _OrderTotal; } }

        [Display(Name = "CostValue", ResourceType = typeof(DCOrderText))]
        public double CostValue { get { return _CostValue; } }

        [ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText))]
        public string TransType { get { return _TransType; } set { _TransType = value; NotifyPropertyChanged(nameof(TransType)); } }

        [Display(Name = "DeleteOrder", ResourceType = typeof(DCOrderText))]
        public bool DeleteOrder { get { return _DeleteOrder; } set { _DeleteOrder = value; NotifyPropertyChanged(nameof(DeleteOrder)); } }

        [Display(Name = "DeleteLines", ResourceType = typeof(DCOrderText))]
        public bool DeleteLines { get { return _DeleteLines; } set { _DeleteLines = value; NotifyPropertyChanged(nameof(DeleteLines)); } }

        [Display(Name = "DeliveryName", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size60)]
        public string DeliveryName { get { return _DeliveryName; } set { _DeliveryName = value; NotifyPropertyChanged(nameof(DeliveryName)); } }

        [Display(Name = "DeliveryAddress1", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size60)]
        public string DeliveryAddress1 { get { return _DeliveryAddress1; } set { _DeliveryAddress1 = value; NotifyPropertyChanged(nameof(DeliveryAddress1)); } }

        [Display(Name = "DeliveryAddress2", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size60)]
        public string DeliveryAddress2 { get { return _DeliveryAddress2; } set { _DeliveryAddress2 = value; NotifyPropertyChanged(nameof(DeliveryAddress2)); } }

        [Display(Name = "DeliveryAddress3", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size60)]
        public string DeliveryAddress3 { get { return _DeliveryAddress3; } set { _DeliveryAddress3 = value; NotifyPropertyChanged(nameof(DeliveryAddress3)); } }

        /// <summary>
        /// Unlike most neighbouring setters, this one neither stores nor notifies when the zip code
        /// is unchanged.
        /// </summary>
        [Display(Name = "DeliveryZipCode", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size12)]
        public string DeliveryZipCode { get { return _DeliveryZipCode; } set { if (_DeliveryZipCode == value) return; _DeliveryZipCode = value; NotifyPropertyChanged(nameof(DeliveryZipCode)); } }

        [Display(Name = "DeliveryCity", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size30)]
        public string DeliveryCity { get { return _DeliveryCity; } set { _DeliveryCity = value; NotifyPropertyChanged(nameof(DeliveryCity)); } }

        /// <summary>
        /// CountryCode.Unknown is the stored form of "no country", so it is exposed as null, and
        /// assigning null stores Unknown. saveFields writes the country byte only when it is not
        /// Unknown.
        /// </summary>
        [Display(Name = "DeliveryCountry", ResourceType = typeof(DCOrderText))]
        public CountryCode? DeliveryCountry { get { return (_DeliveryCountry != CountryCode.Unknown) ? (CountryCode?)_DeliveryCountry : null; } set { _DeliveryCountry = (value.HasValue) ? value.Value : CountryCode.Unknown; NotifyPropertyChanged(nameof(DeliveryCountry)); } }

        /// <summary>
        /// Setting by name goes through UtilFunctions.SetCountry with the current country passed
        /// in. Only DeliveryCountryName is notified, not DeliveryCountry.
        /// </summary>
        [Display(Name = "DeliveryCountryName", ResourceType = typeof(DCOrderText))]
        public string DeliveryCountryName { get { return UtilFunctions.CountryName(_DeliveryCountry); } set { _DeliveryCountry = UtilFunctions.SetCountry(value, _DeliveryCountry); NotifyPropertyChanged(nameof(DeliveryCountryName)); } }

        /// <summary>
        /// DateTestNull turns the stored date into a nullable for the UI, and Util.Value turns an
        /// assigned nullable back into the plain field that the streaming methods use.
        /// </summary>
        [Display(Name = "DeliveryDate", ResourceType = typeof(DCOrderText))]
        public DateTime? DeliveryDate { get { return ClientHelper.DateTestNull(_DeliveryDate); } set { _DeliveryDate = Torlatec.Common.Utility.Util.Value(value); NotifyPropertyChanged(nameof(DeliveryDate)); } }

        [Display(Name = "YourRef", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size60)]
        public string YourRef { get { return _YourRef; } set { _YourRef = value; NotifyPropertyChanged(nameof(YourRef)); } }

        [Display(Name = "OurRef", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size30)]
        public string OurRef { get { return _OurRef; } set { _OurRef = value; NotifyPropertyChanged(nameof(OurRef)); } }

        [Display(Name = "Remark", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size1500)]
        public string Remark { get { return _Remark; } set { _Remark = value; NotifyPropertyChanged(nameof(Remark)); } }

        [Display(Name = "Created", ResourceType = typeof(DCOrderText))]
        public DateTime Created
        {
            get
            {
                // A value with no time of day (exactly midnight) is returned unchanged as a bare
                // date. Any other value is run through ToLocalTime and cut to its date. For
                // example, 23:30 stored in UTC, viewed in a zone two hours ahead, shows as the
                // following day's date.
                return _Created.TimeOfDay.TotalSeconds == 0 ? _Created : _Created.ToLocalTime().Date;
            }
            set
            {
                _Created = value;
                NotifyPropertyChanged(nameof(Created));
            }
        }

        [Display(Name = "Created", ResourceType = typeof(DCOrderText))]
        public DateTime CreatedTime
        {
            get
            {
                // Same rule as Created, but the local time of day is kept.
                return _Created.TimeOfDay.TotalSeconds == 0 ? _Created : _Created.ToLocalTime();
            }
            set
            {
                // Values with a time part are converted to UTC before storing, mirroring the
                // getter; a midnight value is stored as given. The change is raised under the name
                // Created.
                _Created = value.TimeOfDay.TotalSeconds != 0 ? value.ToUniversalTime() : value;
                NotifyPropertyChanged(nameof(Created));
            }
        }

        /// <summary>
        /// Read-only. It is filled from the stream under sf bit 32768 and stays DateTime.MinValue
        /// when that bit is absent.
        /// </summary>
        [Display(Name = "LastInvoice", ResourceType = typeof(DCOrderText))]
        public DateTime LastInvoice { get { return _LastInvoice; } }

        [ForeignKey(ForeignKeyTable = typeof(Employee)), Display(Name = "Employee", ResourceType = typeof(EmployeeText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged(nameof(Employee)); } }

        [ForeignKey(ForeignKeyTable = typeof(ShipmentType)), Display(Name = "Shipment", ResourceType = typeof(DCOrderText))]
        public string Shipment { get { return _Shipment; } set { _Shipment = value; NotifyPropertyChanged(nameof(Shipment)); } }

        [Display(Name = "ShipmentName", ResourceType = typeof(DCOrderText)), NoSQL]
        public string ShipmentName { get { return ClientHelper.GetName(_CompanyId, typeof(ShipmentType), _Shipment); } }

        [ForeignKey(ForeignKeyTable = typeof(DeliveryTerm)), Display(Name = "DeliveryTerm", ResourceType = typeof(DCOrderText))]
        public string DeliveryTerm { get { return _DeliveryTerm; } set { _DeliveryTerm = value; NotifyPropertyChanged(nameof(DeliveryTerm)); } }

        [Display(Name = "DeliveryTerm", ResourceType = typeof(DCOrderText)), NoSQL]
        public string DeliveryTermName { get { return ClientHelper.GetName(_CompanyId, typeof(DeliveryTerm), _DeliveryTerm); } }

        [Display(Name = "DocumentRef", ResourceType = typeof(GLDailyJournalLineText))]
        public int DocumentRef
        {
            get { return _DocumentRef; }
            set
            {
                _DocumentRef = value;
                NotifyPropertyChanged(nameof(DocumentRef));
            }
        }

        /// <summary>
        /// DateTime.MinValue means never printed and is returned as is. Any other stamp is
        /// converted to local time.
        /// </summary>
        [Display(Name = "PackNotePrinted", ResourceType = typeof(DCOrderText))]
        public DateTime PackNotePrinted { get { return _PackNotePrinted != DateTime.MinValue ?_PackNotePrinted.ToLocalTime() : DateTime.MinValue; } }

        [Display(Name = "Requisition", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size30)]
        public string Requisition { get { return _Requisition; } set { _Requisition = value; NotifyPropertyChanged(nameof(Requisition)); } }

        [ForeignKey(ForeignKeyTable = typeof(Employee)), Display(Name = "Approver", ResourceType = typeof(DCOrderText))]
        public string Approver { get { return _Approver; } set { _Approver = value; NotifyPropertyChanged(nameof(Approver)); } }

        [Display(Name = "Approved", ResourceType = typeof(DCOrderText))]
        public bool Approved { get { return _Approved; } set { _Approved = value; NotifyPropertyChanged(nameof(Approved)); } }

        /// <summary>
        /// Plain accessor with no change notification. Its display text lives separately in
        /// ContactName, and saveFields writes both together under one sf bit.
        /// </summary>
        public int ContactRef { get { return _ContactRef; } set { _ContactRef = value; } }

        [Display(Name = "Contact", ResourceType = typeof(DCOrderText))]
        public string ContactName { get { return _ContactName; } set { _ContactName = value; NotifyPropertyChanged(nameof(ContactName)); } }

        [Display(Name = "InvoiceDate", ResourceType = typeof(DCOrderText))]
        public DateTime InvoiceDate { get { return _InvoiceDate; } set { _InvoiceDate = value; NotifyPropertyChanged(nameof(InvoiceDate)); } }

        /// <summary>
        /// Returns the API UpdatedAt, which already converts the stored stamp to local time.
        /// </summary>
        [Display(Name = "UpdatedAt", ResourceType = typeof(DCOrderText))]
        public DateTime UpdatedOn { get { return UpdatedAt; } }

        [Display(Name = "Lines", ResourceType = typeof(DCOrderText))]
        public int NoLines { get { return _Lines; } set { _Lines = value; NotifyPropertyChanged(nameof(NoLines)); } }

        [Display(Name = "Qty", ResourceType = typeof(DCOrderText))]
        public double TotalQty { get { return _TotalQty; } set { _TotalQty = value; NotifyPropertyChanged(nameof(TotalQty)); } }

        [ForeignKey(ForeignKeyTable = typeof(WorkInstallation))]
        [Display(Name = "DeliveryAddress", ResourceType = typeof(DCOrderText))]
        public string Installation { get { return _Installation; } set { _Installation = value; NotifyPropertyChanged(nameof(Installation)); } }

        [Display(Name = "DeliveryIsInvoiceAddress", ResourceType = typeof(DCOrderText))]
        public bool DeliveryIsInvoiceAddress { get { return _DeliveryIsInvoiceAddress; } set { _DeliveryIsInvoiceAddress = value; NotifyPropertyChanged(nameof(DeliveryIsInvoiceAddress)); } }

        /// <summary>
        /// Discount amount from the end-discount percentage, rounded to 2 decimals: an OrderTotal
        /// of 250 at 10 percent gives 25.
        /// </summary>
        [Display(Name = "Discount", ResourceType = typeof(DCOrderText))]
        public double Discount { get { return Math.Round(_OrderTotal * _EndDiscountPct / 100, 2); } }

        /// <summary>
        /// Order total less the end discount, rounded to 2 decimals: 250 at 10 percent gives 225. A
        /// zero percentage returns the total unrounded.
        /// </summary>
        [Display(Name = "TotalBeforeVAT", ResourceType = typeof(DCOrderText))]
        public double TotalBeforeVAT { get { return _EndDiscountPct != 0 ? Math.Round(_OrderTotal * (100-_EndDiscountPct) / 100,2) : _OrderTotal; } }

        /// <summary>
        /// DateTime.MinValue reads as "no approval date"; other stamps are shown in local time. The
        /// setter ignores the assigned value and records the current UTC time.
        /// </summary>
        [Display(Name = "ApprovedOn", ResourceType = typeof(DCOrderText))]
        public DateTime ApprovedDate { get => _ApprovedDate != DateTime.MinValue ? _ApprovedDate.ToLocalTime() : DateTime.MinValue; set { _ApprovedDate = DateTime.UtcNow; NotifyPropertyChanged(nameof(ApprovedDate)); } }

        #region forex
        /// <summary>
        /// Raises changes by string name for CurBalance, Overdue and CreditMax so bound views
        /// re-read them. It stores nothing itself.
        /// </summary>
        public void RefreshBalance()
        {
            // we need to refresh forex based values.
            NotifyPropertyChanged("CurBalance");
            NotifyPropertyChanged("Overdue");
            NotifyPropertyChanged("CreditMax");
        }

        /// <summary>
        /// Converted to a nullable for display by DoubleTestNull and back by Util.Value. saveFields
        /// keeps the rate only when a currency is set, and writes it as a float.
        /// </summary>
        [Display(Name = "ExchangeRate", ResourceType = typeof(DCInvoiceText))]
        public double? ExchangeRate { get { return ClientHelper.DoubleTestNull(_ExchangeRate); } set { _ExchangeRate = Torlatec.Common.Utility.Util.Value(value); NotifyPropertyChanged(nameof(ExchangeRate)); } }

        [Display(Name = "Symbol", ResourceType = typeof(DCInvoiceText))]
        public string ExchangeSymbol
        {
            get
            {
                // An order with currency value 0 has no rate pair to show and returns null.
                if (_Currency == 0)
                    return null;
                // With the company found, the result is the order's currency code, a slash, then
                // the company's currency code. Without the company, only the order's code is
                // returned.
                var comp = Company.Get(_CompanyId);
                if (comp != null)
                    return AppEnums.Currencies.ToString((int)_Currency) + "/" + AppEnums.Currencies.ToString((int)comp._CurrencyId);
                return AppEnums.Currencies.ToString((int)_Currency);
            }
        }
        #endregion


        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = "Vat", ResourceType = typeof(GLTableText))]
        public string Vat { get { return _Vat; } set { _Vat = value; NotifyPropertyChanged(nameof(Vat)); } }

        [ForeignKey(ForeignKeyTable = typeof(ProjectTask)), Display(Name = "Task", ResourceType = typeof(ProjectTransClientText))]
        public string Task { get { return _Task; } set { _Task = value; NotifyPropertyChanged(nameof(Task)); } }

        [Display(Name = "DeliveryDateConfirmed", ResourceType = typeof(DCOrderText))]
        public bool DeliveryDateConfirmed { get { return _DeliveryDateConfirmed; } set { _DeliveryDateConfirmed = value; NotifyPropertyChanged(nameof(DeliveryDateConfirmed)); } }

        [ForeignKey(ForeignKeyTable = typeof(PrWorkSpace)), Display(Name = "WorkSpace", ResourceType = typeof(ProjectTransClientText))]
        public string WorkSpace
        {
            get { return _WorkSpace; }
            set
            {
                // KeyEqual decides sameness, so an equivalent key causes neither a store nor an
                // event.
                if (ClientHelper.KeyEqual(_WorkSpace, value))
                    return;
                _WorkSpace = value;
                NotifyPropertyChanged(nameof(WorkSpace));
            }
        }

        /// <summary>
        /// Weight, Volume and Cartons are read-only here and come from the stream. Weight and
        /// Cartons travel there as thousandths, so a weight of 1.25 is written as 1250.
        /// </summary>
        [Display(Name = "Weight", ResourceType = typeof(InventoryText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)]
        public Double Weight { get { return _Weight; } }

        [Display(Name = "Volume", ResourceType = typeof(InventoryText))]
        public Double Volume { get { return _Volume; } }

        [Display(Name = "Cartons", ResourceType = typeof(InventoryText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)]
        public Double Cartons { get { return _Cartons; } }

        [Display(Name = "ReferenceNumber", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size20)]
        public string ReferenceNumber { get { return _ReferenceNumber; } set { _ReferenceNumber = value; NotifyPropertyChanged(nameof(ReferenceNumber)); } }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "RevenueAccount", ResourceType = typeof(DCOrderText))]
        public string PostingAccount { get { return _PostingAccount; } set { _PostingAccount = value; NotifyPropertyChanged(nameof(PostingAccount)); } }

        [Display(Name = "PostingText", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size50)]
        public string PostingText { get { return _PostingText; } set { _PostingText = value; NotifyPropertyChanged(nameof(PostingText)); } }

        [Display(Name = "CustomsNo", ResourceType = typeof(DCOrderText)), StringLength(StringLength.size20)]
        public string CustomsNo { get { return _CustomsNo; } set { _CustomsNo = value; NotifyPropertyChanged(nameof(CustomsNo)); } }

        [Display(Name = "DueDate", ResourceType = typeof(DCTransText))]
        public DateTime DueDate { get { return _DueDate; } set { _DueDate = value; NotifyPropertyChanged(nameof(DueDate)); } }

        [ForeignKey(ForeignKeyTable = typeof(GLSplitTemplate))]
        [Display(Name = "Split", ResourceType = typeof(GLDailyJournalLineText))]
        public string Split { get { return _Split; } set { _Split = value; NotifyPropertyChanged(nameof(Split)); } }
        #endregion

        #region ReportRefs
        public object TaskSource { get { return taskSource; } }

        /// <summary>
        /// Slot storage for report collections assigned from outside. The array is created on first
        /// write with room for six entries, and the four collection properties below use slots 0 to
        /// 3.
        /// </summary>
        object[] refs;
        /// <summary>
        /// Allocates the array lazily. pos must be 0 to 5, or the array indexer throws.
        /// </summary>
        protected internal void setRef(object obj, int pos)
        {
            if (refs == null)
                refs = new object[6];
            refs[pos] = obj;
        }
        /// <summary>
        /// A never-written array reads as null for every slot, so each collection property returns
        /// null until it is assigned.
        /// </summary>
        protected internal object getRef(int pos)
        {
            return refs != null ? refs[pos] : null;
        }

        /// <summary>
        /// The getter casts the slot's content, so a slot must hold the matching enumerable type.
        /// Writing another type into it through setRef makes this getter throw.
        /// </summary>
        public IEnumerable<InvTransClient> InventoryTransactions { get { return (IEnumerable<InvTransClient>)getRef(0); } set { setRef(value, 0); } }
        public IEnumerable<UserDocsClient> Attachments { get { return (IEnumerable<UserDocsClient>)getRef(1); } set { setRef(value, 1); } }
        public IEnumerable<UserNotesClient> Notes { get { return (IEnumerable<UserNotesClient>)getRef(2); } set { setRef(value, 2); } }
        public IEnumerable<ContactClient> Contacts { get { return (IEnumerable<ContactClient>)getRef(3); } set { setRef(value, 3); } }

        /// <summary>
        /// Each reporting reference resolves its stored key against the order's company through
        /// ClientHelper on every read. Nothing is cached on the order.
        /// </summary>
        [ReportingAttribute]
        public EmployeeClient EmployeeRef { get { return ClientHelper.GetRefClient<EmployeeClient>(_CompanyId, typeof(Employee), _Employee); } }
        [ReportingAttribute]
        public PaymentTermClient PaymentGroup { get { return ClientHelper.GetRefClient<PaymentTermClient>(_CompanyId, typeof(PaymentTerm), _Payment); } }
        [ReportingAttribute]
        public ProjectClient ProjectRef { get { return ClientHelper.GetRefClient<ProjectClient>(_CompanyId, typeof(Project), _Project); } }
        [ReportingAttribute]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(_CompanyId, typeof(PrCategory), _PrCategory); } }
        [ReportingAttribute]
        public WorkInstallationClient InstallationRef { get { return ClientHelper.GetRefClient<WorkInstallationClient>(_CompanyId, typeof(WorkInstallation), _Installation); } }
        /// <summary>
        /// Resolves the same _Installation key as InstallationRef, so both return the same work
        /// installation.
        /// </summary>
        [ReportingAttribute]
        public WorkInstallationClient DeliveryRef { get { return ClientHelper.GetRefClient<WorkInstallationClient>(_CompanyId, typeof(WorkInstallation), _Installation); } }
        /// <summary>
        /// Looked up by the integer _ContactRef rather than by a string key.
        /// </summary>
        [ReportingAttribute]
        public ContactClient ContactClientRef { get { return ClientHelper.GetRefClient<ContactClient>(_CompanyId, typeof(Contact), _ContactRef); } }
        [ReportingAttribute]
        public ProjectTaskClient ProjectTaskRef
        {
            get
            {
                // The task is found through its project. If the project is a full Project entity,
                // its own FindTask is used; otherwise the server reference is asked for _Task.
                // With no project found, the result is null.
                var project = ClientHelper.GetRef(_CompanyId, typeof(Project), _Project);
                if (project != null)
                {
                    var proj = project as Project;
                    if (proj != null)
                        return proj.FindTask(_Task);
                    else
                        return ClientHelper.GetServerRef<ProjectTaskClient>(project, typeof(ProjectTask), _Task);
                }
                return null;
            }
        }

        [ReportingAttribute]
        public PrWorkSpaceClient WorkSpaceRef { get { return ClientHelper.GetRefClient<PrWorkSpaceClient>(_CompanyId, typeof(PrWorkSpace), _WorkSpace); } }

        /// <summary>
        /// The five dimension references read the CompanyId property, which returns _CompanyId like
        /// the other lookups.
        /// </summary>
        [ReportingAttribute]
        public GLDimType1Client RefDimension1 { get { return ClientHelper.GetRefClient<GLDimType1Client>(this.CompanyId, typeof(GLDimType1), _Dim1); } }
        [ReportingAttribute]
        public GLDimType2Client RefDimension2 { get { return ClientHelper.GetRefClient<GLDimType2Client>(this.CompanyId, typeof(GLDimType2), _Dim2); } }
        [ReportingAttribute]
        public GLDimType3Client RefDimension3 { get { return ClientHelper.GetRefClient<GLDimType3Client>(this.CompanyId, typeof(GLDimType3), _Dim3); } }
        [ReportingAttribute]
        public GLDimType4Client RefDimension4 { get { return ClientHelper.GetRefClient<GLDimType4Client>(this.CompanyId, typeof(GLDimType4), _Dim4); } }
        [ReportingAttribute]
        public GLDimType5Client RefDimension5 { get { return ClientHelper.GetRefClient<GLDimType5Client>(this.CompanyId, typeof(GLDimType5), _Dim5); } }

        /// <summary>
        /// Dimension setters notify only their own name. The matching RefDimension getters simply
        /// re-resolve on their next read.
        /// </summary>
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

        /// <summary>
        /// Called by the Currency setter. It raises Currency only when the value actually changes.
        /// </summary>
        public void SetCurrency(Currencies Cur)
        {
            if (_Currency != Cur)
            {
                _Currency = Cur;
                NotifyPropertyChanged(nameof(Currency));
            }
        }
        #endregion

        #region Property Changed
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot lead to invoking null.
            var ev = PropertyChanged;
            if (ev != null)
                ev(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the order itself, so calculated report fields bind to these same properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        #endregion
        /// <summary>
        /// Returns null when Company.Get yields an object that is not a CompanyClient.
        /// </summary>
        [ReportingAttribute]
        public CompanyClient CompanyRef { get { return Company.Get(_CompanyId) as CompanyClient; } }
    }
}
