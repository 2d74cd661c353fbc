using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side sales offer (quotation) header. The bindable order fields come from DCOrder.
    /// </summary>
    [ClientTable(LabelKey = "Offers")]
    public class DebtorOfferClient : DebtorOffer, IdKey, TorlatecBaseEntity
    {
        [Display(Name = "OfferNumber", ResourceType = typeof(DCOrderText)), Key]
        public int OfferNumber { get { return _OrderNumber; } set { _OrderNumber = value; NotifyPropertyChanged("OfferNumber"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Debtor)), Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } set { if (_DCAccount == value) return; _DCAccount = value; NotifyPropertyChanged("Account"); NotifyPropertyChanged("Name"); } }
        [Display(Name = "Name", ResourceType = typeof(DCAccountText)), NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }

        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }
    }
}
