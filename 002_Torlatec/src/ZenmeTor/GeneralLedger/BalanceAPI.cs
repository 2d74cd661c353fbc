/*
 * Supplies two expression-script functions, "Sum" and "Account", that return a balance as debit
 * minus credit. BalanceSumContext creates both, registers them in MethodList and keeps typed
 * references to them. "Sum" looks up a sum row by numeric id in a dictionary. "Account" resolves
 * an account through SQLCache and totals the BalanceHeader at the same index. Each method reuses
 * one SumField key, so evaluations use the dimensions most recently passed to SetDimension.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using ZenmeTor.Service;
using Torlatec.Script;

namespace ZenmeTor.GeneralLedger
{
    class BalanceSumContext : ExpessionContext
    {
        internal SumMethod SumFunction;
        internal AccountMethod AccountFunction;

        internal BalanceSumContext(Dictionary<SumField, SumField> sums, SQLCache accounts, BalanceHeader[] BalanceLst)
        {
            // The assignments inside the array initializer store each method in its field as well
            // as in MethodList, so callers can later reach SetDimension on both.
            MethodList = new UserMethod[] { AccountFunction = new AccountMethod(accounts, BalanceLst), SumFunction = new SumMethod(sums) };
        }
    }

    class SumMethod : UserMethod
    {
        public override string Name { get { return "Sum"; } }
        readonly Dictionary<SumField, SumField> sums;
        /// <summary>
        /// A single key is reused for every lookup: SumId and Dimensions are overwritten in place
        /// before each TryGetValue instead of allocating a new SumField.
        /// </summary>
        SumField key;

        public SumMethod(Dictionary<SumField, SumField> sums)
        {
            this.sums = sums;
            key = new SumField();
        }

        public void SetDimension(int[] Dimensions)
        {
            key.Dimensions = Dimensions;
        }

        public override long FindToken(string Token)
        {
            // The token text is read as the numeric sum id, which IntValue later receives as
            // TokenValue.
            return NumberConvert.ToInt(Token);
        }

        public override long Index(long IndexValue)
        {
            return this.IntValue(IndexValue);
        }

        public override long IntValue(long TokenValue)
        {
            key.SumId = (int)TokenValue;
            // Debit 5000 and credit 1200 give 3800; an id not present in the dictionary gives 0.
            if (sums.TryGetValue(key, out var f))
                return f._Debit - f._Credit;
            return 0;
        }
    }

    class AccountMethod : UserMethod
    {
        public override string Name { get { return "Account"; } }
        SQLCache accounts;
        BalanceHeader[] BalanceLst;
        SumField key;

        public AccountMethod(SQLCache accounts, BalanceHeader[] BalanceLst)
        {
            this.accounts = accounts;
            this.BalanceLst = BalanceLst;
            key = new SumField();
        }

        public void SetDimension(int[] Dimensions)
        {
            key.Dimensions = Dimensions;
        }

        public override long FindToken(string Token)
        {
            var idkey = accounts.Get(Token);
            // An unknown account name yields token value 0, which IntValue then looks up as row id
            // 0.
            return idkey != null ? idkey.RowId : 0;
        }

        public override long IntValue(long TokenValue)
        {
            // IntValue looks up by row id, while Index converts the number to text and looks it up
            // as an account key; both return 0 when the cache has no match.
            var Idx = accounts.GetIndex((int)TokenValue);
            if (Idx >= 0)
                return GetSum(Idx);
            return 0;
        }

        public override long Index(long IndexValue)
        {
            var Idx = accounts.GetIndex(NumberConvert.ToString(IndexValue));
            if (Idx >= 0)
                return GetSum(Idx);
            return 0;
        }

        long GetSum(int Idx)
        {
            // The cache index is used directly as a position in BalanceLst, so both must list
            // accounts in the same order.
            var balanceHeader = BalanceLst[Idx];

            if (balanceHeader.SumOfDimensions != null)
            {
                var AccountRowId = balanceHeader.Account.RowId;
                var dim = key.Dimensions;

                long sumOfAccount = 0;
                foreach (var row in balanceHeader.SumOfDimensions)
                {
                    var d1 = row.Dimensions;
                    // Only rows for this account whose dimensions equal the current key's are
                    // summed. Rows (debit 300, credit 100) and (debit 50, credit 0) give 250.
                    if (row.AccountRowId == AccountRowId && BalanceHeader.DimensionsEqual(d1, dim))
                        sumOfAccount += row._Debit - row._Credit;
                }
                return sumOfAccount;
            }
            else if (balanceHeader.SumOfAccounts != null)
            {
                key.SumId = 0; // we sum total sums, but not the total account sum
                if (balanceHeader.SumOfAccounts.TryGetValue(key, out var f))
                    return f._Debit - f._Credit;
            }
            return 0;
        }
    }
}
