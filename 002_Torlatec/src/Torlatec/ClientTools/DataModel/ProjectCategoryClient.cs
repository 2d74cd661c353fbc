using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side cost/sales charge of one category on one project.
    /// </summary>
    [ClientTable(LabelKey = "ProjectCategory")]
    public class ProjectCategoryClient : ProjectCategory, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText)), Key]
        public string Project { get { return _Project; } set { _Project = value; NotifyPropertyChanged("Project"); } }
        [ForeignKey(ForeignKeyTable = typeof(PrCategory)), Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText)), Key]
        public string PrCategory { get { return _PrCategory; } set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); } }
        [Display(Name = "CostPctCharge", ResourceType = typeof(ProjectTransClientText))]
        public double CostPctCharge { get { return _CostPctCharge; } set { _CostPctCharge = value; NotifyPropertyChanged("CostPctCharge"); } }
        [Display(Name = "CostAmountCharge", ResourceType = typeof(ProjectTransClientText))]
        public double CostAmountCharge { get { return _CostAmountCharge; } set { _CostAmountCharge = value; NotifyPropertyChanged("CostAmountCharge"); } }
        [Display(Name = "SalesPctCharge", ResourceType = typeof(ProjectTransClientText))]
        public double SalesPctCharge { get { return _SalesPctCharge; } set { _SalesPctCharge = value; NotifyPropertyChanged("SalesPctCharge"); } }
        [Display(Name = "SalesAmountCharge", ResourceType = typeof(ProjectTransClientText))]
        public double SalesAmountCharge { get { return _SalesAmountCharge; } set { _SalesAmountCharge = value; NotifyPropertyChanged("SalesAmountCharge"); } }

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
