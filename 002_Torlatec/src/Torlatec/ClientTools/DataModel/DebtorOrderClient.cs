using System;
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
        [Display(Name = "OrderNumber", ResourceType = typeof(DCOrderText)), Key]
        public int OrderNumber { get { return _OrderNumber; } set { _OrderNumber = value; NotifyPropertyChanged("OrderNumber"); } }

        /// <summary>
        /// Name is read from the debtor cache by this key, so a change raises both.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Debtor)), Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } set { if (_DCAccount == value) return; _DCAccount = value; NotifyPropertyChanged("Account"); NotifyPropertyChanged("Name"); } }

        [Display(Name = "Name", ResourceType = typeof(DCAccountText)), NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }

        [ForeignKey(ForeignKeyTable = typeof(DebtorPriceList)), Display(Name = "PriceList", ResourceType = typeof(DCAccountText))]
        public string PriceList { get { return _PriceList; } set { _PriceList = value; NotifyPropertyChanged("PriceList"); } }

        [ForeignKey(ForeignKeyTable = typeof(DebtorOrderGroup)), Display(Name = "Group", ResourceType = typeof(DCOrderText))]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }

        public IEnumerable<DebtorOrderLineClient> Lines { get; set; }

        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }
    }
}
