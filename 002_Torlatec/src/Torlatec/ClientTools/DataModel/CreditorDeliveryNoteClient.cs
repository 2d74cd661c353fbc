/*
 * Presents a creditor invoice record in pack-note terms. It inherits every invoice member, reports
 * 9 from __DCType and CreditorDeliveryNote as its base entity type, and exposes the invoice number
 * as a pack note number.
 */
using System;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using ZenmeTor.System;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "CreditorPackNote", CanDelete = false, CanUpdate = true, CanInsert = false)]
    public class CreditorDeliveryNoteClient : CreditorInvoiceClient
    {
        public override byte __DCType() { return 9; }
        public override System.Type BaseEntityType() { return typeof(Torlatec.DataModel.CreditorDeliveryNote); }
        [Display(Name = "PackNoteNumber", ResourceType = typeof(DCInvoiceText))]
        public Int64 PackNoteNumber { get { return _InvoiceNumber; } }
        [Display(Name = "PackNoteNumber", ResourceType = typeof(DCInvoiceText))]
        public string PackNoteAN { get { return InvoiceAN; } }
    }
}
