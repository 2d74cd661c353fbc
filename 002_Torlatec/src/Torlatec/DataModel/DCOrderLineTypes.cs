/*
 * Five concrete order-line kinds, each setting the type code that DCOrderLine reads, the master
 * entity type the line belongs to, and a CLASS_ID constant. Each CLASS_ID equals what
 * DCOrderLine.ClassId returns for that code; for example, code 6 gives 209.
 */
using Torlatec.Common;
using System;

namespace Torlatec.DataModel
{
    public class ProjectInvoiceProposalLine : DCOrderLine, TorlatecChildEntity, TorlatecBaseEntity
    {
        public const int CLASS_ID = 209;
        public override byte __DCType() { return 6; }
        public Type BaseEntityType() { return typeof(ProjectInvoiceProposalLine); }
        public Type GetMaster() { return typeof(ProjectInvoiceProposal); }
    }
    public class ProductionOrderLine : DCOrderLine, TorlatecChildEntity, TorlatecBaseEntity
    {
        public const int CLASS_ID = 206;
        public override byte __DCType() { return 4; }
        public Type BaseEntityType() { return typeof(ProductionOrderLine); }
        public Type GetMaster() { return typeof(ProductionOrder); }
    }

    public class DebtorOfferLine : DCOrderLine, TorlatecChildEntity, TorlatecBaseEntity
    {
        /// <summary>
        /// This line streams as 76, but OrderLineClassId gives it the 74 user-field table that
        /// DebtorOrderLine also uses.
        /// </summary>
        public const int CLASS_ID = 76;
        public override byte __DCType() { return 3; }
        public Type BaseEntityType() { return typeof(DebtorOfferLine); }
        public Type GetMaster() { return typeof(DebtorOffer); }
    }

    public class CreditorOrderLine : DCOrderLine, TorlatecChildEntity, TorlatecBaseEntity
    {
        public const int CLASS_ID = 75;
        public override byte __DCType() { return 2; }
        public Type BaseEntityType() { return typeof(CreditorOrderLine); }
        public Type GetMaster() { return typeof(CreditorOrder); }
    }

    public class DebtorOrderLine : DCOrderLine, TorlatecChildEntity, TorlatecBaseEntity
    {
        public const int CLASS_ID = 74;
        public override byte __DCType() { return 1; }
        public Type BaseEntityType() { return typeof(DebtorOrderLine); }
        public Type GetMaster() { return typeof(DebtorOrder); }
    }
}
