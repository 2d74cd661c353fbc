using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side sales order line. Attach it to its order with SetMaster, which copies the order
    /// number, currency and rounding.
    /// </summary>
    [ClientTable(LabelKey = "OrderLine")]
    public class DebtorOrderLineClient : DebtorOrderLine, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { if (_Item == value) return; _Item = value; NotifyPropertyChanged("Item"); } }

        [StringLength(60), Display(Name = "Text", ResourceType = typeof(InventoryText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        [Display(Name = "Qty", ResourceType = typeof(InventoryText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); NotifyPropertyChanged("Total"); } }

        [Display(Name = "Price", ResourceType = typeof(InventoryText))]
        public double Price { get { return _Price; } set { _Price = value; NotifyPropertyChanged("Price"); NotifyPropertyChanged("Total"); } }

        [Display(Name = "DiscountPct", ResourceType = typeof(DCOrderText))]
        public double DiscountPct { get { return _DiscountPct; } set { _DiscountPct = value; NotifyPropertyChanged("DiscountPct"); NotifyPropertyChanged("Total"); } }

        /// <summary>
        /// The line amount in the order currency: (price - unit discount) * qty less the
        /// percentage, as DCOrderLine._Amount computes it.
        /// </summary>
        [Display(Name = "Total", ResourceType = typeof(InventoryText)), NoSQL]
        public double Total { get { return _Amount; } }

        /// <summary>
        /// Cost of the whole line: cost price times quantity, rounded to 2 decimals.
        /// </summary>
        public double _CostPriceLine { get { return Math.Round(_CostPrice * _Qty, 2); } }

        [Display(Name = "Date", ResourceType = typeof(InventoryText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }

        [StringLength(500), Display(Name = "Note", ResourceType = typeof(DCOrderText))]
        public string Note { get { return _Note; } set { _Note = value; NotifyPropertyChanged("Note"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
