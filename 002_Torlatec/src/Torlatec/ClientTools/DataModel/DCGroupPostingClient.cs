using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side revenue/cost/VAT accounts of a debtor or creditor group per item group.
    /// </summary>
    [ClientTable(LabelKey = "DCGroupPosting")]
    public class DCGroupPostingClient : DCGroupPosting, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(InvGroup)), Display(Name = "Group", ResourceType = typeof(InventoryText))]
        public string InvGroup { get { return _InvGroup; } set { _InvGroup = value; NotifyPropertyChanged("InvGroup"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLAccount)), Display(Name = "RevenueAccount", ResourceType = typeof(DCGroupText))]
        public string RevenueAccount { get { return _RevenueAccount; } set { _RevenueAccount = value; NotifyPropertyChanged("RevenueAccount"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLAccount)), Display(Name = "CostAccount", ResourceType = typeof(DCGroupText))]
        public string CostAccount { get { return _CostAccount; } set { _CostAccount = value; NotifyPropertyChanged("CostAccount"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLVat)), Display(Name = "Vat", ResourceType = typeof(DCGroupText))]
        public string Vat { get { return _Vat; } set { _Vat = value; NotifyPropertyChanged("Vat"); } }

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
