using System;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.GeneralLedger
{
    /// <summary>
    /// Year-wide ledger maintenance: sum tables, erasing transactions and opening (primo)
    /// transactions.
    /// </summary>
    public class FinancialYearAPI : BaseAPI
    {
        public FinancialYearAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public FinancialYearAPI(BaseAPI api) : base(api) { }


        /// <summary>
        /// Used to create the Sum tables again. You can recalc all at once by calling with an empty FinancialYear
        /// </summary>
        public Task<ErrorCodes> RecalcSumtables(CompanyFinanceYear FinancialYear)
        {
            return CallMethod(FinancialYear, RecalcSumGuid);
        }

        /// <summary>
        /// Verifies the SumTables based on the specified year. Call with one year or an empty year
        /// An empty year will check all - that can be time consuming
        /// </summary>
        public Task<ErrorCodes> CheckSumtables(CompanyFinanceYear FinancialYear)
        {
            return CallMethod(FinancialYear, CheckYearGuid);
        }

        /// <summary>
        /// Delete all transactions in the financial year. This cannot be undone. 
        /// If you pass an empty FinantialYear than all transactions will be removed
        /// </summary>
        public Task<ErrorCodes> EraseAllTransactions(CompanyFinanceYear FinancialYear)
        {
            return CallMethod(FinancialYear, EraseYearGuid);
        }

        static Guid RecalcSumGuid = new Guid("382fa8a4-bd92-4b33-b890-055ced98b895");
        static Guid EraseYearGuid = new Guid("125ae310-fda2-430a-a84e-4668f3525c88");
        static Guid CheckYearGuid = new Guid("bd4ba727-d6a7-4ce6-bd82-a72949d0a74c");
        /// <summary>
        /// A null year sends DateTime.MinValue, which the public comments describe as meaning all
        /// years. Otherwise the year is identified only by its _ToDate.
        /// </summary>
        private Task<ErrorCodes> CallMethod(CompanyFinanceYear FinancialYear, Guid Method)
        {
            // check if company is correct
            if (FinancialYear != null)
                CheckCompany(FinancialYear);
            var arr = InitCall(Method);
            Streaming.writeSmallDate(FinancialYear != null ? FinancialYear._ToDate : DateTime.MinValue, arr);
            return CallErrorCode(arr);
        }

        static Guid GeneratePrimoGuid = new Guid("1b0fd5d9-ec1e-4f24-ba8a-7e12274a5b15");
        /// <summary>
        /// Uses the same server call as generating, with the remove flag set and the text, voucher
        /// and series left empty.
        /// </summary>
        public Task<ErrorCodes> RemovePrimoTransactions(CompanyFinanceYear FinancialYear)
        {
            return GeneratePrimoTransactions(FinancialYear, null, null, 0, null, true);
        }
        public Task<ErrorCodes> GeneratePrimoTransactions(CompanyFinanceYear FinancialYear, string TextBalance, string TextPL, int Voucher, string Numberserie)
        {
            return GeneratePrimoTransactions(FinancialYear, TextBalance, TextPL, Voucher, Numberserie, false);
        }
        Task<ErrorCodes> GeneratePrimoTransactions(CompanyFinanceYear FinancialYear, string TextBalance, string TextPL, int Voucher, string Numberserie, bool RemovePrimo)
        {
            // Unlike CallMethod, this needs a year, since FinancialYear is dereferenced without a
            // null check.
            CheckCompany(FinancialYear);
            var arr = InitCall(GeneratePrimoGuid);
            Streaming.writeSmallDate(FinancialYear._ToDate, arr);
            Streaming.writeString(TextBalance, arr);
            Streaming.writeString(TextPL, arr);
            Streaming.writeString(Numberserie, arr);
            StreamingManager.writeNum(Voucher, arr);
            arr.write(RemovePrimo);
            return CallErrorCode(arr);
        }
    }
}
