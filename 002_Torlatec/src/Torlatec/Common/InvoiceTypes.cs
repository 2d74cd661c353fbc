using System;

namespace Torlatec.Common
{
    /// <summary>
    /// Passed as clientParm when an invoice posting reply is read; names the concrete classes to
    /// build for the posted invoice and for its inventory lines.
    /// </summary>
    public class InvoiceTypes
    {
        public Type InvTransType;
        public Type DCInvoiceType;
    }
}
