using System;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Inventory transactions as a table of their own; named in [TypeKey] on the project invoice
    /// API parameters.
    /// </summary>
    public class InvTransDate : InvTrans
    {
        public override Type BaseEntityType() { return typeof(InvTransDate); }
    }
}
