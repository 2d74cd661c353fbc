/*
 * Exposes the debtor order header's fields as properties that raise change notifications through
 * the inherited NotifyPropertyChanged. OrderNumber is marked as the key, and Account and PriceList
 * are tied to their lookup tables. The debtor is not stored; it is resolved from the current
 * account each time it is read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side sales order header. The bindable order fields (Remark, Payment, Currency ...)
    /// and PropertyChanged come from DCOrder; this adds the debtor-side keys and references.
    /// </summary>
    [ClientTable(LabelKey = "Orders")]
    public class DebtorOrderClient : DebtorOrder, INotifyPropertyChanged, IdKey, TorlatecBaseEntity
    {
        /// <summary>
        /// The setter raises "OrderNumber" on every assignment, even when the value is unchanged.
        /// </summary>
        [Display(Name = "OrderNumber", ResourceType = typeof(DCOrderText)), Key]
        public int OrderNumber { get { return _OrderNumber; } set { _OrderNumber = value; NotifyPropertyChanged("OrderNumber"); } }

        /// <summary>
        /// An assignment equal to the current account returns early, so no "Account" event is
        /// raised.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Debtor)), Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } set { if (_DCAccount == value) return; _DCAccount = value; NotifyPropertyChanged("Account"); } }

        /// <summary>
        /// Unlike Account, this setter notifies on every assignment.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(DebtorPriceList)), Display(Name = "PriceList", ResourceType = typeof(DCAccountText))]
        public string PriceList { get { return _PriceList; } set { _PriceList = value; NotifyPropertyChanged("PriceList"); } }

        /// <summary>
        /// A plain auto-property, so assigning it raises no PropertyChanged.
        /// </summary>
        public IEnumerable<DebtorOrderLineClient> Lines { get; set; }

        /// <summary>
        /// Looked up on each read through ClientHelper.GetRefClient, using CompanyId and the
        /// current _DCAccount.
        /// </summary>
        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }
    }
}
