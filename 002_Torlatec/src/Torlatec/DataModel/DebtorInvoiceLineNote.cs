/*
 * Invoice line note whose type is fixed at 1, so ClassId returns 155.
 */
#nullable disable
using System;

namespace Torlatec.DataModel
{
    public class DebtorInvoiceLineNote : DCInvoiceLineNote
    {
        public override byte __DCType() { return 1; }
        public Type BaseEntityType() { return typeof(DebtorInvoiceLineNote); }
    }
}
