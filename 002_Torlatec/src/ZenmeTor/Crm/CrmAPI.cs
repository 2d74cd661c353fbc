/*
 * Sends CRM campaign, prospect and mail operations to the service. Each method checks that its
 * records belong to the API's company, starts a call stream with InitCall, writes the arguments in
 * a fixed order and sends it through a BaseAPI call helper. Most methods return the service's
 * ErrorCodes task directly and, when OnCall handlers are attached, report the call with its
 * arguments. ConvertToDebtor instead reads the converted debtor back from the response and updates
 * the local caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeTor.Service;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace ZenmeTor.Crm
{
    public class CrmAPI : BaseAPI
    {
        public CrmAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public CrmAPI(BaseAPI api) : base(api) { }

        public Task<ErrorCodes> CreateFollowUpMembers(CrmCampaign Campaign, CrmFollowUp FollowUp)
        {
            CheckCompany(Campaign);
            var cs = InitCall(new Guid(0x26D4C3A0, 0x3094, 0x47EA, 0xA6, 0xC1, 0x81, 0x7A, 0xF0, 0xAE, 0xC1, 0x65));
            cs.writeNum(Campaign.RowId);
            cs.ToStream(FollowUp);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, Campaign, FollowUp);
            return task;
        }

        public Task<ErrorCodes> DeleteMembers(CrmCampaign Campaign)
        {
            CheckCompany(Campaign);
            var cs = InitCall(new Guid(0x170D575B, 0x3A17, 0x4D1E, 0xAD, 0x99, 0x52, 0xE8, 0x44, 0xCA, 0x03, 0x64));
            cs.writeNum(Campaign.RowId);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, Campaign);
            return task;
        }

        public Task<ErrorCodes> ConvertToDebtor(CrmProspect prospect, Debtor debtor)
        {
            CheckCompany(prospect);
            var cs = InitCall(new Guid(0X7B18D130, 0X2F29, 0X468D, 0XA7, 0X57, 0XA3, 0X34, 0X89, 0X42, 0XE0, 0XBA));
            cs.writeNum(prospect.RowId);
            cs.ToStream(debtor);
            // The method returns the task from this source, not the task from Call. Callers
            // therefore always get an error code rather than a faulted task: a fault, a
            // cancellation or an exception in the continuation becomes ErrorCodes.Exception.
            TaskCompletionSource<ErrorCodes> tcs = new TaskCompletionSource<ErrorCodes>(TaskCreationOptions.None);
            var task = Call(cs);
            task.ContinueWith((t) =>
            {
                try
                {
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        _LastError = ErrorCodes.Exception;
                        tcs.TrySetResult(ErrorCodes.Exception);
                        return;
                    }
                    // unpack returns null for a missing response or a one-byte error reply. In
                    // that case _LastError already holds the reason, and it becomes the result.
                    var buf = unpack(t.Result);
                    ErrorCodes res;
                    if (buf != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, buf);
                        // The response is read into the passed debtor object, so the caller's
                        // instance receives the values sent back by the service.
                        response.ToObject(debtor);
                        response.Release();

                        // Keeps cached tables consistent with the conversion: the debtor is added
                        // and the prospect is removed, each only if that table has a cache.
                        SQLCache cache = CompanyEntity.GetCache(typeof(Debtor));
                        if (cache != null)
                            CrudAPI.UpdateCache(cache, debtor, CacheUpdateAction.add, null);

                        cache = CompanyEntity.GetCache(typeof(CrmProspect));
                        if (cache != null)
                            CrudAPI.UpdateCache(cache, prospect, CacheUpdateAction.delete, null);

                        res = ErrorCodes.Succes;
                    }
                    else
                        res = _LastError;
                    tcs.TrySetResult(res);
                }
                catch (Exception)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(ErrorCodes.Exception);
                }
            }, TaskContinuationOptions.None);

            if (hasEventHandler)
                callEvent(task, prospect, debtor);
            return tcs.Task;
        }

        public Task<ErrorCodes> SendMail(CompanySMTP Smtp, CrmCampaign Campaign, CrmFollowUp AddFollowUp = null, bool InclCampaignAttachments = false)
        {
            CheckCompany(Smtp);
            CheckCompany(Campaign);
            // Stream layout: SMTP number, campaign RowId, a zero byte, a follow-up flag (1
            // followed by the follow-up, or 0), then the attachments flag.
            var cs = InitCall(new Guid(0x21AFF6D4, 0x4953, 0x47E4, 0x9D, 0x15, 0xB1, 0xC5, 0x22, 0x56, 0x63, 0x92));
            cs.write(Smtp._Number);
            cs.writeNum(Campaign.RowId);
            cs.writeByte0();
            if (AddFollowUp != null)
            {
                cs.writeByte(1);
                cs.ToStream(AddFollowUp);
            }
            else
                cs.writeByte0();
            cs.write(InclCampaignAttachments);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, Smtp, Campaign, AddFollowUp);
            return task;
        }

        /// <summary>
        /// Uses the same call id as the campaign overload, but lists members explicitly. The stream
        /// holds the SMTP number, a zero byte, the member count, each member's type byte and RowId,
        /// the follow-up flag, then a zero byte in the attachments-flag position.
        /// </summary>
        public Task<ErrorCodes> SendMail(CompanySMTP Smtp, IEnumerable<CrmCampaignMember> CampaignList, CrmFollowUp AddFollowUp = null)
        {
            CheckCompany(Smtp);
            var cs = InitCall(new Guid(0x21AFF6D4, 0x4953, 0x47E4, 0x9D, 0x15, 0xB1, 0xC5, 0x22, 0x56, 0x63, 0x92));
            cs.write(Smtp._Number);
            cs.writeByte0();
            // The count comes from a separate enumeration, so CampaignList must yield the same
            // members again in the loop, or the count will not match the items written.
            cs.writeNum(CampaignList.Count());
            foreach (var i in CampaignList)
            {
                cs.writeByte((byte)i._DCType);
                cs.writeNum(i._DCRowId);
            }
            if (AddFollowUp != null)
            {
                cs.writeByte(1);
                cs.ToStream(AddFollowUp);
            }
            else
                cs.writeByte0();
            cs.writeByte0();

            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, Smtp, CampaignList, AddFollowUp);
            return task;
        }

        /// <summary>
        /// Sends a test mail to one address. Unlike SendMail, it identifies the SMTP entry by
        /// _Name, does no company checks and raises no OnCall event.
        /// </summary>
        public Task<ErrorCodes> SendMailTest(CompanySMTP Smtp, string Email, string Name, CrmCampaign Campaign = null, bool InclCampaignAttachments = false)
        {
            var cs = InitCall(new Guid(0x115A24FC, 0x2770, 0x4C61, 0x87, 0x19, 0xCC, 0x63, 0x93, 0x12, 0xC2, 0xF5));
            cs.write(Smtp._Name);
            cs.write(Email);
            cs.write(Name);
            if (Campaign != null)
            {
                cs.writeNum(Campaign.RowId);
                cs.write(InclCampaignAttachments);
            }
            else
            {
                // Without a campaign, two zero bytes are written in the RowId and attachments-flag
                // positions.
                cs.writeByte0();
                cs.writeByte0();
            }
            return CallErrorCode(cs);
        }
    }
}
