/*
 * Holds a process-wide session and company selection in static fields. InitSession must run first
 * to open a live connection. SetupCompanies then lists the companies and SetCompany selects one,
 * reusing an open company or opening it.
 */
using Torlatec.ClientTools.DataModel;
using Torlatec.DataModel;
using System;
using System.Threading.Tasks;
using ZenmeTor.Service;

namespace TorlatecMobile
{
    public class Initializer
    {
        public static Session session;
        
        private static Company[] _Companies;
        public static Company[] Companies { get { return _Companies; } set { _Companies = value; } }
        
        public static Company CurrentCompany;

        public static void InitSession()
        {
            try
            {
                var uniconnection = new TorlatecConnection(APITarget.Live, true);
                // Any exception here is swallowed and leaves session null, which SetupCompanies
                // checks for but SetCompany does not.
                session = new Session(uniconnection);
            }
            catch (Exception) { }
        }

        public static async Task SetCompany(int companyId)
        {
            // A company that is already open is made the session default; otherwise OpenCompany
            // opens it.
            CurrentCompany = session.GetOpenCompany(companyId);
            if (CurrentCompany != null)
                session.DefaultCompany = CurrentCompany;
            else
                CurrentCompany = await session.OpenCompany(companyId, true);
        }

        /*
         * Setup the company object.
         */
        public static async Task SetupCompanies()
        {
            if (session != null)
                Companies = await session.GetCompanies();
        }
    }
}
