using System;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.GeneralLedger
{
    /// <summary>
    /// Merges general ledger accounts or dimensions.
    /// </summary>
    public class MaintableAPI : BaseAPI
    {
        public MaintableAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public MaintableAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Join to accounts from one account ToBeDeleted to JoinInto account.
        /// </summary>
        public Task<ErrorCodes> JoinTwoAccounts(Torlatec.DataModel.GLAccount ToBeDeleted, Torlatec.DataModel.GLAccount JoinInto)
        {
            CheckCompany(ToBeDeleted);
            CheckCompany(JoinInto);
            var arr = InitCall(new Guid("204fb47d-431c-4c1e-bfab-0f1fb3e606c2"));
            // The order is RowId to delete, then RowId to keep.
            arr.writeNum(ToBeDeleted.RowId);
            arr.writeNum(JoinInto.RowId);
            return CallErrorCode(arr);
        }

        /// <summary>
        /// Join two main dimensions, so all references will be changed from one ToBeDeleted to JoinInto
        /// JoinInto can be null.. then it will set the dimension to null rather than join it with new.
        /// </summary>
        public Task<ErrorCodes> JoinTwoDimensions(Torlatec.DataModel.GLDimType ToBeDeleted, Torlatec.DataModel.GLDimType JoinInto)
        {
            CheckCompany(ToBeDeleted);
            if (JoinInto != null)
            {
                CheckCompany(JoinInto);
                // Dimensions of different types cannot be joined. CompanyErr throws, so the null
                // Task is never returned.
                if (ToBeDeleted.__DimType() != JoinInto.__DimType())
                {
                    CompanyErr(JoinInto.CompanyId);
                    return null;
                }
            }
            var arr = InitCall(new Guid("0741dddf-3c6a-4aca-b8ed-d1a64008a7d4"));
            arr.writeNum(ToBeDeleted.RowId);
            if (JoinInto != null)
            {
                arr.writeNum(JoinInto.RowId);
            }
            else
                arr.writeByte0();
            // The dimension type goes last so the server knows which dimension the RowIds belong
            // to.
            arr.write(ToBeDeleted.__DimType());
            return CallErrorCode(arr);
        }
    }
}
