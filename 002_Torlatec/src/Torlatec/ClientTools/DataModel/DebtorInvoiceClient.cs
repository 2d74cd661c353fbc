/*
 * Three read-only client row types expose posted inventory lines: one for debtor invoices, one for
 * creditor invoices and one for posted production. Each fixes its document type and base entity
 * and adds a reference to its header. Each reference getter checks the line's invoice row id and
 * movement type, then finds the company. On first use it fills a per-company row-id cache through
 * the global session, and it then looks the header up by row id. The cache is stored on the
 * company object, so all lines of one company share it and only the first access pays for the
 * load.
 */
using System;
using Torlatec.DataModel;
using ZenmeTor.System;
using ZenmeTor.Service;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Rows of this table can be updated but not inserted or deleted from the client, and the table
    /// is left out of backup.
    /// </summary>
    [ClientTable(LabelKey = "DebtorInvoiceLines", CanDelete = false, CanUpdate = true, CanInsert = false, Backup = false)]
    public class DebtorInvoiceLines : InvTransInvoice, ITableFieldData
    {
        public override byte __DCType() { return (byte)DCType.DebtorInvoice; }
        public override Type BaseEntityType() { return typeof(DebtorInvTrans); }
        [Reporting]
        public DebtorInvoiceClient InvoiceRef
        {
            get
            {
                // A zero row id or a line of another movement type has no debtor invoice header,
                // so null is returned before any company or cache work is done.
                if (_InvoiceRowId == 0 || _MovementType != (byte)DCType.DebtorInvoice)
                    return null;
                var comp = Company.Get(_CompanyId);
                if (comp == null)
                    return null;
                // The cache is created and loaded only while the company has none; every later
                // call for that company reuses the same cache.
                if (comp.DebtorInvoices == null)
                {
                    var api = Session.GlobalSession;
                    // Without a global session nothing can be queried, so null is returned and the
                    // cache stays unset, letting a later call try again.
                    if (api == null)
                        return null;
                    comp.DebtorInvoices = new IRowIdCache<DebtorInvoiceClient>();
                    comp.DebtorInvoices.Load(new QueryAPI(api, comp));
                }
                return comp.DebtorInvoices.Get(_InvoiceRowId);
            }
        }
    }

    [ClientTable(LabelKey = "CreditorInvoiceLines", CanDelete = false, CanUpdate = true, CanInsert = false, Backup = false)]
    public class CreditorInvoiceLines : InvTransInvoice, ITableFieldData
    {
        public override byte __DCType() { return (byte)DCType.CreditorInvoice; }
        public override Type BaseEntityType() { return typeof(CreditorInvTrans); }
        [Reporting]
        public CreditorInvoiceClient InvoiceRef
        {
            get
            {
                // Same rule as the debtor case, but tied to the creditor invoice movement type and
                // to the company's creditor invoice cache.
                if (_InvoiceRowId == 0 || _MovementType != (byte)DCType.CreditorInvoice)
                    return null;
                var comp = Company.Get(_CompanyId);
                if (comp == null)
                    return null;
                if (comp.CreditorInvoices == null)
                {
                    var api = Session.GlobalSession;
                    if (api == null)
                        return null;
                    comp.CreditorInvoices = new IRowIdCache<CreditorInvoiceClient>();
                    comp.CreditorInvoices.Load(new QueryAPI(api, comp));
                }
                return comp.CreditorInvoices.Get(_InvoiceRowId);
            }
        }
    }

    [ClientTable(LabelKey = "ProductionPostedLines", CanDelete = false, CanUpdate = true, CanInsert = false, Backup = false)]
    public class ProductionPostedTransClient : InvTransInvoice, ITableFieldData
    {
        public override byte __DCType() { return (byte)DCType.Production; }
        public override Type BaseEntityType() { return typeof(ProductionPostedTrans); }
        [Reporting]
        public ProductionPostedClient ProductionPostedRef
        {
            get
            {
                // The posted production header is looked up by the invoice row id, so a zero
                // row id gives null.
                if (_InvoiceRowId == 0 || _MovementType != (byte)DCType.Production)
                    return null;
                var comp = Company.Get(_CompanyId);
                if (comp == null)
                    return null;
                // Posted productions use the same lazy per-company loading, and the header is
                // found by the line's invoice row id.
                if (comp.ProductionsPosted == null)
                {
                    var api = Session.GlobalSession;
                    if (api == null)
                        return null;
                    comp.ProductionsPosted = new IRowIdCache<ProductionPostedClient>();
                    comp.ProductionsPosted.Load(new QueryAPI(api, comp));
                }
                return comp.ProductionsPosted.Get(_InvoiceRowId);
            }
        }
    }
}
