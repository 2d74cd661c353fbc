using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side payroll category, keyed by Number.
    /// </summary>
    [ClientTable(LabelKey = "EmpPayrollCategory")]
    public class EmpPayrollCategoryClient : EmpPayrollCategory, INotifyPropertyChanged
    {
        [StringLength(20), Display(Name = "Number", ResourceType = typeof(EmployeeText)), Key, Required]
        public string Number { get { return _Number; } set { _Number = value; NotifyPropertyChanged("Number"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(EmployeeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [Display(Name = "CostPrice", ResourceType = typeof(ProjectTransClientText))]
        public double Rate { get { return _Rate; } set { _Rate = value; NotifyPropertyChanged("Rate"); } }
        [Display(Name = "SalesPrice", ResourceType = typeof(ProjectTransClientText))]
        public double SalesPrice { get { return _SalesPrice; } set { _SalesPrice = value; NotifyPropertyChanged("SalesPrice"); } }
        [ForeignKey(ForeignKeyTable = typeof(PrCategory)), Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        public string PrCategory { get { return _PrCategory; } set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }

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
