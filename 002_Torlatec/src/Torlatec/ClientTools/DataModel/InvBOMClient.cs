using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side bill-of-materials line: a part item with its quantity in a master item.
    /// </summary>
    [ClientTable(LabelKey = "InvBOM")]
    public class InvBOMClient : InvBOM, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "ItemMaster", ResourceType = typeof(InvBOMClientText))]
        public string ItemMaster { get { return _ItemMaster; } set { _ItemMaster = value; NotifyPropertyChanged("ItemMaster"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "ItemPart", ResourceType = typeof(InvBOMClientText))]
        public string ItemPart { get { return _ItemPart; } set { _ItemPart = value; NotifyPropertyChanged("ItemPart"); } }
        [Display(Name = "Qty", ResourceType = typeof(InventoryText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }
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
