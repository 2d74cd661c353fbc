/*
 * Exposes a purchase order header for binding: OrderNumber, Account and PriceList wrap inherited
 * backing fields and report writes through the inherited NotifyPropertyChanged, while Lines
 * carries the order's lines as a plain collection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side purchase order header. The bindable order fields (Remark, Payment, Currency ...)
    /// and PropertyChanged come from DCOrder; this adds the creditor-side keys and references.
    /// </summary>
    [ClientTable(LabelKey = "PurchaseOrders")]
    public class CreditorOrderClient : CreditorOrder, INotifyPropertyChanged, IdKey, TorlatecBaseEntity
    {
        [Display(Name = "OrderNumber", ResourceType = typeof(DCOrderText)), Key]
        public int OrderNumber { get { return _OrderNumber; } set { _OrderNumber = value; NotifyPropertyChanged("OrderNumber"); } }

        /// <summary>
        /// Account stores into _DCAccount and returns early on an equal value, so assigning the
        /// same creditor again raises no change event, unlike OrderNumber and PriceList.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Creditor)), Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } set { if (_DCAccount == value) return; _DCAccount = value; NotifyPropertyChanged("Account"); } }

        [ForeignKey(ForeignKeyTable = typeof(CreditorPriceList)), Display(Name = "PriceList", ResourceType = typeof(DCAccountText))]
        public string PriceList { get { return _PriceList; } set { _PriceList = value; NotifyPropertyChanged("PriceList"); } }

        /// <summary>
        /// Lines raises no change notification, so a binding sees a replaced collection only when
        /// it reads the property again.
        /// </summary>
        public IEnumerable<CreditorOrderLineClient> Lines { get; set; }
    }
}
