/*
 * DCOrder variant with class id 73 and type value 3, whose master type is Debtor; all other
 * behaviour is inherited from DCOrder.
 */
using System;

namespace Torlatec.DataModel
{
    public class DebtorOffer : DCOrder
    {
        /// <summary>
        /// Class ID: 73
        /// </summary>
        public const int CLASSID = 73;

        public override byte __DCType() { return 3; }
        public Type BaseEntityType() { return typeof(DebtorOffer); }
        public Type GetMaster() { return typeof(Debtor); }
    }
}
