/*
 * Makes serial or batch records bindable: the Item and Number setters store into inherited backing
 * fields, then raise PropertyChanged so bound views refresh.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side serial number or batch of an item.
    /// </summary>
    [ClientTable(LabelKey = "InvSerieBatch")]
    public class InvSerieBatchClient : InvSerieBatch, INotifyPropertyChanged
    {
        /// <summary>
        /// ForeignKey ties Item to the InvItem table. The setter notifies even when the new value
        /// equals the old one.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        /// <summary>
        /// StringLength(40) only drives validation; the setter itself stores a string of any
        /// length.
        /// </summary>
        [StringLength(40), Display(Name = "Number", ResourceType = typeof(InventoryText))]
        public string Number { get { return _Number; } set { _Number = value; NotifyPropertyChanged("Number"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
