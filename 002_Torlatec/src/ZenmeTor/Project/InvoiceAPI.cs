/*
 * Client calls that post project invoices, mark project transactions as invoiced, build or
 * regenerate orders from projects, and list transactions not yet on an order. Each method opens a
 * call with InitCall and a fixed Guid. It writes its arguments in the exact order the server reads
 * them, sends them with Call, and decodes the reply in a continuation that completes a
 * TaskCompletionSource. A faulted call sets the shared _LastError to Exception. A reply that
 * unpacks to null passes on whatever _LastError already holds. When hasEventHandler is set, most
 * methods also pass the pending task and some of their arguments to callEvent.
 */
using System;
using TorlatecClient.Utilities;
using ZenmeTor.DebtorCreditor;
using ZenmeTor.Inventory;
using ZenmeTor.Service;
using Torlatec.ClientTools;
using Torlatec.DataModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using Torlatec.Common;

namespace ZenmeTor.Project
{
    public class InvoiceAPI : ZenmeTor.Service.BaseAPI
    {
        /// <summary>
        /// Identifies the call that PostInvoice opens.
        /// </summary>
        public static Guid UpdateInvoiceGuid { get { return new Guid(696462162, 22588, 19606, 154, 41, 242, 156, 145, 136, 250, 217); } }
        public override byte Version { get { return 2; } }

        public InvoiceAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity)
        {
        }
        public InvoiceAPI(BaseAPI api) : base(api) {  }

        public Task<InvoicePostingResult> PostOnAccountInvoice(string ProjectNumber, string InvoiceCategory, DateTime Date, bool Simulate, DCInvoice InvoiceType, [TypeKeyAttribute(typeof(InvTransDate))] InvTrans InvTransType, bool SendEmail = false, string Emails = null, bool OnlyToThisEmail = false)
        {
            // The fields below must stay in this order, because the reply is read back by
            // position.
            var cs = InitCall(new Guid(2122237008, 1771, 18024, 181, 119, 236, 118, 161, 222, 62, 79));

            Streaming.writeSmallDate(Date, cs);
            cs.write(Simulate);
            Streaming.writeString(ProjectNumber, cs);
            Streaming.writeString(InvoiceCategory, cs);
            cs.write(SendEmail);
            Streaming.writeString(Emails, cs);
            cs.write(OnlyToThisEmail);

            // The caller gets tcs.Task at once; the continuation completes it once the server
            // answers.
            var tcs = new TaskCompletionSource<InvoicePostingResult>();
            Call(cs).ContinueWith((e) =>
            {
                // In this method a transport fault faults the returned task. PostInvoice and
                // CreateZeroInvoice report it in ledgerRes.Err instead.
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(e.Exception);
                }
                else
                {
                    var result = new InvoicePostingResult();
                    var arr = unpack(e.Result);
                    // A null payload still returns a result, with the error code copied from
                    // _LastError.
                    if (arr == null)
                        result.ledgerRes.Err = _LastError;
                    else
                    {
                        var manager = StreamingManagerReuse.Create(arr, CompanyId);

                        // These runtime types tell the decoder which classes to build for the
                        // inventory and invoice rows. When the caller passes null, it falls back
                        // to InvTrans and DebtorInvoice.
                        var parameter = new InvoiceTypes();

                        if (InvTransType !=null)
                            parameter.InvTransType = InvTransType.GetType();
                        else parameter.InvTransType = typeof(InvTrans);

                        if (InvoiceType != null)
                            parameter.DCInvoiceType = InvoiceType.GetType();
                        else parameter.DCInvoiceType = typeof(DebtorInvoice);

                        manager.clientParm = parameter;

                        manager.ToObject(result);
                        // The manager is released only after ToObject has filled the result.
                        manager.Release();
                    }
                    tcs.TrySetResult(result);
                }

            }, TaskContinuationOptions.None);

            return tcs.Task;
        }

        public Task<ErrorCodes> MarkAsInvoiced(Torlatec.DataModel.Project project, IEnumerable<ProjectTrans> lines)
        {
            CheckCompany(project);
            var cs = InitCall(new Guid(1668557229, 23203, 17774, 188, 7, 5, 60, 2, 160, 112, 250));
            cs.writeNum(project.RowId);

            // A line's project is written only when it differs from the line before; otherwise a
            // zero byte stands in its place. For projects P1, P1, P2 the stream carries "P1", 0,
            // "P2".
            String lastProject = null;
            foreach (var r in lines)
            {
                cs.writeNum(r._LineNumber);
                Streaming.writeSmallDate(r._Date, cs);
                if (r._Project != lastProject)
                {
                    lastProject = r._Project;
                    cs.write(lastProject);
                }
                else
                    cs.writeByte0();
            }
            // A closing zero byte follows the last line so the reader knows the variable-length
            // list has ended.
            cs.writeByte0();
            return CallErrorCode(cs);
        }

        public Task<InvoicePostingResult> PostInvoice(Torlatec.DataModel.Project project, IEnumerable<ProjectTrans> lines, DateTime Date, bool Simulate, DateTime FromDate, DateTime ToDate, string InvoiceCategory, [TypeKeyAttribute(typeof(DebtorInvoice))] DCInvoice InvoiceType, [TypeKeyAttribute(typeof(InvTransDate))] InvTrans InvTransType, bool SendEmail, bool ShowInvoice, CompanyLayoutType DocumentType, string Emails, bool OnlyToThisEmail, [TypeKeyAttribute(typeof(Attributes.GLTransDate))]GLTrans GLTransType, IEnumerable<TableAddOnData> Documents)
        {
            CheckCompany(project);
            // ShowOption is a bit set: 1 means simulate, and 2 means the invoice is not shown.
            // When the invoice is not shown, 8 is added if it is also a simulation with a GL type,
            // and 4 otherwise. For Simulate=true, ShowInvoice=false and a GL type the value is
            // 1|2|8=11; for Simulate=false and ShowInvoice=false it is 2|4=6.
            int ShowOption = Simulate ? 1 : 0;
            if (!ShowInvoice)
            {
                ShowOption |= 2;
                if (Simulate && GLTransType != null)
                    ShowOption |= 8;
                else
                    ShowOption |= 4;
            }

            // A simulation sends no attached documents, whatever the caller passed.
            if (Simulate)
                Documents = null;

            var cs = InitCall(UpdateInvoiceGuid);
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            Streaming.writeString(project._Number, cs);
            Streaming.writeString(InvoiceCategory, cs);
            Streaming.writeSmallDate(Date, cs);
            cs.write((byte)ShowOption);
            // Optional collections are written as a true flag followed by the items, or as a
            // single zero byte when absent.
            if (lines != null)
            {
                cs.write(true);
                cs.ToStream(lines, false);
            }
            else
                cs.writeByte0();

            cs.write(SendEmail);
            cs.write((byte)DocumentType);
            // OnlyToThisEmail is written only after a non-null Emails value; with no emails a
            // single zero byte replaces both.
            if (Emails != null)
            {
                Streaming.writeString(Emails, cs);
                cs.write(OnlyToThisEmail);
            }
            else
                cs.writeByte0();
           
            if (Documents != null)
            {
                cs.write(true);
                cs.ToStream(Documents, false);
            }
            else
                cs.writeByte0();

            var tcs = new TaskCompletionSource<InvoicePostingResult>();
            // Every outcome, faults included, completes the task with a result, so callers must
            // check ledgerRes.Err.
            Call(cs).ContinueWith((e) =>
            {
                var result = new InvoicePostingResult();
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    result.ledgerRes.Err = ErrorCodes.Exception;
                }
                else
                {
                    var arr = unpack(e.Result);
                    if (arr == null)
                        result.ledgerRes.Err = _LastError;
                    else
                    {
                        var manager = StreamingManagerReuse.Create(arr, CompanyId);
                        // When bit 2 is clear the invoice is shown, and the reply is decoded as
                        // invoice rows using InvoiceTypes. Otherwise it is decoded as GL
                        // transactions of GLTransType's type, which is null when no type was
                        // given.
                        if ((ShowOption & 2) == 0)
                        {
                            var parameter = new InvoiceTypes();
                            if (InvTransType != null)
                                parameter.InvTransType = InvTransType.GetType();
                            else parameter.InvTransType = typeof(InvTrans);

                            if (InvoiceType != null)
                                parameter.DCInvoiceType = InvoiceType.GetType();
                            else parameter.DCInvoiceType = typeof(DebtorInvoice);

                            manager.clientParm = parameter;
                        }
                        else
                            manager.type = GLTransType?.GetType();

                        manager.ToObject(result);
                        manager.Release();
                    }
                }
                
                tcs.TrySetResult(result);
            }, TaskContinuationOptions.None);

            // The event receives the call's main arguments but not the date range, category or
            // documents.
            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { project, lines, Date, Simulate, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail });
            return tcs.Task;
        }

        public Task<ErrorCodes> CreateOrderFromProject(DCOrder Order, string Project, string InvoiceCategory, DateTime InvoiceDate, DateTime FromDate, DateTime ToDate) 
        {
            // Passes null for Task and WorkSpace.
            return CreateOrderFromProject(Order, Project, InvoiceCategory, InvoiceDate, FromDate, ToDate, null, null);
        }
        public Task<ErrorCodes> CreateOrderFromProject(DCOrder Order, string Project, string InvoiceCategory, DateTime InvoiceDate, DateTime FromDate, DateTime ToDate, string Task)
        {
            return CreateOrderFromProject(Order, Project, InvoiceCategory, InvoiceDate, FromDate, ToDate, Task, null);
        }
        public Task<ErrorCodes> CreateOrderFromProject(DCOrder Order, string Project, string InvoiceCategory, DateTime InvoiceDate, DateTime FromDate, DateTime ToDate,string Task, string WorkSpace)
        {
            // On success the reply is decoded into the caller's Order object, so the order passed
            // in is updated in place.
            var cs = InitCall(new Guid(446560560, 6964, 19647, 164, 166, 206, 220, 75, 114, 253, 232));
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            cs.write(Project);
            cs.write(InvoiceCategory);
            Streaming.writeSmallDate(InvoiceDate, cs);
            // These four zero bytes must stay in place so that Task and WorkSpace land where the
            // server reads them.
            cs.writeByte0();
            cs.writeByte0();
            cs.writeByte0();
            cs.writeByte0();
            cs.write(Task);
            cs.write(WorkSpace);

            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cs).ContinueWith((e) =>
            {
                ErrorCodes res;
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    res = ErrorCodes.Exception;
                }
                else
                {
                    var arr = unpack(e.Result);
                    if (arr != null)
                    {
                        var manager = StreamingManagerReuse.Create(CompanyId, 0, arr);
                        manager.ToObject(Order);
                        manager.Release();
                        // Success is reported only after Order has been filled. On any failure
                        // Order is left as it was, and the error code is returned.
                        res = ErrorCodes.Succes;
                    }
                    else
                        res = _LastError;
                }

                tcs.TrySetResult(res);
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Order, Project, InvoiceCategory, InvoiceDate, FromDate, ToDate ,Task, WorkSpace });
            return tcs.Task;
        }

        public Task<InvoicePostingResult> CreateZeroInvoice(string Project, string InvoiceCategory, DateTime InvoiceDate, DateTime ToDate, bool Simulate, [TypeKeyAttribute(typeof(Attributes.GLTransDate))] GLTrans GLTransType = null)
        {
            // Passes null for the adjustment category and the employee.
            return CreateZeroInvoice(Project, InvoiceCategory, null, null, InvoiceDate, ToDate, Simulate, GLTransType);
        }        
        public Task<InvoicePostingResult> CreateZeroInvoice(string Project, string InvoiceCategory, string AdjustmentCategory, string Employee, DateTime InvoiceDate, DateTime ToDate, bool Simulate, [TypeKeyAttribute(typeof(Attributes.GLTransDate))] GLTrans GLTransType)
        {
            var cs = InitCall(new Guid(769463209, 8987, 19636, 148, 229, 48, 164, 20, 75, 19, 91));
            // The start date is always DateTime.MinValue; only the end date comes from the caller.
            Streaming.writeSmallDate(DateTime.MinValue, cs);
            Streaming.writeSmallDate(ToDate, cs);
            cs.write(Project);
            cs.write(InvoiceCategory);
            Streaming.writeSmallDate(InvoiceDate, cs);
            cs.write(true);
            cs.write(Simulate);     // simulate
            cs.write(AdjustmentCategory);  // adjustmentcategory
            cs.write(Employee);     // employee
            cs.writeByte0();

            var tcs = new TaskCompletionSource<InvoicePostingResult>();
            Call(cs).ContinueWith((e) =>
            {
                var result = new InvoicePostingResult();
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    result.ledgerRes.Err = ErrorCodes.Exception;
                }
                else
                {
                    var arr = unpack(e.Result);
                    if (arr == null)
                        result.ledgerRes.Err = _LastError;
                    else
                    {
                        var manager = StreamingManagerReuse.Create(CompanyId, 0, arr);
                        // With no GLTransType the decoder's type is set to null.
                        manager.type = GLTransType?.GetType();
                        manager.ToObject(result);
                        manager.Release();
                    }
                }
                tcs.TrySetResult(result);
            }, TaskContinuationOptions.None);
            // The adjustment category and employee are not passed to the event.
            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Project, InvoiceCategory, InvoiceDate, ToDate, Simulate });

            return tcs.Task;
        }

        /// <summary>
        /// Writes only the lines whose _SendToOrder equals OrderNumber. It uses the same project
        /// encoding as MarkAsInvoiced and ends with a zero byte. A null list writes just that
        /// closing byte.
        /// </summary>
        static void writeTrans(StreamingManager cs, IEnumerable<ProjectTrans> lst, int OrderNumber)
        {
            if (lst != null)
            {
                string lastProject = null;
                foreach (var r in lst)
                {
                    if (r._SendToOrder == OrderNumber)
                    {
                        cs.writeNum(r._LineNumber);
                        Streaming.writeSmallDate(r._Date, cs);
                        if (r._Project != lastProject)
                        {
                            lastProject = r._Project;
                            cs.write(lastProject);
                        }
                        else
                            cs.writeByte0();
                    }
                }
            }
            cs.writeByte0();
        }

        public Task<ErrorCodes> RegenerateOrderFromProject(DCOrder Order, IEnumerable<ProjectTrans> ExcludedTrans, IEnumerable<ProjectTrans> IncludedTrans)
        {
            CheckCompany(Order);
            var cs = InitCall(new Guid(261437788, 21167, 17243, 147, 18, 212, 182, 118, 101, 35, 227));
            cs.writeNum(Order.RowId);
            // The row id and the order's DC type byte together tell the server which order to
            // rebuild.
            cs.writeByte(Order.__DCType());

            // Excluded lines are filtered to those on this order's number, and included lines to
            // those on no order (0). With order 7, an excluded line whose _SendToOrder is 5 is
            // silently skipped.
            writeTrans(cs, ExcludedTrans, Order._OrderNumber);
            writeTrans(cs, IncludedTrans, 0);

            var tcs = new TaskCompletionSource<ErrorCodes>();
            Call(cs).ContinueWith((e) =>
            {
                ErrorCodes result;
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    result = ErrorCodes.Exception;
                }
                else
                {
                    var arr = unpack(e.Result);
                    if (arr != null)
                    {
                        // The regenerated order is decoded back into the caller's Order object.
                        var manager = StreamingManagerReuse.Create(CompanyId, 0, arr);
                        manager.ToObject(Order);
                        manager.Release();
                        result = ErrorCodes.Succes;
                    }
                    else
                        result = _LastError;
                }
                tcs.TrySetResult(result);
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Order, ExcludedTrans });
            return tcs.Task;
        }

        /// <summary>
        /// SelectType tells UnpackCompression which record class to build, and its result is cast
        /// to a ProjectTrans array.
        /// </summary>
        public Task<ProjectTrans[]> GetTransNotOnOrder(DCOrder Order, DateTime FromDate, DateTime ToDate, ProjectTrans SelectType)
        {
            CheckCompany(Order);
            var cs = InitCall(new Guid(1750933682, 7197, 18514, 167, 254, 154, 123, 46, 143, 125, 42));
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            // The project, task and workspace are taken from the order, not passed in separately.
            cs.write(Order._Project);
            cs.write(Order._Task);
            cs.write(Order._WorkSpace);
            cs.writeByte(Order.__DCType());

             var tcs = new TaskCompletionSource<ProjectTrans[]>();
            Call(cs).ContinueWith((e) =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    // A fault sets _LastError and faults the returned task with the original
                    // exception.
                    tcs.TrySetException(e.Exception);
                }
                else
                    tcs.TrySetResult((ProjectTrans[])UnpackCompression(SelectType, e.Result));
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(tcs.Task, new object[] { Order, FromDate, ToDate });

            return tcs.Task;
        }
    }
}
