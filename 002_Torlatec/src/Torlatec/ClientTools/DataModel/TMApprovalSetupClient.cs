/*
 * Holds a bindable approval-setup row that names an approver for an employee, an employee group
 * and up to five dimension values, valid over a ValidFrom to ValidTo span. Setters store into the
 * inherited fields and raise PropertyChanged. A setter behind a displayed name also raises that
 * name, since EmployeeName, ApproverName and GroupName are resolved on each read through
 * ClientHelper by CompanyId and key. Employee, Approver and the dimension setters return early
 * when the new value equals the current one, while Group and the date setters always notify. The
 * Ref properties resolve the linked records the same way for reporting.
 */
namespace Torlatec.ClientTools.DataModel
{

    /// <summary>
    /// Labels for the approver columns. The other columns borrow their labels from
    /// ProjectTransClientText, DCOrderText, DCOrderGroupText and InvPriceListClientText.
    /// </summary>
    public class TMApprovalSetupText
    {
        public static string Approver { get { return Torlatec.ClientTools.Localization.lookup("Approver"); } }
        public static string ApproverName { get { return Torlatec.ClientTools.Localization.lookup("ApproverName"); } }
    }
    [ClientTable(LabelKey = "ApprovalSetup")]
    public class TMApprovalSetupClient : Torlatec.DataModel.TMApprovalSetup, System.ComponentModel.INotifyPropertyChanged
    {
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee
        {
            get
            {
                return _Employee;
            }
            set
            {
                // The KeyEqual check returns before any notification when the same employee key is
                // assigned again, so bound views are not refreshed for an unchanged value.
                if (ClientHelper.KeyEqual(_Employee, value))
                    return;
                _Employee = value;
                NotifyPropertyChanged("Employee");
                NotifyPropertyChanged("EmployeeName");
            }
        }
        /// <summary>
        /// Not stored. Each read returns the name of the employee with key _Employee in the row's
        /// company.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "EmployeeName", ResourceType = typeof(ProjectTransClientText))]
        [Torlatec.Common.NoSQL()]
        public string EmployeeName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee);
            }
        }
        /// <summary>
        /// Required, unlike Employee and Group, so the annotations demand an approver on every
        /// setup row but allow the employee and group to stay empty.
        /// </summary>
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Approver", ResourceType = typeof(TMApprovalSetupText))]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Approver
        {
            get
            {
                return _Approver;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Approver, value))
                    return;
                _Approver = value;
                NotifyPropertyChanged("Approver");
                NotifyPropertyChanged("ApproverName");
            }
        }
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ApproverName", ResourceType = typeof(TMApprovalSetupText))]
        [Torlatec.Common.NoSQL()]
        public string ApproverName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Employee), _Approver);
            }
        }
        /// <summary>
        /// Exposed as Group but backed by _EmployeeGroup. It has no equality check, so every
        /// assignment raises both Group and GroupName.
        /// </summary>
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.EmployeeGroup))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Group", ResourceType = typeof(DCOrderText))]
        public string Group
        {
            get
            {
                return _EmployeeGroup;
            }
            set
            {
                _EmployeeGroup = value;
                NotifyPropertyChanged("Group");
                NotifyPropertyChanged("GroupName");
            }
        }
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "GroupName", ResourceType = typeof(DCOrderGroupText))]
        [Torlatec.Common.NoSQL()]
        public string GroupName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.EmployeeGroup), _EmployeeGroup);
            }
        }
        /// <summary>
        /// Each dimension maps to its own _Dim field and GLDimType table. The == check compares
        /// strings by value, ordinally and case-sensitively, and returns before notifying when
        /// nothing changed. None of the five carries a Display attribute.
        /// </summary>
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType1))]
        public string Dimension1
        {
            get
            {
                return _Dim1;
            }
            set
            {
                if (_Dim1 == value)
                    return;
                _Dim1 = value;
                NotifyPropertyChanged("Dimension1");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType2))]
        public string Dimension2
        {
            get
            {
                return _Dim2;
            }
            set
            {
                if (_Dim2 == value)
                    return;
                _Dim2 = value;
                NotifyPropertyChanged("Dimension2");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType3))]
        public string Dimension3
        {
            get
            {
                return _Dim3;
            }
            set
            {
                if (_Dim3 == value)
                    return;
                _Dim3 = value;
                NotifyPropertyChanged("Dimension3");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType4))]
        public string Dimension4
        {
            get
            {
                return _Dim4;
            }
            set
            {
                if (_Dim4 == value)
                    return;
                _Dim4 = value;
                NotifyPropertyChanged("Dimension4");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType5))]
        public string Dimension5
        {
            get
            {
                return _Dim5;
            }
            set
            {
                if (_Dim5 == value)
                    return;
                _Dim5 = value;
                NotifyPropertyChanged("Dimension5");
            }
        }
        /// <summary>
        /// ValidFrom is both Key and Required, so the start date is part of the row's identity.
        /// ValidTo has neither attribute, and this class does not compare the two dates.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ValidFrom", ResourceType = typeof(InvPriceListClientText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.DateTime ValidFrom
        {
            get
            {
                return _ValidFrom;
            }
            set
            {
                _ValidFrom = value;
                NotifyPropertyChanged("ValidFrom");
            }
        }
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ValidTo", ResourceType = typeof(InvPriceListClientText))]
        public System.DateTime ValidTo
        {
            get
            {
                return _ValidTo;
            }
            set
            {
                _ValidTo = value;
                NotifyPropertyChanged("ValidTo");
            }
        }
        /// <summary>
        /// The three Ref properties resolve on each read. EmployeeRef and ApproverRef both look in
        /// Employee, with different keys, and EmployeeGroupRef looks in EmployeeGroup.
        /// </summary>
        [Reporting]
        public EmployeeClient EmployeeRef { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); } }
        [Reporting]
        public EmployeeClient ApproverRef { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Torlatec.DataModel.Employee), _Approver); } }
        [Reporting]
        public EmployeeGroupClient EmployeeGroupRef { get { return ClientHelper.GetRefClient<EmployeeGroupClient>(CompanyId, typeof(Torlatec.DataModel.EmployeeGroup), _EmployeeGroup); } }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Reads the event once through the null-conditional operator and raises it only when a
            // handler is attached.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
