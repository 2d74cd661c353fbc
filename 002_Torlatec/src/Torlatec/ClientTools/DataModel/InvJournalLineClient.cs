/*
 * Wraps the inventory journal line's fields in properties that raise change notifications, with
 * labels taken from InvJournalLineLineText. Item and Warehouse skip unchanged assignments. A new
 * warehouse also clears Location and raises events for both, so a bound location picker refreshes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side inventory journal line. SetMaster attaches it to an InvJournal.
    /// </summary>
    [ClientTable(LabelKey = "InvJournalLine")]
    public class InvJournalLineClient : InvJournalLine, INotifyPropertyChanged
    {
        /// <summary>
        /// Notifies on every assignment.
        /// </summary>
        [Display(Name = "Date", ResourceType = typeof(InvJournalLineLineText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }

        /// <summary>
        /// The string == comparison means assigning the same item raises no event.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InvJournalLineLineText))]
        public string Item { get { return _Item; } set { if (_Item == value) return; _Item = value; NotifyPropertyChanged("Item"); } }

        /// <summary>
        /// Quantity is stored as given; no range is enforced here.
        /// </summary>
        [Display(Name = "Qty", ResourceType = typeof(InvJournalLineLineText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }

        /// <summary>
        /// At most 60 characters.
        /// </summary>
        [StringLength(60), Display(Name = "Text", ResourceType = typeof(InvJournalLineLineText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        /// <summary>
        /// Location belongs to the warehouse, so a change of warehouse clears it.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse)), Display(Name = "Warehouse", ResourceType = typeof(InvJournalLineLineText))]
        public string Warehouse { get { return _Warehouse; } set { if (ClientHelper.KeyEqual(_Warehouse, value)) return; _Warehouse = value; _Location = null; NotifyPropertyChanged("Warehouse"); NotifyPropertyChanged("Location"); } }

        /// <summary>
        /// The setter does not check the location against the warehouse. The Warehouse setter
        /// clears _Location directly and raises "Location" itself.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvLocation)), Display(Name = "Location", ResourceType = typeof(InvJournalLineLineText))]
        public string Location { get { return _Location; } set { _Location = value; NotifyPropertyChanged("Location"); } }

        /// <summary>
        /// Linked to the Employee table; notifies on every assignment.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(InvJournalLineLineText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }

        /// <summary>
        /// Raised by NotifyPropertyChanged for bound views.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // Does nothing when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
