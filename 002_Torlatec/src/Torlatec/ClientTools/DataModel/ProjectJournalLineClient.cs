using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project journal line. SetMaster attaches it to a PrJournal (and copies its name to Journal).
    /// </summary>
    [ClientTable(LabelKey = "ProjectJournalLine")]
    public class ProjectJournalLineClient : PrJournalLine, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(PrJournal)), Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText))]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged("Journal"); } }
        [Display(Name = "Date", ResourceType = typeof(ProjectTransClientText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }
        /// <summary>
        /// ProjectName is read from the project cache by this key, so a change raises both.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public string Project { get { return _Project; } set { if (_Project == value) return; _Project = value; NotifyPropertyChanged("Project"); NotifyPropertyChanged("ProjectName"); } }
        [Display(Name = "ProjectName", ResourceType = typeof(ProjectTransClientText)), NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }
        [ForeignKey(ForeignKeyTable = typeof(PrCategory)), Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        public string PrCategory { get { return _PrCategory; } set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse)), Display(Name = "Warehouse", ResourceType = typeof(DCOrderText))]
        public string Warehouse { get { return _Warehouse; } set { _Warehouse = value; NotifyPropertyChanged("Warehouse"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvLocation)), Display(Name = "Location", ResourceType = typeof(DCOrderText))]
        public string Location { get { return _Location; } set { _Location = value; NotifyPropertyChanged("Location"); } }
        [StringLength(60), Display(Name = "Text", ResourceType = typeof(InventoryText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }
        [Display(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }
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
