using System;
using System.Collections.Generic;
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
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        [StringLength(40), Display(Name = "Number", ResourceType = typeof(InventoryText))]
        public string Number { get { return _Number; } set { _Number = value; NotifyPropertyChanged("Number"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse)), Display(Name = "Warehouse", ResourceType = typeof(DCOrderText))]
        public string Warehouse { get { return _Warehouse; } set { _Warehouse = value; NotifyPropertyChanged("Warehouse"); } }
        [Display(Name = "Date", ResourceType = typeof(InventoryText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }
        [Display(Name = "Expire", ResourceType = typeof(InventoryText))]
        public DateTime Expire { get { return _Expire; } set { _Expire = value; NotifyPropertyChanged("Expire"); } }
        [Display(Name = "Qty", ResourceType = typeof(InventoryText))]
        public double Qty { get { return _Qty; } }
        [Display(Name = "QtySold", ResourceType = typeof(InventoryText))]
        public double QtySold { get { return _QtySold; } }
        [StringLength(40), Display(Name = "Comment", ResourceType = typeof(InventoryText))]
        public string Comment { get { return _Comment; } set { _Comment = value; NotifyPropertyChanged("Comment"); } }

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
