/*
 * Encodes debtor and creditor report requests and decodes their replies, and provides the sort
 * order for the returned transactions. Each public method opens a call with InitCall and a fixed
 * Guid, writes its arguments in a fixed positional order, then sends the call. CallErrorCode
 * returns the status directly. Call returns raw bytes, which a continuation unpacks into an array,
 * with faults recorded in _LastError. GetTransWithPrimo, DebtorAccountStatement and
 * DebtorAccountStatementPDF share one call Guid and differ in the values they write into the same
 * field layout. DCTransDateSort orders the rows GetTransWithPrimo returns.
 */
using System;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeTor.DebtorCreditor
{
    /// <summary>
    /// Inherits the session, company and call plumbing from BaseAPI; both constructors only pass
    /// their arguments to the base.
    /// </summary>
    public class ReportAPI : BaseAPI
    {
        /// <summary>
        /// Call ids for the two closed-transaction lookups; GetTrans picks between them, so the
        /// request body is identical for both.
        /// </summary>
        static global::System.Guid GetTransCloseGuid = new Guid("dfe4550e-e931-488b-bfcf-10fdc547dd64");
        static global::System.Guid GetTransCloseByGuid = new Guid("e12f9825-c0dc-4625-938b-485673631bfe");
        public ReportAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity)
        {

        }
        public ReportAPI(BaseAPI api) : base(api)
        {

        }

        /// <summary>
        /// Returns the transactions that the given entry closed, or null on a fault or an empty
        /// reply.
        /// </summary>
        public Task<DCTrans[]> GetTransactionsClosed(DCTrans record)
        {
            return GetTrans(record, GetTransCloseGuid);
        }

        /// <summary>
        /// Mirror of GetTransactionsClosed that uses the other call id, for the transactions that
        /// closed the given entry.
        /// </summary>
        public Task<DCTrans[]> GetTransactionsClosedBy(DCTrans record)
        {
            return GetTrans(record, GetTransCloseByGuid);
        }

        /// <summary>
        /// Shared body of both closed-transaction lookups: writes the record's DC type, account and
        /// RowId, and decodes rows of the record's own runtime type.
        /// </summary>
        Task<DCTrans[]> GetTrans(DCTrans record, Guid method)
        {
            CheckCompany(record);

            var reuse = InitCall(method);
            reuse.write(record.__DCType());
            Torlatec.DataModel.Streaming.writeString(record._Account, reuse);
            reuse.writeNum(record.RowId);
            var retTask = new TaskCompletionSource<DCTrans[]>(TaskCreationOptions.None);

            // The caller's task completes only here. A fault does not throw: the task yields null
            // and _LastError is set to Exception, so callers must check for null.
            Call(reuse).ContinueWith(delegate (Task<byte[]> e)
            {
                if (e.IsFaulted)
                { _LastError = ErrorCodes.Exception; retTask.TrySetResult(null); return; }
                DCTrans[] arr;
                // unpack may yield null, which is passed through as a null array rather than an
                // empty one.
                var retByte = unpack(e.Result);
                if (retByte != null)
                    arr = (DCTrans[])StreamingManager.ToArray(record.GetType(), retByte, 88, CompanyId);
                else
                    arr = null;
                retTask.TrySetResult(arr);
            });

            return retTask.Task;
        }


        /// <summary>
        /// Overload that keeps OnlyDue false; OnlyDue is not optional here, so the optional
        /// parameters stay in front of it.
        /// </summary>
        public Task<DCTrans[]> GetTransWithPrimo(DCTrans record, DateTime From, DateTime To, string FromAccount, string ToAccount, bool OnlyOpen, string Group = null, IEnumerable<PropValuePair> PropWhere = null)
        {
            return GetTransWithPrimo(record, From, To, FromAccount, ToAccount, OnlyOpen, Group, PropWhere, false);
        }

        /// <summary>
        /// Unlike GetTrans, this does not call CheckCompany on record; record supplies the DC type
        /// and the row type used for decoding.
        /// </summary>
        public Task<DCTrans[]> GetTransWithPrimo(DCTrans record, DateTime From, DateTime To, string FromAccount, string ToAccount, bool OnlyOpen, string Group, IEnumerable<PropValuePair> PropWhere, bool OnlyDue)
        {
            // Get statement of all transactions.

            var reuse = InitCall(new Guid("6FD9906D-7E3E-485A-B68E-48ED46E96B5E"));

                reuse.write(record.__DCType());
                Streaming.writeString(FromAccount, reuse);
                Streaming.writeString(ToAccount, reuse);
                Streaming.writeSmallDate(From, reuse);
                Streaming.writeSmallDate(To, reuse);
                // Zero is written where the statement methods write 1 or 2.
                reuse.writeByte0();
                // Bit flags: OnlyOpen adds 1 and OnlyDue adds 2, so both together send 3.
                var flags = OnlyOpen ? 1 : 0;
                if (OnlyDue)
                    flags += 2;
                reuse.write((byte)flags);
                Streaming.writeString(Group, reuse);
                reuse.writeByte0();
                // A marker byte of 1 is followed by the pairs; with null or no pairs only a 0
                // marker is written. Count() enumerates PropWhere once before ToStream enumerates
                // it again.
                if (PropWhere != null && PropWhere.Count() > 0)
                {
                    reuse.writeByte(1);
                    // write Pair as variable (depending on object),  count...
                    reuse.ToStream(PropWhere, false);
                }
                else
                    reuse.writeByte0();

            var retTask = new TaskCompletionSource<DCTrans[]>(TaskCreationOptions.None);

            Call(reuse).ContinueWith(delegate (Task<byte[]> e)
            {
                if (e.IsFaulted)
                { _LastError = ErrorCodes.Exception; retTask.TrySetResult(null); return; }
                // Rows come back sorted by DCTransDateSort (account, date, primo first, voucher),
                // not in server order.
                var arr = (DCTrans[])UnpackCompression(record, e.Result, null, false);
                if (arr != null)
                    Array.Sort(arr, new DCTransDateSort());
                retTask.TrySetResult(arr);
            });
            return retTask.Task;
        }

        /// <summary>
        /// The shorter overloads forward to the full form with OnlyDue and skipBlank false.
        /// </summary>
        public Task<ErrorCodes> DebtorAccountStatement(DateTime From, DateTime To, string FromAccount, string ToAccount, bool OnlyOpen, string Group = null, bool runInBackground = true, IEnumerable<PropValuePair> PropWhere = null, string emails = null, bool onlyThisEmail = false)
        {
            return DebtorAccountStatement(From, To, FromAccount, ToAccount, OnlyOpen, Group, runInBackground, PropWhere, emails, onlyThisEmail, false, false);
        }

        public Task<ErrorCodes> DebtorAccountStatement(DateTime From, DateTime To, string FromAccount, string ToAccount, bool OnlyOpen, string Group, bool runInBackground, IEnumerable<PropValuePair> PropWhere, string emails, bool onlyThisEmail, bool OnlyDue)
        {
            return DebtorAccountStatement(From, To, FromAccount, ToAccount, OnlyOpen, Group, runInBackground, PropWhere, emails, onlyThisEmail, OnlyDue, false);
        }

        /// <summary>
        /// Returns only the status from CallErrorCode; no report data is returned to the caller.
        /// </summary>
        public Task<ErrorCodes> DebtorAccountStatement(DateTime From, DateTime To, string FromAccount, string ToAccount, bool OnlyOpen, string Group, bool runInBackground, IEnumerable<PropValuePair> PropWhere, string emails, bool onlyThisEmail, bool OnlyDue, bool skipBlank)
        {
            var reuse = InitCall(new Guid("6FD9906D-7E3E-485A-B68E-48ED46E96B5E"));

                // The leading byte is 1 here, where GetTransWithPrimo writes the record's DC type.
                reuse.write((byte)1); // Detailed
                Streaming.writeString(FromAccount, reuse);
                Streaming.writeString(ToAccount, reuse);
                Streaming.writeSmallDate(From, reuse);
                Streaming.writeSmallDate(To, reuse);
                reuse.write((byte)1); //o_hist
                var flags = OnlyOpen ? 1 : 0;
                if (OnlyDue)
                    flags += 2;
                // skipBlank adds bit 4, so for example OnlyOpen with skipBlank sends 5.
                if (skipBlank)
                    flags += 4;
                reuse.write((byte)flags);
                Streaming.writeString(Group, reuse);
                // The runInBackground value sits in the byte that GetTransWithPrimo fills with
                // zero.
                reuse.write(runInBackground);
                if (PropWhere != null && PropWhere.Count() > 0)
                {
                    reuse.write(true);
                    // write Pair as variable (depending on object),  count...
                    reuse.ToStream(PropWhere, false);
                }
                else
                    reuse.writeByte0();
                // emails and onlyThisEmail follow the filter block, so the filter marker must
                // always be written, even when there are no pairs.
                Streaming.writeString(emails, reuse);
                reuse.write(onlyThisEmail);
                return CallErrorCode(reuse);
        }

        /// <summary>
        /// Each shorter overload forwards with OnlyDue and skipBlank defaulting to false.
        /// </summary>
        public Task<byte[]> DebtorAccountStatementPDF(DateTime From, DateTime To, string Account, bool OnlyOpen)
        {
            return DebtorAccountStatementPDF(From, To, Account, OnlyOpen, false, false);
        }

        public Task<byte[]> DebtorAccountStatementPDF(DateTime From, DateTime To, string Account, bool OnlyOpen, bool OnlyDue)
        {
            return DebtorAccountStatementPDF(From, To, Account, OnlyOpen, OnlyDue, false);
        }

        public Task<byte[]> DebtorAccountStatementPDF(DateTime From, DateTime To, string Account, bool OnlyOpen, bool OnlyDue, bool skipBlank)
        {
            var reuse = InitCall(new Guid("6FD9906D-7E3E-485A-B68E-48ED46E96B5E"));
            reuse.write((byte)1); // Detailed
            // The single account is written as both the from and the to account, limiting the
            // statement to that account.
            Streaming.writeString(Account, reuse);
            Streaming.writeString(Account, reuse);
            Streaming.writeSmallDate(From, reuse);
            Streaming.writeSmallDate(To, reuse);
            // Writes 2 in the field where DebtorAccountStatement writes 1.
            reuse.write((byte)2);
            var flags = OnlyOpen ? 1 : 0;
            if (OnlyDue)
                flags += 2;
            if (skipBlank)
                flags += 4;
            reuse.write((byte)flags);
            // These zeros fill the group and filter positions: an empty group and a no-filter
            // marker.
            reuse.writeByte0();
            reuse.writeByte0();
            var retTask = new TaskCompletionSource<byte[]>(TaskCreationOptions.None);

            Call(reuse).ContinueWith(delegate (Task<byte[]> e)
            {
                // Unlike the array methods, a fault here passes the exception to the caller's task
                // instead of returning null.
                if (e.IsFaulted)
                { _LastError = ErrorCodes.Exception; retTask.TrySetException(e.Exception); return; }
                retTask.TrySetResult(unpack(e.Result));
            });
            return retTask.Task;
        }

        /// <summary>
        /// Forwards with a null chargelist, which clears bit 4 of the settings byte and omits the
        /// charge block.
        /// </summary>
        public Task<ErrorCodes> DebtorCollection(IEnumerable<DCTransOpen> dcTransOpenList, IEnumerable<double> feelist, DateTime defaultDate, DebtorEmailType emailType, bool CurrencyReport, string emails, bool onlyThisEmail)
        {
            return DebtorCollection(dcTransOpenList, feelist, null, defaultDate, emailType, CurrencyReport, emails, onlyThisEmail);
        }
        public Task<ErrorCodes> DebtorCollection(IEnumerable<DCTransOpen> dcTransOpenList, IEnumerable<double> feelist, IEnumerable<double> chargelist, DateTime defaultDate, DebtorEmailType emailType, bool CurrencyReport, string emails, bool onlyThisEmail)
        {
            var reuse = InitCall(new Guid("50183DD9-241E-4133-85AA-2CCC1EF7BE20"));
            reuse.ToStream(dcTransOpenList, false);
            // Fees are written as a count and then each amount; feelist must not be null, because
            // Count() and foreach enumerate it.
            reuse.writeNum(feelist.Count());
            foreach (var fee in feelist)
                StreamingManager.writeMoney(fee, reuse);
            Streaming.writeSmallDate(defaultDate, reuse);
            // The email type is sent twice: first as a bool that is true only for InterestNote,
            // then as its byte value.
            reuse.write(emailType == DebtorEmailType.InterestNote);
            reuse.write((byte)emailType);

            // Settings bits are 1 for onlyThisEmail, 2 for CurrencyReport and 4 when charges
            // follow. All three together give 7.
            byte set = onlyThisEmail ? (byte)1 : (byte)0;
            if (CurrencyReport)
                set |= 2;
            if (chargelist != null)
                set |= 4;

            reuse.write(set);
            reuse.write(emails);
            // The charge list is appended after emails only when bit 4 was set, in the same
            // count-then-amounts form as the fees.
            if (chargelist != null)
            {
                reuse.writeNum(chargelist.Count());
                foreach (var charge in chargelist)
                    StreamingManager.writeMoney(charge, reuse);
            }
            return CallErrorCode(reuse);
        }

        /// <summary>
        /// record is not written to the request; it only sets the row type that UnpackCompression
        /// decodes into.
        /// </summary>
        public Task<DCTransOpen[]> GetPaymentTrans(DCTransOpen record, DateTime DueFrom, DateTime DueTo, IEnumerable<PropValuePair> PropWhere)
        {
            var reuse = InitCall(new Guid("315F97B5-0715-46FB-86A6-A48C04BD3843"));
            Streaming.writeSmallDate(DueFrom, reuse);
            Streaming.writeSmallDate(DueTo, reuse);
            // The zero byte before the filter marker matches the layout the transaction and
            // statement calls use.
            reuse.writeByte0();
            if (PropWhere != null && PropWhere.Count() > 0)
            {
                reuse.writeByte(1);
                // write Pair as variable (depending on object),  count...
                reuse.ToStream(PropWhere, false);
            }
            else
                reuse.writeByte0();
            var retTask = new TaskCompletionSource<DCTransOpen[]>(TaskCreationOptions.None);

            Call(reuse).ContinueWith(delegate (Task<byte[]> e)
            {
                if (e.IsFaulted)
                { _LastError = ErrorCodes.Exception; retTask.TrySetResult(null); return; }
                // A fault yields null and sets _LastError; the rows are returned in server order
                // without sorting.
                retTask.TrySetResult((DCTransOpen[])UnpackCompression(record, e.Result, null, false));
            });
            return retTask.Task;
        }
    }
    /// <summary>
    /// Orders transactions by account, then date, then primo entries first, then voucher number
    /// ascending.
    /// </summary>
    public class DCTransDateSort : IComparer<DCTrans>
    {
        public int Compare(DCTrans x, DCTrans y)
        {
            // Accounts compare case-insensitively in the current culture, so accounts differing
            // only in case are grouped as one.
            var compName = string.Compare(x._Account, y._Account, StringComparison.CurrentCultureIgnoreCase);
            if (compName != 0)
                return compName;
            if (x._Date < y._Date)
                return -1;
            if (x._Date > y._Date)
                return 1;
            // On the same account and date, a primo entry sorts before an ordinary one: x primo
            // and y not gives -1.
            if (x._Primo != y._Primo)
            {
                if (!x._Primo) return 1;
                return -1;
            }
            // The voucher difference sets the order, for example vouchers 12 and 9 give 3, so 9
            // comes first.
            return x._Voucher - y._Voucher;
        }
    }
}
