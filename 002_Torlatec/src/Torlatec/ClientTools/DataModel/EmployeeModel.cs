/*
 * Defines the client-side employee record. EmployeeText supplies localized column labels by
 * looking up resource keys on each read. EmployeeClient wraps the inherited Employee fields in
 * change-notifying properties whose attributes point at those labels and at related tables. Name
 * columns such as GroupName and ApproverName are computed on read from CompanyId and the stored
 * key, so each key setter also raises the matching name. Child collections are kept in a lazily
 * created nine-slot array. GetUserEmployee finds the employee row whose user id matches the
 * current session, loading the employee cache first if it is missing.
 */
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using System;
using Torlatec.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.Common.Attributes;
using AppEnums = Torlatec.ClientTools.AppEnums;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;

#nullable enable
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Each property calls Localization.lookup on every access, with no caching, so a label follows
    /// whatever the lookup returns at that moment. The Display attributes below refer to these
    /// properties through nameof.
    /// </summary>
    public class EmployeeText
    {
        public static string Number { get { return Torlatec.ClientTools.Localization.lookup("Number"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Email { get { return Torlatec.ClientTools.Localization.lookup("Email"); } }
        /// <summary>
        /// Property names and resource keys differ in several entries: Mobil reads "MobilPhone",
        /// PersonalId reads "PersonalIdNumber", UserName reads "UserId", Day reads "DayView" and
        /// CloseDate reads "ReportAsReadyDate". Renaming a property here does not change the key it
        /// looks up.
        /// </summary>
        public static string Mobil { get { return Torlatec.ClientTools.Localization.lookup("MobilPhone"); } }
        public static string PersonalId { get { return Torlatec.ClientTools.Localization.lookup("PersonalIdNumber"); } }
        public static string UserName { get { return Torlatec.ClientTools.Localization.lookup("UserId"); } }
        public static string Hired { get { return Torlatec.ClientTools.Localization.lookup("Hired"); } }
        public static string Terminated { get { return Torlatec.ClientTools.Localization.lookup("Terminated"); } }
        public static string Employee { get { return Torlatec.ClientTools.Localization.lookup("Employee"); } }
        public static string PayId { get { return Torlatec.ClientTools.Localization.lookup("PayId"); } }
        public static string ShowCost { get { return Torlatec.ClientTools.Localization.lookup("ShowCost"); } }
        public static string Calendar { get { return Torlatec.ClientTools.Localization.lookup("Calendar"); } }
        public static string Description { get { return Torlatec.ClientTools.Localization.lookup("Description"); } }
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string Hours { get { return Torlatec.ClientTools.Localization.lookup("Hours"); } }
        public static string Week { get { return Torlatec.ClientTools.Localization.lookup("Week"); } }
        public static string Month { get { return Torlatec.ClientTools.Localization.lookup("Month"); } }
        public static string Day { get { return Torlatec.ClientTools.Localization.lookup("DayView"); } }
        public static string ApproveDate { get { return Torlatec.ClientTools.Localization.lookup("ApproveDate"); } }
        public static string CloseDate { get { return Torlatec.ClientTools.Localization.lookup("ReportAsReadyDate"); } }
        public static string ApproveOnEmail { get { return Torlatec.ClientTools.Localization.lookup("ApproveOnEmail"); } }
        /// <summary>
        /// Composed labels join two lookups with a single space, for example the text for "Private"
        /// followed by the text for "Email". PrivateMobil uses the "Mobil" key, not "MobilPhone".
        /// </summary>
        public static string PrivateEmail { get { return string.Format("{0} {1}", Torlatec.ClientTools.Localization.lookup("Private"), Torlatec.ClientTools.Localization.lookup("Email")); } }
        public static string PrivateMobil { get { return string.Format("{0} {1}", Torlatec.ClientTools.Localization.lookup("Private"), Torlatec.ClientTools.Localization.lookup("Mobil")); } }
    }
    /// <summary>
    /// Number is the only [Key] and is [Required]. The StringLength values on the text properties
    /// set the limits that data-annotation validation checks.
    /// </summary>
    [ClientTable(LabelKey="Employees")]
    public class EmployeeClient : Employee, INotifyPropertyChanged
    {
        [StringLength(20)]
        [Display(Name = nameof(EmployeeText.Number), ResourceType = typeof(EmployeeText))]
        [Key]
        [Required]
        public string Number { get { return _Number; } set { _Number = value; NotifyPropertyChanged("Number"); } }
        [StringLength(40)]
        [Display(Name = nameof(EmployeeText.Name), ResourceType = typeof(EmployeeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [StringLength(40)]
        [Display(Name = nameof(DCAccountText.Address1), ResourceType = typeof(DCAccountText))]
        public string Address1 { get { return _Address1; } set { _Address1 = value; NotifyPropertyChanged("Address1"); } }
        [StringLength(40)]
        [Display(Name = nameof(DCAccountText.Address2), ResourceType = typeof(DCAccountText))]
        public string Address2 { get { return _Address2; } set { _Address2 = value; NotifyPropertyChanged("Address2"); } }
        [StringLength(30)]
        [Display(Name = nameof(DCAccountText.City), ResourceType = typeof(DCAccountText))]
        public string City { get { return _City; } set { _City = value; NotifyPropertyChanged("City"); } }
        [StringLength(12)]
        [Display(Name = nameof(DCAccountText.ZipCode), ResourceType = typeof(DCAccountText))]
        public string ZipCode { get { return _ZipCode; } set {
            // An unchanged zip code returns before assignment, so no event is raised.
            if (_ZipCode == value)
                return;

            _ZipCode = value; NotifyPropertyChanged("ZipCode"); } }
        [StringLength(60)]
        [Display(Name = nameof(EmployeeText.Email), ResourceType = typeof(EmployeeText))]
        public string Email { get { return _Email; } set { _Email = value; NotifyPropertyChanged("Email"); } }
        [StringLength(60)]
        [Display(Name = nameof(EmployeeText.PrivateEmail), ResourceType = typeof(EmployeeText))]
        public string PrivateEmail { get { return _PrivateEmail; } set { _PrivateEmail = value; NotifyPropertyChanged("PrivateEmail"); } }
        [StringLength(40)]
        [Display(Name = nameof(EmployeeText.PayId), ResourceType = typeof(EmployeeText))]
        public string PayId { get { return _PayId; } set { _PayId = value; NotifyPropertyChanged("PayId"); } }
        [StringLength(20)]
        [Display(Name = nameof(EmployeeText.Mobil), ResourceType = typeof(EmployeeText))]
        public string Mobil { get { return _Mobil; } set { _Mobil = value; NotifyPropertyChanged("Mobil"); } }
        [StringLength(20)]
        [Display(Name = nameof(EmployeeText.PrivateMobil), ResourceType = typeof(EmployeeText))]
        public string PrivateMobil { get { return _PrivateMobil; } set { _PrivateMobil = value; NotifyPropertyChanged("PrivateMobil"); } }
        [StringLength(15)]
        [Display(Name = nameof(EmployeeText.PersonalId), ResourceType = typeof(EmployeeText))]
        public string PersonalId { get { return _PersonalId; } set { _PersonalId = value; NotifyPropertyChanged("PersonalId"); } }
        [Display(Name = nameof(EmployeeText.Hired), ResourceType = typeof(EmployeeText))]
        public DateTime Hired { get { return _Hired; } set { _Hired = value; NotifyPropertyChanged("Hired"); } }
        [Display(Name = nameof(EmployeeText.Terminated), ResourceType = typeof(EmployeeText))]
        public DateTime Terminated { get { return _Terminated; } set { _Terminated = value; NotifyPropertyChanged("Terminated"); } }
        [Display(Name = nameof(UserDocsClientText.UserName), ResourceType = typeof(UserDocsClientText))]
        public string UserName { get { return _UserName; } set { _UserName = value; NotifyPropertyChanged("UserName"); } }
        /// <summary>
        /// Backed by the inherited _UserLogidId field. The event is raised under the property name
        /// "UserLoginId", not the field name.
        /// </summary>
        [Display(Name = nameof(UserDocsClientText.UserLoginId), ResourceType = typeof(UserDocsClientText))]
        public string UserLoginId { get { return _UserLogidId; } set { _UserLogidId = value; NotifyPropertyChanged("UserLoginId"); } }
        /// <summary>
        /// Title is stored as a ContactTitle value but exposed as text. The getter turns the
        /// numeric value into its AppEnums.ContactTitle string, and the setter maps a string back
        /// through IndexOf. A null value is ignored entirely, leaving _Title unchanged and raising
        /// no event.
        /// </summary>
        [AppEnum(EnumName="ContactTitle")]
        [Display(Name = nameof(ContactClientText.Title), ResourceType = typeof(ContactClientText))]
        public string Title { get { return Torlatec.ClientTools.AppEnums.ContactTitle.ToString((int)_Title); } set { if (value != null) { _Title = (ContactTitle)Torlatec.ClientTools.AppEnums.ContactTitle.IndexOf(value); NotifyPropertyChanged("Title"); } } }
        [ForeignKey(ForeignKeyTable = typeof(EmployeeGroup))]
        [Display(Name = nameof(DCOrderText.Group), ResourceType = typeof(DCOrderText))]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); NotifyPropertyChanged("GroupName"); } }
        [Display(Name = nameof(DCOrderGroupText.GroupName), ResourceType = typeof(DCOrderGroupText))]
        [NoSQL]
        public string? GroupName { get { return ClientHelper.GetName(CompanyId, typeof(EmployeeGroup), _Group); } }
        
        [Display(Name = nameof(ContactClientText.Invoice), ResourceType = typeof(ContactClientText))]
        public bool Invoice { get { return _Invoice; } set { _Invoice = value; NotifyPropertyChanged("Invoice"); } }
        [Display(Name = nameof(ContactClientText.Confirmation), ResourceType = typeof(ContactClientText))]
        public bool Confirmation { get { return _Confirmation; } set { _Confirmation = value; NotifyPropertyChanged("Confirmation"); } }
        [Display(Name = nameof(ContactClientText.Offer), ResourceType = typeof(ContactClientText))]
        public bool Offer { get { return _Offer; } set { _Offer = value; NotifyPropertyChanged("Offer"); } }
        [Display(Name = nameof(ProjectTransClientText.CostPrice), ResourceType = typeof(ProjectTransClientText))]
        public double CostPrice { get { return _CostPrice; } set { _CostPrice = value; NotifyPropertyChanged("CostPrice"); } }
        [Display(Name = nameof(ProjectTransClientText.SalesPrice), ResourceType = typeof(ProjectTransClientText))]
        public double SalesPrice { get { return _SalesPrice; } set { _SalesPrice = value; NotifyPropertyChanged("SalesPrice"); } }
        /// <summary>
        /// Compares through ClientHelper.KeyEqual rather than == and returns without events when it
        /// reports the keys equal. A real change also raises PayrollCategoryName, which is derived
        /// from the key.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(EmpPayrollCategory))]
        [Display(Name = nameof(ProjectTransClientText.PayrollCategory), ResourceType = typeof(ProjectTransClientText))]
        public string PayrollCategory { get { return _PayrollCategory; } set { if (ClientHelper.KeyEqual(_PayrollCategory, value)) return; _PayrollCategory = value; NotifyPropertyChanged("PayrollCategory"); NotifyPropertyChanged("PayrollCategoryName"); } }
        [Display(Name = nameof(ProjectTransClientText.PayrollCategoryName), ResourceType = typeof(ProjectTransClientText))]
        [NoSQL]
        public string PayrollCategoryName { get { return ClientHelper.GetName(CompanyId, typeof(EmpPayrollCategory), _PayrollCategory); } }
       
        [Display(Name = nameof(EmployeeText.ShowCost), ResourceType = typeof(EmployeeText))]
        public bool ShowCost { get { return _ShowCost; } set { _ShowCost = value; NotifyPropertyChanged("ShowCost"); } }
        [Display(Name = nameof(EmployeeText.ApproveOnEmail), ResourceType = typeof(EmployeeText))]
        public bool ApproveOnEmail { get { return _ApproveOnEmail; } set { _ApproveOnEmail = value; NotifyPropertyChanged("ApproveOnEmail"); } }
        [Display(Name = nameof(EmployeeText.CloseDate), ResourceType = typeof(EmployeeText))]
        public DateTime TMCloseDate { get { return _TMCloseDate; } set { _TMCloseDate = value; NotifyPropertyChanged("TMCloseDate"); } }
        [Display(Name = nameof(EmployeeText.ApproveDate), ResourceType = typeof(EmployeeText))]
        public DateTime TMApproveDate { get { return _TMApproveDate; } set { _TMApproveDate = value; NotifyPropertyChanged("TMApproveDate"); } }

        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        [Display(Name = nameof(VouchersClientText.Approver), ResourceType = typeof(VouchersClientText))]
        public string Approver { get { return _Approver; } set { 
            // Uses plain string equality to skip unchanged values. ApproverName and ApproverRef
            // both read _Approver, so ApproverName is raised here with the key.
            if (_Approver == value)
                return;

            _Approver = value; NotifyPropertyChanged("Approver"); NotifyPropertyChanged("ApproverName"); } }
        [Display(Name = nameof(VouchersClientText.ApproverName), ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string ApproverName { get { return ClientHelper.GetName(CompanyId, typeof(Employee), _Approver); } }

        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        [Display(Name = nameof(VouchersClientText.Approver2), ResourceType = typeof(VouchersClientText))]
        public string Approver2 { get { return _Approver2; } set {
                // Mirrors Approver for the second approver: an unchanged value returns early, and
                // a change also raises Approver2Name.
                if (_Approver2 == value)
                    return;

                _Approver2 = value; NotifyPropertyChanged("Approver2"); NotifyPropertyChanged("Approver2Name"); 
            } 
        }
        [Display(Name = nameof(VouchersClientText.Approver2Name), ResourceType = typeof(VouchersClientText))]
        [NoSQL]
        public string Approver2Name { get { return ClientHelper.GetName(CompanyId, typeof(Employee), _Approver2); } }

        /// <summary>
        /// Also skips through KeyEqual, but raises only Warehouse because no name column is derived
        /// from it here. WarehouseRef reads the key on demand.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse))]
        [Display(Name = nameof(DCOrderText.Warehouse), ResourceType = typeof(DCOrderText))]
        public string Warehouse { get { return _Warehouse; } set { if (ClientHelper.KeyEqual(_Warehouse, value)) return; _Warehouse = value; NotifyPropertyChanged("Warehouse"); } }

        /// <summary>
        /// The five dimension properties carry no Display attribute. Each maps to _Dim1 through
        /// _Dim5 and raises its event under the DimensionN property name.
        /// </summary>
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
        [StringLength(20)]
        [Display(Name = nameof(TMJournalLineText.VechicleRegNo), ResourceType = typeof(TMJournalLineText))]
        public string VechicleRegNo { get { return _VechicleRegNo; } set { _VechicleRegNo = value; NotifyPropertyChanged("VechicleRegNo"); } }

        /// <summary>
        /// Backing store for the nine child collections below, indexed 0 to 8. It stays null until
        /// the first collection is assigned, so an employee with no children set allocates no
        /// array.
        /// </summary>
        object[]? refs;
        private void setRef(object obj, int pos)
        {
            // The array is created with exactly nine slots. A new collection property needs a
            // position below 9 that no other property uses. Otherwise setRef throws
            // IndexOutOfRangeException, or two properties overwrite each other.
            if (refs == null) refs = new object[9];
            refs[pos] = obj;
        }
        /// <summary>
        /// Returns null both before the array exists and for a slot never filled, so readers of the
        /// collection properties must handle null.
        /// </summary>
        private object? getRef(int pos) { return refs == null ? null : refs[pos]; }

        /// <summary>
        /// Each getter casts the stored object back to its collection type. Only the matching
        /// setter writes that slot, so the cast matches what was stored. These collection
        /// properties raise no PropertyChanged.
        /// </summary>
        public IEnumerable<ProjectTransClient> Transactions { get { return (IEnumerable<ProjectTransClient>?)getRef(0); } set { setRef(value, 0); } }
        public IEnumerable<EmployeePriceClient> Prices { get { return (IEnumerable<EmployeePriceClient>?)getRef(1); } set { setRef(value, 1); } }
        public IEnumerable<EmpPayrollCategoryEmployeeClient> Rates { get { return (IEnumerable<EmpPayrollCategoryEmployeeClient>?)getRef(2); } set { setRef(value, 2); } }
        public IEnumerable<EmployeeCommissionClient> Commissions { get { return (IEnumerable<EmployeeCommissionClient>?)getRef(3); } set { setRef(value, 3); } }
        public IEnumerable<TMEmpCalendarSetupClient> CalendarSetups { get { return (IEnumerable<TMEmpCalendarSetupClient>?)getRef(4); } set { setRef(value, 4); } }
        public IEnumerable<TMJournalLineClient> TMJournalLines { get { return (IEnumerable<TMJournalLineClient>?)getRef(5); } set { setRef(value, 5); } }
        public IEnumerable<UserDocsClient> Attachments { get { return (IEnumerable<UserDocsClient>?)getRef(6); } set { setRef(value, 6); } }
        public IEnumerable<UserNotesClient> Notes { get { return (IEnumerable<UserNotesClient>?)getRef(7); } set { setRef(value, 7); } }
        public IEnumerable<ProjectEmployeeClient> Projects { get { return (IEnumerable<ProjectEmployeeClient>?)getRef(8); } set { setRef(value, 8); } }



        /// <summary>
        /// These [Reporting] references resolve the related client object through GetRefClient from
        /// CompanyId and the stored key on every read. The two approver references both resolve
        /// against the Employee table.
        /// </summary>
        [Reporting]
        public EmpPayrollCategoryClient PayrollCategoryRef { get { return ClientHelper.GetRefClient<EmpPayrollCategoryClient>(CompanyId, typeof(EmpPayrollCategory), _PayrollCategory); } }
        [Reporting]
        public EmployeeClient ApproverRef { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Employee), _Approver); } }
        [Reporting]
        public EmployeeClient Approver2Ref { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Employee), _Approver2); } }
        [Reporting]
        public InvWarehouseClient WarehouseRef { get { return ClientHelper.GetRefClient<InvWarehouseClient>(CompanyId, typeof(InvWarehouse), _Warehouse); } }
#region methods
        #region ipropertyvhanged
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Raising with no subscribers is a no-op because of the null check.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    #endregion

        /// <summary>
        /// Hands back the object itself, so a consumer of CalculatedFields sees the same properties
        /// as the row.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient? CompanyRef { get { return Global.CompanyRef(CompanyId); } }

        /// <summary>
        /// Returns the first cached Employee whose _Uid equals the session's Uid. It returns null
        /// when no cache can be obtained or no row matches.
        /// </summary>
        public static Employee? GetUserEmployee(CrudAPI api)
        {
            var cache = api.GetCache(typeof(Employee));
            if (cache == null) {
               // When nothing is cached yet, the load task is waited on with
               // GetAwaiter().GetResult(). This blocks the calling thread until loading finishes
               // and rethrows a load failure as its original exception rather than an
               // AggregateException.
               cache = api.LoadCache(typeof(Employee)).GetAwaiter().GetResult();
            }
            if (cache != null)
            {
                // The scan is linear over every cached employee and stops at the first match, so
                // if two rows share a Uid the earlier one in the array wins.
                var users = (Employee[])cache.GetNotNullArray;
                var uid = api.session.Uid;
                for (int i = 0; i < users.Length; i++)
                {
                    if (users[i]._Uid == (uid))
                        return users[i];
                }
            }
            // Reached when the cache is still null after loading or when the loop finds no
            // matching Uid.
            return null;
        }
        #endregion
    }
}
