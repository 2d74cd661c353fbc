/*
 * DCOrder variant with class id 71 and type value 1, whose master type is Debtor; all other
 * behaviour is inherited from DCOrder.
 */
using System;

namespace Torlatec.DataModel
{
    public class DebtorOrder : DCOrder
    {
        /// <summary>
        /// Class ID: 71
        /// </summary>
        public const int CLASSID = 71;

        public override byte __DCType() { return 1; }
        public Type BaseEntityType() { return typeof(DebtorOrder); }
        public Type GetMaster() { return typeof(Debtor); }
    }
}
