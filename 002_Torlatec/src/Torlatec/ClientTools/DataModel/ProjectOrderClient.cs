/*
 * Presents project orders to the client as debtor-side rows that can be updated but not inserted
 * or deleted. It reports type code 12 and maps to the ProjectOrder data-model type. The account
 * name, project name, referenced debtor and order group are looked up through ClientHelper by
 * company and code. Sales value and margin ratio come from the row's net amount and cost value,
 * while OrderGroup and Offer are the editable fields and raise change notifications.
 */
using System;
using System.Collections;
using Torlatec.ClientTools;
using Torlatec.Common;
using System.Collections.Generic;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "ProjectOrders", CanDelete = false, CanUpdate = true, CanInsert = false)]
    public class ProjectOrderClient : DCInvoiceClient, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType() => 12;
        public override System.Type BaseEntityType()
        {
            return typeof(Torlatec.DataModel.ProjectOrder);
        }
        [Key]
        [NoSQL]
        public int PrimaryKeyId { get { return RowId; } }
        
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Debtor))]
        [Display(Name = "DAccount", ResourceType = typeof(GLTableText))]
        [Key]
        public string Account { get { return _DCAccount; } }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string Name  {get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }

        [Display(Name = "Name", ResourceType = typeof(ProjectText))]
        [NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }

        [Display(Name = "CostValue", ResourceType = typeof(InventoryText))]
        public double CostValue { get { return _CostValue; } }

        [Display(Name = "Margin", ResourceType = typeof(DCInvoiceText))]
        [NoSQL]
        public double Margin { get { return _Margin; } }

        [Display(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText))]
        [NoSQL]
        public double MarginRatio { get 
            {
                double sales = _NetAmountCur;
                // A zero net amount returns 0 instead of dividing by zero.
                if (sales == 0)
                    return 0;
                // Margin as a percentage of sales, rounded to two decimals. For example, sales 200
                // and cost 150 give (50 × 100) / 200 = 25.00, and a cost above sales gives a
                // negative ratio.
                return Math.Round(((sales - _CostValue) * 100d) / sales, 2);
            } 
        }

        [Display(Name = "SalesValue", ResourceType = typeof(DCOrderText))]
        public double SalesValue { get { return _NetAmountCur; } }

        [Display(Name = "OrderGroup", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.DebtorOrderGroup))]
        public string OrderGroup { get => _OrderGroup; set { _OrderGroup = value; NotifyPropertyChanged("OrderGroup"); } }

        [Display(Name = "Offer", ResourceType = typeof(DCOrderText))]
        public int Offer { get => _Offer; set { _Offer = value; NotifyPropertyChanged("Offer"); } }

        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }

        [Reporting]
        public DebtorOrderGroupClient OrderGroupRef { get { return ClientHelper.GetRefClient<DebtorOrderGroupClient>(CompanyId, typeof(Torlatec.DataModel.DebtorOrderGroup), _OrderGroup); } }
        public IEnumerable<DebtorInvoiceLines> InvoiceLines { get; set; }
    }
}
