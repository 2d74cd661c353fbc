/*
 * Invoice line note whose type is fixed at 2, so ClassId returns 157.
 */
#nullable disable
using System;

namespace Torlatec.DataModel
{
    public class CreditorInvoiceLineNote : DCInvoiceLineNote
    {
        public override byte __DCType() { return 2; }
        public Type BaseEntityType() { return typeof(CreditorInvoiceLineNote); }
    }
}
