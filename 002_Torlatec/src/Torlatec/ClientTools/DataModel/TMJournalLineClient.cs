/*
 * Holds one bindable line of a weekly time or mileage journal: a Date snapped to the Monday of its
 * week, seven day quantities Day1 to Day7, and the project, task, payroll category and employee
 * they are booked to. Setters write the inherited TMJournalLine fields and raise PropertyChanged.
 * They also name derived properties such as Total, ProjectName, PayrollCategoryName and
 * InternalType so bound views re-read them. Period and Total are computed from stored fields on
 * each read. Per-day sales and cost prices sit in plain properties and are combined with the day
 * quantities in TotalSalesPrice, TotalCostPrice and the day-indexed helpers.
 * GetMileageFormattedText builds multi-line text from a purpose, two addresses and a vehicle
 * number.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common.User;

#nullable enable

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Journallines")]
    public class TMJournalLineClient : TMJournalLine, INotifyPropertyChanged
    {
        string _period;
        /// <summary>
        /// Holds the last result of the Total getter, which overwrites it on every read.
        /// </summary>
        double _Total;
        /// <summary>
        /// Backs the NoSQL-marked ErrorInfo property shown under the SystemInfo label.
        /// </summary>
        string? _ErrorInfo;

        /// <summary>
        /// Key for the client grid. It reads and writes _RowId directly.
        /// </summary>
        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.VouchersClientText), Name = nameof(VouchersClientText.RowId))]
        [Key]
        public int PrimaryKeyId { get { return _RowId; } set { _RowId = value; NotifyPropertyChanged("PrimaryKeyId"); } }

        /// <summary>
        /// Labelled with the project StartDate text. The setter keeps every stored date on a week
        /// boundary.
        /// </summary>
        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectText), Name = nameof(ProjectText.StartDate))]
        public DateTime Date
        {
            get
            {
                return this._Date;
            }
            set
            {
                var d = value;
                // Monday is the stored start of the week, so any other day is moved back to the
                // Monday before it.
                if (d.DayOfWeek != DayOfWeek.Monday)
                {
                    // Counts the days back to Monday, adding 7 so the result is never negative.
                    // Thursday (4) gives (4-1+7)%7 = 3, so the date moves back three days. Sunday
                    // (0) gives (0-1+7)%7 = 6, so Sunday belongs to the week that began six days
                    // earlier. AddDays keeps the time of day.
                    int diff = (((int)d.DayOfWeek) - ((int)DayOfWeek.Monday) + 7) % 7;
                    this._Date = d.AddDays(-diff);
                }
                else
                    this._Date = d;
                NotifyPropertyChanged("Date");
            }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText), Name = nameof(GLDailyJournalText.LineNumber))]
        public float LineNumber
        {
            get
            {
                return this._LineNumber;
            }
            set
            {
                this._LineNumber = value;
                NotifyPropertyChanged("LineNumber");
            }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day1))]
        public double Day1
        {
            get { return this._Day1; }
            // Each day setter also raises Total, because Total is the sum of the seven day fields
            // and is only recomputed when it is read.
            set { this._Day1 = value; NotifyPropertyChanged("Day1"); NotifyPropertyChanged("Total"); }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day2))]
        public double Day2
        {
            get { return this._Day2; }
            set { this._Day2 = value; NotifyPropertyChanged("Day2"); NotifyPropertyChanged("Total"); }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day3))]
        public double Day3
        {
            get { return this._Day3; }
            set { this._Day3 = value; NotifyPropertyChanged("Day3"); NotifyPropertyChanged("Total"); }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day4))]
        public double Day4
        {
            get { return this._Day4; }
            set { this._Day4 = value; NotifyPropertyChanged("Day4"); NotifyPropertyChanged("Total"); }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day5))]
        public double Day5
        {
            get { return this._Day5; }
            set { this._Day5 = value; NotifyPropertyChanged("Day5"); NotifyPropertyChanged("Total"); }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day6))]
        public double Day6
        {
            get { return this._Day6; }
            set { this._Day6 = value; NotifyPropertyChanged("Day6"); NotifyPropertyChanged("Total"); }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Day7))]
        public double Day7
        {
            get { return this._Day7; }
            set { this._Day7 = value; NotifyPropertyChanged("Day7"); NotifyPropertyChanged("Total"); }
        }

        [AppEnum(EnumName = "RegistrationType")]
        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.RegistrationType))]
        public string RegistrationType
        {
            get { return AppEnums.RegistrationType.ToString((int)_RegistrationType); }
            set
            {
                // Null is ignored. The text is turned into the enum through its index in
                // AppEnums.RegistrationType, and the event is raised only when the value actually
                // changes.
                if (value == null) return;
                var v = (Torlatec.DataModel.RegistrationType)AppEnums.RegistrationType.IndexOf(value);
                if (v != _RegistrationType)
                {
                    _RegistrationType = v;
                    NotifyPropertyChanged("RegistrationType");
                }
            }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = nameof(TMJournalLineText.Period))]
        [NoSQL]
        public string Period
        {
            get
            {
                // Starts from the stored _Date, normally a Monday because the Date setter snaps to
                // it. The result has the form year, underscore, two-digit week.
                var date = _Date;
                // ISO weeks belong to the year that holds their Thursday, so move the date forward to Thursday before getting the week number.
                var day = DayOfWeek.Thursday - date.DayOfWeek;
                // Only days before Thursday move forward. For the usual Monday, Thursday (4) minus
                // Monday (1) is 3, so the week is read from the Thursday three days later.
                if (day > 0)
                    date = Date.AddDays(day);

                // Weeks start on Monday and week 1 is the first week with at least four days in the new year.
                var week = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                // PadLeft turns single-digit weeks into two digits, so week 7 becomes 07 and
                // periods sort correctly as text. The year is taken from the Thursday, so a Monday
                // late in December whose Thursday falls in January yields the new year with week
                // 01.
                return date.Year.ToString() + "_" + week.ToString().PadLeft(2, '0');
            }
            set
            {
                _period = value;
            }
        }

        [Display(ResourceType = typeof(Torlatec.ClientTools.DataModel.TMJournalLineText), Name = "Total")]
        [NoSQL]
        public double Total
        {
            get 
            {
                // Recomputed from the seven day fields on every read. For example, 7.5 on days 1
                // to 4 and 6 on day 5 gives 30 + 6 = 36.
                _Total = _Day1 + _Day2 + _Day3 + _Day4 + _Day5 + _Day6 +_Day7;
                return _Total;
            }
            set 
            {
                _Total = value;
                NotifyPropertyChanged("Total"); 
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project))]
        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.Project))]
        public string Project
        {
            get
            {
                return this._Project;
            }
            set
            {
                // Assigning null or the current key is ignored, so this setter cannot clear a
                // project once one is set. The comparison is an ordinal string equality.
                if (_Project == value || value == null)
                    return;

                this._Project = value;
                NotifyPropertyChanged("Project");
                NotifyPropertyChanged(nameof(ProjectName));
            }
        }

        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.ProjectName))]
        [NoSQL]
        public string ProjectName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Project), _Project);
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.EmpPayrollCategory))]
        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.PayrollCategory))]
        public string PayrollCategory
        {
            get { return this._PayrollCategory; }
            set
            {
                // Equality is decided by KeyEqual here, unlike the plain == used for Project, and
                // an unchanged key raises nothing.
                if (ClientHelper.KeyEqual(this._PayrollCategory, value))
                    return;

                this._PayrollCategory = value;
                NotifyPropertyChanged("PayrollCategory");
                NotifyPropertyChanged(nameof(PayrollCategoryName));
                // The payroll category drives both the displayed name and the InternalType read
                // from that category record, so both are raised along with the key.
                NotifyPropertyChanged("InternalType");
            }
        }

        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.PayrollCategoryName))]
        [NoSQL]
        public string PayrollCategoryName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.EmpPayrollCategory), _PayrollCategory);
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.Employee))]
        public string Employee
        {
            get { return this._Employee; }
            set
            {
                if (ClientHelper.KeyEqual(this._Employee, value))
                    return;

                this._Employee = value;
                NotifyPropertyChanged("Employee");
                // EmployeeName is derived from _Employee, so it is raised with the key to refresh
                // the name column.
                NotifyPropertyChanged(nameof(EmployeeName));
            }
        }

        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.EmployeeName))]
        [NoSQL]
        public string EmployeeName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee);
            }
        }

        [StringLength(1000)]
        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.Text))]
        public string Text
        {
            get {
                return _Text;
            }
            set {
                _Text = value; NotifyPropertyChanged("Text"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLTransType))]
        [Display(ResourceType = typeof(GLDailyJournalText), Name = nameof(GLDailyJournalText.TransType))]
        public string TransType
        {
            get
            {
                return this._TransType;
            }
            set
            {
                this._TransType = value;
                NotifyPropertyChanged("TransType");
            }
        }

        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.Invoiceable))]
        public bool Invoiceable
        {
            get
            {
                return _Invoiceable;
            }
            set
            {
                _Invoiceable = value;
                NotifyPropertyChanged("Invoiceable");
            }
        }

        [StringLength(200)]
        [Display(ResourceType = typeof(TMJournalLineText), Name = nameof(TMJournalLineText.AddressFrom))]
        public string AddressFrom
        {
            get
            {
                return _AddressFrom;
            }
            set
            {
                // While the line's type is Hours, any value is discarded and null is stored
                // instead. The check uses the type at the moment of assignment, so
                // RegistrationType has to be set before the address and vehicle fields. Switching
                // to Hours later does not clear values already stored.
                if (_RegistrationType == Torlatec.DataModel.RegistrationType.Hours)
                    _AddressFrom = null;
                else
                    _AddressFrom = value;
                NotifyPropertyChanged("AddressFrom");
            }
        }

        [StringLength(200)]
        [Display(ResourceType = typeof(TMJournalLineText), Name = nameof(TMJournalLineText.AddressTo))]
        public string? AddressTo
        {
            get
            {
                return _AddressTo;
            }
            set
            {
                // Follows the same Hours rule as AddressFrom and is forced to null on Hours lines.
                if (_RegistrationType == Torlatec.DataModel.RegistrationType.Hours)
                    _AddressTo = null;
                else
                    _AddressTo = value;
                NotifyPropertyChanged("AddressTo");
            }
        }

        [StringLength(20)]
        [Display(ResourceType = typeof(TMJournalLineText), Name = nameof(TMJournalLineText.VechicleRegNo))]
        public string? VechicleRegNo
        {
            get
            {
                return _VechicleRegNo;
            }
            set
            {
                // Follows the same Hours rule, with at most 20 characters allowed by the
                // StringLength attribute.
                if (_RegistrationType == Torlatec.DataModel.RegistrationType.Hours)
                    _VechicleRegNo = null;
                else
                    _VechicleRegNo = value;
                NotifyPropertyChanged("VechicleRegNo");
            }
        }

        /// <summary>
        /// Per-day unit sales price. It is a plain auto-property that raises no change event and is
        /// paired with the day of the same number in TotalSalesPrice and GetPricesDayN.
        /// </summary>
        public double SalesPriceDay1
        {
            get;
            set;
        }

        public double SalesPriceDay2
        {
            get;
            set;
        }

        public double SalesPriceDay3
        {
            get;
            set;
        }

        public double SalesPriceDay4
        {
            get;
            set;
        }

        public double SalesPriceDay5
        {
            get;
            set;
        }

        public double SalesPriceDay6
        {
            get;
            set;
        }

        public double SalesPriceDay7
        {
            get;
            set;
        }

        /// <summary>
        /// Per-day unit cost price, matched to the day of the same number for TotalCostPrice and
        /// GetPricesDayN.
        /// </summary>
        public double CostPriceDay1
        {
            get;
            set;
        }

        public double CostPriceDay2
        {
            get;
            set;
        }

        public double CostPriceDay3
        {
            get;
            set;
        }

        public double CostPriceDay4
        {
            get;
            set;
        }

        public double CostPriceDay5
        {
            get;
            set;
        }

        public double CostPriceDay6
        {
            get;
            set;
        }

        public double CostPriceDay7
        {
            get;
            set;
        }

        public double TotalCostPrice
        {
            get
            {
                // Sums quantity times unit cost for each day. For example, 8 at 50 on day 1 and 4
                // at 60 on day 2, with all others zero, gives 400 + 240 = 640.
                return (_Day1 * CostPriceDay1) + (_Day2 * CostPriceDay2) + (_Day3 * CostPriceDay3) + (_Day4 * CostPriceDay4) + (_Day5 * CostPriceDay5) + (_Day6 * CostPriceDay6) + (_Day7 * CostPriceDay7);
            }
        }

        public double TotalSalesPrice
        {
            get
            {
                // The same sum using the sales prices, so a day with zero quantity adds nothing
                // whatever its price.
                return (_Day1 * SalesPriceDay1) + (_Day2 * SalesPriceDay2) + (_Day3 * SalesPriceDay3) + (_Day4 * SalesPriceDay4) + (_Day5 * SalesPriceDay5) + (_Day6 * SalesPriceDay6) + (_Day7 * SalesPriceDay7);
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.ProjectTask))]
        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.Task))]
        public string Task
        {
            get
            {
                return this._Task;
            }
            set
            {
                // No equality guard here. Each assignment also raises WorkSpace, which is kept
                // paired with the task in bound views.
                this._Task = value;
                NotifyPropertyChanged("Task");
                NotifyPropertyChanged(nameof(WorkSpace));
            }
        }


        [ForeignKey(ForeignKeyTable = typeof(PrWorkSpace))]
        [Display(ResourceType = typeof(ProjectTransClientText), Name = nameof(ProjectTransClientText.WorkSpace))]
        public string WorkSpace
        {
            get
            {
                return this._WorkSpace;
            }
            set
            {
                // KeyEqual returns early on the same key. Otherwise Task is raised too, so the two
                // columns refresh together.
                if (ClientHelper.KeyEqual(this._WorkSpace,value))
                    return;
                this._WorkSpace = value;
                NotifyPropertyChanged("WorkSpace");
                NotifyPropertyChanged(nameof(Task));
            }
        }

        /// <summary>
        /// Enum form of the payroll category's internal type, falling back to None when no category
        /// record resolves. It evaluates PayrollCategoryRef up to twice per read.
        /// </summary>
        [NoSQL]
        public Torlatec.DataModel.InternalType _InternalType
        {
            get
            {
                return (PayrollCategoryRef == null) ? Torlatec.DataModel.InternalType.None : PayrollCategoryRef._InternalType;
            }
        }

        [AppEnum(EnumName = "InternalType")]
        [Display(ResourceType = typeof(EmpPayrollCategoryText), Name = nameof(EmpPayrollCategoryText.InternalType))]
        [NoSQL]
        public string InternalType
        {
            get
            {
                // String form of the same value through AppEnums.InternalType. The name for None
                // is shown when the category is missing.
                return (PayrollCategoryRef == null) ? AppEnums.InternalType.ToString((int)Torlatec.DataModel.InternalType.None) : AppEnums.InternalType.ToString((int)PayrollCategoryRef._InternalType);
            }
        }

        [Display(ResourceType = typeof(GLDailyJournalText), Name = nameof(GLDailyJournalText.JournalPostedId))]
        public int JournalPostedId
        {
            // Has no setter, so the posted-journal id is only ever set through the inherited
            // field.
            get
            {
                return _JournalPostedId;
            }
        }

        [Display(ResourceType = typeof(TMJournalLineText), Name = nameof(TMJournalLineText.CopyLine))]
        public bool CopyLine
        {
            get { return _CopyLine; }
            set { _CopyLine = value; NotifyPropertyChanged("CopyLine"); }
        }

        [Display(ResourceType = typeof(DCTransText), Name = nameof(DCTransText.SystemInfo))]
        [NoSQL]
        public string? ErrorInfo
        {
            get => _ErrorInfo;
            set { _ErrorInfo = value; NotifyPropertyChanged(nameof(ErrorInfo)); }
        }

        /// <summary>
        /// Maps 1 to 7 onto Day1 to Day7. Any other number, including 0, returns 0 rather than
        /// throwing.
        /// </summary>
        public double GetHoursDayN(int day)
        {
            switch (day)
            {
                case 1:
                    return _Day1;
                case 2:
                    return _Day2;
                case 3:
                    return _Day3;
                case 4:
                    return _Day4;
                case 5:
                    return _Day5;
                case 6:
                    return _Day6;
                case 7:
                    return _Day7;
            }
            return 0;
        }

        /// <summary>
        /// Returns the pair (sales price, cost price) for the day, with Item1 as sales and Item2 as
        /// cost. Days outside 1 to 7 give (0, 0).
        /// </summary>
        public Tuple<double, double> GetPricesDayN(int day)
        {
            switch (day)
            {
                case 1:
                    return new Tuple<double, double>(SalesPriceDay1, CostPriceDay1);
                case 2:
                    return new Tuple<double, double>(SalesPriceDay2, CostPriceDay2);
                case 3:
                    return new Tuple<double, double>(SalesPriceDay3, CostPriceDay3);
                case 4:
                    return new Tuple<double, double>(SalesPriceDay4, CostPriceDay4);
                case 5:
                    return new Tuple<double, double>(SalesPriceDay5, CostPriceDay5);
                case 6:
                    return new Tuple<double, double>(SalesPriceDay6, CostPriceDay6);
                case 7:
                    return new Tuple<double, double>(SalesPriceDay7, CostPriceDay7);
            }
            return new Tuple<double, double>(0, 0);
        }

        /// <summary>
        /// These two helpers pick Item2 (cost) or Item1 (sales) from GetPricesDayN, so they share
        /// its 1 to 7 range and its zero fallback.
        /// </summary>
        public double GetCostPricesDayN(int day)
        {
            var price = GetPricesDayN(day);
            return price.Item2;
        }

        public double GetSalesPricesDayN(int day)
        {
            var price = GetPricesDayN(day);
            return price.Item1;
        }

        [Reporting]
        public ProjectClient? ProjectRef
        {
            get { return ClientHelper.GetRefClient<ProjectClient>(CompanyId, typeof(Torlatec.DataModel.Project), _Project); }
        }

        [Reporting]
        public ProjectTaskClient? ProjectTaskRef
        {
            get
            { 
                // The task is found inside its project, so the project record is fetched first.
                // When no project is found, the result is null.
                var project = ClientHelper.GetRecord(CompanyId, typeof(Torlatec.DataModel.Project), _Project);
                if (project != null)
                {
                    // When the record is a full Project, its own tasks are searched with FindTask.
                    // Otherwise ClientHelper.GetServerRef is asked for the ProjectTask keyed by
                    // the project, as an IdKey, and _Task.
                    return (project is Torlatec.DataModel.Project p) ? p.FindTask(_Task) : ClientHelper.GetServerRef<ProjectTaskClient>(project as Torlatec.Common.IdKey, typeof(Torlatec.DataModel.ProjectTask), _Task);
                }
                return null;
            }
        }
    
        [Reporting]
        public EmployeeClient? EmployeeRef
        {
            get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); }
        }
    
        [Reporting]
        public EmpPayrollCategoryClient? PayrollCategoryRef
        {
            // Resolved on each read from CompanyId and _PayrollCategory, and used by both
            // internal-type properties.
            get { return ClientHelper.GetRefClient<EmpPayrollCategoryClient>(CompanyId, typeof(Torlatec.DataModel.EmpPayrollCategory), _PayrollCategory); }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields
        {
            get { return this; }
        }

        [Reporting]
        public CompanyClient CompanyRef
        {
            get { return Global.CompanyRef(this.CompanyId); }
        }

        /// <summary>
        /// Joins the four parts as "prompt: value" entries, one per line, with localized prompts
        /// for Purpose, From, To and VechicleRegNo in that order. Null parts are left out entirely.
        /// For example, purpose "Visit" and from "A" CR LF "B", with the rest null, give "Purpose:
        /// Visit", then a new line, then "From: A, B" in the current language.
        /// </summary>
        public static string GetMileageFormattedText(string purpose, string? fromAddress, string? toAddress, string? vechicleRegNo)
        {
            // The builder from StringBuilderReuse.Create is turned into the result by
            // ToStringAndRelease once every part has been appended.
            var sb = Torlatec.Common.Utility.StringBuilderReuse.Create();
            AppendText(sb, purpose, Torlatec.ClientTools.Localization.lookup("Purpose"));
            AppendText(sb, fromAddress, Torlatec.ClientTools.Localization.lookup("From"));
            AppendText(sb, toAddress, Torlatec.ClientTools.Localization.lookup("To"));
            AppendText(sb, vechicleRegNo, Torlatec.ClientTools.Localization.lookup("VechicleRegNo"));
            return sb.ToStringAndRelease();
        }

        static void AppendText(Torlatec.Common.Utility.StringBuilderReuse sb, string? value, string prompt)
        {
            // A null value adds nothing, but an empty string still adds its prompt followed by an
            // empty value.
            if (value != null)
            {
                // The separator goes only between entries, so the text has no leading or trailing
                // newline.
                if (sb.Length > 0)
                    sb.Append(System.Environment.NewLine);
                sb.Append(prompt).Append(':').Append(' ');
                // CR LF pairs, lone CR and lone LF all become ", ", so each value stays on a
                // single line of the result.
                sb.Append(System.Text.RegularExpressions.Regex.Replace(value, @"\r\n?|\n", ", "));
            }
        }
    }

}
