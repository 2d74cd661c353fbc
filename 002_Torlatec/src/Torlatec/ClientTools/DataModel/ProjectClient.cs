/*
 * Presents a project record from the inherited Project base as a bindable client object for forms
 * and reports. Each editable property reads and writes an inherited underscore field and then
 * raises PropertyChanged with its own name. Enum-backed properties convert between display text
 * and enum positions through the AppEnums lists. Cost, sales, WIP and margin figures are
 * recomputed from the stored category amounts on every read. Related records are resolved on
 * demand through ClientHelper by company id and key, while six child collections are kept in a
 * slot array that is created on first assignment.
 */
using System.Collections.Generic;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Projects")]
    public class ProjectClient : Torlatec.DataModel.Project, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the six child collections exposed at the end of the class, one slot per
        /// collection; stays null until a collection is first assigned through setRef.
        /// </summary>
        object[] refs; 
        [StringLength(40)]
        [Display(Name = "ProjectNumber", ResourceType = typeof(ProjectText))]
        [Key]
        public string Number
        {
          get
          {
            return _Number;
          }
          set
          {
            // The setter raises PropertyChanged even when the new key equals the old one, because
            // there is no equality check; ZipCode is the only property here that skips unchanged
            // values.
            _Number = value;
            NotifyPropertyChanged("Number");
          }
        }
        [StringLength(60)]
        [Display(Name = "Name", ResourceType = typeof(ProjectText))]
        public string Name
        {
          get
          {
            return _Name;
          }
          set
          {
            this._Name = value;
            this.NotifyPropertyChanged("Name");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "DAccount", ResourceType = typeof(DCOrderText))]
        [Required]
        public string Account
        {
          get
          {
            return this._DCAccount;
          }
          set
          {
            // The account key also drives DebtorName, which has no setter of its own, so both
            // names are raised; without the second notification a bound debtor name would keep
            // showing the previous debtor.
            this._DCAccount = value;
            this.NotifyPropertyChanged("Account");
            this.NotifyPropertyChanged("DebtorName");
          }
        }
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string DebtorName
        {
          get
          {
            // Looked up on every read through ClientHelper using the company id, the Debtor table
            // and the current account key; nothing is cached in this object.
            return ClientHelper.GetName(this.CompanyId, typeof (Debtor), this._DCAccount);
          }
        }
        [Display(Name = "EndDiscountPct", ResourceType = typeof(DCOrderText))]
        public double EndDiscountPct
        {
          get
          {
            return this._EndDiscountPct;
          }
          set
          {
            this._EndDiscountPct = value;
            this.NotifyPropertyChanged("EndDiscountPct");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(PaymentTerm))]
        [Display(Name = "Payment", ResourceType = typeof(PaymentText))]
        public string Payment
        {
          get
          {
            return this._Payment;
          }
          set
          {
            this._Payment = value;
            this.NotifyPropertyChanged("Payment");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(ProjectGroup))]
        [Display(Name = "Group", ResourceType = typeof(ProjectText))]
        public string Group
        {
          get
          {
            return this._Group;
          }
          set
          {
            this._Group = value;
            this.NotifyPropertyChanged("Group");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        [Display(Name = "Vat", ResourceType = typeof(GLTableText))]
        public string Vat
        {
          get
          {
            return this._Vat;
          }
          set
          {
            this._Vat = value;
            this.NotifyPropertyChanged("Vat");
          }
        }
        [Display(Name = "Blocked", ResourceType = typeof(GLTableText))]
        public bool Blocked
        {
          get
          {
            return this._Blocked;
          }
          set
          {
            this._Blocked = value;
            this.NotifyPropertyChanged("Blocked");
          }
        }
        [AppEnum(EnumName = "Currencies")]
        [Display(Name = "Currency", ResourceType = typeof(DCAccountText))]
        public string Currency
        {
          get
          {
            // The stored Currencies value is cast to its integer position and turned into the
            // matching display text from the AppEnums.Currencies list.
            return AppEnums.Currencies.ToString((int) this._Currency);
          }
          set
          {
            // A null value is ignored: the currency stays as it was and no change is raised.
            if (value == null)
              return;
            // IndexOf maps the display text back to its position in the list, and that position is
            // cast straight to the Currencies enum, so list order and enum order must match.
            Currencies index = (Currencies) AppEnums.Currencies.IndexOf(value);
            // Setting the text that is already current stores nothing and raises no event.
            if (index == this._Currency)
              return;
            this._Currency = index;
            this.NotifyPropertyChanged("Currency");
          }
        }
        [AppEnum(EnumName = "ProjectPhase")]
        [Display(Name = "Phase", ResourceType = typeof(ProjectText))]
        public string Phase
        {
          get
          {
            // Same scheme as Currency: the stored phase is cast to its position in the
            // AppEnums.ProjectPhase list and shown as that entry's text.
            return AppEnums.ProjectPhase.ToString((int) this._Phase);
          }
          set
          {
            // Null is ignored and leaves the phase unchanged.
            if (value == null)
              return;
            // The list position is cast directly to ProjectPhase, so the list entries must be in
            // enum order; an unchanged phase raises no event.
            Torlatec.DataModel.ProjectPhase index = (Torlatec.DataModel.ProjectPhase) AppEnums.ProjectPhase.IndexOf(value);
            if (index == this._Phase)
              return;
            this._Phase = index;
            this.NotifyPropertyChanged("Phase");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(Project))]
        [Display(Name = "MasterProject", ResourceType = typeof(ProjectText))]
        public string MasterProject
        {
          get
          {
            return this._MasterProject;
          }
          set
          {
            this._MasterProject = value;
            this.NotifyPropertyChanged("MasterProject");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(Project))]
        [Display(Name = "RootProject", ResourceType = typeof(ProjectText))]
        public string RootProject => this._RootProject;
        [Display(Name = "InvoiceAble", ResourceType = typeof(ProjectText))]
        public bool InvoiceAble
        {
          get
          {
            return this._InvoiceAble;
          }
          set
          {
            this._InvoiceAble = value;
            this.NotifyPropertyChanged("InvoiceAble");
          }
        }
        [AppEnum(EnumName = "InvoicingMethod")]
        [Display(Name = "InvoicingMethod", ResourceType = typeof(ProjectText))]
        public string InvoicingMethod
        {
          // Not stored as such but derived from two flags: position 2 when the project is not
          // invoiceable, 1 when it is invoiceable, invoices on the master and has a master
          // project, otherwise 0. For example, _InvoiceAble true, _InvoiceOnMaster true and
          // _MasterProject null gives 0.
          get => AppEnums.InvoicingMethod.ToString(!this._InvoiceAble ? 2 : (!this._InvoiceOnMaster || this._MasterProject == null ? 0 : 1));
          set
          {
            if (value == null)
              return;
            // The chosen position is translated back into the _InvoiceAble and _InvoiceOnMaster
            // flags that the getter reads.
            var index = AppEnums.InvoicingMethod.IndexOf(value);
            if (index == 2)
            {
              this._InvoiceAble = false;
              this._InvoiceOnMaster = false;
            }
            else if (index == 1)
            {
              this._InvoiceAble = true;
              // Invoicing on the master only sticks when a master project is set; without one the
              // flag becomes false and the getter then reports position 0.
              this._InvoiceOnMaster = this._MasterProject != null;
            }
            else
            {
              // Position 0, and any position other than 1 or 2, means invoiceable on the project
              // itself.
              this._InvoiceAble = true;
              this._InvoiceOnMaster = false;
            }
            // Only InvoicingMethod is announced, even though the _InvoiceAble flag behind
            // InvoiceAble may also have changed.
            this.NotifyPropertyChanged("InvoicingMethod");
          }
        }
        [StringLength(40)]
        [Display(Name = "WorkAddress1", ResourceType = typeof(ProjectText))]
        public string WorkAddress1
        {
          get
          {
            return this._WorkAddress1;
          }
          set
          {
            this._WorkAddress1 = value;
            this.NotifyPropertyChanged("WorkAddress1");
          }
        }
        [StringLength(40)]
        [Display(Name = "WorkAddress2", ResourceType = typeof(ProjectText))]
        public string WorkAddress2
        {
          get
          {
            return this._WorkAddress2;
          }
          set
          {
            this._WorkAddress2 = value;
            this.NotifyPropertyChanged("WorkAddress2");
          }
        }
        [StringLength(40)]
        [Display(Name = "WorkAddress3", ResourceType = typeof(ProjectText))]
        public string WorkAddress3
        {
          get
          {
            return this._WorkAddress3;
          }
          set
          {
            this._WorkAddress3 = value;
            this.NotifyPropertyChanged("WorkAddress3");
          }
        }
        [StringLength(12)]
        [Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public string ZipCode
        {
          get
          {
            return this._ZipCode;
          }
          set
          {
            // Unlike the other setters, an unchanged zip code is neither stored again nor
            // announced; the comparison uses the ordinal string equality of the != operator.
            if (!(this._ZipCode != value))
              return;
            this._ZipCode = value;
            this.NotifyPropertyChanged("ZipCode");
          }
        }
        [StringLength(30)]
        [Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public string City
        {
          get
          {
            return this._City;
          }
          set
          {
            this._City = value;
            this.NotifyPropertyChanged("City");
          }
        }
        [Display(Name = "WorkCountry", ResourceType = typeof(ProjectText))]
        public CountryCode? WorkCountry
        {
          // A stored country byte of 0 is treated as no country and returned as null; any other
          // value is returned as is.
          get => (byte) this._WorkCountry == (byte) 0 ? new CountryCode?() : new CountryCode?(this._WorkCountry);
          set
          {
            // Clearing the country stores CountryCode.Unknown rather than leaving the old value in
            // place.
            this._WorkCountry = value.HasValue ? value.Value : CountryCode.Unknown;
            this.NotifyPropertyChanged("WorkCountry");
          }
        }
        [StringLength(60)]
        [Display(Name = "YourRef", ResourceType = typeof(DCOrderText))]
        public string YourRef
        {
          get
          {
            return this._YourRef;
          }
          set
          {
            this._YourRef = value;
            this.NotifyPropertyChanged("YourRef");
          }
        }
        [StringLength(30)]
        [Display(Name = "OurRef", ResourceType = typeof(DCOrderText))]
        public string OurRef
        {
          get
          {
            return this._OurRef;
          }
          set
          {
            this._OurRef = value;
            this.NotifyPropertyChanged("OurRef");
          }
        }
        [StringLength(60)]
        [Display(Name = "Email", ResourceType = typeof(UserClientText))]
        public string Email
        {
          get
          {
            return this._Email;
          }
          set
          {
            this._Email = value;
            this.NotifyPropertyChanged("Email");
          }
        }
        [StringLength(20)]
        [Display(Name = "Mobil", ResourceType = typeof(ContactClientText))]
        public string Mobil
        {
          get
          {
            return this._Mobil;
          }
          set
          {
            this._Mobil = value;
            this.NotifyPropertyChanged("Mobil");
          }
        }
        [StringLength(500)]
        [Display(Name = "Description", ResourceType = typeof(ProjectText))]
        public string Description
        {
          get
          {
            return this._Description;
          }
          set
          {
            this._Description = value;
            this.NotifyPropertyChanged("Description");
          }
        }
        [Display(Name = "StartDate", ResourceType = typeof(ProjectText))]
        public System.DateTime StartDate
        {
          get
          {
            return this._StartDate;
          }
          set
          {
            this._StartDate = value;
            this.NotifyPropertyChanged("StartDate");
          }
        }
        [Display(Name = "EndDate", ResourceType = typeof(ProjectText))]
        public System.DateTime EndDate
        {
          get
          {
            return this._EndDate;
          }
          set
          {
            this._EndDate = value;
            this.NotifyPropertyChanged("EndDate");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [Display(Name = "PersonInCharge", ResourceType = typeof(ProjectText))]
        public string PersonInCharge
        {
          get
          {
            return this._PersonInCharge;
          }
          set
          {
            this._PersonInCharge = value;
            this.NotifyPropertyChanged("PersonInCharge");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [Display(Name = "Purchaser", ResourceType = typeof(ProjectText))]
        public string Purchaser
        {
          get
          {
            return this._Purchaser;
          }
          set
          {
            this._Purchaser = value;
            this.NotifyPropertyChanged("Purchaser");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(PrStandard))]
        [Display(Name = "PrStandard", ResourceType = typeof(ProjectText))]
        public string PrStandard
        {
          get
          {
            return this._PrStandard;
          }
          set
          {
            this._PrStandard = value;
            this.NotifyPropertyChanged("PrStandard");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(PrType))]
        [Display(Name = "PrType", ResourceType = typeof(ProjectText))]
        public string PrType
        {
          get
          {
            return this._PrType;
          }
          set
          {
            this._PrType = value;
            this.NotifyPropertyChanged("PrType");
          }
        }
        [ForeignKey(ForeignKeyTable = typeof(WorkInstallation))]
        [Display(Name = "Installation", ResourceType = typeof(ProjectText))]
        public string Installation
        {
          get
          {
            return this._Installation;
          }
          set
          {
            this._Installation = value;
            this.NotifyPropertyChanged("Installation");
          }
        }
        [Display(Name = "FixedPrice", ResourceType = typeof(ProjectText))]
        public double FixedPrice
        {
          get
          {
            return this._FixedPrice;
          }
          set
          {
            this._FixedPrice = value;
            this.NotifyPropertyChanged("FixedPrice");
          }
        }
        [Display(Name = "Completion", ResourceType = typeof(ProjectText))]
        public double Completion
        {
          get
          {
            return this._Completion;
          }
          set
          {
            this._Completion = value;
            this.NotifyPropertyChanged("Completion");
          }
        }
        [Display(Name = "SalesPrice", ResourceType = typeof(ProjectTransClientText))]
        public double SalesPrice
        {
          get
          {
            return this._SalesPrice;
          }
          set
          {
            this._SalesPrice = value;
            this.NotifyPropertyChanged("SalesPrice");
          }
        }
        [StringLength(30)]
        [Display(Name = "Requisition", ResourceType = typeof(DCOrderText))]
        public string Requisition
        {
          get
          {
            return this._Requisition;
          }
          set
          {
            this._Requisition = value;
            this.NotifyPropertyChanged("Requisition");
          }
        }
        [Display(Name = "Revenue", ResourceType = typeof(ProjectText))]
        public double Revenue => this._Revenue;
        [Display(Name = "OnAccountSales", ResourceType = typeof(ProjectText))]
        public double OnAccountSales => this._OnAccountSales;
        [Display(Name = "MaterialsCost", ResourceType = typeof(ProjectText))]
        public double MaterialsCost => this._MaterialsCost;
        [Display(Name = "ExternalWorkCost", ResourceType = typeof(ProjectText))]
        public double ExternalWorkCost => this._ExternalWorkCost;
        [Display(Name = "LabourCost", ResourceType = typeof(ProjectText))]
        public double LabourCost => this._LabourCost;
        [Display(Name = "ExpensesCost", ResourceType = typeof(ProjectText))]
        public double ExpensesCost => this._ExpensesCost;
        [Display(Name = "MiscellaneousCost", ResourceType = typeof(ProjectText))]
        public double MiscellaneousCost => this._MiscellaneousCost;
        [Display(Name = "OtherCost", ResourceType = typeof(ProjectText))]
        public double OtherCost => this._OtherCost;
        [Display(Name = "AdjustmentCost", ResourceType = typeof(ProjectText))]
        public double AdjustmentCost => this._AdjustmentCost;
        [Display(Name = "MaterialsSales", ResourceType = typeof(ProjectText))]
        public double MaterialsSales => this._MaterialsSales;
        [Display(Name = "ExternalWorkSales", ResourceType = typeof(ProjectText))]
        public double ExternalWorkSales => this._ExternalWorkSales;
        [Display(Name = "LabourSales", ResourceType = typeof(ProjectText))]
        public double LabourSales => this._LabourSales;
        [Display(Name = "ExpensesSales", ResourceType = typeof(ProjectText))]
        public double ExpensesSales => this._ExpensesSales;
        [Display(Name = "MiscellaneousSales", ResourceType = typeof(ProjectText))]
        public double MiscellaneousSales => this._MiscellaneousSales;
        [Display(Name = "OtherSales", ResourceType = typeof(ProjectText))]
        public double OtherSales => this._OtherSales;
        [Display(Name = "AdjustmentSales", ResourceType = typeof(ProjectText))]
        public double AdjustmentSales => this._AdjustmentSales;
        [Display(Name = "CostValue", ResourceType = typeof(DCOrderText))]
        public double CostValue
        {
          get
          {
            // Total cost is the sum of the seven cost categories, recomputed on every read.
            return this._MaterialsCost + this._ExternalWorkCost + this._LabourCost + this._ExpensesCost + this._MiscellaneousCost + this._OtherCost + this._AdjustmentCost;
          }
        }
        [Display(Name = "SalesValue", ResourceType = typeof(DCOrderText))]
        public double SalesValue
        {
          get
          {
            // Total sales value is the sum of the seven sales categories, recomputed on every
            // read.
            return this._MaterialsSales + this._ExternalWorkSales + this._LabourSales + this._ExpensesSales + this._MiscellaneousSales + this._OtherSales + this._AdjustmentSales;
          }
        }
        [Display(Name = "WIP", ResourceType = typeof(ProjectText))]
        public double WIP
        {
          get
          {
            // Work in progress is the sales value not yet covered by revenue or on-account sales;
            // for example sales value 1000, revenue 600 and on-account 150 give 250.
            return SalesValue - this._Revenue - this._OnAccountSales;
          }
        }
        [Display(Name = "Margin", ResourceType = typeof(DCInvoiceText))]
        public double Margin
        {
          get
          {
            // Absolute margin, for example sales value 1000 and cost 700 give 300.
            return this.SalesValue - this.CostValue;
          }
        }
        [Display(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText))]
        public double MarginRatio
        {
          get
          {
            // SalesValue is read once into a local so the zero test and the division use the same
            // total.
            double salesValue = this.SalesValue;
            // Margin as a percentage of sales rounded to two decimals, with 0 returned for zero
            // sales to avoid dividing by zero; for example sales 300 and cost 200 give 100 × 100 /
            // 300 = 33.33.
            return salesValue == 0.0 ? 0.0 : System.Math.Round((salesValue - this.CostValue) * 100.0 / salesValue, 2);
          }
        }
        [Display(Name = "UserNote", ResourceType = typeof(UserNotesClientText))]
        public bool UserNote => this.HasNotes;
        [Display(Name = "Attachment", ResourceType = typeof(UserDocsClientText))]
        public bool UserAttachment => this.HasDocs;

        /// <summary>
        /// The five dimension properties map onto the base fields _Dim1 to _Dim5 and carry only a
        /// foreign key attribute, without a display label.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1
        {
          get
          {
            return this._Dim1;
          }
          set
          {
            this._Dim1 = value;
            this.NotifyPropertyChanged("Dimension1");
          }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2
        {
          get
          {
            return this._Dim2;
          }
          set
          {
            this._Dim2 = value;
            this.NotifyPropertyChanged("Dimension2");
          }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3
        {
          get
          {
            return this._Dim3;
          }
          set
          {
            this._Dim3 = value;
            this.NotifyPropertyChanged("Dimension3");
          }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4
        {
          get
          {
            return this._Dim4;
          }
          set
          {
            this._Dim4 = value;
            this.NotifyPropertyChanged("Dimension4");
          }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5
        {
          get
          {
            return this._Dim5;
          }
          set
          {
            this._Dim5 = value;
            this.NotifyPropertyChanged("Dimension5");
          }
        }
        /// <summary>
        /// Returns this same instance, so calculated values are read from the object itself.
        /// </summary>
        public object CalculatedFields => this;
        [Reporting]
        public CompanyClient CompanyRef => Global.CompanyRef(this.CompanyId);
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers the call does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        [Reporting]
        public DebtorClient Debtor => ClientHelper.GetRefClient<DebtorClient>(this.CompanyId, typeof (Debtor), this._DCAccount);
        [Reporting]
        public EmployeeClient PurchaserRecord => ClientHelper.GetRefClient<EmployeeClient>(this.CompanyId, typeof (Torlatec.DataModel.Employee), this._Purchaser);
        [Reporting]
        public EmployeeClient PersonInChargeRecord => ClientHelper.GetRefClient<EmployeeClient>(this.CompanyId, typeof (Torlatec.DataModel.Employee), this._PersonInCharge);
        [Reporting]
        public PaymentTermClient PaymentGroup => ClientHelper.GetRefClient<PaymentTermClient>(this.CompanyId, typeof (PaymentTerm), this._Payment);
        [Reporting]
        public WorkInstallationClient InstallationRef => ClientHelper.GetRefClient<WorkInstallationClient>(this.CompanyId, typeof(WorkInstallation), this._Installation);
        [Reporting]
        public ProjectGroupClient ProjectGroup => ClientHelper.GetRefClient<ProjectGroupClient>(this.CompanyId, typeof (ProjectGroup), this._Group);
        /// <summary>
        /// Master and root references resolve to other ProjectClient instances of the same company.
        /// </summary>
        [Reporting]
        public ProjectClient MasterProjectRef => ClientHelper.GetRefClient<ProjectClient>(this.CompanyId, typeof (Project), this._MasterProject);
        [Reporting]
        public ProjectClient RootProjectRef => ClientHelper.GetRefClient<ProjectClient>(this.CompanyId, typeof (Project), this._RootProject);
        [Reporting]
        public GLDimType1Client RefDimension1 => ClientHelper.GetRefClient<GLDimType1Client>(this.CompanyId, typeof (GLDimType1), this._Dim1);
        [Reporting]
        public GLDimType2Client RefDimension2 => ClientHelper.GetRefClient<GLDimType2Client>(this.CompanyId, typeof (GLDimType2), this._Dim2);
        [Reporting]
        public GLDimType3Client RefDimension3 => ClientHelper.GetRefClient<GLDimType3Client>(this.CompanyId, typeof (GLDimType3), this._Dim3);
        [Reporting]
        public GLDimType4Client RefDimension4 => ClientHelper.GetRefClient<GLDimType4Client>(this.CompanyId, typeof (GLDimType4), this._Dim4);
        [Reporting]
        public GLDimType5Client RefDimension5 => ClientHelper.GetRefClient<GLDimType5Client>(this.CompanyId, typeof (GLDimType5), this._Dim5);
        /// <summary>
        /// Creates the six-slot array on first write; pos must be 0 to 5, since any other index
        /// throws IndexOutOfRangeException.
        /// </summary>
        void setRef(object obj, int pos)
        {
            if (refs == null)
                refs = new object[6];
            refs[pos] = obj;
        }
        /// <summary>
        /// Reading any collection before one has been assigned returns null instead of an empty
        /// sequence.
        /// </summary>
        object getRef(int pos) { return refs == null ? null : refs[pos]; }

        public IEnumerable<ProjectTransClient> Transactions
        {
            // Slot 0 holds transactions; because each setter writes only its own type into its own
            // slot, the cast in the matching getter holds.
            get { return (IEnumerable<ProjectTransClient>)getRef(0); }
            set { setRef(value, 0); }
        }
        public IEnumerable<ProjectBudgetClient> Budgets
        {
            get { return (IEnumerable<ProjectBudgetClient>)getRef(1); }
            set { setRef(value, 1); }
        }
        public IEnumerable<TMJournalLineClient> TMJournalLines
        {
            get { return (IEnumerable<TMJournalLineClient>)getRef(2); }
            set { setRef(value, 2); }
        }
        public IEnumerable<UserDocsClient> Attachments
        {
            get { return (IEnumerable<UserDocsClient>)getRef(3); }
            set { setRef(value, 3); }
        }
        public IEnumerable<UserNotesClient> Notes
        {
            get { return (IEnumerable<UserNotesClient>)getRef(4); }
            set { setRef(value, 4); }
        }
        public IEnumerable<ProjectEmployeeClient> Employees
        {
            get { return (IEnumerable<ProjectEmployeeClient>)getRef(5); }
            set { setRef(value, 5); }
        }
    }
}
