/*
 * Client-side view models for project data: an editable on-account invoice line, a read-only
 * posted-journal record, a chain of read-only project summary rows, sort comparers, and static
 * caption classes. Most properties wrap underscore-prefixed fields of the base data classes and
 * carry DisplayAttribute entries whose ResourceType points at the caption classes. Those captions
 * are fetched through Localization.lookup on every read. Names and reference objects for items,
 * employees, projects and categories are resolved through ClientHelper using the row's company id.
 * Each summary class adds key columns to its parent and overrides SumVersion with its own
 * constant.
 */
using Torlatec.DataModel;
using Torlatec.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.Common.User;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.DataModel;
using Torlatec.ClientTools.Controls;

namespace Torlatec.ClientTools.DataModel
{
    #region PrOnAccount invoice
    /// <summary>
    /// Editable on-account invoice line. Setters raise PropertyChanged for the changed property and
    /// for every shown property derived from it, so bound views re-read dependent columns.
    /// Completed, LineAmount and LineAmountNew have no setter here and only expose the stored base
    /// fields.
    /// </summary>
    public class ProjectOnAccountInvoiceLineClient : ProjectOnAccountInvoiceLine, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Exposes RowId as this row's key, so the key follows the base record's row id rather than
        /// any business field.
        /// </summary>
        [Key]
        [NoSQL]
        public int PrimaryKey1Id { get { return RowId; } }
        /// <summary>
        /// The getter falls back to the item's name only while _Text is null and an item is set.
        /// Once any non-null text is stored, including an empty string, that text is shown instead.
        /// Setting the property back to null restores the fallback. The setter has no equality
        /// check, so every assignment raises a notification.
        /// </summary>
        [StringLength(1000)]
        [DisplayAttribute(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        public string Text { get { return _Text == null && _Item != null ? ClientHelper.GetName(CompanyId, typeof(InvItem), _Item) : _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }


        /// <summary>
        /// Both a key and a required foreign key to Project.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Key, Required]
        [DisplayAttribute(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        public string Project
        {
            get { return _Project; }
            // Returns early when the value is unchanged under ordinary string equality, so
            // assigning the same project raises no notification. Employee instead compares with
            // ClientHelper.KeyEqual.
            set { if (_Project == value) return;
                _Project = value;
                NotifyPropertyChanged("Project");
            }
        }

        [DisplayAttribute(Name = "Completed", ResourceType = typeof(ProjectOnAccountInvoiceLineText))]
        public double Completed { get { return _Completed; } }

        /// <summary>
        /// Also notifies LineAmountNew, so bound views re-read the new line amount after the
        /// completion value changes.
        /// </summary>
        [DisplayAttribute(Name = "CompletedNew", ResourceType = typeof(ProjectOnAccountInvoiceLineText))]
        public double CompletedNew { get { return _CompletedNew; } set { _CompletedNew = value; NotifyPropertyChanged("CompletedNew"); NotifyPropertyChanged("LineAmountNew"); } }

        /// <summary>
        /// Like CompletedNew, this also notifies LineAmountNew so the dependent column is
        /// refreshed.
        /// </summary>
        [DisplayAttribute(Name = "Amount", ResourceType = typeof(ProjectOnAccountInvoiceLineText))]
        public double Amount { get { return _Amount; } set { _Amount = value; NotifyPropertyChanged("Amount"); NotifyPropertyChanged("LineAmountNew"); } }

        [DisplayAttribute(Name = "LineAmountNew", ResourceType = typeof(ProjectOnAccountInvoiceLineText))]
        public double LineAmountNew { get { return _LineAmountNew; } }

        [DisplayAttribute(Name = "LineAmount", ResourceType = typeof(ProjectOnAccountInvoiceLineText))]
        public double LineAmount { get { return _LineAmount; } }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [DisplayAttribute(Name = "RevenueAccount", ResourceType = typeof(DCOrderText))]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged("Account"); } }

        /// <summary>
        /// The setter skips unchanged values. On a change it notifies ItemName and Text as well,
        /// because both are derived from _Item. Text depends on the item only while no explicit
        /// text is stored.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvItem))]
        [DisplayAttribute(Name = "ItemNumber", ResourceType = typeof(DCOrderText))]
        public string Item { get { return _Item; } set { if (_Item == value) return; _Item = value; NotifyPropertyChanged("Item"); NotifyPropertyChanged("ItemName"); NotifyPropertyChanged("Text"); } }

        /// <summary>
        /// Looked up by name on every read rather than stored. It returns whatever
        /// ClientHelper.GetName gives for the current _Item and CompanyId.
        /// </summary>
        [DisplayAttribute(Name = "ItemName", ResourceType = typeof(InvTransText))]
        [NoSQL]
        public string ItemName { get { return ClientHelper.GetName(CompanyId, typeof(InvItem), _Item); } }

        /// <summary>
        /// Reference object for reporting, resolved on each read from _Item in the same company.
        /// </summary>
        [Reporting]
        public InvItemClient InvItem
        {
            get { return ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [DisplayAttribute(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee
        {
            get { return _Employee; }
            // Compares with ClientHelper.KeyEqual rather than ==, so the early return follows that
            // helper's notion of equal keys. A change also notifies EmployeeName, which is derived
            // from _Employee.
            set { if (ClientHelper.KeyEqual(_Employee, value)) return; _Employee = value; NotifyPropertyChanged("Employee"); NotifyPropertyChanged("EmployeeName"); }
        }

        /// <summary>
        /// Resolved on every read from _Employee, like ItemName.
        /// </summary>
        [DisplayAttribute(Name = "EmployeeName", ResourceType = typeof(ProjectTransClientText))]
        [NoSQL]
        public string EmployeeName { get { return ClientHelper.GetName(CompanyId, typeof(Employee), _Employee); } }

        /// <summary>
        /// Reporting reference to the employee record, looked up per read.
        /// </summary>
        [Reporting]
        public EmployeeClient EmployeeRef
        {
            get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); }
        }

        /// <summary>
        /// The setter also notifies HasNote, because that flag is computed from _Note.
        /// </summary>
        [StringLength(1000)]
        [DisplayAttribute(Name = "Note", ResourceType = typeof(DCOrderText))]
        public string Note { get { return _Note; } set { _Note = value; NotifyPropertyChanged("Note"); NotifyPropertyChanged("HasNote"); } }
        /// <summary>
        /// True for any non-empty note. Both null and "" count as no note.
        /// </summary>
        public bool HasNote { get { return !string.IsNullOrEmpty(_Note); } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is checked for null first, so raising a notification with no subscribers does
        /// nothing. It is public, so other code can raise notifications for this line too.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion

    #region Project Posted Journals Client
    /// <summary>
    /// Orders posted journals by descending RowId, because y is subtracted from x's partner. For
    /// example, x.RowId 5 and y.RowId 9 give 9 - 5 = 4 &gt; 0, so x sorts after y. Both arguments
    /// must be ProjectJournalPostedClient, or the casts throw InvalidCastException.
    /// </summary>
    public class ProjectJournalPostedClientSort : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((ProjectJournalPostedClient)y).RowId - ((ProjectJournalPostedClient)x).RowId;
        }
    }

    /// <summary>
    /// Read-only posted-journal record, with insert, update and delete all disabled. The single
    /// _ReferenceId field is read by _Reference. For Project it is a journal id, exposed through
    /// Journal and JournalRef. For Time it is an employee, exposed through Employee and
    /// EmployeeRef. For any other reference type all four return null.
    /// </summary>
    [ClientTable(LabelKey = "PostedJournals", CanDelete = false, CanUpdate = false, CanInsert = false)]
    public class ProjectJournalPostedClient : PrJournalPosted
    {
        /// <summary>
        /// Uses RowId as both the key and the displayed sequence number.
        /// </summary>
        [DisplayAttribute(Name = "SeqNumber", ResourceType = typeof(GLDailyJournalText))]
        [Key]
        public int SeqNumber { get { return RowId; } }

        [ForeignKey(ForeignKeyTable = typeof(PrJournal))]
        [DisplayAttribute(Name = "Journal", ResourceType = typeof(GLDailyJournalText))]
        public string Journal
        {
            get
            {
                // Any reference type other than Project yields null, so an employee id stored in
                // _ReferenceId never shows up as a journal.
                if (_Reference != ProjectPostedJournalType.Project)
                    return null;
                return this._ReferenceId;
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        [DisplayAttribute(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee
        {
            get
            {
                // Mirrors Journal: only time journals expose _ReferenceId as an employee.
                if (_Reference != ProjectPostedJournalType.Time)
                    return null;
                return this._ReferenceId;
            }
        }

        [DisplayAttribute(Name = "JournalPostedId", ResourceType = typeof(GLDailyJournalText))]
        public int GLJournalPostedId { get { return _GLJournalPostedId; } }

        [DisplayAttribute(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText))]
        public string NumberSerie { get { return _NumberSerie; } }

        /// <summary>
        /// Converted to local time on each read. DateTime.ToLocalTime treats a value of unspecified
        /// kind as UTC.
        /// </summary>
        [DisplayAttribute(Name = "PostedOn", ResourceType = typeof(GLDailyJournalText))]
        public DateTime Posted { get { return this._Posted.ToLocalTime(); } }

        [DisplayAttribute(Name = "PostedBy", ResourceType = typeof(GLDailyJournalText))]
        public string PostedBy { get { return _PostedBy; } }

        [DisplayAttribute(Name = "Voucher", ResourceType = typeof(GLDailyJournalText))]
        public int Voucher { get { return _Voucher; } }

        [DisplayAttribute(Name = "NumberOfLines", ResourceType = typeof(GLDailyJournalText))]
        public int Lines { get { return _Lines; } }


        [DisplayAttribute(Name = "Comment", ResourceType = typeof(GLDailyJournalText))]
        public string Comment { get { return _Comment; } }


        [DisplayAttribute(Name = "FromDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DateMin { get { return _DateMin; } }

        [DisplayAttribute(Name = "ToDate", ResourceType = typeof(GLDailyJournalText))]
        public DateTime DateMax { get { return _DateMax; } }

        /// <summary>
        /// DateTime.MinValue marks a journal that has not been deleted and is returned as null. Any
        /// other value is converted to local time, like Posted.
        /// </summary>
        [DisplayAttribute(Name = "Deleted", ResourceType = typeof(GLDailyJournalText))]
        public DateTime? Deleted { get { return _Deleted == DateTime.MinValue ? (DateTime?)null : this._Deleted.ToLocalTime(); } }

        [DisplayAttribute(Name = "DeletedBy", ResourceType = typeof(GLDailyJournalText))]
        public string DeletedBy
        {
            get { return _DeletedBy; }
        }

        /// <summary>
        /// A settable collection with no backing field. Nothing in this class fills it, so it holds
        /// whatever the caller assigns and is null by default.
        /// </summary>
        public IEnumerable<ProjectTransClient> Transactions { get; set; }

        [Reporting]
        public EmployeeClient EmployeeRef
        {
            // Uses the same Time check as Employee, so the reference and the plain id agree.
            get { return _Reference == ProjectPostedJournalType.Time ? ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Torlatec.DataModel.Employee), this._ReferenceId) : null; }
        }

        [Reporting]
        public ProjectJournalClient JournalRef
        {
            // Uses the same Project check as Journal. The lookup goes through the PrJournal table.
            get { return _Reference == ProjectPostedJournalType.Project ? ClientHelper.GetRefClient<ProjectJournalClient>(CompanyId, typeof(Torlatec.DataModel.PrJournal), _ReferenceId) : null; }
        }

        /// <summary>
        /// Returns the record itself.
        /// </summary>
        public object CalculatedFields => this;

        [Reporting]
        public CompanyClient CompanyRef => Global.CompanyRef(this.CompanyId);
    }
    #endregion

    #region Project Transactions
    /// <summary>
    /// Captions for the summary amount columns. Several lookup keys differ from the property names:
    /// Cost uses "CostValue", Sales uses "SalesValue" and Item uses "ItemNumber".
    /// </summary>
    public class ProjectTransCategorySumClientText
    {
        public static string Purchase
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Purchase");
            }
        }
        public static string Cost
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CostValue");
            }
        }
        public static string Sales
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("SalesValue");
            }
        }
        public static string Item
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ItemNumber");
            }
        }
        public static string Employee
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Employee");
            }
        }
    }
    /// <summary>
    /// Sorts summary rows by project, then category type, then category, then employee, then item.
    /// The first non-zero comparison decides the order. string.Compare is culture-sensitive and
    /// places null before any string, so rows without an employee or item come first within their
    /// group.
    /// </summary>
    public class ProjectTransCategorySumClientSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (ProjectTransSum)_x;
            var y = (ProjectTransSum)_y;
            var comp = string.Compare(x._Project, y._Project);
            if (comp != 0)
                return comp;
            // Both enum values are cast to byte, so the difference stays within -255 to 255 and
            // cannot overflow. For example, types 1 and 3 give -2, so x sorts first.
            comp = (byte)x._CatType - (byte)y._CatType;
            if (comp != 0)
                return comp;
            comp = string.Compare(x._PrCategory, y._PrCategory);
            if (comp != 0)
                return comp;
            comp = string.Compare(x._Employee, y._Employee);
            if (comp != 0)
                return comp;
            return string.Compare(x._Item, y._Item);
        }
    }



    /// <summary>
    /// Has the same columns as ProjectTransSumClient and differs only by returning SumVersion 10.
    /// </summary>
    [ClientTable(LabelKey = "ProjectCategorySum", CanDelete = false, CanUpdate = false, CanInsert = false, Backup = false)]
    public class ProjectInvoiceSumClient : ProjectTransSumClient
    {
        public override int SumVersion
        {
            get
            {
                const int Ver = 10;
                return Ver;
            }
        }
    }

    /// <summary>
    /// Adds item and employee key columns to the category summary. Within the chain, SumVersion is
    /// 2 for the type summary, 3 for the category summary, 4 here and 10 for the invoice summary.
    /// </summary>
    [ClientTable(LabelKey = "ProjectCategorySum", CanDelete = false, CanUpdate = false, CanInsert = false, Backup = false)]
    public class ProjectTransSumClient : ProjectTransCategorySumClient
    {
        public override int SumVersion
        {
            get
            {
                const int Ver = 4;
                return Ver;
            }
        }

        /// <summary>
        /// Cached item record shared by Unit and ItemName, so one row reads the item only once for
        /// both columns.
        /// </summary>
        InvItem _itemRec;
        /// <summary>
        /// Looked up on first use. If the lookup gives null, or something other than an InvItem,
        /// nothing is cached and the next read tries again.
        /// </summary>
        InvItem itemRec { get { return _itemRec ?? (_itemRec = ClientHelper.GetRef(_CompanyId, typeof(InvItem), _Item) as InvItem); } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvItem)), Key]
        [DisplayAttribute(Name = "Item", ResourceType = typeof(ProjectTransClientText))]
        public string Item { get { return _Item; } }

        /// <summary>
        /// Converts the item's unit enum to its ItemUnit text. It is null when the row has no
        /// resolvable item.
        /// </summary>
        [AppEnum(EnumName = "ItemUnit")]
        [DisplayAttribute(Name = "Unit", ResourceType = typeof(InventoryText)), NoSQL]
        public string Unit { get { var rec = itemRec; return rec != null ? AppEnums.ItemUnit.ToString((int)rec._Unit) : null; } }

        /// <summary>
        /// Taken from the cached record; null when no item is found.
        /// </summary>
        [DisplayAttribute(Name = "ItemName", ResourceType = typeof(InvTransText))]
        [NoSQL]
        public string ItemName { get { return itemRec?._Name; } }

        /// <summary>
        /// Goes through GetRefClient on every read instead of the _itemRec cache.
        /// </summary>
        [Reporting]
        public InvItemClient InvItem
        {
            get { return ClientHelper.GetRefClient<InvItemClient>(_CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); }
        }

        /// <summary>
        /// Employee is part of the row key alongside project, category type, category and item.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Key]
        [DisplayAttribute(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee { get { return _Employee; } }

        /// <summary>
        /// Name resolved on each read from _Employee.
        /// </summary>
        [DisplayAttribute(Name = "EmployeeName", ResourceType = typeof(ProjectTransClientText))]
        [NoSQL]
        public string EmployeeName { get { return ClientHelper.GetName(_CompanyId, typeof(Employee), _Employee); } }

        [Reporting]
        public EmployeeClient EmployeeRef
        {
            get { return ClientHelper.GetRefClient<EmployeeClient>(_CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); }
        }


    }

    /// <summary>
    /// Adds the project category as a key column, along with its name, reporting reference and
    /// three budget figures.
    /// </summary>
    [ClientTable(LabelKey = "ProjectCategorySum", CanDelete = false, CanUpdate = false, CanInsert = false, Backup = false)]
    public class ProjectTransCategorySumClient : ProjectTransCategoryTypeSumClient
    {
        public override int SumVersion
        {
            get
            {
                const int Ver = 3;
                return Ver;
            }
        }

        /// <summary>
        /// Part of the row key together with project and category type.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrCategory))]
        [DisplayAttribute(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        [Key]
        public string PrCategory { get { return _PrCategory; } }

        [DisplayAttribute(Name = "CategoryName", ResourceType = typeof(PrCategoryText))]
        [NoSQL]
        public string CategoryName { get { return ClientHelper.GetName(_CompanyId, typeof(PrCategory), _PrCategory); } }

        /// <summary>
        /// The budget figures are public fields declared in this class, not base-class fields. They
        /// stay 0 unless the code that builds the rows assigns them. The properties below only
        /// expose them read-only.
        /// </summary>
        public double _BudgetQty;
        [DisplayAttribute(Name = "BudgetQty", ResourceType = typeof(ProjectTransClientText))]
        public double BudgetQty { get { return _BudgetQty; } }

        public double _BudgetSales;
        [DisplayAttribute(Name = "BudgetSales", ResourceType = typeof(ProjectTransClientText))]
        public double BudgetSales { get { return _BudgetSales; } }

        public double _BudgetCost;
        [DisplayAttribute(Name = "BudgetCost", ResourceType = typeof(ProjectTransClientText))]
        public double BudgetCost { get { return _BudgetCost; } }

        /// <summary>
        /// Uses the CompanyId property, while the name lookup above uses _CompanyId.
        /// </summary>
        [Reporting]
        public PrCategoryClient CategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }

        /// <summary>
        /// Returns the row itself.
        /// </summary>
        public object CalculatedFields { get { return this; } }
    }

    /// <summary>
    /// First level of the summary chain. It adds the category type key to the project totals of
    /// ProjectTransSumBase.
    /// </summary>
    [ClientTable(LabelKey = "ProjectCategorySum", CanDelete = false, CanUpdate = false, CanInsert = false, Backup = false)]
    public class ProjectTransCategoryTypeSumClient : ProjectTransSumBase
    {
        public override int SumVersion
        {
            get
            {
                const int Ver = 2;
                return Ver;
            }
        }

        /// <summary>
        /// Shown as the CategoryType enum text, obtained by casting _CatType to int.
        /// </summary>
        [DisplayAttribute(Name = "CatType", ResourceType = typeof(PrCategoryText)), Key, AppEnum(EnumName = "CategoryType")]
        public string CatType { get { return AppEnums.CategoryType.ToString((int)_CatType); } }
    }

    /// <summary>
    /// Common columns for all project summary rows: quantity, purchase, cost and sales totals,
    /// computed margins and the project key with its name and reference.
    /// </summary>
    public abstract class ProjectTransSumBase : ProjectTransSum
    {
        [DisplayAttribute(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty { get { return _Qty; } }

        [DisplayAttribute(Name = "Purchase", ResourceType = typeof(ProjectTransCategorySumClientText))]
        public double Purchase { get { return _Purchase; } }

        [DisplayAttribute(Name = "Cost", ResourceType = typeof(ProjectTransCategorySumClientText))]
        public double Cost { get { return _Cost; } }

        [DisplayAttribute(Name = "Sales", ResourceType = typeof(ProjectTransCategorySumClientText))]
        public double Sales { get { return _Sales; } }

        /// <summary>
        /// Computed on each read and not stored. For example, sales 200 and cost 150 give a margin
        /// of 50.
        /// </summary>
        [DisplayAttribute(Name = "Margin", ResourceType = typeof(DCInvoiceText)), NoSQL]
        public double Margin { get { return _Sales - _Cost; } }

        /// <summary>
        /// Margin as a percentage of sales, rounded to two decimals with Math.Round's default
        /// banker's rounding. For example, sales 200 and cost 150 give 50 * 100 / 200 = 25. Sales
        /// of exactly 0 return 0 instead of dividing by zero. A cost above sales gives a negative
        /// ratio, for example sales 100 and cost 130 give -30.
        /// </summary>
        [DisplayAttribute(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText)), NoSQL]
        public double MarginRatio { get { var sales = _Sales; return sales != 0d ? Math.Round((sales - _Cost) * 100d / sales, 2) : 0d; } }

        /// <summary>
        /// The project is the first key column of every summary row.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Key]
        [DisplayAttribute(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        public string Project { get { return _Project; } }

        /// <summary>
        /// Name resolved on each read.
        /// </summary>
        [DisplayAttribute(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText))]
        [NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(_CompanyId, typeof(Project), _Project); } }

        [Reporting]
        public ProjectClient ProjectRef
        {
            get { return ClientHelper.GetRefClient<ProjectClient>(_CompanyId, typeof(Torlatec.DataModel.Project), _Project); }
        }
    }

    /// <summary>
    /// Sorts project transactions by ascending date, then posted-journal id, then voucher, then
    /// project. The dates are compared with explicit &gt; and &lt; checks, and the two integer keys
    /// by subtraction.
    /// </summary>
    public class ProjectTransSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (ProjectTrans)_x;
            var y = (ProjectTrans)_y;
            if (x._Date > y._Date)
                return 1;
            if (x._Date < y._Date)
                return -1;
            // Same-day transactions are grouped by the posting they came from before the voucher
            // is considered.
            var comp = x._JournalPostedId - y._JournalPostedId;
            if (comp != 0)
                return comp;
            comp = x._Voucher - y._Voucher;
            if (comp != 0)
                return comp;
            // The final tie-break uses culture-sensitive string.Compare, which places null
            // projects first.
            return string.Compare(x._Project, y._Project);
        }
    }

    /// <summary>
    /// Column captions for project transactions and related views. Most map one-to-one to a lookup
    /// key, but some keys differ from the property name, such as LineNumber to "LineNo",
    /// SendToOrder to "OrderNumber", PrCategory to "Category", CreditorAccount to "Creditor" and
    /// EmptyAccountOnHold to "EmptyProjectOnHold". Others join several lookups.
    /// </summary>
    public class ProjectTransClientText
    {
        public static string LineNumber
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("LineNo");
            }
        }
        public static string Date
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Date");
            }
        }
        public static string Qty
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Qty");
            }
        }
        public static string Duty
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Duty");
            }
        }
        public static string PurchasePrice
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("PurchasePrice");
            }
        }
        public static string CostPrice
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CostPrice");
            }
        }
        public static string SalesPrice
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("SalesPrice");
            }
        }
        public static string PurchaseAmount
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("PurchaseAmount");
            }
        }
        public static string Completed
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Completed");
            }
        }
        public static string EmptyAccountOnHold
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmptyProjectOnHold");
            }
        }
        public static string ReferenceNumber
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ReferenceNumber");
            }
        }
        public static string SendToOrder
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("OrderNumber");
            }
        }
        public static string CostAmount
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CostValue");
            }
        }
        public static string SalesAmount
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("SalesValue");
            }
        }
        public static string DiscountPct
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("DiscountPct");
            }
        }
        public static string Item
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ItemNumber");
            }
        }
        public static string Text
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Text");
            }
        }
        public static string NumberSerie
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("NumberSerie");
            }
        }
        public static string TransType
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("TransType");
            }
        }
        public static string HasVoucher
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("HasVoucher");
            }
        }
        public static string Project
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Project");
            }
        }
        public static string Unit
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Unit");
            }
        }
        public static string Origin
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Origin");
            }
        }
        public static string PrCategory
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Category");
            }
        }
        public static string PayrollCategory
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("PayrollCategory");
            }
        }
        public static string Employee
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Employee");
            }
        }
        public static string CreditorAccount
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Creditor");
            }
        }
        public static string ProjectName
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ProjectName");
            }
        }
        public static string PayrollCategoryName
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("PayrollCategoryName");
            }
        }
        public static string CreditorName
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CreditorName");
            }
        }
        public static string EmployeeName
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmployeeName");
            }
        }
        public static string CategoryName
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CategoryName");
            }
        }
        public static string Invoiced
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Invoiced");
            }
        }
        /// <summary>
        /// Built from two lookups in the form "Invoiced (CostValue)", with each part localized
        /// separately.
        /// </summary>
        public static string InvoicedCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Invoiced") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string InvoicedOnInvoice
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("InvoicedOnInvoice");
            }
        }
        public static string Invoiceable
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Invoiceable");
            }
        }
        public static string QtyDiff
        {
            get
            {
                // Joins two localized words with ", ". The same pattern produces the other Diff
                // and Budget captions below.
                return Torlatec.ClientTools.Localization.lookup("Qty") + ", " + Torlatec.ClientTools.Localization.lookup("Difference");
            }
        }
        public static string CostDiff
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CostValue") + ", " + Torlatec.ClientTools.Localization.lookup("Difference");
            }
        }
        public static string SalesDiff
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("SalesValue") + ", " + Torlatec.ClientTools.Localization.lookup("Difference");
            }
        }
        public static string BudgetQty
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Qty") + ", " + Torlatec.ClientTools.Localization.lookup("Budget");
            }
        }
        public static string BudgetCost
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("CostValue") + ", " + Torlatec.ClientTools.Localization.lookup("Budget");
            }
        }
        public static string BudgetSales
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("SalesValue") + ", " + Torlatec.ClientTools.Localization.lookup("Budget");
            }
        }
        public static string BudgetInvoiced
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Invoiced") + ", " + Torlatec.ClientTools.Localization.lookup("Budget");
            }
        }
        public static string BudgetInvoicedQty
        {
            get
            {
                // Formats three lookups as "Invoiced, Qty (Budget)", with each word localized.
                return string.Format("{0}, {1} ({2})", Torlatec.ClientTools.Localization.lookup("Invoiced"), Torlatec.ClientTools.Localization.lookup("Qty"), Torlatec.ClientTools.Localization.lookup("Budget"));
            }
        }
        public static string TimeFrom
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("TimeFrom");
            }
        }
        public static string TimeTo
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("TimeTo");
            }
        }
        public static string Task
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Task");
            }
        }
        public static string WIP
        {
            get { return Torlatec.ClientTools.Localization.lookup("WIP"); }
        }
        public static string WIPQty
        {
            // The WIP, expense and invoiced quantity and amount captions join two lookups with a
            // single space.
            get { return Torlatec.ClientTools.Localization.lookup("WIP") + " " + Torlatec.ClientTools.Localization.lookup("Qty"); }
        }
        public static string WIPAmount
        {
            get { return Torlatec.ClientTools.Localization.lookup("WIP") + " " + Torlatec.ClientTools.Localization.lookup("Amount"); }
        }
        public static string ExpensedQty
        {
            get { return Torlatec.ClientTools.Localization.lookup("Expense") + " " + Torlatec.ClientTools.Localization.lookup("Qty"); }
        }
        public static string ExpensedAmount
        {
            get { return Torlatec.ClientTools.Localization.lookup("Expense") + " " + Torlatec.ClientTools.Localization.lookup("Amount"); }
        }
        public static string InvoicedQty
        {
            get { return Torlatec.ClientTools.Localization.lookup("Invoiced") + " " + Torlatec.ClientTools.Localization.lookup("Qty"); }
        }
        public static string InvoicedAmount
        {
            get { return Torlatec.ClientTools.Localization.lookup("Invoiced") + " " + Torlatec.ClientTools.Localization.lookup("Amount"); }
        }
        public static string Remove
        {
            get { return Torlatec.ClientTools.Localization.lookup("Remove"); }
        }
        public static string Debtor
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Debtor");
            }
        }
        public static string PersonInCharge
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("PersonInCharge");
            }
        }
        public static string PersonInChargeName
        {
            get
            {
                // Appends the localized word for Name to the person-in-charge caption.
                return Torlatec.ClientTools.Localization.lookup("PersonInCharge") + " " + Torlatec.ClientTools.Localization.lookup("Name");
            }
        }
        #region PrOnAccountInvoice
        /// <summary>
        /// Captions for the on-account invoice views. Many come in pairs where the second adds a
        /// "(CostValue)" suffix.
        /// </summary>
        public static string OpeningBalance
        {
            get
            {
                // The opening balance uses the "Primo" key.
                return Torlatec.ClientTools.Localization.lookup("Primo");
            }
        }
        public static string OpeningBalanceCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Primo") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string EmployeeFee
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmployeeFee");
            }
        }
        public static string EmployeeFeeCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmployeeFee") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string Expenses
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Expenses");
            }
        }
        public static string ExpensesCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Expenses") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string Adjustment
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Adjustment");
            }
        }
        public static string AdjustmentCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Adjustment") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string ClosingBalance
        {
            get
            {
                // Uses the same "WIP" key as the WIP property, so the closing balance and WIP
                // captions show the same text.
                return Torlatec.ClientTools.Localization.lookup("WIP");
            }
        }
        public static string ClosingBalanceCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("WIP") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string Revenue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Revenue");
            }
        }
        public static string RevenueCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Revenue") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string OnAccount
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("OnAccount");
            }
        }
        public static string TotalInvoiced
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("TotalInvoiced");
            }
        }
        public static string TotalInvoicedCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("TotalInvoiced") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string ProjectForward
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ProjectForward");
            }
        }
        public static string ProjectForwardName
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ProjectForwardName");
            }
        }
        public static string EmployeeFeeJournal
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmployeeFeeJournal");
            }
        }
        public static string EmployeeFeeJournalCostValue
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmployeeFeeJournal") + " (" + Torlatec.ClientTools.Localization.lookup("CostValue") + ")";
            }
        }
        public static string EmployeeHoursJournal
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("EmployeeHoursJournal");
            }
        }
        public static string AutoWIP
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("AutoWIP");
            }
        }
        public static string ProjectGroup
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("ProjectGroup");
            }
        }
        #endregion

        public static string EmployeeHoursPosted
        {
            get
            {
                // Uses the "Hours" key rather than a key named after the property.
                return Torlatec.ClientTools.Localization.lookup("Hours");
            }
        }
        public static string WorkSpace
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("WorkSpace");
            }
        }
        public static string Check
        {
            get
            {
                return Torlatec.ClientTools.Localization.lookup("Check");
            }
        }

    }
    #endregion
}
