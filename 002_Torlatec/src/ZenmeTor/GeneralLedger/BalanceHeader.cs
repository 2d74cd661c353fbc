/*
 * Pairs a ledger account with its balances per dimension combination and nets them as debit minus
 * credit. A set of dimensions is a five-slot int array, compared slot by slot. A null array counts
 * as one holding zero in every compared slot. SumField equality combines SumId with that
 * comparison, so a SumField can key SumOfAccounts, and a probe with the same id and dimensions
 * finds the stored entry.
 */
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.GeneralLedger
{
    public class BalanceHeader
    {
        public GLAccount Account;
        public List<FinancialBalance> SumOfDimensions;
        internal Dictionary<SumField, SumField> SumOfAccounts;

        /// <summary>
        /// Returns the net in the stored integer units. For example, entries with debit 1500/credit
        /// 200 and debit 0/credit 300 give 1000. A null list gives 0.
        /// </summary>
        public long SumAll()
        {
            long sum = 0;
            if (SumOfDimensions != null)
                foreach (var s in SumOfDimensions)
                    sum += s._Debit - s._Credit;
            return sum;
        }

        /// <summary>
        /// Bit i of DimUsed selects slot i, so DimUsed 5 compares only slots 0 and 2. Non-null
        /// arrays need at least five elements.
        /// </summary>
        public static bool DimensionsEqual(int[] x, int[] y, int DimUsed)
        {
            if (x != null && y != null)
            {
                for (int i = 0; i < 5; i++)
                    if (0 != (DimUsed & (1 << i)) && x[i] != y[i])
                        return false;
                return true;
            }
            if (x == null && y == null)
                return true;

            var dim = x ?? y;
            for (int i = 0; i < 5; i++)
                if (0 != (DimUsed & (1 << i)) && dim[i] != 0)
                    return false;
            return true;
        }

        public static bool DimensionsEqual(int[] x, int[] y)
        {
            if (x != null && y != null)
            {
                for (int i = 0; i < 5; i++)
                    if (x[i] != y[i])
                        return false;
                return true;
            }
            if (x == null && y == null)
                return true;

            var dim = x ?? y;
            for (int i = 0; i < 5; i++)
                if (dim[i] != 0)
                    return false;
            return true;
        }
    }

    class SumField
    {
        internal int ProcessedBy;
        internal long _Debit, _Credit;
        internal int SumId;
        internal int[] Dimensions;

        public override bool Equals(object obj)
        {
            var s = obj as SumField;
            if (s.SumId != SumId)
                return false;
            return BalanceHeader.DimensionsEqual(Dimensions, s.Dimensions);
        }
        /// <summary>
        /// Hashes only SumId, which stays consistent with Equals because equal entries always share
        /// SumId.
        /// </summary>
        public override int GetHashCode()
        {
            return SumId;
        }
    }
}
