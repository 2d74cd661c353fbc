using System;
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
        /// Name is read from the creditor cache by this key, so a change raises both.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Creditor)), Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } set { if (_DCAccount == value) return; _DCAccount = value; NotifyPropertyChanged("Account"); NotifyPropertyChanged("Name"); } }

        [Display(Name = "Name", ResourceType = typeof(DCAccountText)), NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Creditor), _DCAccount); } }

        [ForeignKey(ForeignKeyTable = typeof(CreditorPriceList)), Display(Name = "PriceList", ResourceType = typeof(DCAccountText))]
        public string PriceList { get { return _PriceList; } set { _PriceList = value; NotifyPropertyChanged("PriceList"); } }

        [ForeignKey(ForeignKeyTable = typeof(CreditorOrderGroup)), Display(Name = "Group", ResourceType = typeof(DCOrderText))]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }

        public IEnumerable<CreditorOrderLineClient> Lines { get; set; }

        [Reporting]
        public CreditorClient Creditor { get { return ClientHelper.GetRefClient<CreditorClient>(CompanyId, typeof(Torlatec.DataModel.Creditor), _DCAccount); } }
    }
}
