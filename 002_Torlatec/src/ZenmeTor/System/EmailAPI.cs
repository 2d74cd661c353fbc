/*
 * Sends email and SMTP test requests to the server, with Version overridden to 2. Send streams an
 * EmailContent and its attachments in a fixed order. TestSMTP runs CheckCompany on a CompanySMTP
 * setup and then streams its fields. Both wait on the server's answer through CallErrorCodeAsync.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.Service;
using System.Linq;

namespace ZenmeTor.System
{
    public class EmailAPI : BaseAPI
    {
        public override byte Version { get { return 2; } }

        public EmailAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public EmailAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Plain carrier for one message. Its fields are written by Send in a fixed order: To, CC,
        /// Bcc, Subject, Body, then the html flag.
        /// </summary>
        public class EmailContent
        {
            public string To;
            public string CC;
            public string Bcc;
            public string Body;
            public string Subject;
            public bool BodyIsHtml;
            public IEnumerable<EmailAttachment> Attachments;
        }

        /// <summary>
        /// One attachment. Its content bytes, its extension as one byte and its name are sent in
        /// that order.
        /// </summary>
        public class EmailAttachment
        {
            public byte[] Attachment;
            public string Name;
            public FileextensionsTypes Extension;
        }

        public Task<ErrorCodes> Send(string EmailSetup, EmailContent Content)
        {
            var sm = InitCall(new Guid("1149815c-3f19-4aec-80ee-7e9aa7bb5025"));
            sm.write(EmailSetup);
            sm.write(Content.To);
            sm.write(Content.CC);
            sm.write(Content.Bcc);
            sm.write(Content.Subject);
            sm.write(Content.Body);
            sm.write(Content.BodyIsHtml);
            // Attachments are sent as a count followed by each attachment's fields. A null list
            // writes a single zero byte where the count would go.
            if (Content.Attachments != null)
            {
                // Count() and the foreach each enumerate Attachments, so a lazily built sequence
                // must give the same items both times.
                sm.writeNum(Content.Attachments.Count());
                foreach (var ea in Content.Attachments)
                {
                    StreamingManager.writeBytes(ea.Attachment, sm);
                    sm.write((byte)ea.Extension);
                    sm.write(ea.Name);
                }
            }
            else
                sm.writeByte0();
            return CallErrorCodeAsync(sm);
        }

        public Task<ErrorCodes> TestSMTP(CompanySMTP setup, string email)
        {
            CheckCompany(setup);
            var sm = InitCall(new Guid("07c9b5bf-2f14-408d-abb9-78ec3fecbcdf"));
            // The recipient address goes first, then the setup's host, credentials and port, then
            // the message texts and the sender fields.
            Torlatec.DataModel.Streaming.writeString(email, sm);
            Torlatec.DataModel.Streaming.writeString(setup._Host, sm);
            Torlatec.DataModel.Streaming.writeString(setup._SmtpUser, sm);
            Torlatec.DataModel.Streaming.writeString(setup._SmtpPsw, sm);
            StreamingManager.writeNum(setup._Port, sm);
            Torlatec.DataModel.Streaming.writeString(setup._Subject, sm);
            Torlatec.DataModel.Streaming.writeString(setup._Body, sm);
            Torlatec.DataModel.Streaming.writeString(setup._SendFrom, sm);
            Torlatec.DataModel.Streaming.writeString(setup._NameInEmail, sm);
            sm.write(setup._Html);

            if (setup._Ssl == true)
            {
                sm.write(setup._Ssl);
                sm.writeByte0();
            }
            else
                sm.writeByte0();

            // The remaining flags follow in fixed order, with one zero byte between
            // RemoveSpecialSign and Number.
            sm.write(setup._AllowDifferentSender);
            sm.write(setup._RemoveSpecialSign);
            sm.writeByte0();
            sm.write(setup._Number);


            return CallErrorCodeAsync(sm);
        }
    }
}
