/*
 * Builds general ledger report requests and turns the replies into balance and transaction arrays.
 * Each request method takes a buffer from InitCall, writes dates, dimension filters, accounts,
 * journal and flag bytes in a fixed sequence, sends it with Call, and finishes a
 * TaskCompletionSource with the unpacked reply. The sequence of writes is the request layout, so
 * reordering, adding or dropping a write changes what the receiving side reads. Format then works
 * locally on returned balances: it groups rows per account, rolls up sum accounts, evaluates
 * formula accounts for each dimension combination through the script parser, and reduces dimension
 * detail to the dimensions each account uses. An optional closing sheet set beforehand is shared
 * state that the trial balance and transaction requests send along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;
using Torlatec.Script;

namespace ZenmeTor.GeneralLedger
{
    /// <summary>
    /// Builds report requests on top of BaseAPI's InitCall, Call and UnpackCompression, and records
    /// failures in the inherited _LastError.
    /// </summary>
    public class ReportAPI : ZenmeTor.Service.BaseAPI
    {
        /// <summary>
        /// Primo codes accepted by GetTransactions. GetTransactions shifts the chosen code left by
        /// one before sending it.
        /// </summary>
        public const int SimplePrimo = 0, PrimoPrDimension = 1, NoPrimo = 2;

        public ReportAPI(ZenmeTor.Service.BaseAPI api) : base(api) { }
        public ReportAPI(ZenmeTor.Service.Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        /// <summary>
        /// Optional closing sheet. When set, its RowId is sent by Generate and both GetTransactions
        /// overloads. GetBank, the budget calls and VatCodeSum do not send it.
        /// </summary>
        GLClosingSheet ClosingSheet;
        /// <summary>
        /// Passing null clears the sheet and skips CheckCompany. A non-null sheet is passed to
        /// CheckCompany before later calls use it.
        /// </summary>
        public void SetClosingSheet(GLClosingSheet ClosingSheet) {
            this.ClosingSheet = ClosingSheet;
            if (ClosingSheet != null)
                CheckCompany(ClosingSheet);
        }

        /// <summary>
        /// Call identifier used by the trial balance overload of Generate that takes dimension
        /// arguments.
        /// </summary>
        static global::System.Guid TrailBalanceGuid = new global::System.Guid("3fe1a0ca-9896-4ebe-916e-cddca2ff8cf3");

        /// <summary>
        /// One dimension filter in the list form used by streamDimParms.
        /// </summary>
        public class DimensionParameter
        {
            /// <summary>
            /// One-based dimension number. streamDimParms maps number 1 to bit 0 of the details
            /// mask, number 2 to bit 1, and so on.
            /// </summary>
            public readonly int DimensionNumber;
            /// <summary>
            /// Values to filter on. Null is sent as a single zero byte instead of a count and value
            /// list.
            /// </summary>
            public IEnumerable<int> InValues;
            /// <summary>
            /// Sets this dimension's bit in the details mask sent after the list.
            /// </summary>
            public bool DimDetails;

            public DimensionParameter(int DimensionNumber)
            {
                this.DimensionNumber = DimensionNumber;
            }
        }

        /// <summary>
        /// Writes the dimension list. Each entry is its number as a byte, then either a zero byte
        /// or a short count followed by each value as a short id. A zero byte ends the list,
        /// followed by the details mask. Example: entries for dimension 1 without details and
        /// dimension 3 with details give a mask of 1 &lt;&lt; 2 = 4.
        /// </summary>
        static void streamDimParms(CustomWriter w, List<DimensionParameter> DimParms)
        {
            int details = 0;
            // With a null list only the end byte and a mask of zero are written.
            if (DimParms != null)
                foreach (var dp in DimParms)
                {
                    w.write((byte)dp.DimensionNumber);
                    if (dp.DimDetails) details |= (1 << (dp.DimensionNumber - 1));
                    var dptr = dp.InValues;
                    if (dptr == null) w.writeByte0();
                    else
                    {
                        // Count() enumerates InValues once, and the loop below enumerates it
                        // again, so the sequence must yield the same values both times.
                        StreamingManager.writeShortId((short)dptr.Count(), w);
                        foreach (int val in dptr)
                            StreamingManager.writeShortId((short)val, w);
                    }
                }
            // The end byte is written after every list, including an empty one.
            w.writeByte0();
            w.writeNum(details);
        }
        /// <summary>
        /// Totals request over a date range with list-form dimension filters. Only flag bit 4
        /// (OnlyJournal) is set here. The shared Generate appends accounts, journal, flags, closing
        /// sheet and company id.
        /// </summary>
        public Task<FinancialBalance[]> GenerateTotalQty(List<int> Accounts, DateTime FromDate, DateTime ToDate, string Journal, List<DimensionParameter> DimParms, int ForCompanyId, bool OnlyJournal)
        {
            var w = InitCall(new global::System.Guid("394308b2-65b3-41e8-930d-41ec9a26be14"));
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            streamDimParms(w, DimParms);
            int flags = 0;
            if (OnlyJournal) flags |= 4;
            return Generate(w, Accounts, Journal, flags, ForCompanyId);
        }

        public Task<FinancialBalance[]> GenerateTotal(List<int> Accounts, DateTime FromDate, DateTime ToDate, string Journal, List<DimensionParameter> DimParms, 
            int ForCompanyId, bool ExcludePrimo, bool OnlyJournal)
        {
            var buffer = InitCall(new global::System.Guid("0a37cf8d-4d44-4b2a-af7d-3a45309f34d0"));
            Streaming.writeSmallDate(FromDate, buffer);
            Streaming.writeSmallDate(ToDate, buffer);
            streamDimParms(buffer, DimParms);
            // Flag bits: 2 excludes primo, 4 limits to the journal. Example: both true gives 6.
            // Bit 1 is left clear, so Generate keeps the Journal argument.
            int flags = ExcludePrimo ? 2 : 0;
            if (OnlyJournal) flags |= 4;

            return Generate(buffer, Accounts, Journal, flags, ForCompanyId);
        }

        /// <summary>
        /// Same as the overload above with OnlyJournal false. ForCompanyId 0 and ExcludePrimo false
        /// are the defaults.
        /// </summary>
        public Task<FinancialBalance[]> GenerateTotal(List<int> Accounts, DateTime FromDate, DateTime ToDate, string Journal, List<DimensionParameter> DimParms, 
            int ForCompanyId = 0, bool ExcludePrimo = false)
        {
            return GenerateTotal(Accounts, FromDate, ToDate, Journal, DimParms, ForCompanyId, ExcludePrimo, false);
        }

        /// <summary>
        /// Dimension arguments variant for a list of accounts. Each DimNDetails becomes bit N-1 of
        /// the mask. Example: Dim1Details and Dim3Details give 1 | 4 = 5.
        /// </summary>
        public Task<FinancialBalance[]> GenerateTotal(List<int> Accounts, DateTime FromDate, DateTime ToDate,    
            int? Dim1 = null, bool Dim1Details = false, 
            int? Dim2 = null, bool Dim2Details = false,
            int? Dim3 = null, bool Dim3Details = false,
            int? Dim4 = null, bool Dim4Details = false,
            int? Dim5 = null, bool Dim5Details = false)
        {
            int details = Dim1Details ? 1 : 0;
            if (Dim2Details) details |= (1 << 1);
            if (Dim3Details) details |= (1 << 2);
            if (Dim4Details) details |= (1 << 3);
            if (Dim5Details) details |= (1 << 4);
            return Generate(Accounts, FromDate, ToDate, Dim1, Dim2, Dim3, Dim4, Dim5, details, null, false);
        }

        /// <summary>
        /// Single-account form of the overload above. The account is wrapped in a one-item list so
        /// the shared Generate path writes a count of 1.
        /// </summary>
        public Task<FinancialBalance[]> GenerateTotal(int Account, DateTime FromDate, DateTime ToDate,
            int? Dim1 = null, bool Dim1Details = false,
            int? Dim2 = null, bool Dim2Details = false,
            int? Dim3 = null, bool Dim3Details = false,
            int? Dim4 = null, bool Dim4Details = false,
            int? Dim5 = null, bool Dim5Details = false)
        {
            int details = Dim1Details ? 1 : 0;
            if (Dim2Details) details |= (1 << 1);
            if (Dim3Details) details |= (1 << 2);
            if (Dim4Details) details |= (1 << 3);
            if (Dim5Details) details |= (1 << 4);
            var accounts = new List<int>(1) { Account };
            return Generate(accounts, FromDate, ToDate, Dim1, Dim2, Dim3, Dim4, Dim5, details, null, false);
        }

        /// <summary>
        /// Totals for all accounts. A null account list makes Generate write a zero byte instead of
        /// a count. AllJournals becomes flag bit 1, which makes Generate send a null journal.
        /// </summary>
        public Task<FinancialBalance[]> GenerateTotals(DateTime FromDate, DateTime ToDate, int? Dim1 = null, bool Dim1Details = false,
            int? Dim2 = null, bool Dim2Details = false, int? Dim3 = null, bool Dim3Details = false, int? Dim4 = null, bool Dim4Details = false, int? Dim5 = null, bool Dim5Details = false,
            string Journal = null, bool AllJournals = false)
        {
            int details = Dim1Details ? 1 : 0;
            if (Dim2Details) details |= (1 << 1);
            if (Dim3Details) details |= (1 << 2);
            if (Dim4Details) details |= (1 << 3);
            if (Dim5Details) details |= (1 << 4);

            return Generate(null, FromDate, ToDate, Dim1, Dim2, Dim3, Dim4, Dim5, details, Journal, AllJournals);
        }

        /// <summary>
        /// Writes the dimension-argument layout: both dates, five dimension values with null sent
        /// as -1, then the details mask. The company id is always 0 here.
        /// </summary>
        private Task<FinancialBalance[]> Generate(List<int> Accounts, DateTime FromDate, DateTime ToDate,
            int? Dim1, int? Dim2, int? Dim3, int? Dim4, int? Dim5, int DimDetails, string Journal, bool AllJournals)
        {
            var w = InitCall(TrailBalanceGuid);
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            w.writeNum(Dim1 ?? -1);
            w.writeNum(Dim2 ?? -1);
            w.writeNum(Dim3 ?? -1);
            w.writeNum(Dim4 ?? -1);
            w.writeNum(Dim5 ?? -1);
            w.writeNum(DimDetails);
            return Generate(w, Accounts, Journal, AllJournals ? 1 : 0, 0);
        }

        /// <summary>
        /// Common tail for totals requests. It appends the account count and ids (or a zero byte
        /// for all accounts), the journal, the flag byte, the closing sheet row id (or a zero
        /// byte), and the company id, then starts the call.
        /// </summary>
        private Task<FinancialBalance[]> Generate(StreamingManagerReuse w, List<int> Accounts, string Journal, int flags, int ForCompanyId)
        {
            if (Accounts != null)
            {
                w.writeNum(Accounts.Count);
                foreach (var acc in Accounts)
                    w.writeNum(acc);
            }
            else
                w.writeByte0();

            // Flag bit 1 means all journals, so the journal text is dropped before writing.
            // Example: flags 5 still sends flag bits 1 and 4 but a null journal.
            if ((flags & 1) != 0)
                Journal = null;

            w.write(Journal);
            w.write((byte)flags);

            if (ClosingSheet != null)
                w.writeNum(ClosingSheet.RowId);
            else
                w.writeByte0();

            // Always written, including 0, so the request length does not depend on the company.
            w.writeNum(ForCompanyId);

            // Failures do not surface as exceptions to callers. A faulted call sets _LastError and
            // completes the task with null, so callers must check for a null array.
            var tcs = new TaskCompletionSource<FinancialBalance[]>();
            var rttask = Call(w);
            rttask.ContinueWith(r =>
            {
                if (r.IsFaulted)
                {
                    _LastError = Torlatec.Common.ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    tcs.TrySetResult(UnpackRes(r.Result));
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Budget totals in quantity form. It passes IsQuantity true to the list-form budget
        /// request.
        /// </summary>
        public Task<FinancialBalance[]> GenerateBudgetSumQty(string Budget, DateTime FromDate, DateTime ToDate, List<DimensionParameter> DimParms)
        {
            return GenerateBudgetTotals(Budget, FromDate, ToDate, DimParms, true);
        }

        public Task<FinancialBalance[]> GenerateBudgetTotals(string Budget, DateTime FromDate, DateTime ToDate, List<DimensionParameter> DimParms)
        {
            return GenerateBudgetTotals(Budget, FromDate, ToDate, DimParms, false);
        }

        /// <summary>
        /// List-form budget request. It writes dates, the budget name through
        /// Streaming.writeString, and the dimension list, then sends a null account list, which
        /// becomes a zero byte for all accounts.
        /// </summary>
        public Task<FinancialBalance[]> GenerateBudgetTotals(string Budget, DateTime FromDate, DateTime ToDate, List<DimensionParameter> DimParms, bool IsQuantity)
        {
            var w = InitCall(new global::System.Guid("3b37cf8d-3d33-4b2a-af1d-2a45299f32c1"));
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            Streaming.writeString(Budget, w);
            streamDimParms(w, DimParms);
            return GenerateBud(w, null, IsQuantity);
        }

        /// <summary>
        /// Budget totals for given accounts with dimension arguments. The mask is built as in
        /// GenerateTotal, with Dim1Details as bit 0 through Dim5Details as bit 4.
        /// </summary>
        public Task<FinancialBalance[]> GenerateBudgetTotal(string Budget, List<int> Accounts, DateTime FromDate, DateTime ToDate,            
            int? Dim1 = null, bool Dim1Details = false, 
            int? Dim2 = null, bool Dim2Details = false,
            int? Dim3 = null, bool Dim3Details = false,
            int? Dim4 = null, bool Dim4Details = false,
            int? Dim5 = null, bool Dim5Details = false)
        {
            int DimDetails = Dim1Details ? 1 : 0;
            if (Dim2Details) DimDetails |= (1 << 1);
            if (Dim3Details) DimDetails |= (1 << 2);
            if (Dim4Details) DimDetails |= (1 << 3);
            if (Dim5Details) DimDetails |= (1 << 4);
            return GenerateBud(Budget, Accounts, FromDate, ToDate, Dim1, Dim2, Dim3, Dim4, Dim5, DimDetails);
        }

        /// <summary>
        /// Single-account budget form. The account is wrapped in a one-item list for GenerateBud.
        /// </summary>
        public Task<FinancialBalance[]> GenerateBudgetTotal(string Budget, int Account, DateTime FromDate, DateTime ToDate,
            int? Dim1 = null, bool Dim1Details = false,
            int? Dim2 = null, bool Dim2Details = false,
            int? Dim3 = null, bool Dim3Details = false,
            int? Dim4 = null, bool Dim4Details = false,
            int? Dim5 = null, bool Dim5Details = false)
        {
            int DimDetails = Dim1Details ? 1 : 0;
            if (Dim2Details) DimDetails |= (1 << 1);
            if (Dim3Details) DimDetails |= (1 << 2);
            if (Dim4Details) DimDetails |= (1 << 3);
            if (Dim5Details) DimDetails |= (1 << 4);
            var accounts = new List<int>(1) { Account };
            return GenerateBud(Budget, accounts, FromDate, ToDate, Dim1, Dim2, Dim3, Dim4, Dim5, DimDetails);
        }

        /// <summary>
        /// All-accounts budget form. A null account list is passed on, and the budget request
        /// writes no journal.
        /// </summary>
        public Task<FinancialBalance[]> GenerateBudgetTotals(string Budget, DateTime FromDate, DateTime ToDate,   int? Dim1 = null, bool Dim1Details = false,
            int? Dim2 = null, bool Dim2Details = false, int? Dim3 = null, bool Dim3Details = false, int? Dim4 = null, bool Dim4Details = false, int? Dim5 = null, bool Dim5Details = false,
            string Journal = null, bool AllJournals = false)
        {
            int DimDetails = Dim1Details ? 1 : 0;
            if (Dim2Details) DimDetails |= (1 << 1);
            if (Dim3Details) DimDetails |= (1 << 2);
            if (Dim4Details) DimDetails |= (1 << 3);
            if (Dim5Details) DimDetails |= (1 << 4);
            return GenerateBud(Budget, null, FromDate, ToDate, Dim1, Dim2, Dim3, Dim4, Dim5, DimDetails);
        }

        /// <summary>
        /// Dimension-argument budget layout: dates, budget name, five dimension values with null
        /// sent as -1, and the details mask. It passes false as the quantity flag to the common
        /// tail.
        /// </summary>
        private Task<FinancialBalance[]> GenerateBud(string Budget, List<int> Accounts, DateTime FromDate, DateTime ToDate,
            int? Dim1, int? Dim2, int? Dim3, int? Dim4, int? Dim5, int DimDetails)
        {
            var w = InitCall(new global::System.Guid("79faf71a-2d8c-48bf-a3f5-0b8f2df61662"));
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            w.write(Budget);
            w.writeNum(Dim1 ?? -1);
            w.writeNum(Dim2 ?? -1);
            w.writeNum(Dim3 ?? -1);
            w.writeNum(Dim4 ?? -1);
            w.writeNum(Dim5 ?? -1);
            w.writeNum(DimDetails);
            return GenerateBud(w, Accounts, false);
        }

        /// <summary>
        /// Common tail for budget requests: accounts (or a zero byte), then the quantity flag as a
        /// bool, then the call.
        /// </summary>
        private Task<FinancialBalance[]> GenerateBud(StreamingManagerReuse w, List<int> Accounts, bool IsQty)
        {
            if (Accounts != null)
            {
                w.writeNum(Accounts.Count);
                foreach (var acc in Accounts)
                    w.writeNum(acc);
            }
            else
                w.writeByte0();

            w.write(IsQty);
            var tcs = new TaskCompletionSource<FinancialBalance[]>();
            var rttask = Call(w);
            rttask.ContinueWith(r =>
            {
                // Unlike the totals and transaction calls, a failure here both sets _LastError and
                // faults the returned task with the call's exception.
                if (r.IsFaulted)
                {
                    _LastError = Torlatec.Common.ErrorCodes.Exception;
                    tcs.TrySetException(r.Exception);
                }
                else
                {
                    tcs.TrySetResult(UnpackRes(r.Result));
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Adds debit and credit into sums under the pair (SaveIndex, Dimensions), relying on
        /// SumField's equality for the lookup. The key object is reused as a probe. When a matching
        /// entry exists, the amounts go into that entry and the same key is returned for the next
        /// call. When none exists, the key itself is stored and null is returned, so the caller
        /// must not reuse it and the next call allocates a new one.
        /// </summary>
        private static SumField UpdateSum(Dictionary<SumField, SumField> sums, int SaveIndex, int[] Dimensions, long Debit, long Credit, SumField key)
        {
            if (key == null)
                key = new SumField();
            // The probe is overwritten on every call, so a key returned from one dictionary can
            // safely be reused for another.
            key.SumId = SaveIndex;
            key.Dimensions = Dimensions;
            SumField exists;
            if (sums.TryGetValue(key, out exists))
            {
                exists._Debit += Debit;
                exists._Credit += Credit;
                return key;
            }
            key._Debit = Debit;
            key._Credit = Credit;
            sums.Add(key, key);
            return null;
        }

        /// <summary>
        /// Turns raw balance rows into one BalanceHeader per account, in the order of the merged
        /// GLAccounts array. Sum accounts gather the dimension rows and balances of the accounts
        /// they include. Formula accounts are evaluated once per dimension combination. Finally,
        /// each sum or formula account's totals are regrouped by its used dimensions into
        /// SumOfDimensions.
        /// </summary>
        public BalanceHeader[] Format(FinancialBalance[] Numbers, SQLCache accounts)
        {
            var comp = CompanyEntity;
            /* first look for non standard accounts, for example those defined using multidimensional */
            var GLAccounts = (GLAccount[])accounts.GetKeyStrRecords;
            var curAccountCount = GLAccounts.Length;
            var NumbersLength = Numbers.Length;
            List<GLAccount> multiDimAccount = null;

            Dictionary<int, BalanceHeader> AccountGroups = new Dictionary<int, BalanceHeader>();
            for (int n = 0; n < NumbersLength; n++)
            {
                var rec = Numbers[n];
                BalanceHeader grp;
                // Rows are grouped by AccountRowId, and every row for an account goes into its
                // SumOfDimensions list.
                if (!AccountGroups.TryGetValue(rec.AccountRowId, out grp))
                {
                    grp = new BalanceHeader
                    {
                        SumOfDimensions = new List<FinancialBalance>()
                    };
                    // Rows that carry their own account number get a generated account with type
                    // 3, built from the row, and are added to the account list below.
                    if (rec._AccountNumber != null)
                    {
                        grp.Account = new GLAccount();
                        grp.Account._Account = rec._AccountNumber;
                        grp.Account._Name = rec._Name;
                        grp.Account._AccountType = 3;
                        grp.Account.RowId = rec.AccountRowId;
                        if (multiDimAccount == null)
                            multiDimAccount = new List<GLAccount>();
                        multiDimAccount.Add(grp.Account);
                    }
                    AccountGroups.Add(rec.AccountRowId, grp);
                }
                grp.SumOfDimensions.Add(rec);
            }

            // Generated accounts are appended after the cached ones and the merged array is sorted
            // by account number, so the index positions used below cover both kinds.
            if (multiDimAccount != null)
            {
                var newGLAccounts = new GLAccount[multiDimAccount.Count + curAccountCount];
                // curAccountCount serves as the write position for appending the generated
                // accounts.
                global::System.Array.Copy(GLAccounts, newGLAccounts, curAccountCount);
                foreach (var ac in multiDimAccount)
                    newGLAccounts[curAccountCount++] = ac;
                multiDimAccount = null;
                global::System.Array.Sort(newGLAccounts, new sortAc());
                GLAccounts = newGLAccounts;
            }

            int m, accountCount = GLAccounts.Length;
            /* at this point we got all accounts in GLAccounts whose are needed for calculation */

            /* first we split into a balance array, so we can reference directly 
             * the actual values for an account in the expression
             */
            BalanceHeader[] Balance = new BalanceHeader[accountCount];

            // Totals of accounts with a nonzero SaveTotalInIndex, keyed by that index plus
            // dimensions, are gathered here for formula accounts to read.
            Dictionary<SumField, SumField> savedSums = new Dictionary<SumField, SumField>();
            // Reusable probe key shared by every UpdateSum call below. It holds either null or a
            // key not stored in any dictionary.
            SumField curSumDim = null;

            for (m = 0; m < accountCount; m++)
            {
                var acc = GLAccounts[m];
                BalanceHeader grp;

                // Accounts without returned rows get an empty header, with SumOfDimensions left as
                // the class creates it.
                if (!AccountGroups.TryGetValue(acc.RowId, out grp))
                    grp = new BalanceHeader();
                else
                {
                    // SaveTotalInIndex is nonzero only for accounts whose total is kept for later
                    // formulas. Their rows are added into savedSums under that index.
                    int index = acc.SaveTotalInIndex;
                    if (index != 0)
                    {
                        foreach (var rec in grp.SumOfDimensions)
                            curSumDim = UpdateSum(savedSums, index, rec.Dimensions, rec._Debit, rec._Credit, curSumDim);
                    }
                }

                grp.Account = acc;
                Balance[m] = grp;
            }
            AccountGroups = null;

            // Sum pass. Only accounts of type Sum or type 0 that have SumInfo and a definition
            // from AccountSum.Generate are processed.
            for (m = 0; m < accountCount; m++)
            {
                var acc = GLAccounts[m];
                if (acc.SumInfo == null)
                    continue;

                var acType = acc.AccountTypeEnum;
                if (acType != GLAccountTypes.Sum && (byte)acType != 0)
                    continue;
                var def = Torlatec.DataModel.AccountSum.Generate(acc);
                if (def == null)
                    continue;

                long net = 0; // we only count total for debet-credit (not on dimension). Instead we use it for and display the created net result and debet/credit column
                var presentTot = Balance[m];
                if (presentTot.SumOfDimensions != null)
                {
                    if (presentTot.SumOfAccounts == null)
                        presentTot.SumOfAccounts = new Dictionary<SumField, SumField>();
                    // The sum account's own rows are counted first, into both net and
                    // SumOfAccounts under index 0.
                    foreach (var rec in presentTot.SumOfDimensions)
                    {
                        net = net + rec._Debit - rec._Credit;
                        curSumDim = UpdateSum(presentTot.SumOfAccounts, 0, rec.Dimensions, rec._Debit, rec._Credit, curSumDim);
                    }
                }
                // Every account with a type byte above 2 whose number the definition includes
                // contributes its dimension rows and its current balance. The loop walks the
                // sorted array, so an included account's _CurBalance is read as it stands at that
                // point in the pass.
                for (int b = 0; b < accountCount; b++)
                {
                    var ingoing = GLAccounts[b];
                    if ((byte)ingoing.AccountTypeEnum > 2 &&
                        Torlatec.DataModel.AccountSum.IsIncluded(def, ingoing._Account))
                    {
                        var includedBalance = Balance[b];
                        if (includedBalance.SumOfDimensions != null)
                        {
                            if (presentTot.SumOfAccounts == null)
                                presentTot.SumOfAccounts = new Dictionary<SumField, SumField>();
                            var sums = presentTot.SumOfAccounts;
                            foreach (var rec in includedBalance.SumOfDimensions)
                            {
                                curSumDim = UpdateSum(sums, 0, rec.Dimensions, rec._Debit, rec._Credit, curSumDim);
                            }
                        }
                        net += ingoing._CurBalance;
                    }
                }
                // The computed net replaces the sum account's current balance, which later sums
                // can read as an included balance.
                acc._CurBalance = net;
                // A saved sum account copies each of its combined dimension totals into savedSums
                // under its own index, for formula accounts to use.
                var saveIndex = acc.SaveTotalInIndex;
                if (saveIndex != 0 && presentTot.SumOfAccounts != null)
                {
                    foreach (var rec in presentTot.SumOfAccounts)
                        curSumDim = UpdateSum(savedSums, saveIndex, rec.Key.Dimensions, rec.Value._Debit, rec.Value._Credit, curSumDim);
                }
            }

            // The context gives the parser access to savedSums, the account cache and the Balance
            // array. Its SumFunction and AccountFunction are told which dimension combination to
            // read before each evaluation.
            var context = new BalanceSumContext(savedSums, accounts, Balance);
            var script = new Torlatec.Script.parser(context);

            // Formula pass. Each formula account is evaluated once per distinct dimension
            // combination found in savedSums. The parser reads values through the context,
            // after its dimension has been set.
            for (m = 0; m < accountCount; m++)
            {
                var account = GLAccounts[m];
                if (account.AccountTypeEnum != GLAccountTypes.CalculationExpression)
                    continue;

                var presetTotAccount = Balance[m];
                presetTotAccount.SumOfAccounts = new Dictionary<SumField, SumField>();

                // Formulas come from SumInfo and are parsed as double expressions. An account
                // whose formula fails to parse keeps an empty SumOfAccounts.
                var expression = script.parse(account.SumInfo, Torlatec.Script.ValueType.Double);
                if (expression == null)
                    continue;
                bool retry;
                // Dimension combinations already evaluated for this account, so each combination
                // is computed once even when several saved indexes share it.
                List<int[]> dimsDone = new List<int[]>();
                do
                {
                    retry = false;
                    foreach (var rec in savedSums)
                    {
                        var val = rec.Value;
                        // ProcessedBy holds m + 1 so that its default of 0 never matches account
                        // 0. Entries seen before a restart are skipped on the next pass.
                        if (val.ProcessedBy == m + 1)
                            continue;
                        val.ProcessedBy = m + 1;
                        int[] dim = rec.Key.Dimensions;
                        bool foundValue = dimsDone.Where((rec) => BalanceHeader.DimensionsEqual(rec, dim) == true).Any();
                        if (foundValue)
                            continue;
                        // A row without dimensions is evaluated as the all-zero combination.
                        if (dim == null)
                            dim = new int[5];
                        dimsDone.Add(dim);

                        context.SumFunction.SetDimension(dim);
                        context.AccountFunction.SetDimension(dim);

                        // Example: an expression value of 12.5 is converted with
                        // NumberConvert.ToLong. A percentage account then multiplies the result by
                        // 100.
                        long net = NumberConvert.ToLong(expression.Value());
                        if (account._Percentage)
                            net *= 100;

                        long netDebit, netCredit;
                        // A positive result is stored as debit. A zero or negative result is
                        // stored as credit, so -300 becomes credit 300, and 0 becomes debit 0 and
                        // credit 0.
                        if (net > 0)
                        {
                            netDebit = net;
                            netCredit = 0;
                        }
                        else
                        {
                            netDebit = 0;
                            netCredit = -net;
                        }
                        curSumDim = UpdateSum(presetTotAccount.SumOfAccounts, 0, dim, netDebit, netCredit, curSumDim);
                        if (account.SaveTotalInIndex != 0)
                        {
                            curSumDim = UpdateSum(savedSums, account.SaveTotalInIndex, dim, netDebit, netCredit, curSumDim);
                            // A null return means a new entry was just added to savedSums while
                            // it is being enumerated. Continuing the foreach would throw, so the
                            // loop breaks and restarts. ProcessedBy and dimsDone keep finished
                            // work from being repeated.
                            if (curSumDim == null)
                            {
                                retry = true;
                                break;
                            }
                        }
                    }
                }
                while (retry == true);
            }

            /* Next loop through accounts that has SumOfAccounts and transpose the info
             * to sum of dimensions, so if we got cost type, then the for dimension 1
             * will count for each valid dimension 1 in accumulated accounts.
             * For none accumulated accounts the transposition just moved the info
             * so the API have one source of info and it easier for the end user
             */
            for (m = 0; m < accountCount; m++)
            {
                // Transposition runs only for Sum and CalculationExpression accounts that have a
                // SumOfAccounts after the passes above.
                var account = GLAccounts[m];
                if (account.AccountTypeEnum != GLAccountTypes.Sum && account.AccountTypeEnum != GLAccountTypes.CalculationExpression)
                    continue;

                var presetTotAccount = Balance[m];

                if (presetTotAccount.SumOfAccounts == null)
                    continue;

                // _DimUsed is a bitmask of the dimensions this account reports on, with bit 0 for
                // dimension 1.
                int accountDim = account._DimUsed;
                var dimensionSums = new List<FinancialBalance>(presetTotAccount.SumOfAccounts.Count);
                foreach (var rec in presetTotAccount.SumOfAccounts)
                {
                    var dim = rec.Key.Dimensions;

                    FinancialBalance sumTot = null;
                    // A linear search through the rows already built finds one whose dimensions
                    // match on the used dimensions, so rows differing only in unused dimensions
                    // merge.
                    foreach (var rec2 in dimensionSums)
                    {
                        if (BalanceHeader.DimensionsEqual(rec2.Dimensions, dim, accountDim))
                        {
                            sumTot = rec2;
                            break;
                        }
                    }
                    if (sumTot == null)
                    {
                        sumTot = new FinancialBalance();
                        // A new row keeps only the used, nonzero dimension values. Example:
                        // _DimUsed 5 (bits 0 and 2) turns {4,7,9,0,0} into {4,0,9,0,0}. With no
                        // value kept, Dimensions stays null and the row acts as the account total.
                        if (dim != null)
                        {
                            int[] sumTotDim = null;
                            int d = 5;
                            while (--d >= 0)
                            {
                                if ((accountDim & (1 << d)) != 0)
                                {
                                    int v = dim[d];
                                    if (v != 0)
                                    {
                                        if (sumTotDim == null)
                                        {
                                            sumTotDim = new int[5];
                                            sumTot.Dimensions = sumTotDim;
                                        }
                                        sumTotDim[d] = v;
                                    }
                                }
                            }
                        }
                        dimensionSums.Add(sumTot);
                    }
                    var val = rec.Value;
                    sumTot._Debit += val._Debit;
                    sumTot._Credit += val._Credit;
                }
                // After transposition the account's results live only in SumOfDimensions.
                // SumOfAccounts is cleared.
                presetTotAccount.SumOfDimensions = dimensionSums;
                presetTotAccount.SumOfAccounts = null;
            }

            return Balance;
        }

        #region GetTransactions
        /// <summary>
        /// Maps true to PrimoPrDimension and false to SimplePrimo for the integer overload.
        /// </summary>
        public Task<GLTrans[]> GetTransactions(GLTrans ObjectType, string Journal, string AccountFrom, string AccountTo, DateTime FromDate, DateTime ToDate, List<DimensionParameter> DimParms, bool PrimoPrDimension)
        {
            return GetTransactions(ObjectType, Journal, AccountFrom, AccountTo, FromDate, ToDate, DimParms, PrimoPrDimension ? ReportAPI.PrimoPrDimension : SimplePrimo);
        }

        /// <summary>
        /// Transaction request with list-form dimension filters. The sequence is: single account or
        /// zero byte, dates, dimension list, journal, account range when needed, a zero byte, the
        /// shifted primo code, and the closing sheet.
        /// </summary>
        public Task<GLTrans[]> GetTransactions(GLTrans ObjectType, string Journal, string AccountFrom, string AccountTo, DateTime FromDate, DateTime ToDate, List<DimensionParameter> DimParms, int PrimoCode = 0)
        {
            var cs = InitCall(new global::System.Guid("6821dd11-1ab9-4184-a41a-d1c462f55ad7"));

            bool ifFromToAccDiffers = false;
            // Equal, non-null bounds are sent once in the first slot. Any other pair, including
            // both null, sends a zero byte there and writes both bounds after the journal.
            if (AccountFrom == AccountTo && AccountFrom != null)
                cs.write(AccountFrom);
            else
            {
                ifFromToAccDiffers = true;
                cs.writeByte0();
            }
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            streamDimParms(cs, DimParms);
            cs.write(Journal);
            if (ifFromToAccDiffers)
            {
                cs.write(AccountFrom);
                cs.write(AccountTo);
            }
            cs.writeByte0(); // dummy Included With Dimension
            // The shift leaves bit 0 clear. Example: PrimoPrDimension 1 is sent as 2, and NoPrimo
            // 2 as 4.
            byte primoCode = (byte)(PrimoCode << 1);
            cs.write(primoCode); // primoCode
            // With a sheet, its row id is followed by a zero level byte. Without one, only a
            // single zero byte is written.
            if (ClosingSheet != null)
            {
                cs.writeNum(ClosingSheet.RowId);
                cs.writeByte0(); // equalOrGreaterThanLevel
            }
            else
                cs.writeByte0();
            return CallTrans(cs, ObjectType);
        }

        /// <summary>
        /// Transaction request with dimension arguments, each null sent as -1. The account handling
        /// and closing sheet handling match the list-form overload, and AllJournals takes the byte
        /// position that holds the primo code there.
        /// </summary>
        public Task<GLTrans[]> GetTransactions(GLTrans ObjectType, string Journal, bool AllJournals, string AccountFrom, string AccountTo, DateTime FromDate, DateTime ToDate,
            int? Dim1, int? Dim2, int? Dim3, int? Dim4, int? Dim5)
        {
            var cs = InitCall(new global::System.Guid("64dd5d77-0994-4f11-8da8-2ce0f69d1886"));

            bool ifFromToAccDiffers = false;
            if (AccountFrom == AccountTo && AccountFrom != null)
                cs.write(AccountFrom);
            else
            {
                ifFromToAccDiffers = true;
                cs.writeByte0();
            }
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            cs.writeNum(Dim1 ?? -1);
            cs.writeNum(Dim2 ?? -1);
            cs.writeNum(Dim3 ?? -1);
            cs.writeNum(Dim4 ?? -1);
            cs.writeNum(Dim5 ?? -1);
            // All journals sends a null journal, and the flag is also written below.
            if (AllJournals)
                Journal = null;
            cs.write(Journal);
            if (ifFromToAccDiffers)
            {
                cs.write(AccountFrom);
                cs.write(AccountTo);
            }
            cs.writeByte0(); // dummy Included With Dimension
            cs.write(AllJournals);
            if (ClosingSheet != null)
            {
                cs.writeNum(ClosingSheet.RowId);
                cs.writeByte0(); // equalOrGreaterThanLevel
            }
            else
                cs.writeByte0();
            return CallTrans(cs, ObjectType);
        }

        /// <summary>
        /// Sends a transaction request and unpacks the reply as the runtime type of ObjectType. On
        /// failure it sets _LastError and completes with null.
        /// </summary>
        private Task<GLTrans[]> CallTrans(StreamingManagerReuse cs, GLTrans ObjectType)
        {
            var tcs = new TaskCompletionSource<GLTrans[]>(TaskCreationOptions.None);
            var rttask = Call(cs);
            rttask.ContinueWith(r =>
            {
                if (r.IsFaulted)
                {
                    _LastError = Torlatec.Common.ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    var list = (GLTrans[])UnpackCompression(ObjectType, r.Result, null, false);
                    // Replies with two or more rows are sorted with GLTransDateSort before the
                    // task completes.
                    if (list != null && list.Length > 1)
                    {
                        global::System.Array.Sort(list, new Torlatec.ClientTools.DataModel.GLTransDateSort());
                    }
                    tcs.TrySetResult(list);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Bank transactions for one account. It uses the same call identifier and reply handling
        /// as the dimension-argument GetTransactions, writing the account in the first slot and -1
        /// for all five dimensions.
        /// </summary>
        public Task<GLTrans[]> GetBank(GLTrans ObjectType, string Account, DateTime FromDate, DateTime ToDate, bool LookForMatch = false)
        {
            var cs = InitCall(new global::System.Guid("64dd5d77-0994-4f11-8da8-2ce0f69d1886"));
            cs.write(Account);
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            cs.writeNum(-1L);
            cs.writeNum(-1L);
            cs.writeNum(-1L);
            cs.writeNum(-1L);
            cs.writeNum(-1L);
            cs.writeByte0(); // dummy not include with dimension total
            // Flag byte is 2 when looking for matches and 1 otherwise. No closing sheet is sent,
            // even when one is set.
            cs.writeByte(LookForMatch ? (byte)2 : (byte)1); // flags
            cs.writeByte0(); // dummy not include All Journals
            cs.writeByte0(); // ClosingSheet
            return CallTrans(cs, ObjectType);
        }
        #endregion

        #region VatCodes
        /// <summary>
        /// VAT code totals across all journals, with Journals sent as null.
        /// </summary>
        public Task<FinancialBalance[]> VatCodeSum(DateTime FromDate, DateTime ToDate)
        {
            return VatCodeSum(FromDate, ToDate, null);
        }

        public Task<FinancialBalance[]> VatCodeSum(DateTime FromDate, DateTime ToDate, string Journals)
        {
            var w = InitCall(new global::System.Guid("0d10541b-2e77-48a3-a14c-42fd295db23f"));
            // A FromDate of DateTime.MinValue defaults to the first day of the current month in
            // local time, keeping the current time of day. Example: on day 17, AddDays(1 - 17)
            // moves back 16 days to day 1.
            if (FromDate == DateTime.MinValue)
            {
                FromDate = DateTime.Now;
                FromDate = FromDate.AddDays(1 - FromDate.Day);
            }
            Streaming.writeSmallDate(FromDate, w);
            // A ToDate of DateTime.MinValue defaults to the current local time.
            if (ToDate == DateTime.MinValue)
                ToDate = DateTime.Now;
            Streaming.writeSmallDate(ToDate, w);
            w.write(Journals);

            var tcs = new TaskCompletionSource<FinancialBalance[]>(TaskCreationOptions.None);
            var rttask = Call(w);
            rttask.ContinueWith(r =>
            {
                // As with the totals calls, a failure sets _LastError and completes the task with
                // null.
                if (r.IsFaulted)
                {
                    _LastError = Torlatec.Common.ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    tcs.TrySetResult(UnpackRes(r.Result));
                }
            });
            return tcs.Task;
        }
        #endregion

        /// <summary>
        /// Unpacks a reply buffer using a FinancialBalance instance as the type prototype and casts
        /// the result to an array.
        /// </summary>
        private FinancialBalance[] UnpackRes(byte[] buf)
        {
            return (FinancialBalance[])UnpackCompression(new FinancialBalance(), buf, null, false);
        }

        /// <summary>
        /// Orders accounts by account number using a current-culture, case-insensitive comparison.
        /// Format uses it to sort cached and generated accounts together.
        /// </summary>
        private class sortAc : IComparer<GLAccount>
        {
            public int Compare(GLAccount x, GLAccount y)
            {
                return string.Compare(x._Account, y._Account, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}
