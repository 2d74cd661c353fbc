using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project category, keyed by Number.
    /// </summary>
    [ClientTable(LabelKey = "PrCategory")]
    public class PrCategoryClient : PrCategory, INotifyPropertyChanged
    {
        [StringLength(20), Display(Name = "Number", ResourceType = typeof(PrCategoryText)), Key, Required]
        public string Number { get { return _Number; } set { _Number = value; NotifyPropertyChanged("Number"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(PrCategoryText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [Display(Name = "CostPrice", ResourceType = typeof(ProjectTransClientText))]
        public double CostPrice { get { return _CostPrice; } set { _CostPrice = value; NotifyPropertyChanged("CostPrice"); } }
        [Display(Name = "SalesPrice", ResourceType = typeof(ProjectTransClientText))]
        public double SalesPrice { get { return _SalesPrice; } set { _SalesPrice = value; NotifyPropertyChanged("SalesPrice"); } }
        [Display(Name = "Invoiceable", ResourceType = typeof(PrCategoryText))]
        public bool Invoiceable { get { return _Invoiceable; } set { _Invoiceable = value; NotifyPropertyChanged("Invoiceable"); } }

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
