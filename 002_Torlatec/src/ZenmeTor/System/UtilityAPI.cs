/*
 * Looks up company registration data, and city or address by postal code, through server calls.
 * Each method writes the country as one byte, then its strings, and then works on the raw reply:
 * it unpacks it, reads the answer from a reused streaming manager and releases that manager. A
 * faulted call sets _LastError to Exception and completes with null. Callers therefore see null
 * both on failure and when the server returns nothing, and must check _LastError to tell the two
 * apart.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.Service;
using System.Threading.Tasks;
using Torlatec.ClientTools;

namespace ZenmeTor.System
{
    public class UtilityAPI : BaseAPI
    {
        public UtilityAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public UtilityAPI(BaseAPI api) : base(api) { }

        public Task<CompanyInfo> LookupCVR(string CVR, CountryCode Country)
        {
            var sm = InitCall(new Guid("45a2acac-548f-4e99-8334-517187a1cba8"));
            // Country goes first as a single byte, then the CVR as a data-model string.
            sm.write((byte)Country);
            Torlatec.DataModel.Streaming.writeString(CVR, sm);
            TaskCompletionSource<CompanyInfo> tcs = new TaskCompletionSource<CompanyInfo>(TaskCreationOptions.None);
            var task = Call(sm);
            task.ContinueWith((Task<byte[]> r) =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    CompanyInfo result;
                    var res = unpack(r.Result);
                    if (res != null)
                    {
                        var sm2 = StreamingManagerReuse.Create(CompanyId, 0, res);
                        // A fresh CompanyInfo is filled in place by ToObject from the reply.
                        // Unpacking and reading use this API's CompanyId.
                        result = new CompanyInfo();
                        sm2.ToObject(result);
                        sm2.Release();
                    }
                    else
                        result = null;

                    tcs.TrySetResult(result);
                }
            });
            return tcs.Task;
        }

        public Task<string> LookupCity(CountryCode Country, string ZipCode)
        {
            var sm = InitCall(new Guid("667f8641-6511-4315-8bf5-7026846d0d17"));
            sm.write((byte)Country);
            Torlatec.DataModel.Streaming.writeString(ZipCode, sm);
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>(TaskCreationOptions.None);
            var task = Call(sm);
            task.ContinueWith((Task<byte[]> r) =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    string result;
                    var res = unpack(r.Result);
                    if (res != null)
                    {
                        var sm2 = StreamingManagerReuse.Create(CompanyId, 0, res);
                        // The reply carries a single string, which becomes the city.
                        result = Torlatec.DataModel.Streaming.readString(sm2);
                        sm2.Release();
                    }
                    else
                        result = null;

                    tcs.TrySetResult(result);
                }
            });
            return tcs.Task;
        }

        public Task<string[]> LookupCityAndAddress(CountryCode Country, string ZipCode, string HouseNumber)
        {
            // Uses the same Guid as LookupCity. The only difference in the request is the extra
            // HouseNumber string after the zip code.
            var sm = InitCall(new Guid("667f8641-6511-4315-8bf5-7026846d0d17"));
            sm.write((byte)Country);
            Torlatec.DataModel.Streaming.writeString(ZipCode, sm);
            Torlatec.DataModel.Streaming.writeString(HouseNumber, sm);
            TaskCompletionSource<string[]> tcs = new TaskCompletionSource<string[]>(TaskCreationOptions.None);
            var task = Call(sm);
            task.ContinueWith((Task<byte[]> r) =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    // The three reply strings are read in order into this array. When unpack gives
                    // null, the array is dropped and null is returned instead.
                    string[] result = new string[3];
                    var res = unpack(r.Result);
                    if (res != null)
                    {
                        var sm2 = StreamingManagerReuse.Create(CompanyId, 0, res);
                        result[0] = Torlatec.DataModel.Streaming.readString(sm2);
                        result[1] = Torlatec.DataModel.Streaming.readString(sm2);
                        result[2] = Torlatec.DataModel.Streaming.readString(sm2);
                        sm2.Release();
                    }
                    else
                        result = null;

                    tcs.TrySetResult(result);
                }
            });
            return tcs.Task;
        }

    }
}
