/*
 * Shows packing notes through the debtor invoice client with type code 8, mapped to
 * DebtorDeliveryNote. It has no number of its own, so PackNoteNumber reads the inherited invoice
 * number.
 */
using System;
using Torlatec.ClientTools;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common.Utility;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "PackNotes", CanDelete = false, CanUpdate = true, CanInsert = false)]
    public class DebtorDeliveryNoteClient : DebtorInvoiceClient
    {
        public override byte __DCType() => 8;
        public override Type BaseEntityType()
        {
            return typeof(Torlatec.DataModel.DebtorDeliveryNote);
        }
        [Display(Name = "PackNoteNumber", ResourceType = typeof(DCInvoiceText))]
        public long PackNoteNumber { get { return _InvoiceNumber; } }

    }
}
