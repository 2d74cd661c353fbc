/*
 * Requests project totals from the server. Each of the six public query overloads goes through
 * GetTrans. GetTrans writes a leading 1 byte, the date range, a grouping code and a project range.
 * It then decodes the reply into a ProjectTotals array, with record giving the class to build.
 * Code 0 is used by every ProjectCategory overload and code 1 by every ProjectCatType overload.
 * The two budget methods open a call with Guid.Empty and write none of their parameters.
 */
using System;
using System.Threading.Tasks;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.Project
{
    public class ReportAPI : ZenmeTor.Service.BaseAPI
    {
        public ReportAPI(ZenmeTor.Service.Session session, Torlatec.DataModel.Company CompanyEntity) : base(session, CompanyEntity) { }
        public ReportAPI(ZenmeTor.Service.BaseAPI api) : base(api) { }
        
        /// <summary>
        /// A fault, a cancel and a decode failure each end the returned task in the matching state,
        /// so the caller always sees the outcome.
        /// </summary>
        private Task<ProjectTotals[]> GetTrans(ProjectTotals record, DateTime From, DateTime To, string fromProj, string toProj, byte Code)
        {
            var cs = InitCall(new Guid(1552666330, 20201, 19060, 152, 186, 78, 108, 38, 52, 61, 136));
            cs.write((byte)1);
            Streaming.writeSmallDate(From, cs);
            Streaming.writeSmallDate(To, cs);
            cs.write(Code);
            Streaming.writeString(fromProj, cs);
            Streaming.writeString(toProj, cs);
            var tcs = new TaskCompletionSource<ProjectTotals[]>();
            var call = Call(cs);
            call.ContinueWith((e) =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(e.Exception);
                }
                else if (e.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else
                {
                    // The unpacking sits inside try so that a bad payload faults the task instead
                    // of leaving it never completed.
                    try
                    {
                        tcs.TrySetResult((ProjectTotals[])UnpackCompression(record, e.Result));
                    }
                    catch (Exception ex)
                    {
                        tcs.TrySetException(ex);
                    }
                }
            }, TaskContinuationOptions.None);
            return tcs.Task;
        }

        public Task<ProjectTotals[]> ProjectCategory(ProjectTotals record, DateTime From, DateTime To)
        {
            // Null bounds send no project range, so only the dates limit the query.
            return GetTrans(record, From, To, null, null, 0);
        }
        public Task<ProjectTotals[]> ProjectCatType(ProjectTotals record, DateTime From, DateTime To)
        {
            return GetTrans(record, From, To, null, null, 1);
        }
        
        public Task<ProjectTotals[]> ProjectCategory(ProjectTotals record, DateTime From, DateTime To, string FromProject, string ToProject)
        {
            return GetTrans(record, From, To, FromProject, ToProject, 0);
        }
        public Task<ProjectTotals[]> ProjectCatType(ProjectTotals record, DateTime From, DateTime To, string FromProject, string ToProject)
        {
            return GetTrans(record, From, To, FromProject, ToProject, 1);
        }

        public Task<ProjectTotals[]> ProjectCategory(ProjectTotals record, Torlatec.DataModel.Project Proj)
        {
            // The company check runs before anything is sent.
            CheckCompany(Proj);
            // Using the project number for both bounds limits the totals to that one project.
            // DateTime.MinValue is sent for both dates.
            return GetTrans(record, DateTime.MinValue, DateTime.MinValue, Proj._Number, Proj._Number, 0);
        }
        public Task<ProjectTotals[]> ProjectCatType(ProjectTotals record, Torlatec.DataModel.Project Proj)
        {
            CheckCompany(Proj);
            return GetTrans(record, DateTime.MinValue, DateTime.MinValue, Proj._Number, Proj._Number, 1);
        }

        public Task<ErrorCodes> ProjectBudgetCreate(int budgetMethod, DateTime fromDate, DateTime toDate, string budgetGroup, string employee, string project, string comment)
        {
            // The budget arguments are accepted but never written to the call.
            var cs = InitCall(Guid.Empty);
            return CallErrorCodeAsync(cs);
        }

        public Task<ErrorCodes> ProjectBudgetUpdatePrices(int budgetMethod, DateTime fromDate, DateTime toDate, string budgetGroup, string employee, string project, string comment)
        {
            var cs = InitCall(Guid.Empty);
            return CallErrorCodeAsync(cs);
        }
    }
}
