using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Item statistics per date. Same layout as InvSum, own table.
    /// </summary>
    public class InvSumDate : InvSum, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public new const int CLASSID = 5021;
        public new Type BaseEntityType() { return typeof(InvSumDate); }
        public override int ClassId() { return CLASSID; }
    }
}
