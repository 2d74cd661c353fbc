/*
 * Draws, previews, sets and cancels numbers in a named number series on the server. GetNewNumber
 * and ViewNextNumber share one call and differ only by a trailing byte: 0 takes a number and 1
 * only reads the next one. SetNumber and CancelNumber share another call through cancel, which
 * sends the serie, the number and a bool that is true to set and false to cancel.
 */
using System;
using System.Threading.Tasks;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.Service;

namespace ZenmeTor.System
{
    public class NumberSerieAPI : BaseAPI
    {
        public NumberSerieAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public NumberSerieAPI(BaseAPI api) : base(api) { }

        public Task<long> GetNewNumber(string Serie)
        {
            var sm = InitCall(new Guid("0f481660-cbe6-481d-898d-6a32cd4a0170"));
            sm.write(Serie);
            sm.writeByte0();
            return CallLong(sm);
        }

        public Task<long> ViewNextNumber(string Serie)
        {
            var sm = InitCall(new Guid("0f481660-cbe6-481d-898d-6a32cd4a0170"));
            sm.write(Serie);
            sm.write((byte)1); // to view next
            return CallLong(sm);
        }

        public void SetNumber(string Serie, int Number)
        {
            cancel(Serie, Number, true);
        }
        public void CancelNumber(string Serie, int Number)
        {
            cancel(Serie, Number, false);
        }
        /// <summary>
        /// CallVoid returns nothing, so callers of SetNumber and CancelNumber get no result.
        /// </summary>
        void cancel(string Serie, int Number, bool setNewVal)
        {
            var sm = InitCall(new Guid("4426a010-4918-4f27-8e47-94e8c5ec41e5"));
            sm.write(Serie);
            sm.writeNum(Number);
            sm.write(setNewVal);
            CallVoid(sm);
        }
    }
}
