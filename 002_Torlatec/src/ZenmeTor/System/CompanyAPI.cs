/*
 * Sends company-level commands to the server. Each public method opens a call keyed by a fixed
 * Guid, writes its arguments into the stream in a set order, and returns the server's answer as a
 * task. Commands that only report success go through CallErrorCode. GDPRTextCleanup,
 * ReadAttachment and GetServerValue instead continue on the raw reply bytes, unpack them, read
 * values from a reused streaming manager and release it before completing their own
 * TaskCompletionSource. Delete/Undelete and Deactivate/Activate each share one call and differ
 * only in a bool argument.
 */
using System;
using System.Threading.Tasks;
using Torlatec.DataModel;
using Torlatec.Common;
using ZenmeTor.Service;

namespace ZenmeTor.System
{
    public class CompanyAPI : BaseAPI
    {
        public CompanyAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity, false) { }
        public CompanyAPI(BaseAPI api) : base(api) { }

        public Task<ErrorCodes> CopyBaseData(Company FromCompany, Company ToCompany, bool CopyDimensions, bool CopyTransTypes, bool CopyNummerSerie, bool CopyPayments,
                bool CopyJournals, bool CopyGroups, bool CopyCharOfAccounts, bool CopyVat, bool CopyProject = false)
        {
            var sm = InitCall(new Guid("dbd8788b-68f0-4234-9149-0f8983df09a6"));
            sm.writeNum(FromCompany.RowId);
            sm.writeNum(ToCompany.RowId);
            // The nine copy options are packed into one bit mask after the two company RowIds:
            // dimensions 0x1, transaction types 0x2, number series 0x4, payments 0x8, journals
            // 0x10, groups 0x20, chart of accounts 0x40, VAT 0x80 and project 0x100. For example,
            // copying only dimensions and VAT sends 0x81.
            int what = 0;
            if (CopyDimensions)
                what |= 0x1;
            if (CopyTransTypes)
                what |= 0x2;
            if (CopyNummerSerie)
                what |= 0x4;
            if (CopyPayments)
                what |= 0x8;
            if (CopyJournals)
                what |= 0x10;
            if (CopyGroups)
                what |= 0x20;
            if (CopyCharOfAccounts)
                what |= 0x40;
            if (CopyVat)
                what |= 0x80;
            if (CopyProject)
                what |= 0x100;
            sm.writeNum(what);
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> CreateCopy(string name, bool copyTrans, bool copyPhysicalVouchers, bool copyAttachments)
        {
            var sm = InitCall(new Guid("6de68824-3f23-4fa4-b767-c3927ebb4453"));
            sm.writeNum(CompanyId);
            // The three options share one byte: 1 copies transactions, 2 physical vouchers and 4
            // attachments, so all three set gives 7. The company copied is this API's CompanyId,
            // and the new name follows the flag byte.
            byte copy = copyTrans ? (byte)1 : (byte)0;
            if (copyPhysicalVouchers)
                copy |= 2;
            if (copyAttachments)
                copy |= 4;
            sm.write(copy);
            sm.write(name);
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> Delete()
        {
            return _deleteCompany(false);
        }
        public Task<ErrorCodes> Undelete()
        {
            return _deleteCompany(true);
        }
        /// <summary>
        /// Shared by Delete and Undelete. The single bool is true to recover the company bound to
        /// this API and false to delete it.
        /// </summary>
        Task<ErrorCodes> _deleteCompany(bool recover)
        {
            var sm = InitCall(new Guid("145d178a-1a43-41f3-a52d-0bdff8d567a2"));
            sm.write(recover);
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> Deactivate()
        {
            return _deactivateCompany(false);
        }
        public Task<ErrorCodes> Activate()
        {
            return _deactivateCompany(true);
        }
        /// <summary>
        /// Shared by Deactivate and Activate. The bool is true to activate and false to deactivate.
        /// </summary>
        Task<ErrorCodes> _deactivateCompany(bool activate)
        {
            var sm = InitCall(new Guid("0bac6cd2-7b1a-46c9-bca0-82455e8e447a"));
            sm.write(activate);
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> RefreshCache()
        {
            var sm = InitCall(new Guid("723c07cb-6114-415a-9a8d-93f373dcada8"));
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> SwapDoInvoice()
        {
            var sm = InitCall(new Guid("1ccdc82e-6a32-444b-bbe8-720aa3075130"));
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> EraseCompany(string password)
        {
            var sm = InitCall(new Guid("3ef94184-db3e-430e-a305-079ca102a5ae"));
            sm.write(password);
            return CallErrorCode(sm);
        }

        /// <summary>
        /// Like EraseCompany, the password is the only argument, and the outcome is known only from
        /// the returned error code.
        /// </summary>
        public Task<ErrorCodes> EraseAllTransactions(string password)
        {
            var sm = InitCall(new Guid("3a65948a-04d9-4451-92be-ab7365a8160d"));
            sm.write(password);
            return CallErrorCode(sm);
        }

        public Task<ErrorCodes> GDPRCleanup()
        {
            var sm = InitCall(new Guid("6825ad03-6bd0-40da-b5bf-f04ef65dea59"));
            return CallErrorCode(sm);
        }
        /// <summary>
        /// Uses the same Guid as GDPRCleanup but reads a reply. If the call faults, the task
        /// completes with that exception and _LastError is set to Exception.
        /// </summary>
        public Task<int[]> GDPRTextCleanup()
        {
            var sm = InitCall(new Guid("6825ad03-6bd0-40da-b5bf-f04ef65dea59"));
            TaskCompletionSource<int[]> tcs = new TaskCompletionSource<int[]>(TaskCreationOptions.None);
            Call(sm).ContinueWith((Task<byte[]> r) =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(r.Exception);
                }
                else
                {
                    int[] intArr;
                    // When unpack gives null, the task completes with null rather than an empty
                    // array.
                    var res = unpack(r.Result);
                    if (res != null)
                    {
                        var sm2 = StreamingManagerReuse.Create(0, 0, res);
                        // The reply is length-prefixed. After the count, that many numbers are
                        // read with readNum and each is cast to int.
                        var len = (int)sm2.readNum();
                        intArr = new int[len];
                        for (int i = 0; i < len; i++) intArr[i] = (int)sm2.readNum();
                        sm2.Release();
                    }
                    else
                        intArr = null;

                    tcs.TrySetResult(intArr);
                }
            });
            return tcs.Task;
        }

        public Task<ErrorCodes> ReadAttachment(TableAddOnData Doc, Guid Key)
        {
            // Goes straight through session.InitCall with company id 0 and the API Version. The 16
            // raw bytes of Key are the only argument.
            var sm = session.InitCall(new Guid("5301e558-b560-4d14-b362-d0cd0b483f59"), 0, Version);
            sm.write(Key.ToByteArray(), 0, 16);
            TaskCompletionSource<ErrorCodes> tcs = new TaskCompletionSource<ErrorCodes>(TaskCreationOptions.None);
            Call(sm).ContinueWith((Task<byte[]> r) =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(r.Exception);
                }
                else
                {
                    ErrorCodes result;
                    var res = unpack(r.Result);
                    if (res != null)
                    {
                        var sm2 = StreamingManagerReuse.Create(0, 0, res);
                        // The reply is deserialized into the caller's Doc in place. The task
                        // yields Succes, or the stored _LastError when unpack returns null.
                        sm2.ToObject(Doc);
                        sm2.Release();
                        result = ErrorCodes.Succes;
                    }
                    else
                        result = _LastError;

                    tcs.TrySetResult(result);
                }
            });
            return tcs.Task;
        }

        public void SetServerValue(string value, int CompanyId = 0)
        {
            // The RowId of this API's company is given to InitCall, or 0 when there is no company
            // entity. The CompanyId parameter is written separately as the first argument.
            // CallVoid gives the caller nothing to wait on.
            var sm = session.InitCall(new Guid("3aced2f1-7f5d-4690-9ee9-a25c24f8b3be"), CompanyEntity != null ? CompanyEntity.RowId : 0, Version);
            sm.writeNum(CompanyId);
            sm.write(value);
            CallVoid(sm);
        }

        public Task<string> GetServerValue(int CompanyId = 0)
        {
            var sm = session.InitCall(new Guid("41c85e96-4e9d-43cb-adf6-9a3974c89bc5"), CompanyEntity != null ? CompanyEntity.RowId : 0, Version);
            sm.writeNum(CompanyId);

            var tcs = new TaskCompletionSource<string>();
            var task = Call(sm);
            task.ContinueWith((Task<byte[]> r) =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    // Unlike the calls above, a fault here completes with null instead of an
                    // exception. A failure then looks like a missing value except through
                    // _LastError.
                    tcs.TrySetResult(null);
                }
                else
                {
                    string value;
                    var res = unpack(r.Result);
                    if (res != null)
                    {
                        // The CompanyId parameter, not this API's company, is given to the reader
                        // that decodes the returned string.
                        var sm2 = StreamingManagerReuse.Create(CompanyId, 0, res);
                        value = sm2.readString();
                        sm2.Release();
                    }
                    else
                        value = null;

                    tcs.TrySetResult(value);
                }
            });
            return tcs.Task;
        }
    }
}
