/*
 * Wraps the Subscription record for client-side editing and display. Each property reads or writes
 * a base field, and the writable ones raise PropertyChanged so bound views refresh. Display
 * attributes take their captions from several text classes, so each label key must exist as a
 * property on whichever class is named. Derived values such as ResellerName, CountryName,
 * ResellerRef and CompanyRef are recomputed from the stored ids on every read. Fields the client
 * may only view, such as package, module flags, counters and audit stamps, expose getters only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Subscriptions", Backup = false)]
    public class SubscriptionClient : Subscription, INotifyPropertyChanged
    {
        /// <summary>
        /// Subscriptionid is the record key and maps onto the base field _Sid.
        /// </summary>
        [Display(Name = nameof(Subscriptionid), ResourceType = typeof(SubscriptionClientText))]
        [Key]
        public int Subscriptionid { get { return _Sid; } set { _Sid = value; NotifyPropertyChanged("Subscriptionid"); } }

        /// <summary>
        /// Reseller and ResellerName both come from _Pid. The name is looked up through
        /// ClientHelper for the current CompanyId each time it is read, so a change to _Pid changes
        /// it without any notification from this class.
        /// </summary>
        [Display(Name = nameof(Reseller), ResourceType = typeof(SubscriptionClientText))]
        public int Reseller { get { return _Pid; } }
        [Display(Name = nameof(ResellerName), ResourceType = typeof(SubscriptionClientText))]
        public string ResellerName { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Reseller), _Pid); } }

        /// <summary>
        /// OwnerUid is editable but UserName is read-only. The shown name is whatever _UserName
        /// holds, and setting OwnerUid does not change it.
        /// </summary>
        [Display(Name = nameof(OwnerUid), ResourceType = typeof(SubscriptionClientText))]
        public int OwnerUid { get { return _OwnerUid; } set { _OwnerUid = value; NotifyPropertyChanged("OwnerUid"); } }
        [Display(Name = nameof(UserName), ResourceType = typeof(SubscriptionClientText))]
        public string UserName { get { return _UserName; } }

        /// <summary>
        /// Name is required and is shown with the CompanyName caption. The length limits on this
        /// field and the address fields below are validation metadata; the setters assign any
        /// value.
        /// </summary>
        [StringLength(40)]
        [Display(Name = "CompanyName", ResourceType = typeof(SubscriptionClientText))]
        [Required]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [StringLength(40)]
        [Display(Name = nameof(Address1), ResourceType = typeof(DCAccountText))]
        public string Address1 { get { return _Address1; } set { _Address1 = value; NotifyPropertyChanged("Address1"); } }
        [StringLength(40)]
        [Display(Name = nameof(Address2), ResourceType = typeof(DCAccountText))]
        public string Address2 { get { return _Address2; } set { _Address2 = value; NotifyPropertyChanged("Address2"); } }
        [StringLength(30)]
        [Display(Name = nameof(City), ResourceType = typeof(DCAccountText))]
        public string City { get { return _City; } set { _City = value; NotifyPropertyChanged("City"); } }
        [StringLength(30)]
        [Display(Name = nameof(State), ResourceType = typeof(DCAccountText))]
        public string State { get { return _State; } set { _State = value; NotifyPropertyChanged("State"); } }
        [StringLength(23)]
        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText))]
        public string LegalIdent { get { return _LegalIdent; } set { _LegalIdent = value; NotifyPropertyChanged("LegalIdent"); } }
        /// <summary>
        /// Setting Country also raises CountryName, because that text is derived from the same
        /// _Country field.
        /// </summary>
        [Display(Name = nameof(Country), ResourceType = typeof(DCAccountText))]
        public CountryCode Country { get { return _Country; } set { _Country = value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); } }
        /// <summary>
        /// The setter converts the text to a code through UtilFunctions.SetCountry, passing the
        /// current code along, and it raises only CountryName.
        /// </summary>
        [Display(Name = nameof(CountryName), ResourceType = typeof(DCAccountText))]
        public string CountryName { get { return UtilFunctions.CountryName(_Country); } set { _Country = UtilFunctions.SetCountry(value, _Country); NotifyPropertyChanged("CountryName"); } }
        /// <summary>
        /// Currency is shown as its enum name. The getter turns the numeric value into text through
        /// AppEnums.Currencies, and the setter maps the text back with IndexOf and casts the index
        /// to Currencies. A null value is ignored and raises no event.
        /// </summary>
        [AppEnum(EnumName = "Currencies", Enumtype = typeof(Currencies))]
        [Display(Name = nameof(Currency), ResourceType = typeof(CompanyClientText))]
        public string Currency { get { return AppEnums.Currencies.ToString((int)_Currency); } set { if (value == null) return; _Currency = (Currencies)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("Currency"); } }
        [StringLength(12)]
        [Display(Name = nameof(ZipCode), ResourceType = typeof(DCAccountText))]
        public string ZipCode
        {
            get { return _ZipCode; }
            set
            {
                // Unlike most setters here, an unchanged zip code returns early, so a repeated
                // value raises no PropertyChanged.
                if (_ZipCode == value)
                    return;
                _ZipCode = value;
                NotifyPropertyChanged("ZipCode");
            }
        }
        [StringLength(20)]
        [Display(Name = nameof(Phone), ResourceType = typeof(DCAccountText))]
        public string Phone
        {
            get { return _Phone; }
            set
            {
                _Phone = value;
                NotifyPropertyChanged("Phone");
            }
        }
        /// <summary>
        /// The setter stores any double and does no range check on the percentage.
        /// </summary>
        [Display(Name = nameof(DiscountPct), ResourceType = typeof(EmployeeJournalLineClientText))]
        public double DiscountPct { get { return _DiscountPct; } set { _DiscountPct = value; NotifyPropertyChanged("DiscountPct"); } }
        [StringLength(100)]
        [Display(Name = "Email", ResourceType = typeof(UserClientText))]
        public string ContactEmail { get { return _ContactEmail; } set { _ContactEmail = value; NotifyPropertyChanged("ContactEmail"); } }
        [StringLength(100)]
        [Display(Name = nameof(InvoiceEmail), ResourceType = typeof(DCAccountText))]
        public string InvoiceEmail { get { return _InvoiceEmail; } set { _InvoiceEmail = value; NotifyPropertyChanged("InvoiceEmail"); } }
        [StringLength(30)]
        [Display(Name = "Contact", ResourceType = typeof(UserClientText))]
        public string ContactPerson { get { return _ContactPerson; } set { _ContactPerson = value; NotifyPropertyChanged("ContactPerson"); } }
        [StringLength(20)]
        [Display(Name = nameof(Account), ResourceType = typeof(SubscriptionClientText))]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged("Account"); } }
        [StringLength(50)]
        [Display(Name = nameof(Comment), ResourceType = typeof(SubscriptionClientText))]
        public string Comment { get { return _Comment; } set { _Comment = value; NotifyPropertyChanged("Comment"); } }

        /// <summary>
        /// Package, the module flags, Users, Companies and TransCount are read-only views of the
        /// base fields. The numeric package value is turned into its name through AppEnums.Package.
        /// </summary>
        [AppEnum(EnumName = "Package")]
        [Display(Name = nameof(Package), ResourceType = typeof(SubscriptionClientText))]
        public string Package { get { return AppEnums.Package.ToString((int)_Package); } }
        [Display(Name = "Logistic", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleLogistic { get { return _ModuleLogistic; } }
        [Display(Name = "Project", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleProject { get { return _ModuleProject; } }
        [Display(Name = "Production", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleProduction { get { return _ModuleProduction; } }
        [Display(Name = "Crm", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleCrm { get { return _ModuleCrm; } }
        [Display(Name = "Order", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleOrder { get { return _ModuleOrder; } }
        [AppEnum(EnumName = "Users")]
        [Display(Name = nameof(Users), ResourceType = typeof(SubscriptionClientText))]
        public int Users { get { return _Users; } }
        [AppEnum(EnumName = "Companies")]
        [Display(Name = nameof(Companies), ResourceType = typeof(SubscriptionClientText))]
        public int Companies { get { return _Companies; } }
        [Display(Name = nameof(TransCount), ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int TransCount { get { return _TransCount; } }
        /// <summary>
        /// Cancel, Start, Ended, Blocked, Yearly, FreeTime and FixedPrice are editable and always
        /// notify, even when the new value equals the old one.
        /// </summary>
        [Display(Name = nameof(Cancel), ResourceType = typeof(SubscriptionClientText))]
        public bool Cancel { get { return _Cancel; } set { _Cancel = value; NotifyPropertyChanged("Cancel"); } }
        [Display(Name = nameof(Created), ResourceType = typeof(DCOrderText))]
        public DateTime Created { get { return _Created; } }
        [Display(Name = nameof(Start), ResourceType = typeof(SubscriptionClientText))]
        public DateTime Start { get { return _Start; } set { _Start = value; NotifyPropertyChanged("Start"); } }
        [Display(Name = "EndDate", ResourceType = typeof(CrmFollowUpClientText))]
        public DateTime Ended { get { return _Ended; } set { _Ended = value; NotifyPropertyChanged("Ended"); } }
        /// <summary>
        /// InvoiceCompany and UnivisorOwner store plain ids, and no name lookup is done for them
        /// here.
        /// </summary>
        [Display(Name = "InvoiceCompanyId", ResourceType = typeof(DCAccountText))]
        public int InvoiceCompany { get { return _InvoiceCompany; } set { _InvoiceCompany = value; NotifyPropertyChanged("InvoiceCompany"); } }
        [Display(Name = nameof(UnivisorOwner), ResourceType = typeof(SubscriptionClientText))]
        public int UnivisorOwner { get { return _UnivisorOwner; } set { _UnivisorOwner = value; NotifyPropertyChanged("UnivisorOwner"); } }
        [Display(Name = nameof(CreatedBy), ResourceType = typeof(UserClientText))]
        public int CreatedBy { get { return _CreatedBy; } }
        [Display(Name = nameof(Blocked), ResourceType = typeof(DCAccountText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged("Blocked"); } }
        [Display(Name = nameof(Yearly), ResourceType = typeof(SubscriptionClientText))]
        public bool Yearly { get { return _Yearly; } set { _Yearly = value; NotifyPropertyChanged("Yearly"); } }
        [Display(Name = nameof(LastInvoice), ResourceType = typeof(DCOrderText))]
        public DateTime LastInvoice { get { return _LastInvoice; } }
        [Display(Name = nameof(UpdatedBy), ResourceType = typeof(UserClientText))]
        public int UpdatedBy { get { return _UpdatedBy; } }
        /// <summary>
        /// An unset timestamp stays DateTime.MinValue instead of being passed through ToLocalTime.
        /// Any other value is converted to local time for display.
        /// </summary>
        [Display(Name = "UpdatedAt", ResourceType = typeof(DCOrderText))]
        public DateTime UpdatedOn { get { return (_UpdatedAt != DateTime.MinValue) ? _UpdatedAt.ToLocalTime() : DateTime.MinValue; } }

        [Display(Name = nameof(FreeTime), ResourceType = typeof(SubscriptionClientText))]
        public bool FreeTime { get { return _FreeTime; } set { _FreeTime = value; NotifyPropertyChanged("FreeTime"); } }
        [Display(Name = nameof(FixedPrice), ResourceType = typeof(SubscriptionClientText))]
        public bool FixedPrice { get { return _FixedPrice; } set { _FixedPrice = value; NotifyPropertyChanged("FixedPrice"); } }

        /// <summary>
        /// The Guid is exposed as text; Convert.ToString formats it in the standard hyphenated
        /// form.
        /// </summary>
        [Display(Name = nameof(ADClientId), ResourceType = typeof(SubscriptionClientText))]
        public string ADClientId 
        { 
            get 
            {
                return Convert.ToString(_ADClientId);
            }
            set
            {
                // Guid.TryParse writes its out argument even on failure, so null or unparsable
                // text resets the field to the default Guid. The change is announced either way.
                Guid.TryParse(value, out _ADClientId);
                NotifyPropertyChanged("ADClientId");
            }
        }

        [Display(Name = nameof(ADTenantId), ResourceType = typeof(SubscriptionClientText))]
        public string ADTenantId
        {
            get
            {
                return Convert.ToString(_ADTenantId);
            }
            set
            {
                Guid.TryParse(value, out _ADTenantId);
                NotifyPropertyChanged("ADTenantId");
            }
        }


        /// <summary>
        /// Resolves the full reseller client object for reports from _Pid through ClientHelper on
        /// each read.
        /// </summary>
        [Reporting]
        public ResellerClient ResellerRef { get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Torlatec.DataModel.Reseller), _Pid); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local stops a handler that is removed on another thread
            // between the null check and the call from causing a null reference.
            var handler = PropertyChanged;
            if (handler != null)
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns the object itself, so bindings that go through CalculatedFields see the same
        /// properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Fetched from Global for the current CompanyId on every read.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef
        {
            get
            {
                return Global.CompanyRef(CompanyId);
            }
        }
        /// <summary>
        /// Invoices, InvoiceLines and Charges are plain holders that the caller fills; assigning
        /// them raises no PropertyChanged.
        /// </summary>
        public IEnumerable<SubscriptionInvoiceClient> Invoices { get; set; }
        public IEnumerable<SubscriptionInvoiceLineClient> InvoiceLines { get; set; }
        public IEnumerable<SubscriptionChargeClient> Charges { get; set; }
    }
}
