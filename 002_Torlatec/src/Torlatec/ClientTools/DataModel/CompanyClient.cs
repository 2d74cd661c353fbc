/*
 * Exposes a company record as a bindable object for client screens. Each UI property reads or
 * writes a backing field inherited from `Company`. Most setters then raise `PropertyChanged` under
 * the property's own name, so a bound view refreshes. The attributes on each property supply the
 * label key, maximum text length, key, foreign-key and enum-list metadata that the screen layer
 * reads. A few properties translate between the stored form and the edited form: enum indexes to
 * list strings, a country code to its name, and a weekday bit mask to a semicolon-separated list
 * of day names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Torlatec.Common;
using Torlatec.DataModel;


namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The table attribute turns off insert and delete, so clients only edit existing company rows
    /// through this type.
    /// </summary>
    [ClientTable(LabelKey = "Company", CanDelete = false, CanInsert = false)]
    public class CompanyClient : Company, INotifyPropertyChanged
    {
        /// <summary>
        /// A plain public field with no setter logic, so assigning a logo raises no change
        /// notification; any view showing it must be refreshed another way.
        /// </summary>
        public CompanyDocument TopBarLogo;
        #region UI properties

        /// <summary>
        /// Read-only key for the row. It returns the inherited RowId, and the `Key` attribute marks
        /// it as the record's identity.
        /// </summary>
        [Display(Name = nameof(CompanyId), ResourceType = typeof(CompanyClientText)), Key]
        public int PrimaryKeyId { get { return this.RowId; } }

        /// <summary>
        /// Edits the inherited `_Name` field. `Required` and the 60-character limit are declared
        /// here for validation by whatever consumes the attributes.
        /// </summary>
        [StringLength(60), Display(Name = nameof(CompanyName), ResourceType = typeof(CompanyClientText)), Required]
        public string CompanyName { get { return this._Name; } set { this._Name = value; NotifyPropertyChanged("CompanyName"); } }

        /// <summary>
        /// Read-only: the owner id can be shown but not changed through this object.
        /// </summary>
        [Display(Name = nameof(CompanyClientText.OwnerId), ResourceType = typeof(CompanyClientText))]
        public int OwnerUid { get { return this._OwnerUid; } }

        /// <summary>
        /// `CountryName` is computed from the same `_CountryId` field. The setter therefore raises
        /// notifications for both names, so a bound name column updates when the code changes.
        /// </summary>
        [Display(Name = nameof(Country), ResourceType = typeof(CompanyClientText))]
        public CountryCode Country { get { return this._CountryId; } set { this._CountryId = value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); } }

        [Display(Name = nameof(CountryName), ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            // The displayed name is looked up from the stored country code on every read. No name
            // is kept.
            get { return Torlatec.ClientTools.Util.UtilFunctions.CountryName(_CountryId); }
            set
            {
                // The typed name and the current code both go to `SetCountry`, and whatever code
                // it returns replaces `_CountryId`.
                _CountryId = Util.UtilFunctions.SetCountry(value, _CountryId);
                NotifyPropertyChanged("CountryName");
            }
        }

        /// <summary>
        /// The currency is stored as a `Currencies` value but edited as text. The getter turns the
        /// value's integer into its list string, and the setter stores the list position of the
        /// chosen string. A null value returns early, leaving the field unchanged and raising no
        /// event.
        /// </summary>
        [Display(Name = nameof(Currency), ResourceType = typeof(CompanyClientText)), AppEnum(EnumName = nameof(Currencies), Enumtype = typeof(Currencies))]
        public string Currency { get { return AppEnums.Currencies.ToString((int)_CurrencyId); } set { if (value == null) return; _CurrencyId = (Currencies)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("Currency"); } }

        /// <summary>
        /// Unlike `Currency`, a null value here skips only the assignment. The notification is
        /// still raised with the field unchanged.
        /// </summary>
        [Display(Name = nameof(PaymentCodeOption), ResourceType = typeof(CompanyClientText)), AppEnum(EnumName = "PaymentCodeOption")]
        public string PaymentCodeOption { get { return AppEnums.PaymentCodeOption.ToString(_PaymentCodeOption); } set { if (value != null) _PaymentCodeOption = AppEnums.PaymentCodeOption.IndexOf(value); NotifyPropertyChanged("PaymentCodeOption"); } }

        [StringLength(40), Display(Name = nameof(Address1), ResourceType = typeof(CompanyClientText))]
        public string Address1 { get { return this._Address1; } set { this._Address1 = value; NotifyPropertyChanged("Address1"); } }

        [StringLength(40), Display(Name = nameof(Address2), ResourceType = typeof(CompanyClientText))]
        public string Address2 { get { return this._Address2; } set { this._Address2 = value; NotifyPropertyChanged("Address2"); } }

        [StringLength(40), Display(Name = nameof(Address3), ResourceType = typeof(CompanyClientText))]
        public string Address3 { get { return this._Address3; } set { this._Address3 = value; NotifyPropertyChanged("Address3"); } }

        [StringLength(20), Display(Name = nameof(CompanyClientText.CompanyRegNo), ResourceType = typeof(CompanyClientText))]
        public string Id { get { return this._Id; } set { this._Id = value; NotifyPropertyChanged("Id"); } }

        /// <summary>
        /// No `ResourceType` is given, so the label is the literal name resolved by `nameof`, not a
        /// localized resource.
        /// </summary>
        [StringLength(11), Display(Name = nameof(CompanyClientText.SWIFT))]
        public string SWIFT { get { return this._SWIFT; } set { this._SWIFT = value; NotifyPropertyChanged("SWIFT"); } }

        [StringLength(40), Display(Name = nameof(CompanyClientText.IBAN))]
        public string IBAN { get { return this._IBAN; } set { this._IBAN = value; NotifyPropertyChanged("IBAN"); } }

        /// <summary>
        /// The bank account number is stored in `_NationalBank` and labelled with the `BankAccount`
        /// resource key.
        /// </summary>
        [StringLength(30), Display(Name = nameof(CompanyClientText.BankAccount), ResourceType = typeof(CompanyClientText))]
        public string NationalBank { get { return this._NationalBank; } set { this._NationalBank = value; NotifyPropertyChanged("NationalBank"); } }

        [StringLength(50), Display(Name = nameof(BankName), ResourceType = typeof(CompanyClientText))]
        public string BankName { get { return this._BankName; } set { this._BankName = value; NotifyPropertyChanged("BankName"); } }

        /// <summary>
        /// The field named FIK is labelled with the `BankGiro` resource key and limited to 10
        /// characters.
        /// </summary>
        [StringLength(10), Display(Name = nameof(CompanyClientText.BankGiro), ResourceType = typeof(CompanyClientText))]
        public string FIK { get { return this._FIK; } set { this._FIK = value; NotifyPropertyChanged("FIK"); } }

        [StringLength(20), Display(Name = nameof(Phone), ResourceType = typeof(CompanyClientText))]
        public string Phone { get { return _Phone; } set { _Phone = value; NotifyPropertyChanged("Phone"); } }

        /// <summary>
        /// Read-only view of the inherited `ScanEmail` value. It has no setter and no notification.
        /// </summary>
        [Display(Name = nameof(ScanEmail), ResourceType = typeof(CompanyClientText))]
        public string ScanMail { get { return ScanEmail; } }

        /// <summary>
        /// `Created` and `LastInvoice` are read-only dates exposed for display only.
        /// </summary>
        [Display(Name = nameof(Created), ResourceType = typeof(CompanyClientText))]
        public DateTime Created { get { return this._Created; } }

        [Display(Name = nameof(LastInvoice), ResourceType = typeof(CompanyClientText))]
        public DateTime LastInvoice { get { return this._LastInvoice; } }

        [Display(Name = nameof(ResellerAccess), ResourceType = typeof(CompanyClientText))]
        public bool ResellerAccess
        {
            get
            {
                return this._ResellerAccess;
            }
            set
            {
                this._ResellerAccess = value;
                NotifyPropertyChanged("ResellerAccess");
            }
        }

        /// <summary>
        /// `Delete` and `Deleted` share the same label resource. The flag and its date are separate
        /// fields, and setting one does not touch the other.
        /// </summary>
        [Display(Name = nameof(Deleted), ResourceType = typeof(CompanyClientText))]
        public bool Delete { get { return _Delete; } set { _Delete = value; NotifyPropertyChanged("Delete"); } }

        [Display(Name = nameof(Deleted), ResourceType = typeof(CompanyClientText))]
        public DateTime Deleted { get { return _Deleted; } set { _Deleted = value; NotifyPropertyChanged("Deleted"); } }

        /// <summary>
        /// The label key is the literal string "Deactivate", while the property is named
        /// `Deactive`. Notifications use the property name.
        /// </summary>
        [Display(Name = "Deactivate", ResourceType = typeof(CompanyClientText))]
        public bool Deactive { get { return _Deactive; } set { _Deactive = value; NotifyPropertyChanged("Deactive"); } }

        [Display(Name = nameof(Deactivated), ResourceType = typeof(CompanyClientText))]
        public DateTime Deactivated { get { return _Deactivated; } set { _Deactivated = value; NotifyPropertyChanged("Deactivated"); } }

        [Display(Name = nameof(DoInvoice), ResourceType = typeof(CompanyClientText))]
        public bool DoInvoice { get { return _DoInvoice; } set { _DoInvoice = value; NotifyPropertyChanged("DoInvoice"); } }

        /// <summary>
        /// The `ForeignKey` attribute ties this text value to the `Withholding` table, so a picker
        /// can offer its rows. The label comes from the journal text resources.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Withholding)), Display(Name = nameof(Withholding), ResourceType = typeof(GLDailyJournalText))]
        public string Withholding { get { return _Withholding; } set { _Withholding = value; NotifyPropertyChanged("Withholding"); } }

        [Display(Name = nameof(LogTableChanges), ResourceType = typeof(CompanyClientText))]
        public bool LogTableChanges { get { return _LogTableChanges; } set { _LogTableChanges = value; NotifyPropertyChanged("LogTableChanges"); } }

        /// <summary>
        /// Stored in `_FIKDebtorIdPart` as a byte, so only 0 to 255 fits. The event is raised under
        /// the name `DebtorAccountLen`.
        /// </summary>
        [Display(Name = nameof(DebtorAccountLen), ResourceType = typeof(CompanyClientText))]
        public byte DebtorAccountLen { get { return _FIKDebtorIdPart; } set { _FIKDebtorIdPart = value; NotifyPropertyChanged("DebtorAccountLen"); } }

        [Display(Name = nameof(CompanyType), ResourceType = typeof(CompanyClientText))]
        public CompanyTypeType CompanyType { get { return _CompanyType; } set { _CompanyType = value; NotifyPropertyChanged("CompanyType"); } }

        /// <summary>
        /// Read-only. It casts the stored raw value to `ConvertFromType` on each read.
        /// </summary>
        [Display(Name = nameof(ConvertedFrom), ResourceType = typeof(CompanyClientText))]
        public ConvertFromType ConvertedFrom { get { return (ConvertFromType)_ConvertedFrom; } }

        /// <summary>
        /// Wraps the inherited `AllowMinusDebCre` member and notifies under this wrapper's name,
        /// `AllowMinusDebetCredit`.
        /// </summary>
        [Display(Name = nameof(AllowMinusDebCre), ResourceType = typeof(CompanyClientText))]
        public bool AllowMinusDebetCredit { get { return this.AllowMinusDebCre; } set { this.AllowMinusDebCre = value; NotifyPropertyChanged("AllowMinusDebetCredit"); } }

        /// <summary>
        /// Same string-to-index mapping as `PaymentCodeOption`. A null value leaves the stored
        /// index but still notifies.
        /// </summary>
        [Display(Name = nameof(AutoSettlement), ResourceType = typeof(CompanyClientText)), AppEnum(EnumName = "AutoSettlement")]
        public string AutoSettlement { get { return AppEnums.AutoSettlement.ToString(_AutoSettlement); } set { if (value != null) _AutoSettlement = AppEnums.AutoSettlement.IndexOf(value); NotifyPropertyChanged("AutoSettlement"); } }

        [Display(Name = nameof(RestateCostPerLocation), ResourceType = typeof(CompanyClientText))]
        public bool RestateCostPerLocation { get { return _RestateCostPerLocation; } set { _RestateCostPerLocation = value; NotifyPropertyChanged("RestateCostPerLocation"); } }

        [StringLength(9), Display(Name = nameof(Duns), ResourceType = typeof(CompanyClientText))]
        public string Duns { get { return _Duns; } set { _Duns = value; NotifyPropertyChanged("Duns"); } }

        /// <summary>
        /// The five dimension and five variant name properties carry no display attributes, and
        /// their setters raise no `PropertyChanged`. A bound view will not see edits made through
        /// them until it rereads.
        /// </summary>
        public string Dim1 { get { return _Dim1; } set { _Dim1 = value; } }
        public string Dim2 { get { return _Dim2; } set { _Dim2 = value; } }
        public string Dim3 { get { return _Dim3; } set { _Dim3 = value; } }
        public string Dim4 { get { return _Dim4; } set { _Dim4 = value; } }
        public string Dim5 { get { return _Dim5; } set { _Dim5 = value; } }
        public string Variant1 { get { return _Variant1; } set { _Variant1 = value; } }
        public string Variant2 { get { return _Variant2; } set { _Variant2 = value; } }
        public string Variant3 { get { return _Variant3; } set { _Variant3 = value; } }
        public string Variant4 { get { return _Variant4; } set { _Variant4 = value; } }
        public string Variant5 { get { return _Variant5; } set { _Variant5 = value; } }

        /// <summary>
        /// The field is only assigned and the event only raised when the mapped value differs. For
        /// example, choosing the string already shown maps to the same `StorageRegister` value and
        /// nothing fires. A null value is ignored.
        /// </summary>
        [Display(Name = "Storage", ResourceType = typeof(DCOrderText)), AppEnum(EnumName = "StorageRegister")]
        public string OrderLineStorage { get { return AppEnums.StorageRegister.ToString((int)_OrderLineStorage); } set { if (value != null) { var newStrg = (StorageRegister)AppEnums.StorageRegister.IndexOf(value); if (newStrg != _OrderLineStorage) { _OrderLineStorage = newStrg; NotifyPropertyChanged("OrderLineStorage"); } } } }

        [Display(Name = "SetQtyToOne", ResourceType = typeof(CompanyClientText))]
        public bool OrderLineOne { get { return _OrderLineOne; } set { _OrderLineOne = value; NotifyPropertyChanged("OrderLineOne"); } }

        [Display(Name = nameof(OrderLineEditDelivered), ResourceType = typeof(CompanyClientText))]
        public bool OrderLineEditDelivered { get { return _OrderLineEditDelivered; } set { _OrderLineEditDelivered = value; NotifyPropertyChanged("OrderLineEditDelivered"); } }

        /// <summary>
        /// Uses the purchase-specific list `StorageRegisterPurchage` for text and position. The
        /// position is still cast to `StorageRegister`, the same enum type as the order-line field.
        /// </summary>
        [Display(Name = "Storage", ResourceType = typeof(DCOrderText)), AppEnum(EnumName = "StorageRegisterPurchage")]
        public string PurchaseLineStorage { get { return AppEnums.StorageRegisterPurchage.ToString((int)_PurchaseLineStorage); } set { if (value != null) { var newStrg = (StorageRegister)AppEnums.StorageRegisterPurchage.IndexOf(value); if (newStrg != _PurchaseLineStorage) { _PurchaseLineStorage = newStrg; NotifyPropertyChanged("PurchaseLineStorage"); } } } }

        [Display(Name = "SetQtyToOne", ResourceType = typeof(CompanyClientText))]
        public bool PurchaseLineOne { get { return _PurchaseLineOne; } set { _PurchaseLineOne = value; NotifyPropertyChanged("PurchaseLineOne"); } }

        [Display(Name = nameof(PurchaseLineEditDelivered), ResourceType = typeof(CompanyClientText))]
        public bool PurchaseLineEditDelivered { get { return _PurchaseLineEditDelivered; } set { _PurchaseLineEditDelivered = value; NotifyPropertyChanged("PurchaseLineEditDelivered"); } }

        [Display(Name = nameof(InvoiceAccountOnInvTrans), ResourceType = typeof(CompanyClientText))]
        public bool InvoiceAccountOnInvTrans { get { return _InvoiceAccountOnInvTrans; } set { _InvoiceAccountOnInvTrans = value; NotifyPropertyChanged("InvoiceAccountOnInvTrans"); } }

        /// <summary>
        /// Exposes the inherited `CheckEAN` member under the name `Checkean`, which is the name
        /// used in the event.
        /// </summary>
        [Display(Name = nameof(Checkean), ResourceType = typeof(CompanyClientText))]
        public bool Checkean { get { return this.CheckEAN; } set { this.CheckEAN = value; NotifyPropertyChanged("Checkean"); } }

        /// <summary>
        /// `BackupFrom` and `Accountant` are read-only integers shown for information only.
        /// </summary>
        [Display(Name = nameof(BackupFrom), ResourceType = typeof(CompanyClientText))]
        public int BackupFrom { get { return this._BackupFrom; } }

        [Display(Name = nameof(OnHandScreenInOrder), ResourceType = typeof(CompanyClientText))]
        public bool OnHandScreenInOrder { get { return _OnHandScreenInOrder; } set { _OnHandScreenInOrder = value; NotifyPropertyChanged("OnHandScreenInOrder"); } }

        [Display(Name = nameof(UpdateCostOnPurchase), ResourceType = typeof(CompanyClientText))]
        public bool UpdateCostOnPurchase { get { return _UpdateCostOnPurchase; } set { _UpdateCostOnPurchase = value; NotifyPropertyChanged("UpdateCostOnPurchase"); } }

        [StringLength(100), Display(Name = nameof(Director), ResourceType = typeof(CompanyClientText))]
        public string Director { get { return this._Director; } set { this._Director = value; NotifyPropertyChanged("Director"); } }

        [StringLength(60), Display(Name = nameof(Chairman), ResourceType = typeof(CompanyClientText))]
        public string Chairman { get { return this._Chairman; } set { this._Chairman = value; NotifyPropertyChanged("Chairman"); } }

        [StringLength(20), Display(Name = nameof(VatNumber), ResourceType = typeof(CompanyClientText))]
        public string VatNumber { get { return this._VatNumber; } set { this._VatNumber = value; NotifyPropertyChanged("VatNumber"); } }

        [StringLength(20), Display(Name = nameof(CreditorIdNumber), ResourceType = typeof(CompanyClientText))]
        public string CreditorIdNumber { get { return this._CreditorIdNumber; } set { this._CreditorIdNumber = value; NotifyPropertyChanged("CreditorIdNumber"); } }

        [StringLength(50), Display(Name = "WWW")]
        public string Www { get { return this._Www; } set { this._Www = value; NotifyPropertyChanged("Www"); } }

        [StringLength(60), Display(Name = nameof(Email), ResourceType = typeof(CompanyClientText))]
        public string Email { get { return this._Email; } set { this._Email = value; NotifyPropertyChanged("Email"); } }

        [StringLength(20), Display(Name = nameof(Fax), ResourceType = typeof(CompanyClientText))]
        public string Fax { get { return this._Fax; } set { this._Fax = value; NotifyPropertyChanged("Fax"); } }

        [StringLength(40), Display(Name = nameof(Court), ResourceType = typeof(CompanyClientText))]
        public string Court { get { return this._Court; } set { this._Court = value; NotifyPropertyChanged("Court"); } }

        [Display(Name = "NegativStock", ResourceType = typeof(CompanyClientText))]
        public bool AllowNegativStock { get { return this._AllowNegativStock; } set { this._AllowNegativStock = value; NotifyPropertyChanged("AllowNegativStock"); } }

        [Display(Name = nameof(BlockSendEmail), ResourceType = typeof(CompanyClientText))]
        public bool BlockSendEmail { get { return this._BlockSendEmail; } set { this._BlockSendEmail = value; NotifyPropertyChanged("BlockSendEmail"); } }

        [Display(Name = nameof(InvoiceUseQtyNow), ResourceType = typeof(CompanyClientText))]
        public bool InvoiceUseQtyNow { get { return _InvoiceUseQtyNow; } set { _InvoiceUseQtyNow = value; NotifyPropertyChanged("InvoiceUseQtyNow"); } }

        [Display(Name = nameof(InvoiceUseQtyNowCre), ResourceType = typeof(CompanyClientText))]
        public bool InvoiceUseQtyNowCre { get { return _InvoiceUseQtyNowCre; } set { _InvoiceUseQtyNowCre = value; NotifyPropertyChanged("InvoiceUseQtyNowCre"); } }

        [Display(Name = nameof(InvoiceShowEmptyLines), ResourceType = typeof(CompanyClientText))]
        public bool InvoiceShowEmptyLines { get { return _InvoiceShowEmptyLines; } set { _InvoiceShowEmptyLines = value; NotifyPropertyChanged("InvoiceShowEmptyLines"); } }

        [Display(Name = nameof(PacknoteShowEmptyLines), ResourceType = typeof(CompanyClientText))]
        public bool PacknoteShowEmptyLines { get { return _PacknoteShowEmptyLines; } set { _PacknoteShowEmptyLines = value; NotifyPropertyChanged("PacknoteShowEmptyLines"); } }

        [Display(Name = nameof(UseActualCostPrice), ResourceType = typeof(CompanyClientText))]
        public bool UseActualCostPrice { get { return _UseActualCostPrice; } set { _UseActualCostPrice = value; NotifyPropertyChanged("UseActualCostPrice"); } }

        [Display(Name = nameof(UseQtyInLedger), ResourceType = typeof(CompanyClientText))]
        public bool UseQtyInLedger { get { return _UseQtyInLedger; } set { _UseQtyInLedger = value; NotifyPropertyChanged("UseQtyInLedger"); } }

        [Display(Name = nameof(UpdateDeliveryDate), ResourceType = typeof(CompanyClientText))]
        public bool UpdateDeliveryDate { get { return _UpdateDeliveryDate; } set { _UpdateDeliveryDate = value; NotifyPropertyChanged("UpdateDeliveryDate"); } }

        /// <summary>
        /// The GLN and EORI labels use the literal names, with no resource type.
        /// </summary>
        [StringLength(13), Display(Name = nameof(GLN))]
        public string GLN { get { return this._GLN; } set { this._GLN = value; NotifyPropertyChanged("GLN"); } }

        [StringLength(20), Display(Name = nameof(EORI))]
        public string EORI { get { return this._EORI; } set { this._EORI = value; NotifyPropertyChanged("EORI"); } }

        [StringLength(20), Display(Name = nameof(ClientId), ResourceType = typeof(CompanyClientText))]
        public string ClientId { get { return this._ClientId; } set { this._ClientId = value; NotifyPropertyChanged("ClientId"); } }

        [Display(Name = nameof(Accountant), ResourceType = typeof(CompanyClientText))]
        public int Accountant { get { return this._Accountant; } }

        [StringLength(200), Display(Name = nameof(StartupUrl), ResourceType = typeof(CompanyClientText))]
        public string StartupUrl { get { return this._StartupUrl; } set { this._StartupUrl = value; NotifyPropertyChanged("StartupUrl"); } }

        [Display(Name = nameof(UseVatOperation), ResourceType = typeof(CompanyClientText))]
        public bool UseVatOperation { get { return _UseVatOperation; } set { _UseVatOperation = value; NotifyPropertyChanged("UseVatOperation"); } }

        /// <summary>
        /// Read-only count taken from `_TransInYear`, labelled with a resource from the
        /// subscription invoice texts.
        /// </summary>
        [Display(Name = nameof(TransCount), ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int TransCount { get { return _TransInYear; } }

        [Display(Name = nameof(UseUnrealizedVat), ResourceType = typeof(CompanyClientText))]
        public bool UseUnrealizedVat { get { return _UseUnrealizedVat; } set { _UseUnrealizedVat = value; NotifyPropertyChanged("UseUnrealizedVat"); } }

        /// <summary>
        /// The list position is narrowed to a byte when stored. A null value returns early with no
        /// notification.
        /// </summary>
        [Display(Name = nameof(VatPeriod), ResourceType = typeof(CompanyClientText)), AppEnum(EnumName = "VatPeriod")]
        public string VatPeriod { get { return AppEnums.VatPeriod.ToString((int)_VatPeriod); } set { if (value == null) return; _VatPeriod = (byte)AppEnums.VatPeriod.IndexOf(value); NotifyPropertyChanged("VatPeriod"); } }

        /// <summary>
        /// Read-only alias of the inherited `NumberOfDimensions`.
        /// </summary>
        [Display(Name = nameof(NumberOfDimensions), ResourceType = typeof(CompanyClientText))]
        public int NDimensions { get { return NumberOfDimensions; } }

        /// <summary>
        /// `SetupSizesInvGrp`, `AprvSalesOrders` and `AprvePurchaseOrders` wrap inherited members
        /// under different names. Each notifies with its wrapper name, not the inherited one.
        /// </summary>
        [Display(Name = nameof(SetupSizes), ResourceType = typeof(CompanyClientText))]
        public bool SetupSizesInvGrp { get { return SetupSizes; } set { SetupSizes = value; NotifyPropertyChanged("SetupSizesInvGrp"); } }

        [Display(Name = nameof(ApproveSalesOrders), ResourceType = typeof(CompanyClientText))]
        public bool AprvSalesOrders { get { return ApproveSalesOrders; } set { ApproveSalesOrders = value; NotifyPropertyChanged("AprvSalesOrders"); } }

        [Display(Name = nameof(ApprovePurchaseOrders), ResourceType = typeof(CompanyClientText))]
        public bool AprvePurchaseOrders { get { return ApprovePurchaseOrders; } set { ApprovePurchaseOrders = value; NotifyPropertyChanged("AprvePurchaseOrders"); } }

        [Display(Name = nameof(LoadVariantsInCounting), ResourceType = typeof(CompanyClientText))]
        public bool LoadVariantsInCounting { get { return _LoadVariantsInCounting; } set { _LoadVariantsInCounting = value; NotifyPropertyChanged("LoadVariantsInCounting"); } }

        [Display(Name = nameof(DimFromProject), ResourceType = typeof(CompanyClientText))]
        public bool DimFromProject { get { return _DimFromProject; } set { _DimFromProject = value; NotifyPropertyChanged("DimFromProject"); } }

        [Display(Name = nameof(OIOUBLSendOnServer), ResourceType = typeof(CompanyClientText))]
        public bool OIOUBLSendOnServer { get { return this._OIOUBLSendOnServer; } set { this._OIOUBLSendOnServer = value; NotifyPropertyChanged("OIOUBLSendOnServer"); } }

        [Display(Name = nameof(ProjShowPctAcontoInvoice), ResourceType = typeof(CompanyClientText))]
        public bool ProjShowPctAcontoInvoice { get { return this._ProjShowPctAcontoInvoice; } set { this._ProjShowPctAcontoInvoice = value; NotifyPropertyChanged("ProjShowPctAcontoInvoice"); } }

        [Display(Name = nameof(ProjZeroInvoice), ResourceType = typeof(CompanyClientText))]
        public bool ProjZeroInvoice { get { return _ProjZeroInvoice; } set { _ProjZeroInvoice = value; NotifyPropertyChanged("ProjZeroInvoice"); } }

        [Display(Name = nameof(ProjOrderInvoice), ResourceType = typeof(CompanyClientText))]
        public bool ProjOrderInvoice { get { return _ProjOrderInvoice; } set { _ProjOrderInvoice = value; NotifyPropertyChanged("ProjOrderInvoice"); } }

        [Display(Name = nameof(AllowDocumentGuid), ResourceType = typeof(CompanyClientText))]
        public bool AllowDocumentGuid { get { return this._AllowDocumentGuid; } set { _AllowDocumentGuid = value; NotifyPropertyChanged("AllowDocumentGuid"); } }

        [Display(Name = nameof(ApprovalReminders), ResourceType = typeof(CompanyClientText))]
        public string ApprovalReminders
        {
            // The inherited `SendApproveReminder` value is a bit mask of weekdays, and this
            // property shows and edits it as a semicolon-separated list of day names. For example,
            // mask 5 (bits 0 and 2) reads as the first and third `Weekdays` names joined by ';'.
            get { return GetWeekDays(SendApproveReminder); }
            set
            {
                // The text is parsed back into a mask before storing, so unknown names in the text
                // are dropped and only recognised days survive a round trip.
                SendApproveReminder = SetWeekDays(value);
                NotifyPropertyChanged("ApprovalReminders");
            }
        }

        /// <summary>
        /// `MobilePay` is stored as a long number, not text, so no `StringLength` applies.
        /// </summary>
        [Display(Name = nameof(MobilePay), ResourceType = typeof(CompanyClientText))]
        public long MobilePay { get { return _MobilePay; } set { this._MobilePay = value; NotifyPropertyChanged("MobilePay"); } }

        /// <summary>
        /// Bit i of the mask stands for entry i of `AppEnums.Weekdays.Values`. It returns null when
        /// no set bit matches a non-null entry, so a mask of 0 shows as null rather than an empty
        /// string.
        /// </summary>
        string GetWeekDays(int weekDays)
        {
            string result = null;
            Torlatec.Common.Utility.StringBuilderReuse sb = null;
            var AllWd = AppEnums.Weekdays.Values;
            var len = AllWd.Length;
            for (int i = 0; i < len; i++)
            {
                // Null entries in the weekday list are skipped, so a bit at that position never
                // shows in the text even when it is set.
                var str = AllWd[i];
                if (str == null)
                    continue;
                int bit = 1 << i;
                if ((weekDays & bit) != 0)
                {
                    // The first matching day is kept as a plain string. A builder is only created
                    // once a second day is found, so a single-day mask allocates no builder.
                    if (result == null)
                        result = str;
                    else
                    {
                        if (sb == null)
                            sb = Torlatec.Common.Utility.StringBuilderReuse.Create(result);
                        // The builder is seeded with the first day, and each later day is appended
                        // after a ';' with no space. Days appear in list order, not in the order
                        // they were set.
                        sb.Append(';').Append(str);
                    }
                }
            }
            // When a builder was used, `ToStringAndRelease` returns the joined text and hands the
            // builder back. Otherwise the single day, or null, is returned.
            if (sb != null)
                return sb.ToStringAndRelease();
            return result;
        }

        [StringLength(60), Display(Name = nameof(ForwardEmail), ResourceType = typeof(CompanyClientText))]
        public string ForwardEmail { get { return _ForwardEmail; } set { _ForwardEmail = value; NotifyPropertyChanged("ForwardEmail"); } }

        /// <summary>
        /// Turns a ';'-separated list of day names into the bit mask that `GetWeekDays` reads. Null
        /// or empty input gives 0.
        /// </summary>
        int SetWeekDays(string weekDaysName)
        {
            if (weekDaysName == null || weekDaysName == String.Empty)
                return 0;

            // Each piece is trimmed in place, so "Mon; Tue" matches the same names as "Mon;Tue".
            // An empty piece from a trailing ';' simply matches nothing.
            var AllWd = weekDaysName.Split(';');
            int n = AllWd.Length;
            while (--n >= 0)
                AllWd[n] = AllWd[n].Trim();

            int weekDays = 0;
            var allValues = AppEnums.Weekdays.Values;
            var len = allValues.Length;
            if (allValues != null)
            {
                // It walks the known day names from last to first. Each name found anywhere in the
                // input sets bit i. Order does not matter because the bits are OR-ed, and a
                // duplicated name sets the same bit twice with no effect.
                var i = len;
                while (--i >= 0)
                {
                    // The comparison is case-insensitive through `StringNoCaseCompare`, so
                    // "monday" and "Monday" set the same bit. Names not in the list are ignored
                    // without error.
                    if (AllWd.Contains(allValues[i], StringNoCaseCompare.GetCompare()))
                        weekDays |= 1 << i;
                }
            }
            return weekDays;
        }
        #endregion

        /// <summary>
        /// Raised by every notifying setter above. Views bind through this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising when no handler is attached, so setters work
            // on an object that nothing is bound to.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the object itself, so code asking for calculated fields binds to the same
        /// instance and its properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }
    }
}
