using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side invoice proposal on a project. The bindable order fields come from DCOrder.
    /// </summary>
    [ClientTable(LabelKey = "ProjectInvoiceProposal")]
    public class ProjectInvoiceProposalClient : ProjectInvoiceProposal, IdKey, TorlatecBaseEntity
    {
        [Display(Name = "OrderNumber", ResourceType = typeof(DCOrderText)), Key]
        public int OrderNumber { get { return _OrderNumber; } set { _OrderNumber = value; NotifyPropertyChanged("OrderNumber"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Debtor)), Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } set { if (_DCAccount == value) return; _DCAccount = value; NotifyPropertyChanged("Account"); NotifyPropertyChanged("Name"); } }
        [Display(Name = "Name", ResourceType = typeof(DCAccountText)), NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }

        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }
    }
}
