using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side employee rate for a payroll category, optionally limited to a project, item or period.
    /// </summary>
    [ClientTable(LabelKey = "EmpPayrollCategoryEmployee")]
    public class EmpPayrollCategoryEmployeeClient : EmpPayrollCategoryEmployee, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(EmpPayrollCategory)), Display(Name = "PayrollCategory", ResourceType = typeof(ProjectTransClientText))]
        public string PayrollCategory { get { return _PayrollCategory; } set { _PayrollCategory = value; NotifyPropertyChanged("PayrollCategory"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public string Project { get { return _Project; } set { _Project = value; NotifyPropertyChanged("Project"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        [Display(Name = "ValidFrom", ResourceType = typeof(ProjectTransClientText))]
        public DateTime ValidFrom { get { return _ValidFrom; } set { _ValidFrom = value; NotifyPropertyChanged("ValidFrom"); } }
        [Display(Name = "ValidTo", ResourceType = typeof(ProjectTransClientText))]
        public DateTime ValidTo { get { return _ValidTo; } set { _ValidTo = value; NotifyPropertyChanged("ValidTo"); } }
        [Display(Name = "CostPrice", ResourceType = typeof(ProjectTransClientText))]
        public double CostPrice { get { return _CostPrice; } set { _CostPrice = value; NotifyPropertyChanged("CostPrice"); } }
        [Display(Name = "SalesPrice", ResourceType = typeof(ProjectTransClientText))]
        public double SalesPrice { get { return _SalesPrice; } set { _SalesPrice = value; NotifyPropertyChanged("SalesPrice"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
