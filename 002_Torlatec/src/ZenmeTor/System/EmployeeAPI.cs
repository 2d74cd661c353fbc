/*
 * Sets an employee password with one server call. The password string is the only argument, and
 * the result is the server's error code.
 */
using System;
using System.Threading.Tasks;
using Torlatec.DataModel;
using ZenmeTor.Service;
using Torlatec.Common;

namespace ZenmeTor.System
{
    public class EmployeeAPI : BaseAPI
    {
        public EmployeeAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public EmployeeAPI(BaseAPI api) : base(api) { }

        public Task<ErrorCodes> SetPasswordOnEmployee(string Password)
        {
            var sm = InitCall(new Guid("3146f873-7135-48fd-a473-ad649a75ff18"));
            sm.write(Password);
            return CallErrorCode(sm);
        }
    }
}
