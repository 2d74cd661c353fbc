/*
 * Binds a purchase order line: OrderNumber, Item, Text, Qty and Date wrap inherited backing fields
 * and announce each write through the class's own PropertyChanged event, which
 * NotifyPropertyChanged raises only when a handler is attached.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side purchase order line. Attach it to its order with SetMaster, which copies the order
    /// number, currency and rounding.
    /// </summary>
    [ClientTable(LabelKey = "PurchaseLines")]
    public class CreditorOrderLineClient : CreditorOrderLine, INotifyPropertyChanged
    {
        [Display(Name = "OrderNumber", ResourceType = typeof(DCOrderText))]
        public int OrderNumber { get { return _OrderNumber; } set { _OrderNumber = value; NotifyPropertyChanged("OrderNumber"); } }

        /// <summary>
        /// Item returns early when the value is unchanged, so setting the same item again raises no
        /// event; every other setter here notifies even on equal values.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvItem)), Display(Name = "Item", ResourceType = typeof(InventoryText))]
        public string Item { get { return _Item; } set { if (_Item == value) return; _Item = value; NotifyPropertyChanged("Item"); } }

        [StringLength(60), Display(Name = "Text", ResourceType = typeof(InventoryText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        /// <summary>
        /// Qty is a double, so fractional quantities such as 2.5 are kept as given.
        /// </summary>
        [Display(Name = "Qty", ResourceType = typeof(InventoryText))]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }

        /// <summary>
        /// Date and Qty take their captions from InventoryText, not DCOrderText, so changing
        /// DCOrderText.Date or DCOrderText.Qty does not alter these labels.
        /// </summary>
        [Display(Name = "Date", ResourceType = typeof(InventoryText))]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
