using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace ZenmeTor.DebtorCreditor
{
    /// <summary>
    /// Invoice API
    /// </summary>
    public class InvoiceAPI : ZenmeTor.Service.BaseAPI
    {
        // define of byte contain the version No / Acction message for specific API
        public override byte Version { get { return 3; } }

        public static Guid UpdateInvoiceGuid { get { return new global::System.Guid(0x790D8350, 0x6AE3, 0x489F, 0x8A, 0x0B, 0x8F, 0x39, 0x27, 0xD6, 0x67, 0x21); } }
        public InvoiceAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity)
        {
        }

        public InvoiceAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Sends Email to setup receiver with specified SMTP setup
        /// </summary>
        /// <param name="setup">Email Setup to test</param>
        /// <param name="email">Receiving email address</param>
        /// <returns>ErrorCode: As Succes if succesfull</returns>
        public Task<ErrorCodes> TestSMTP(DebtorEmailSetup setup, string email)
        {
            // The setup must belong to this API's company before any field is sent.
            CheckCompany(setup);
            var api = InitCall(new Guid(0x07C9B5BF, 0x2F14, 0x408D, 0xAB, 0xB9, 0x78, 0xEC, 0x3F, 0xEC, 0xBC, 0xDF));
            Streaming.writeString(email, api);
            Streaming.writeString(setup._host, api);
            Streaming.writeString(setup._smtpUser, api);
            Streaming.writeString(setup._smtpPassword, api);
            api.writeNum(setup._port);
            Streaming.writeString(setup._EmailSubject, api);
            Streaming.writeString(setup._Body, api);
            Streaming.writeString(setup._EmailSendFrom, api);
            Streaming.writeString(setup._NameInEmail, api);
            api.write(setup._Html);
            // The SSL flag and certificate travel together: true is followed by the certificate
            // bytes, while false is a single zero byte with no certificate, so the receiver knows
            // whether to read more.
            if (setup._Ssl)
            {
                api.write(true);
                StreamingManager.writeBytes(setup._certificate, api);
            }
            else api.writeByte0();
            api.write(setup._AllowDifferentSender);
            api.write(setup._RemoveSpecialSign);
            // The provider is sent as one byte, so its enum values must fit in 0..255.
            api.write((byte)setup._Providor);
            api.write(setup._companySMTP);
            return CallErrorCode(api);
        }

        public Task<ErrorCodes> SendOIOUBLInvoice(DCInvoice Invoice, bool SendInBackground)
        {
            var api = InitCall(new Guid(0x48CB75D5, 0x314A, 0x4666, 0x80, 0xFC, 0xA8, 0x38, 0x04, 0xA5, 0x09, 0xC3));
            // The background flag goes as a full byte 0 or 1 after the account, row id and date.
            int bt = SendInBackground ? 1 : 0;
            api.write(Invoice.__DCType());
            api.write(Invoice._DCAccount); api.writeNum(Invoice.RowId); Streaming.writeSmallDate(Invoice._Date, api);
            api.write((byte)bt);
            return CallErrorCode(api);
        }

        /// <summary>
        /// Sends invoice related to the first open inventory lines. The Invoice will also be marked as send.
        /// Invoices will only be send once, and only if debtor has selected setup for sending invoice, else API will do nothing and return with success
        /// Use MarkSendInvoice to mark an open invoice as send manually
        /// </summary>
        /// <param name="Invoice">Requres _DCType, _DCAccount and _Date, where _Date is the posting date of the originated Inventory Order or Debtor Order</param>
        /// <param name="Emails">If Email should be sent when Debtor Account Setup doesnt exists or if should be overriden</param>
        /// <param name="OnlyToThisEmail">Should Email(s) be overriden if debtor have an email on his account</param>
        /// <returns>Returns with error, if Email is specified without OnlyToThisEmail.LedgerRes if ErrorCodes.LedgerIsClosed</returns>
        public Task<ErrorCodes> SendInvoice(DCInvoice Invoice, string Emails = null, bool OnlyToThisEmail = false) { return SendInvoice(Invoice, Emails, OnlyToThisEmail, false); }
        public Task<ErrorCodes> SendInvoice(DCInvoice Invoice, string Emails, bool OnlyToThisEmail, bool SendInBackground)
        {
            // Flags are bit 1 = only to these e-mails and bit 2 = send in background. Example:
            // both set gives 3.
            int flags = OnlyToThisEmail ? 1 : 0;
            if (SendInBackground)
                flags |= 2;
            return _SendInvoice(Invoice, Emails, flags, new Guid(0x4A4F17F8, 0x62CE, 0x4D29, 0xB0, 0x95, 0x51, 0x38, 0xE1, 0x96, 0x90, 0x56));
        }

        /// <summary>
        /// Automatically Sent Invoice will not send invoice, but only mark it as Sent
        /// </summary>
        /// <param name="Invoice">Requres _DCType, _DCAccount and _Date, where _Date is the posting date of the originated Inventory Order or Debtor Order</param>
        /// <returns></returns>
        public Task<ErrorCodes> MarkSendInvoice(DCInvoice Invoice) { return _SendInvoice(Invoice, null, 0, new Guid(0x284B8E40, 0x2451, 0x4931, 0xA3, 0x61, 0x3D, 0xBC, 0x4F, 0x8F, 0xC8, 0x16)); }
        /// <summary>
        /// Same call as MarkSendInvoice with flag 1, which here selects the e-invoice (OIO) mark
        /// instead of the e-mail mark.
        /// </summary>
        public Task<ErrorCodes> MarkSendInvoiceOIO(DCInvoice Invoice) { return _SendInvoice(Invoice, null, 1, new Guid(0x284B8E40, 0x2451, 0x4931, 0xA3, 0x61, 0x3D, 0xBC, 0x4F, 0x8F, 0xC8, 0x16)); }

        Task<ErrorCodes> _SendInvoice(DCInvoice Invoice, string Emails, int flags, Guid guid)
        {
            var api = PrepareInvoice(Invoice, Emails, flags, guid);
            // Bit 2 (background) uses the plain error-code call; otherwise the async variant is
            // used. Mark-as-sent calls pass 0 or 1, so they always take the async path.
            if ((flags & 2) != 0) {
                return CallErrorCode(api);
            } else
                return CallErrorCodeAsync(api);
        }

        /// <summary>
        /// Shared request header for send, mark and PDF calls: type, row id, account, date, e-mails
        /// and one flag byte, in the order the server reads them.
        /// </summary>
        StreamingManagerReuse PrepareInvoice(DCInvoice Invoice, string Emails, int flags, Guid guid)
        {
            CheckCompany(Invoice);
            var api = InitCall(guid);
            api.write(Invoice.__DCType()); api.writeNum(Invoice.RowId);
            Streaming.writeString(Invoice._DCAccount, api); Streaming.writeSmallDate(Invoice._Date, api);
            Streaming.writeString(Emails, api);
            api.write((byte) flags);
            return api;
        }

        public Task<byte[]> GetInvoicePdf(DCInvoice Invoice)
        {
            // Uses the same call id as SendInvoice with flags 0 and no e-mails; the reply is the
            // PDF bytes instead of an error code.
            var api = PrepareInvoice(Invoice, null, 0, new Guid(0x4A4F17F8, 0x62CE, 0x4D29, 0xB0, 0x95, 0x51, 0x38, 0xE1, 0x96, 0x90, 0x56));
            var retTask = new TaskCompletionSource<byte[]>();
            // Faults set the last error and fault the returned task, unlike the posting and search
            // calls, which complete normally.
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetException(e.Exception);
                }
                else
                    retTask.TrySetResult(unpack(e.Result));
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        public Task<byte[]> GetDebtorInvoicePdf(string Account, global::System.DateTime Date, int InvoiceNumber)
        {
            return _getDCInvoicePdf(Global.Debtor, Account, Date, InvoiceNumber);
        }

        public Task<byte[]> GetCreditorInvoicePdf(string Account, global::System.DateTime Date, string InvoiceNumber)
        {
            // Letters in the creditor invoice number are stripped before it is sent as a number,
            // for example "INV-0042" becomes 42.
            return _getDCInvoicePdf(Global.Creditor, Account, Date, NumberConvert.GetOnlyNumbers(InvoiceNumber));
        }

        public Task<byte[]> GetCreditorInvoicePdf(string Account, global::System.DateTime Date, long InvoiceNumber)
        {
            return _getDCInvoicePdf(Global.Creditor, Account, Date, InvoiceNumber);
        }

        Task<byte[]> _getDCInvoicePdf(byte DCType, string Account, global::System.DateTime Date, long InvoiceNumber)
        {
            var api = InitCall(new Guid(0x4A4F17F8, 0x62CE, 0x4D29, 0xB0, 0x95, 0x51, 0x38, 0xE1, 0x96, 0x90, 0x56));
            api.write(DCType); api.writeNum(InvoiceNumber);
            api.write(Account); Streaming.writeSmallDate(Date, api);
            // The zero byte stands for no e-mails and 4 is the flag byte, matching the layout
            // PrepareInvoice writes for this call id.
            api.writeByte0();
            api.write((byte)4);
            var retTask = new TaskCompletionSource<byte[]>();
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetException(e.Exception);
                }
                else
                    retTask.TrySetResult(unpack(e.Result));
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        public Task<byte[]> GetInvoicePdf(Guid OpenpostGuid)
        {
            // Uses session.InitCall directly with this API's Version, so only the 16 raw Guid
            // bytes identify the open post.
            var api = session.InitCall(new Guid(0x0D2039E1, 0x7C01, 0x4DF1, 0xB7, 0xAC, 0x0B, 0x0A, 0x97, 0x2D, 0xA1, 0x14), 0, Version);
            api.write(OpenpostGuid.ToByteArray(), 0, 16);
            var retTask = new TaskCompletionSource<byte[]>();
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetException(e.Exception);
                }
                else
                    retTask.TrySetResult(unpack(e.Result));
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        /// <summary>
        /// Method for posting an invoice. Simulating can be made by specifying the Simulate parameter.
        /// Posting debtor invoice will automatically create and mark journalpost as Invoiced as well
        /// </summary>
        /// <param name="order">Can be a _DCOrderType, or _DCCostType, where ErrorCodes will be returned if CanBeInvoiced is disabled</param>
        /// <param name="lines">Can be _DCOrderLines, or _DCCostLines</param>
        /// <param name="Date"></param>
        /// <param name="InvoiceNumber">Invoice No for debtor invoices, ignored for creditor invoices</param>
        /// <param name="Simulate">Simulates posting, printing document in preview, but posting are rollbacked</param>
        /// <param name="DocumentType">Specifies information which form and print reportype to prepare for preview.
        /// Confirmation will ignore simulate</param>
        /// <returns></returns>
        public Task<InvoicePostingResult> PostInvoicePDF(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date, string InvoiceNumber, bool Simulate, CompanyLayoutType DocumentType)
        {
            // 18 is bit 16 plus bit 2, the same value PostInvoice uses for ReturnPDF, so the PDF
            // is always returned and the reply is read without invoice types; Simulate adds bit 1.
            var option = 18;
            if (Simulate)
                option |= 1;
            var task = PostInvoice(order, lines, Date, InvoiceNumber, option, null, null, false, DocumentType, null, false, null, null);
            if (hasEventHandler)
                callEvent(task, new Object[] { order, lines, Date, InvoiceNumber, InvoiceNumber, Simulate, DocumentType });
            return task;
        }

        /// <summary>
        /// Method for posting an invoice. Simulating can be made by specifying the Simulate parameter.
        /// Posting debtor invoice will automatically create and mark journalpost as Invoiced as well
        /// </summary>
        public Task<InvoicePostingResult> PostInvoicePDF(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date, long InvoiceNumber, bool Simulate, CompanyLayoutType DocumentType)
        {
            return PostInvoicePDF(order, lines, Date, NumberConvert.ToStringNull(InvoiceNumber), Simulate, DocumentType);
        }


        /// <summary>
        /// Method for posting an invoice. Simulating can be made by specifying the Simulate parameter.
        /// ShowOption is an enum showing possible ways to post an invoice, and should never be specified as showInvoice and simulate togethere.
        /// Use PostInvoicePDF or PostInvoiceSim in the non posting case.
        /// Posting debtor invoice will automatically create and mark journalpost as Invoiced as well.
        /// </summary>
        /// <param name="order">Can be a _DCOrderType, or _DCCostType, where ErrorCodes will be returned if CanBeInvoiced is disabled</param>
        /// <param name="lines">Can be _DCOrderLines, or _DCCostLines</param>
        /// <param name="Date"></param>
        /// <param name="InvoiceNumber">Invoice No for debtor invoices, ignored for creditor invoices</param>
        /// <param name="Simulate">Simulates posting, printing document in preview, but posting are rollbacked</param>
        /// <param name="showInvoice">Print document in report maintain. Simulate will ignore and always rollback</param>
        /// <param name="DocumentType">Specifies information which form and print reportype to prepare for preview.
        /// Confirmation will ignore simulate</param>
        /// <returns></returns>
        public Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
            string InvoiceNumber, bool Simulate, DCInvoice InvoiceType = null, InvTrans InvTransType = null, bool SendEmail = false, bool ShowInvoice = true, CompanyLayoutType DocumentType = CompanyLayoutType.Invoice,
            string Emails = null, bool OnlyToThisEmail = false, GLTrans GLTransType = null, IEnumerable<TableAddOnData> Documents = null)
        {
            return PostInvoice(order, lines, Date, InvoiceNumber, Simulate, InvoiceType, InvTransType, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents, false, false);
        }

        public Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
            long InvoiceNumber, bool Simulate, DCInvoice InvoiceType = null, InvTrans InvTransType = null, bool SendEmail = false, bool ShowInvoice = true, CompanyLayoutType DocumentType = CompanyLayoutType.Invoice,
            string Emails = null, bool OnlyToThisEmail = false, GLTrans GLTransType = null, IEnumerable<TableAddOnData> Documents = null)
        {
            return PostInvoice(order, lines, Date, NumberConvert.ToStringNull(InvoiceNumber), Simulate, InvoiceType, InvTransType, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents, false, false);
        }

        public Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
            string InvoiceNumber, bool Simulate, DCInvoice InvoiceType, InvTrans InvTransType, bool SendEmail, bool ShowInvoice, CompanyLayoutType DocumentType,
            string Emails, bool OnlyToThisEmail, GLTrans GLTransType, IEnumerable<TableAddOnData> Documents, bool PostOnlyDelivered)
        {
            return PostInvoice(order, lines, Date, InvoiceNumber, Simulate, InvoiceType, InvTransType, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents, PostOnlyDelivered, false);
        }

        public Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
           long InvoiceNumber, bool Simulate, DCInvoice InvoiceType, InvTrans InvTransType, bool SendEmail, bool ShowInvoice, CompanyLayoutType DocumentType,
           string Emails, bool OnlyToThisEmail, GLTrans GLTransType, IEnumerable<TableAddOnData> Documents, bool PostOnlyDelivered)
        {
            return PostInvoice(order, lines, Date, NumberConvert.ToStringNull(InvoiceNumber), Simulate, InvoiceType, InvTransType, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents, PostOnlyDelivered, false);
        }

        public Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
           long InvoiceNumber, bool Simulate, DCInvoice InvoiceType, InvTrans InvTransType, bool SendEmail, bool ShowInvoice, CompanyLayoutType DocumentType,
           string Emails, bool OnlyToThisEmail, GLTrans GLTransType, IEnumerable<TableAddOnData> Documents, bool PostOnlyDelivered, bool ReturnPDF)
        {
            return PostInvoice(order, lines, Date, NumberConvert.ToStringNull(InvoiceNumber), Simulate, InvoiceType, InvTransType, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents, PostOnlyDelivered, ReturnPDF);
        }

        /// <summary>
        /// Method for posting an invoice. Simulating can be made by specifying the Simulate parameter.
        /// ShowOption is an enum showing possible ways to post an invoice, and should never be specified as showInvoice and simulate togethere.
        /// Use PostInvoicePDF or PostInvoiceSim in the non posting case.
        /// Posting debtor invoice will automatically create and mark journalpost as Invoiced as well.
        /// </summary>
        /// <param name="order">Can be a _DCOrderType, or _DCCostType, where ErrorCodes will be returned if CanBeInvoiced is disabled</param>
        /// <param name="lines">Can be _DCOrderLines, or _DCCostLines</param>
        /// <param name="Date"></param>
        /// <param name="InvoiceNumber">Invoice No for debtor invoices, ignored for creditor invoices</param>
        /// <param name="Simulate">Simulates posting, printing document in preview, but posting are rollbacked</param>
        /// <param name="showInvoice">Print document in report maintain. Simulate will ignore and always rollback</param>
        /// <param name="DocumentType">Specifies information which form and print reportype to prepare for preview.
        /// Confirmation will ignore simulate</param>
        /// <param name="PostOnlyDelivered">Post only lines where QtyDelivered have a value, see isPartlyDelivered on line level.</param>
        /// <param name="ReturnPDF">Return a newly created PDF printout of the posted invoice. If Documents are specified, theses are included on top.</param>
        /// <returns></returns>
        public Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
            string InvoiceNumber, bool Simulate, DCInvoice InvoiceType, InvTrans InvTransType, bool SendEmail, bool ShowInvoice, CompanyLayoutType DocumentType,
            string Emails, bool OnlyToThisEmail, GLTrans GLTransType, IEnumerable<TableAddOnData> Documents, bool PostOnlyDelivered, bool ReturnPDF)
        {
            // ShowOption is a bit set built here: 1 = simulate, 2 = no show, 4 or 8 chosen only
            // when 2 is set, 32 = only delivered lines, 18 (16|2) = return PDF. Example:
            // Simulate=true, ShowInvoice=false, GLTransType set gives 1|2|8 = 11.
            var option = Simulate ? 1 : 0;
            if (!ShowInvoice)
            {
                option |= 2;
                // Bit 8 asks for GL transactions in place of bit 4 and is set only when simulating
                // with a GLTransType, because the reply is then read as that type.
                if (Simulate && GLTransType != null)
                    option |= 8;
                else
                option |= 4;
            }
            if (PostOnlyDelivered)
                option |= 32;
            // 18 sets bit 2 as well as 16, so asking for a PDF always takes the no-show branch
            // when the reply is read, even if ShowInvoice was true.
            if (ReturnPDF)
                option |= 18;
            // Only a real posting changes debtor or creditor balances, so only then is the
            // matching client cache marked dirty; a simulation leaves it as is.
            if (!Simulate)
            {
                if (order.__DCType() == Global.Debtor)
                    setCacheDirty(typeof(Debtor));
                else if (order.__DCType() == Global.Creditor)
                    setCacheDirty(typeof(Creditor));
            }
            else
                Documents = null;
            var task = PostInvoice(order, lines, Date, InvoiceNumber, option, InvoiceType, InvTransType, SendEmail, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents);
            if (hasEventHandler)
                callEvent(task, new Object[] { order, lines, Date, InvoiceNumber, Simulate, SendEmail, ShowInvoice, DocumentType, Emails, OnlyToThisEmail });
            return task;
        }

        public Task<InvoicePostingResult> PostProjectOrder(DCOrder order, IEnumerable<DCOrderLine> lines, DateTime Date, bool Simulate, 
                                                    GLTrans GLTransType, IEnumerable<TableAddOnData> Documents, bool PostOnlyDelivered)
        {
            // 258 is 256 plus bit 2, so the reply is read in the no-show form that fills GL
            // transactions from GLTransType, if one is given.
            var option = 258;
            
            if (Simulate)
            {
                Documents = null;
                option |= 1;
                // Bit 8 is set here only while simulating, matching the rule used by PostInvoice.
                if (GLTransType != null)
                    option |= 8;
            }
            if ( PostOnlyDelivered)
                option |= 32;

            var task = PostInvoice(order, lines, Date, null, option, null, null, false, default(CompanyLayoutType), null, false, GLTransType, Documents);
            if (hasEventHandler)
                callEvent(task, new Object[] { order, lines, Date, Simulate });
            return task;
        }

        /// <summary>
        /// Shared writer for all posting paths; the server reads fields in this exact order, so
        /// writes must not be reordered or skipped, and each optional block starts with a presence
        /// marker (true or a zero byte).
        /// </summary>
        Task<InvoicePostingResult> PostInvoice(DCOrder order, IEnumerable<DCOrderLine> lines, global::System.DateTime Date,
            string InvoiceNumber, int ShowOption, DCInvoice InvoiceType, InvTrans InvTransType, bool SendEmail, CompanyLayoutType DocumentType,
            string Emails, bool OnlyToThisEmail, GLTrans GLTransType, IEnumerable<TableAddOnData> Documents, IEnumerable<DCOrder> AdditionalOrders = null)
        {
            CheckCompany(order);

            var api = InitCall(UpdateInvoiceGuid);
            Streaming.writeSmallDate(Date, api);
            api.writeNum(ShowOption);
            api.writeNum(order.RowId);
            byte DCType = order.__DCType();
            api.write(DCType);
            // A RowId of 0 marks an order not yet stored, so the full order is streamed; a stored
            // order is sent by RowId only.
            if (order.RowId == 0)
                api.ToStream(order);

            if (lines != null)
            {
                api.write(true);
                api.ToStream(lines, false);
            }
            else api.writeByte0();

            api.write(InvoiceNumber);
            api.write(SendEmail);
            api.write((byte)DocumentType);
            // When Emails is null, OnlyToThisEmail is not written at all; the zero byte alone
            // stands for the empty block.
            if (Emails != null)
            {
                api.write(Emails);
                api.write(OnlyToThisEmail);
            }
            else api.writeByte0();
            if (Documents != null)
            {
                api.write(true);
                api.ToStream(Documents, false);
            }
            else api.writeByte0();

            // AdditionalOrders is sent as a count then RowIds; a null list writes a single zero
            // byte, which reads the same as a count of zero. Each order must belong to the same
            // company.
            if (AdditionalOrders != null)
            {
                // Count() enumerates the sequence once here and the foreach enumerates it again,
                // so the source must give the same items both times.
                api.writeNum(AdditionalOrders.Count());
                foreach (var or in AdditionalOrders)
                {
                    CheckCompany(or);
                    api.writeNum(or.RowId);
                }
            }
            else
                api.writeByte0();

            var retTask = new TaskCompletionSource<InvoicePostingResult>();
            // A fault never fails the returned task; it completes with ledgerRes.Err set to
            // Exception, so callers must check Err rather than catch.
            Call(api).ContinueWith(e => {
                var inv = new InvoicePostingResult();
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    inv.ledgerRes.Err = ErrorCodes.Exception;
                }
                else
                {
                    var ret = unpack(e.Result);
                    if (ret != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, ret);

                        // Without bit 2 the reply holds posted invoice and inventory lines, so the
                        // concrete types to build are given: the caller's types if passed, else
                        // client types chosen by debtor or creditor.
                        if ((ShowOption & 2) == 0)
                        {
                            var type = new InvoiceTypes();
                            type.InvTransType = InvTransType != null ? InvTransType.GetType() : typeof(Torlatec.ClientTools.DataModel.InvTransClient);
                            type.DCInvoiceType = InvoiceType != null ? InvoiceType.GetType() :
                                    DCType == Global.Creditor ? typeof(Torlatec.ClientTools.DataModel.CreditorInvoiceClient) : typeof(Torlatec.ClientTools.DataModel.DebtorInvoiceClient);
                            response.clientParm = type;
                        }
                        else
                            response.type = GLTransType?.GetType();
                        response.ToObject(inv);
                        response.Release();
                    }
                    else
                        inv.ledgerRes.Err = _LastError;
                }
                retTask.TrySetResult(inv);
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        /// <summary>
        /// Search for open invoices based on number.
        /// The account ID can be included if asterix *, ? or # are used in the search. To include account ID_InvoiceNumber is used for search
        /// </summary>
        /// <param name="DCType">Should the search be on debtor or creditor open ledgerpost</param>
        /// <param name="Invoice">Invoice Number which can be wrapped in *, ? or # to expand search. Defaults as exact search.
        /// If AccountID is added infront of invoice like _1001_10 for a * search. The ID will be replaced when the search is made, with useful search results based on returned OpenPostID</param>
        /// <returns>Returns OpenPostID for first match. If search where "contains" containing letters after OpenPostID is returned.
        /// .NET: Split(OpenPostID,'|');
        /// Python: OpenPostID.split('|')</returns>
        public Task<string> SearchOpenInvoice(GLJournalAccountType DCType, long Invoice)
        {
            return SearchOpenInvoice(DCType, NumberConvert.ToStringNull(Invoice));
        }

        public Task<string> SearchOpenInvoice(GLJournalAccountType DCType, string Invoice)
        {
            var api = InitCall(new Guid(0x658BFF78, 0x3872, 0x45D6, 0x89, 0x0B, 0x4B, 0x88, 0xA5, 0x03, 0x4A, 0x1E));
            api.write(Invoice);
            api.write((byte)DCType);
            var retTask = new TaskCompletionSource<string>();
            // A fault completes with null instead of throwing, so null means either not found or
            // failed; check the last error to tell them apart.
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetResult(null);
                }
                else
                {
                    var ret = unpack(e.Result);
                    string OpenPostID = null;
                    if (ret != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, ret);
                        OpenPostID = response.readString();
                        response.Release();
                    }
                    retTask.TrySetResult(OpenPostID);
                }
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }


        /// <summary>
        /// Search for open invoices based on number.
        /// The account ID can be included if asterix *, ? or # are used in the search. To include account ID_InvoiceNumber is used for search
        /// </summary>
        public Task<DCTransOpen> SearchOpenInvoiceTrans(GLJournalAccountType DCType, long Invoice, string Account)
        {
            return SearchOpenInvoiceTrans(DCType, NumberConvert.ToStringNull(Invoice), Account);
        }

        public Task<DCTransOpen> SearchOpenInvoiceTrans(GLJournalAccountType DCType, string Invoice, string Account = null)
        {
            var api = InitCall(new Guid(0x77C023F4, 0x2371, 0x4493, 0xBB, 0x17, 0x62, 0x33, 0x7C, 0x12, 0x2B, 0xB9));
            api.write(Invoice);
            api.write((byte)DCType);
            Streaming.writeString(Account, api);
            var retTask = new TaskCompletionSource<DCTransOpen>();
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetResult(null);
                }
                else
                {
                    var ret = unpack(e.Result);
                    DCTransOpen open;
                    if (ret != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, ret);
                        // The open transaction type is chosen by DCType, so any type other than
                        // Debtor is read as a creditor transaction.
                        if (DCType == Torlatec.DataModel.GLJournalAccountType.Debtor)
                            open = new DebtorTransOpen();
                        else
                            open = new CreditorTransOpen();
                        response.ToObject(open);                    
                        response.Release();
                    }
                    else
                        open = null;

                    retTask.TrySetResult(open);
                }
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        /// <summary>
        /// Returns all invoice lines for a given invoice.
        /// </summary>
        /// <param name="Invoice">_InvoiceRowId, _DCAccount and _Date must be specified, all other fields on DCInvoiceType are used if exist</param>
        /// <param name="InvTransType">Specifies _InvTrans derived type to return</param>
        /// <param name="HiddenLines">GroupLines=1 will return all hidden lines.</param>
        /// <returns>Number of lines same as specified on DCOrderLinePageSize</returns>
        public Task<InvTrans[]> GetInvoiceLines(DCInvoice Invoice, InvTrans InvTransType, bool HiddenLines = false)
        {
            CheckCompany(Invoice);
            var api = InitCall(new Guid(0x34E4550E, 0x7E31, 0x488B, 0xBF, 0xCF, 0x11, 0xFD, 0xC5, 0x47, 0xDD, 0x46));
            api.write(Invoice.__DCType());
            Streaming.writeString(Invoice._DCAccount, api); api.writeNum(Invoice.RowId);
            Streaming.writeString(Invoice._DeliveryAccount, api);
            Streaming.writeSmallDate(Invoice._Date, api);
            api.write(HiddenLines);
            var retTask = new TaskCompletionSource<InvTrans[]>();
            Call(api).ContinueWith(e => {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetException(e.Exception);
                }
                else
                {
                    var ret = unpack(e.Result);
                    InvTrans[] invTrans;
                    if (ret != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, ret);
                        // InvTransType is only used for its runtime type and must not be null, or
                        // GetType throws inside the continuation and the task never completes.
                        invTrans = (InvTrans[])response.ToArray(InvTransType.GetType());

                        // After the lines, an optional block carries one flag per line in the same
                        // order; a line's values are read only when its flag is true.
                        var grouped = response.readBoolean();
                        if (grouped)
                        {
                            // also update lines that are grouped
                            foreach (var line in invTrans)
                            {
                                var userItem = response.readBoolean();
                                if (userItem)
                                {
                                    line._UserItemNumber = response.readString();
                                    var txt = response.readString();
                                    // A null text from the reply keeps the line's own text rather
                                    // than clearing it.
                                    if (txt != null)
                                        line._Text = txt;
                                    txt = response.readString();
                                    if (txt != null)
                                    {
                                        // A reply note is placed before an existing note,
                                        // separated by a newline.
                                        if (line._Note == null)
                                            line._Note = txt;
                                        else
                                            line._Note = txt + "\n" + line._Note;
                                    }
                                    line._EAN = response.readString();
                                }
                            }
                        }
                        response.Release();
                    }
                    else
                        invTrans = null;
                    retTask.TrySetResult(invTrans);
                }
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        public class InvoiceSet
        {
            public DCInvoice Invoice;
            public IEnumerable<InvTrans> Lines;
        }

        /// <summary>
        /// Import an Invoice, if a line was not set as Finalized, it is possible to use AddLines afterwards for additional lines
        /// </summary>
        /// <param name="Invoice">_DCType, _DCAccount and _Date must be specified</param>
        /// <param name="Lines">Lines to Update</param>
        /// <returns></returns>
        public Task<ErrorCodes> ImportInvoice(DCInvoice Invoice, IEnumerable<InvTrans> Lines)
        {
            var api = InitCall(new Guid(0x394BEA17, 0x5BA0, 0x48F4, 0xA2, 0x9B, 0xAB, 0x7E, 0xFB, 0x9B, 0x92, 0x47));
            // A leading count of 1 gives the same layout as ImportInvoices, so both share one call
            // id.
            api.writeByte(1);
            api.write(Invoice.__DCType());
            api.ToStream(Invoice);
            api.ToStream(Lines, false);
            return CallErrorCode(api);
        }

        /// <summary>
        /// Import a set of Invoices, if a line was not set as Finalized, it is possible to use AddLines afterwards for additional lines
        /// </summary>
        /// <param name="Invoices">Each Invoice requires _DCType, _DCAccount and _Date to be specified</param>
        /// <returns></returns>
        public Task<ErrorCodes> ImportInvoices(ICollection<InvoiceSet> Invoices)
        {
            var api = InitCall(new Guid(0x394BEA17, 0x5BA0, 0x48F4, 0xA2, 0x9B, 0xAB, 0x7E, 0xFB, 0x9B, 0x92, 0x47));
            // The count is written before the entries, so the collection must not change while it
            // is being streamed.
            api.writeNum(Invoices.Count());
            foreach (var inv in Invoices)
            {
                api.write(inv.Invoice.__DCType());
                api.ToStream(inv.Invoice);
                api.ToStream(inv.Lines, false);
            }
            return CallErrorCode(api);
        }

        public Task<ErrorCodes> GetMessage(DebtorMessage Message, Language lang, DebtorEmailType messageType)
        {
            var api = InitCall(new Guid(0x39287684, 0x692B, 0x4C0D, 0xA5, 0x71, 0x94, 0xC3, 0x57, 0xCC, 0x08, 0x6E));
            api.write((byte)messageType);
            api.write((byte)lang);
            var retTask = new TaskCompletionSource<ErrorCodes>();
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var ret = unpack(e.Result);
                    ErrorCodes status;
                    if (ret != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, ret);
                        // Fills the caller's Message in place; no reply leaves it untouched and
                        // returns CouldNotFind.
                        response.ToObject(Message);
                        response.Release();
                        status = ErrorCodes.Succes;
                    }
                    else
                        status = ErrorCodes.CouldNotFind;

                    retTask.TrySetResult(status);
                }
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        public Task<ErrorCodes> GetEmailSetup(DebtorEmailSetup eSetup, Language lang, DebtorEmailType emailType, string emailSetupName)
        {
            var api = InitCall(new Guid(0x1DB4AA4C, 0x5743, 0x4848, 0xA3, 0x61, 0x35, 0xF1, 0x9F, 0xBC, 0x59, 0x1E));
            api.write((byte)emailType);
            api.write((byte)lang);
            api.write(emailSetupName);
            var retTask = new TaskCompletionSource<ErrorCodes>();
            Call(api).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    retTask.TrySetResult(ErrorCodes.Exception);
                }
                else
                {
                    var ret = unpack(e.Result);
                    ErrorCodes status;
                    if (ret != null)
                    {
                        var response = StreamingManagerReuse.Create(CompanyId, 0, ret);
                        response.ToObject(eSetup);
                        response.Release();
                        status = ErrorCodes.Succes;
                    }
                    else
                        status = ErrorCodes.CouldNotFind;

                    retTask.TrySetResult(status);
                }
            }, TaskContinuationOptions.None);
            return retTask.Task;
        }

        public Task<ErrorCodes> UpdateNote(InvTrans InvoiceLine)
        {
            CheckCompany(InvoiceLine);
            var api = InitCall(new Guid(0x448D876E, 0x25BB, 0x4E96, 0xBD, 0x30, 0x33, 0xA3, 0x93, 0xB0, 0x5C, 0xE2));
            api.write(InvoiceLine.__DCType());
            // The line is found by type, account, line number, invoice row id and date; only the
            // note is changed.
            Streaming.writeString(InvoiceLine._DCAccount, api); api.writeNum(InvoiceLine._LineNumber);
            api.writeNum(InvoiceLine._InvoiceRowId);
            Streaming.writeSmallDate(InvoiceLine._Date, api);
            Streaming.writeString(InvoiceLine._Note, api);
            return CallErrorCode(api);
        }

        /// <summary>
        /// Add Cost to the specified creditor invoice. The order must have Finalized set to false (zero), and the invoice should not have been printed.
        /// If no Lines are specified only the order is made Finalized
        /// </summary>
        /// <param name="Invoice">Requres _DCAccount, _RowId, _Date and CompanyId to be specified</param>
        /// <param name="Lines">Lines can be _Qty, _Text, _Price, _Discount or _Amount as well as _GroupNum (specified as negative to use UI to specify)</param>
        /// <returns></returns>
        public Task<ErrorCodes> InvoiceAddCost(DCInvoice Invoice, IEnumerable<CreditorOrderCostLine> Lines)
        {
            CheckCompany(Invoice);
            // Costs can only be added to creditor invoices; any other type reports a company error
            // and returns null instead of a task, so callers must check for null before awaiting.
            if (Invoice.__DCType() != Global.Creditor)
            {
                CompanyErr(Invoice.CompanyId);
                return null;
            }
            var api = InitCall(new Guid(0x485FA1CA, 0x7C78, 0x4B8A, 0xB2, 0x3B, 0xC9, 0xC0, 0x94, 0x48, 0xE1, 0xA9));
            api.write(Invoice._DCAccount); api.writeNum(Invoice.RowId);
            Streaming.writeSmallDate(Invoice._Date, api);
            api.ToStream(Lines, false);
            return CallErrorCode(api);
        }

        public class InvoiceParameters
        {
            public DCOrder order;
            public IEnumerable<DCOrderLine> lines;
            public global::System.DateTime Date;
            public string InvoiceNumber;
            public bool Simulate;
            public DCInvoice InvoiceType;
            public InvTrans InvTransType;
            public bool SendEmail;
            public bool SendXML;
            public bool SendByOutlook;
            public bool ShowInvoice;
            public CompanyLayoutType DocumentType;
            public string Emails;
            public bool OnlyToThisEmail;
            public GLTrans GLTransType;
            public IEnumerable<TableAddOnData> Documents;
            public bool PostOnlyDelivered;
            public bool ReturnPDF;
            public IEnumerable<DCOrder> AdditionalOrders;

            public Task<InvoicePostingResult> PostInvoice(InvoiceAPI api)
            {
                // Builds ShowOption the same way as PostInvoice, then adds 64 for sending as XML
                // and 128 for sending through Outlook. Example: SendXML with ShowInvoice=true
                // gives 64.
                int option = Simulate ? 1 : 0;
                if (!ShowInvoice)
                {
                    option |= 2;
                    if (Simulate && GLTransType != null)
                        option |= 8;
                    else
                        option |= 4;
                }
                if (PostOnlyDelivered)
                    option |= 32;
                if (ReturnPDF)
                    option |= 18;

                if (SendXML)
                    option |= 64;
                if (SendByOutlook)
                    option |= 128;

                if (!Simulate)
                {
                    if (order.__DCType() == Global.Debtor)
                        api.setCacheDirty(typeof(Debtor));
                    else if (order.__DCType() == Global.Creditor)
                        api.setCacheDirty(typeof(Creditor));
                }
                else
                    Documents = null;

                var task = api.PostInvoice(order, lines, Date, InvoiceNumber, option, InvoiceType, InvTransType, SendEmail, DocumentType, Emails, OnlyToThisEmail, GLTransType, Documents, AdditionalOrders);
                if (api.hasEventHandler)
                    api.callEvent(task, new object[]{ this });
                return task;
            }
        }
    }
}
