/*
 * Declares the concrete DCInvoice document kinds (project order, debtor and creditor invoice, and
 * debtor and creditor delivery note). Each supplies its own type code through __DCType and its own
 * type from BaseEntityType. Three of them also declare their own CLASSID constant.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    // Project - Order
    public class ProjectOrder : DCInvoice, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Declared with new, so this value applies when the constant is accessed through
        /// ProjectOrder, not through DCInvoice.
        /// </summary>
        public new const int CLASSID = 79;

        public override byte __DCType() { return 12; } // proInvoice
        public override System.Type BaseEntityType()
        {
            return typeof(ProjectOrder);
        }
    }

    // Creditor - Delivery
    public class CreditorDeliveryNote : DCInvoice, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType() { return 9; } // Creditor deliveryNote

        public override System.Type BaseEntityType()
        {
            return typeof(CreditorDeliveryNote);
        }
    }

    // Debtor - Delivery
    public class DebtorDeliveryNote : DCInvoice, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType() { return 8; } // Debtor deliveryNote

        public override System.Type BaseEntityType()
        {
            return typeof(DebtorDeliveryNote);
        }
    }

    // Creditor - Invoice
    public class CreditorInvoice : DCInvoice, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType() { return 2; } // Creditor Invoice
        /// <summary>
        /// Like the other new constants here, this applies only when accessed through this type.
        /// </summary>
        public new const int CLASSID = 78;
        public override System.Type BaseEntityType()
        {
            return typeof(CreditorInvoice);
        }
    }

    // Debtor - Invoice
    public class DebtorInvoice : DCInvoice, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public new const int CLASSID = 77;
        public override byte __DCType() { return 1; }
        public override System.Type BaseEntityType()
        {
            return typeof(DebtorInvoice);
        }
    }
}
