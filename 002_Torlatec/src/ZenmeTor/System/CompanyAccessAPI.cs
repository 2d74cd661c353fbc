/*
 * Manages who can reach a company: user access grants, removals and denials, accountant access,
 * new-user invitations, ownership transfer, and lists of users with rights or with pending
 * requests. Grant, remove and deny all go through giveAccess, which sends one Guid with a method
 * byte of 1, 0 or 2 respectively. The two list methods share GetUsers and differ only in which
 * stored Guid they call.
 */
using System;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.System
{
    public class CompanyAccessAPI : BaseAPI
    {
        public CompanyAccessAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public CompanyAccessAPI(BaseAPI api) : base(api) { }

        static Guid ListRightsCompanyAccessGuid = new Guid("6e40d93a-34b2-4df8-8137-7326c4f9f237");
        static Guid ListRequestCompanyAccessGuid = new Guid("2d4e2c6f-2c0d-4834-83d5-6bc31d8f4ede");
        static Guid TransferGuid = new Guid("9e6de018-3053-43d6-8a7d-4ae0a54b1074");

        public Task<ErrorCodes> GiveAccountantAccess(Partner accountant, long Rights)
        {
            StreamingManagerReuse sm = InitCall(new Guid("5d1139a6-6bad-40c9-92f1-eada557b6e8f"));
            // A null accountant is sent as Pid 0.
            sm.writeNum(accountant != null ? accountant.Pid : 0);
            sm.writeNum(Rights);
            return CallErrorCode(sm);
        }
        public Task<long> GetAccountantRights()
        {
            StreamingManagerReuse sm = InitCall(new Guid("3fe4c32c-0784-4934-8a80-d2b805ca3cb5"));
            return CallLong(sm);
        }
        public Task<ErrorCodes> GiveNewUserAccess(string SearchValue, Torlatec.Common.User.CompanyPermissions DefaultRights)
        {
            StreamingManagerReuse sm = InitCall(new Guid("6d3c0c09-55ca-4220-8ac0-f49ba010c29b"));
            sm.write(SearchValue);
            // DefaultRights is cast to a single byte before it is sent.
            sm.write((byte)DefaultRights);
            return CallErrorCode(sm);
        }
        public Task<ErrorCodes> TransferOwnershipOfCompany(int ToUid)
        {
            StreamingManagerReuse sm = InitCall(TransferGuid);
            sm.writeNum(ToUid);
            return CallErrorCode(sm);
        }
        /// <summary>
        /// Arguments always go in this order: Uid, Rights, method, flags, menu. Remove and deny
        /// send Rights 0 and leave flags and menu at their 0 defaults.
        /// </summary>
        Task<ErrorCodes> giveAccess(int Uid, long Rights, byte method, short flags = 0, byte menu = 0)
        {
            StreamingManagerReuse sm = InitCall(new Guid("61e39170-0acd-45ba-9e3e-e4060f66e566"));
            sm.writeNum(Uid);
            sm.writeNum(Rights);
            sm.write(method);
            sm.writeNum(flags);
            sm.write(menu);
            return CallErrorCode(sm);
        }
        public Task<ErrorCodes> GiveCompanyAccess(int Uid, long Rights)
        {
            return giveAccess(Uid, Rights, 1);
        }
        public Task<ErrorCodes> GiveCompanyAccess(int Uid, long Rights, short Flags, byte Menu)
        {
            return giveAccess(Uid, Rights, 1, Flags, Menu);
        }
        /// <summary>
        /// Takes uid, rights, flags and menu from the given CompanyUserAccess record and sends it
        /// as a grant.
        /// </summary>
        public Task<ErrorCodes> GiveCompanyAccess(CompanyUserAccess us)
        {
            return giveAccess(us._Uid, us._Rights, (byte)1, us._Flags, us._Menu);
        }
        public Task<ErrorCodes> RemoveCompanyAccess(int Uid)
        {
            return giveAccess(Uid, 0, (byte)0);
        }

        public Task<ErrorCodes> DenyCompanyAccess(int Uid)
        {
            return giveAccess(Uid, 0, (byte)2);
        }
        /// <summary>
        /// ObjectType only supplies the runtime element type for StreamingManager.ToArray, so a
        /// class derived from CompanyUserAccess gives an array built from that class. A faulted
        /// call and an exception while reading both set _LastError to Exception and complete with
        /// null rather than faulting the task.
        /// </summary>
        Task<CompanyUserAccess[]> GetUsers(CompanyUserAccess ObjectType, Guid Func)
        {
            var tcs = new TaskCompletionSource<CompanyUserAccess[]>();
            StreamingManagerReuse sm = InitCall(Func);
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
                    try
                    {
                        tcs.TrySetResult((CompanyUserAccess[])StreamingManager.ToArray(ObjectType.GetType(), unpack(r.Result), 88, CompanyId));
                    }
                    catch (Exception)
                    {
                        _LastError = ErrorCodes.Exception;
                        tcs.TrySetResult(null);
                    }
                }
            });
            return tcs.Task;
        }

        public Task<CompanyUserAccess[]> GetUserRequests(CompanyUserAccess ObjectType)
        {
            return GetUsers(ObjectType, ListRequestCompanyAccessGuid);
        }
        public Task<CompanyUserAccess[]> GetUserRights(CompanyUserAccess ObjectType)
        {
            return GetUsers(ObjectType, ListRightsCompanyAccessGuid);
        }
    }
}
