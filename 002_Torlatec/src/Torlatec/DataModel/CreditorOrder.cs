/*
 * DCOrder variant with class id 72 and type value 2, whose master type is Creditor; all other
 * behaviour is inherited from DCOrder.
 */
using System;

namespace Torlatec.DataModel
{
    public class CreditorOrder : DCOrder
    {
        /// <summary>
        /// Class ID: 72
        /// </summary>
        public const int CLASSID = 72;

        public override byte __DCType() { return 2; }
        public Type BaseEntityType() { return typeof(CreditorOrder); }
        public Type GetMaster() { return typeof(Creditor); }
    }
}
