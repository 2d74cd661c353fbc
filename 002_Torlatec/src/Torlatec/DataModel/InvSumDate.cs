using System;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Item statistics per date. Same layout as InvSum, own table.
    /// </summary>
    public class InvSumDate : InvSum
    {
        public new const int CLASSID = 5021;
        public override Type BaseEntityType() { return typeof(InvSumDate); }
        public override int ClassId() { return CLASSID; }
    }
}
