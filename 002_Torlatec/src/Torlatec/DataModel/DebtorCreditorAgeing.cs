/*
 * Debtor and creditor variants of DCAgeTotal: each returns its own value from __DCType (1 for
 * debtors, 2 for creditors) and reports its own type from BaseEntityType.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Attributes;

namespace Torlatec.DataModel
{
    public class CreditorAgeTotal : DCAgeTotal
    {
        public override byte __DCType() { return 2; }
        public Type BaseEntityType() { return typeof(CreditorAgeTotal); }
    }
    public class DebtorAgeTotal : DCAgeTotal
    {
        public override byte __DCType() { return 1; }
        public Type BaseEntityType() { return typeof(DebtorAgeTotal); }
    }
}
