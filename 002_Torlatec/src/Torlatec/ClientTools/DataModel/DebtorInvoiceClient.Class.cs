using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Debtor-side view of a posted invoice, keyed by row id and account.
    /// </summary>
    [ClientTable(LabelKey = "DebtorInvoice")]
    public class DebtorInvoiceClient : DCInvoiceClient
    {
        public override byte __DCType() { return 1; }
        public override System.Type BaseEntityType()
        {
            return typeof(Torlatec.DataModel.DebtorInvoice);
        }
        [Key, NoSQL]
        public int PrimaryKeyId { get { return RowId; } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Debtor)), Display(Name = "DAccount", ResourceType = typeof(GLTableText)), Key]
        public string Account { get { return _DCAccount; } }
        [Display(Name = "Name", ResourceType = typeof(GLTableText)), NoSQL]
        public string Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }

        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount); } }
        public IEnumerable<DebtorInvoiceLines> InvoiceLines { get; set; }
    }
}
