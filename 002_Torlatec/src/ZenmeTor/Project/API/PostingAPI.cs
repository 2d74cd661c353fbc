/*
 * Builds the binary request for each journal, posting and project server call, then hands it to a
 * shared call helper. Every method gets a stream from InitCall with a fixed call id and writes its
 * arguments in a set order, so the write sequence is the wire layout and must not be reordered.
 * CheckJournal, PostDailyJournal and PostEmpJournal share one call id and are told apart by the
 * mode byte they write. The posting calls return through CallPost, which turns the raw reply into
 * a PostingResult. Faults are recorded in _LastError before the exception is passed on.
 */
using ZenmeTor.Service;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.DataModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeTor.Project.API
{
    public class PostingAPI : BaseAPI
    {
        public PostingAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public PostingAPI(BaseAPI api) : base(api) { }
        public Task<ZenmeTor.GeneralLedger.PostingResult> CheckJournal(PrJournal Journal, DateTime Date, bool Simulation, GLTrans TypeForSimulation, int LinesToPost)
        {
            CheckCompany(Journal);
            var cs = InitCall(new Guid("6CD94189-1C31-4B0B-8E02-AA0FEC60BCC4"));
            StreamingManager.writeNum(Journal.RowId, cs);
            // Today sends the current time. The default date function sends DateTime.MinValue, and
            // any other function keeps the caller's Date.
            if (Journal._DateFunction == GLJournalDate.Today)
                Date = DateTime.Now;
            else if (Journal._DateFunction == default(GLJournalDate))
                Date = DateTime.MinValue;
            Torlatec.DataModel.Streaming.writeSmallDate(Date, cs);
            // The first zero byte sits where the posting calls write their comment string; the
            // second is mode 0.
            cs.writeByte0();
            cs.writeByte0();
            cs.write(Simulation);
            cs.writeNum(LinesToPost);
            cs.writeByte0();
            return CallPost(cs, TypeForSimulation);
        }

        public Task<ZenmeTor.GeneralLedger.PostingResult> PostDailyJournal(PrJournal Journal, DateTime Date, string Comment, int LinesToPost)
        {
            CheckCompany(Journal);
            var cs = InitCall(new Guid("6CD94189-1C31-4B0B-8E02-AA0FEC60BCC4"));
            StreamingManager.writeNum(Journal.RowId, cs);
            // A Fixed journal with no date given (DateTime.MinValue) falls back to the current
            // time, like Today.
            if (Journal._DateFunction == GLJournalDate.Today || (Journal._DateFunction == GLJournalDate.Fixed && Date == DateTime.MinValue))
                Date = DateTime.Now;
            Torlatec.DataModel.Streaming.writeSmallDate(Date, cs);
            Torlatec.DataModel.Streaming.writeString(Comment, cs);
            // Mode byte 1. The zero byte after it takes the position CheckJournal uses for
            // Simulation.
            cs.writeByte(1);
            cs.writeByte0();
            cs.writeNum(LinesToPost);
            cs.writeByte0();
            return CallPost(cs, null);
        }

        public Task<ZenmeTor.GeneralLedger.PostingResult> PostEmpJournal(Employee Emp, IEnumerable<PrJournalLine> Lines, DateTime Date, string Comment, 
            bool Simulation, GLTrans TypeForSimulation)
        {
            CheckCompany(Emp);
            var cs = InitCall(new Guid("6CD94189-1C31-4B0B-8E02-AA0FEC60BCC4"));
            StreamingManager.writeNum(Emp.RowId, cs);
            Torlatec.DataModel.Streaming.writeSmallDate(Date, cs);
            Torlatec.DataModel.Streaming.writeString(Comment, cs);
            // Mode byte 2. The lines are streamed after a zero byte, in place of a line count.
            cs.writeByte(2);
            cs.write(Simulation);
            cs.writeByte0();
            cs.ToStream(Lines, false);
            return CallPost(cs, TypeForSimulation);
        }

        /// <summary>
        /// Returns a task completed by the continuation, not by Call itself. A fault sets
        /// _LastError to Exception and passes the exception on.
        /// </summary>
        private Task<ZenmeTor.GeneralLedger.PostingResult> CallPost(StreamingManagerReuse cs, GLTrans TypeForSimulation)
        {
            var tcs = new TaskCompletionSource<ZenmeTor.GeneralLedger.PostingResult>(TaskCreationOptions.None);
            var resultTask = Call(cs);
            resultTask.ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(e.Exception);
                    return;
                }
                var result = new ZenmeTor.GeneralLedger.PostingResult();
                var arr = unpack(e.Result);
                // A null unpack result yields an empty PostingResult whose Err is the last
                // recorded error, so the task still succeeds. The deserialiser gets
                // TypeForSimulation's runtime type, or null when none was passed.
                if (arr != null)
                {
                    var strms = StreamingManagerReuse.Create(arr, CompanyId);
                    strms.type = TypeForSimulation?.GetType();
                    strms.ToObject(result);
                    // The reused stream is released only after ToObject has filled the result.
                    strms.Release();
                } else
                    result.Err = _LastError;
                tcs.TrySetResult(result);
            }, TaskContinuationOptions.None);
            return tcs.Task;
        }

        public Task<ErrorCodes> DeleteJournalLines(PrJournal Journal)
        {
            CheckCompany(Journal);
            var cs = InitCall(new Guid("4982FD77-6AED-447B-B846-B737EEBA4617"));
            cs.write(Journal._Journal);
            return CallErrorCode(cs);
        }

        /// <summary>
        /// No company check is done here. RecordType is passed to UnpackCompression together with
        /// the reply, and the result is cast to an array of that record type.
        /// </summary>
        public Task<ProjectTransSum[]> GenerateInvoiceBase(ProjectTransSum RecordType, string ProjectNumber, DateTime From, DateTime To)
        {
            var cs = InitCall(new Guid("78361972-1B87-400F-AF4E-BC4D8F745F32"));
            Torlatec.DataModel.Streaming.writeString(ProjectNumber, cs);
            Torlatec.DataModel.Streaming.writeSmallDate(From, cs);
            Torlatec.DataModel.Streaming.writeSmallDate(To, cs);

            var tcs = new TaskCompletionSource<ProjectTransSum[]>(TaskCreationOptions.None);
            var resultTask = Call(cs);
            resultTask.ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(e.Exception);
                    return;
                }
                tcs.TrySetResult((ProjectTransSum[])UnpackCompression(RecordType, e.Result, null, false));
            }, TaskContinuationOptions.None);
            return tcs.Task;
        }

        public Task<ErrorCodes> DeletePostedJournal(PrJournalPosted JournalPosted, string Comment)
        {
            CheckCompany(JournalPosted);
            var cs = InitCall(new Guid("55C5405D-559D-4F02-AF7F-3E4A246E3854"));
            cs.writeNum(JournalPosted.RowId);
            cs.write(Comment);
            var resultTask = CallErrorCode(cs);
            // Only a NoErrors reply updates the local JournalPosted, setting the deleting user,
            // the comment and a UTC timestamp. The task returned is the call itself, so these
            // fields may still be unset when a caller awaiting it resumes.
            resultTask.ContinueWith(e =>
            {
                if (e.IsFaulted || e.Result != ErrorCodes.NoErrors)
                    return;
                var user = session.User;
                JournalPosted._DeletedBy = user._Name;
                JournalPosted._DeletedByUser = user.Uid;
                JournalPosted._Comment = Comment;
                JournalPosted._Deleted = DateTime.UtcNow;
            }, TaskContinuationOptions.None);
            return resultTask;
        }

        public Task<ErrorCodes> EmployeeSetDates(string Employee, DateTime CloseDate, DateTime ApproveDate)
        {
            var cs = InitCall(new Guid("69500896-6C77-4B0C-9738-2A50EE2882E0"));
            // The order is close date, approve date, then the employee key. The server reads the
            // fields in this order.
            Torlatec.DataModel.Streaming.writeSmallDate(CloseDate, cs);
            Torlatec.DataModel.Streaming.writeSmallDate(ApproveDate, cs);
            Torlatec.DataModel.Streaming.writeString(Employee, cs);
            return CallErrorCode(cs);
        }

        public Task<ZenmeTor.GeneralLedger.PostingResult> PostWIP(IEnumerable<ProjectTrans> lines, bool AddWIP, string NumberSerie, string TransType, DateTime PostingDate, 
            string Comment, bool Simulate, GLTrans TypeForSimulation)
        {
            var cs = InitCall(new Guid("571F49A3-43DC-4893-B6BC-653AAD18D536"));
            // Packs two flags into one byte: bit 0 is Simulate and bit 1 is AddWIP. Both true
            // gives 1 + 2 = 3.
            int bools = Simulate ? 1 : 0;
            if (AddWIP)
                bools += 2;

            cs.writeByte((byte)bools);
            Torlatec.DataModel.Streaming.writeSmallDate(PostingDate, cs);
            cs.write(TransType);
            cs.write(NumberSerie);
            cs.write(Comment);

            string lastProj = null;
            foreach (var l in lines)
            {
                cs.writeNum(l._LineNumber);
                Torlatec.DataModel.Streaming.writeSmallDate(l._Date, cs);
                // Each project number is sent only when it changes from the previous line, and a
                // zero byte marks a repeat. Projects A, A, B are written as A, 0, B. A null first
                // project equals the initial lastProj and is written as 0.
                if (l._Project != lastProj)
                {
                    lastProj = l._Project;
                    cs.write(lastProj);
                }
                else
                    cs.writeByte0();
            }
            // A trailing zero byte after the last line closes the list.
            cs.writeByte0();
            return CallPost(cs, TypeForSimulation);
        }
    }
}
