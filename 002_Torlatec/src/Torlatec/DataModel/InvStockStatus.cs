using System;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Stock status per item and variant. Same layout as InvSum, own table.
    /// </summary>
    public class InvStockStatus : InvSum
    {
        public new const int CLASSID = 5020;
        public override Type BaseEntityType() { return typeof(InvStockStatus); }
        public override int ClassId() { return CLASSID; }
    }
}
