/*
 * Declares three inventory transaction kinds that share InvTrans. They differ only in the byte
 * each __DCType returns, and each reports its own class as the base entity type.
 */
using System;
using Torlatec.Common.Utility;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class ProductionPostedTrans : InvTrans, ITableFieldData
    {
        public override byte __DCType(){ return 8; }
        public override Type BaseEntityType() { return typeof(ProductionPostedTrans); }
    }

    public class CreditorInvTrans : InvTrans, ITableFieldData
    {
        public override byte __DCType(){ return 2; }
        public override Type BaseEntityType() { return typeof(CreditorInvTrans); }
    }

    public class DebtorInvTrans : InvTrans, ITableFieldData
    {
        public override byte __DCType(){ return 1; }
        public override Type BaseEntityType() { return typeof(DebtorInvTrans); }
    }
}
