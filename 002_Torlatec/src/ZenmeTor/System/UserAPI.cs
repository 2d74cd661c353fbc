/*
 * Works at user level with no company bound: the session constructor passes a null company.
 * CopyUserLayout sends the login id whose layout is copied. GetCompanies hands the work to the
 * session and uses CompanyType only for its runtime type.
 */
using System;
using System.Threading.Tasks;
using Torlatec.Common;
using ZenmeTor.Service;
using Torlatec.DataModel;

namespace ZenmeTor.System
{
    public class UserAPI : BaseAPI
    {
        public UserAPI(Session session) : base(session, null) { }
        public UserAPI(BaseAPI api) : base(api) { }

        public Task<ErrorCodes> CopyUserLayout(string FromLoginId)
        {
            var sm = InitCall(new Guid("ffff9d3e-38bc-4302-bf1a-be780c4b6302"));
            sm.write(FromLoginId);
            return CallErrorCode(sm);
        }

        public Task<Company[]> GetCompanies(Company CompanyType, int Uid)
        {
            return session.GetCompanies(0, 0, Uid, CompanyType.GetType());
        }
    }
}
