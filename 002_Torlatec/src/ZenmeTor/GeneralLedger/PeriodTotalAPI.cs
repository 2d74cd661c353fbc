/*
 * Asks the service to recompute ledger period sums between two dates and returns them as a
 * GLPeriodSum array. Any failure completes the task with null and sets _LastError.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;
using System.Threading.Tasks;
using ZenmeTor.Service;

namespace ZenmeTor.GeneralLedger
{
    public class PeriodTotalAPI : BaseAPI
    {
        public PeriodTotalAPI(BaseAPI api) : base(api) {}
        public PeriodTotalAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        /// <summary>
        /// This recalc the array of GLPeriodSum. The new array returned will be filled with the correct amount
        /// </summary>
        public Task<GLPeriodSum[]> Generate(DateTime FromDate, DateTime ToDate)
        {
            var arr = InitCall(new Guid("48d1f9e1-2619-4fb4-8ae0-9f8eb1e457ba"));
            // Both dates are written with writeSmallDate, FromDate first.
            Streaming.writeSmallDate(FromDate, arr);
            Streaming.writeSmallDate(ToDate, arr);
            var result = new TaskCompletionSource<GLPeriodSum[]>(TaskCreationOptions.None);
            var t = Call(arr);
            t.ContinueWith(arTsk =>
            {
                // Cancelled calls are treated like faulted ones: the result is null and _LastError
                // becomes ErrorCodes.Exception.
                if (arTsk.IsFaulted || arTsk.IsCanceled)
                {
                    _LastError = ErrorCodes.Exception;
                    result.TrySetResult(null);
                }
                else
                {
                    // Errors while unpacking or decoding the reply are caught the same way, so
                    // this continuation never faults the returned task.
                    try
                    {
                        result.TrySetResult((GLPeriodSum[])StreamingManager.ToArray(typeof(GLPeriodSum), unpack(arTsk.Result), 88, CompanyId));
                    }
                    catch (Exception)
                    {
                        _LastError = ErrorCodes.Exception;
                        result.TrySetResult(null);
                    }
                }
            }, TaskContinuationOptions.None);
            return result.Task;
        }
    }
}
