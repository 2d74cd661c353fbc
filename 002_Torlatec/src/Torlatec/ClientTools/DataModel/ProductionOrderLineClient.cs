using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side component line of a production order.
    /// </summary>
    [ClientTable(LabelKey = "ProductionLines")]
    public class ProductionOrderLineClient : ProductionOrderLine, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        [StringLength(60), Display(Name = "Text", ResourceType = typeof(InventoryText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }
        [Display(Name = "Qty", ResourceType = typeof(InventoryText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }
        [Display(Name = "CostPrice", ResourceType = typeof(InventoryText))]
        public double CostPrice { get { return _CostPrice; } set { _CostPrice = value; NotifyPropertyChanged("CostPrice"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse)), Display(Name = "Warehouse", ResourceType = typeof(DCOrderText))]
        public string Warehouse { get { return _Warehouse; } set { _Warehouse = value; NotifyPropertyChanged("Warehouse"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvLocation)), Display(Name = "Location", ResourceType = typeof(DCOrderText))]
        public string Location { get { return _Location; } set { _Location = value; NotifyPropertyChanged("Location"); } }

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
