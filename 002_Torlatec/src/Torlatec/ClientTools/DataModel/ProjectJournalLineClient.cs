/*
 * Makes project journal lines bindable. Each redeclared property writes its inherited backing
 * field and calls NotifyPropertyChanged, which raises PropertyChanged when a handler is attached.
 * ForeignKey attributes tie Project, PrCategory, Employee, Item, Warehouse and Location to their
 * tables. Display attributes take labels from ProjectTransClientText, InventoryText and
 * DCOrderText.
 */
using System;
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
        /// <summary>
        /// Date stores any DateTime, including default(DateTime), and notifies on every assignment.
        /// </summary>
        [Display(Name = "Date", ResourceType = typeof(ProjectTransClientText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }
        /// <summary>
        /// Only Project returns early on an equal value, so assigning "P1" twice raises
        /// PropertyChanged once. The other setters notify on every assignment.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public string Project { get { return _Project; } set { if (_Project == value) return; _Project = value; NotifyPropertyChanged("Project"); } }
        [ForeignKey(ForeignKeyTable = typeof(PrCategory)), Display(Name = "PrCategory", ResourceType = typeof(ProjectTransClientText))]
        public string PrCategory { get { return _PrCategory; } set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        /// <summary>
        /// Warehouse and Location are set independently, so changing Warehouse leaves Location as
        /// it was.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse)), Display(Name = "Warehouse", ResourceType = typeof(DCOrderText))]
        public string Warehouse { get { return _Warehouse; } set { _Warehouse = value; NotifyPropertyChanged("Warehouse"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvLocation)), Display(Name = "Location", ResourceType = typeof(DCOrderText))]
        public string Location { get { return _Location; } set { _Location = value; NotifyPropertyChanged("Location"); } }
        /// <summary>
        /// Qty has no range check here, so negative or zero values are stored and notified as
        /// given.
        /// </summary>
        [Display(Name = "Qty", ResourceType = typeof(ProjectTransClientText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
