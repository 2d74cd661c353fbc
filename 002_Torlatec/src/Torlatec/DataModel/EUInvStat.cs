using System;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Item sales to other EU countries (EU sales statistics). Same layout as InvSum, own table.
    /// </summary>
    public class EUInvStat : InvSum
    {
        public new const int CLASSID = 5017;
        public override Type BaseEntityType() { return typeof(EUInvStat); }
        public override int ClassId() { return CLASSID; }
    }
}
