/*
 * DCOrder variant with class id 205 and type value 4, whose master type is InvItem; all other
 * behaviour is inherited from DCOrder.
 */
using System;

namespace Torlatec.DataModel
{
    public class ProductionOrder : DCOrder
    {
        /// <summary>
        /// Class ID: 205
        /// </summary>
        public const int CLASSID = 205;

        public override byte __DCType() { return 4; }
        public Type BaseEntityType() { return typeof(ProductionOrder); }
        public Type GetMaster() { return typeof(InvItem); }
    }
}
