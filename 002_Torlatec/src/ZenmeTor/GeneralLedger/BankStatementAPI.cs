/*
 * Client calls that send bank-statement operations to the server. These cover settling bank lines
 * against ledger postings, removing journal links, listing or deleting lines, removing settlements
 * and bank-connect setup. Each call starts a writer with InitCall and a Guid that picks the server
 * function, then writes the parameters in a fixed order. It finishes with CallErrorCode, or with
 * Call plus a continuation that decodes the reply. The Settle variants encode each GLTrans as a
 * bit mask of fields that differ from the previous posting, followed only by those fields. When a
 * check fails before sending, the writer is released and an error code is returned without
 * contacting the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using System.Threading.Tasks;
using ZenmeTor.Service;

namespace ZenmeTor.GeneralLedger
{
    public class BankStatementAPI : BaseAPI
    {
        /// <summary>
        /// One bank line with the postings it is settled against; TransLines may be null, in which
        /// case only the bank line key is written.
        /// </summary>
        public class BankSettle
        {
            public BankStatementLine BankLine;
            public IEnumerable<GLTrans> TransLines;
        }

        /// <summary>
        /// Identifies a bank line and the posted journal and journal row reference to remove from
        /// it.
        /// </summary>
        public class BankRemoveJournal
        {
            public BankStatementLine BankLine;
            public int JournalId;
            public int JourRowId;
        }
        /// <summary>
        /// One posting with the bank lines it is settled against; BankLines may be null, which
        /// skips the amount check.
        /// </summary>
        public class TransSettle
        {
            public GLTrans TransLine;
            public IEnumerable<BankStatementLine> BankLines;
        }

        public BankStatementAPI(BaseAPI api) : base(api) { }
        public BankStatementAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        public Task<ErrorCodes> RemoveJournalBank(IList<BankRemoveJournal> journalRowPair)
        {
            var w = InitCall(new Guid(2112667850, 16217, 18973, 147, 109, 136, 226, 28, 185, 109, 61));
            // The count is written first, then each record as journal id, row reference, bank id,
            // date and line number.
            var cnt = journalRowPair.Count;
            w.writeNum(cnt);
            for (int n = 0; (n < cnt); n++)
            {
                var rec = journalRowPair[n];
                w.writeNum(rec.JournalId); // posted id
                w.writeNum(rec.JourRowId); // xRef rowId
                var line = rec.BankLine;
                w.writeNum(line.BankId);
                Streaming.writeSmallDate(line._Date, w);
                w.writeNum(line.LineNumber);
            }
            return CallErrorCode(w);
        }

        public Task<ErrorCodes> Settle(BankStatement Bank, IEnumerable<BankSettle> Settlements)
        {
            var w = InitCall(new Guid(15886257, 23231, 17244, 158, 221, 147, 110, 240, 106, 146, 240));

            // Each distinct TransLines collection (compared by reference) is added to Sum once,
            // but every bank line amount is subtracted. Two bank lines of 3000 and 2000 sharing
            // one posting list totalling 5000 give 5000 - 3000 - 2000 = 0. Records with null
            // TransLines are written but leave Sum unchanged.
            long Sum = 0;
            var lst = new List<IEnumerable<GLTrans>>();
            foreach (var rec in Settlements)
            {
                var Sum1 = Settle(Bank, rec.BankLine, rec.TransLines, w);
                if (Sum1 == long.MaxValue)
                {
                    w.Release();
                    return RetErr(ErrorCodes.TooManyLinesSelected);
                }
                if (rec.TransLines != null)
                {
                    if (!lst.Any(r => r == rec.TransLines))
                    {
                        lst.Add(rec.TransLines);
                        Sum += Sum1;
                    }
                    Sum -= rec.BankLine._AmountCent;
                }
            }
            // The allowed difference is in whole units and is scaled by 100 to compare with cents;
            // an allowance of 0.25 accepts up to 25 cents either way.
            if (Math.Abs(Sum) > Bank._AllowedDifInMatch * 100d)
            {
                w.Release();
                return RetErr(ErrorCodes.SumNotZero);
            }

            // The closing zero byte follows the per-line terminators written by the private
            // Settle.
            w.writeByte0(); // end
            return CallErrorCode(w);
        }

        /// <summary>
        /// Writes one bank line key, then its postings. It returns their total in cents, or
        /// long.MaxValue once the writer's secure size check fails; callers treat that value as
        /// TooManyLinesSelected.
        /// </summary>
        long Settle(BankStatement Bank, BankStatementLine BankLine, IEnumerable<GLTrans> settle, CustomWriter w)
        {
            CheckCompany(BankLine);
            w.writeNum(BankLine.BankId);
            Streaming.writeSmallDate(BankLine._Date, w);
            w.writeNum(BankLine.LineNumber);

            long CurrentBalance = 0;

            if (settle != null)
            {
                // True when the bank's currency differs from the company's, and then the posting's
                // currency amount is used.
                var otherCurrency = !CompanyEntity.SameCurrency(Bank._Currency);
                GLTrans last = null;
                foreach (var TransLine in settle)
                {
                    CheckCompany(TransLine);
                    // The amount written and summed uses the same currency basis the bank uses, so
                    // it can be compared with the bank line amount.
                    var SettleAmount = otherCurrency ? TransLine._AmountCurCent : TransLine._AmountCent;
                    CurrentBalance += SettleAmount;

                    if (!w.TestSecureSize())
                        return long.MaxValue;
                    int changed;
                    // Bits mean 1 date, 2 voucher, 4 posted journal id, 8 document ref, 16
                    // invoice, 32 trans type, 64 account, 128 DC account and 256 journal id. If
                    // the next posting differs only in voucher and invoice, changed is 2|16 = 18
                    // and only those two fields are written. The amount and voucher line are
                    // written regardless.
                    if (last != null)
                    {
                        changed = 0;
                        if (last._Date != TransLine._Date)
                            changed |= 1;
                        if (last._Voucher != TransLine._Voucher)
                            changed |= 2;
                        if (last._JournalPostedId != TransLine._JournalPostedId)
                            changed |= 4;
                        if ((last._DocumentRef != TransLine._DocumentRef))
                            changed |= 8;
                        if (last._Invoice != TransLine._Invoice)
                            changed |= 16;
                        if (last._TransType != TransLine._TransType)
                            changed |= 32;
                        if (last._Account != TransLine._Account)
                            changed |= 64;
                        if (last._DCAccount != TransLine._DCAccount)
                            changed |= 128;
                        if (last.JournalId != TransLine.JournalId)
                            changed |= 256;
                    }
                    else
                        changed = 511;                                     
                    // The first posting gets 511, all nine bits set, so the reader receives a full
                    // record to which later masks are applied.
                    w.writeNum(changed);
                    // Set before the fields are written; the next posting's mask is compared
                    // against this one.
                    last = TransLine;
                    if ((changed & 1) != 0)
                        Streaming.writeSmallDate(TransLine._Date, w);
                    if ((changed & 2) != 0)
                        w.writeNum(TransLine._Voucher);
                    if ((changed & 4) != 0)
                        w.writeNum(TransLine._JournalPostedId);
                    if ((changed & 8) != 0)
                        w.writeNum(TransLine._DocumentRef);
                    if ((changed & 16) != 0)
                        w.writeNum(TransLine._Invoice);
                    w.writeNum(SettleAmount);
                    if ((changed & 32) != 0)
                        w.write(TransLine._TransType);
                    if ((changed & 64) != 0)
                        w.write(TransLine._Account);
                    w.writeNum(TransLine._VoucherLine);
                    if ((changed & 128) != 0)
                    {
                        // The DC type travels with the DC account under bit 128, although only the
                        // account is compared.
                        w.write((byte)TransLine._DCType);
                        w.write(TransLine._DCAccount);
                    }
                    if ((changed & 256) != 0)
                    {
                        w.writeNum(TransLine.JournalId);
                        // The journal row is written only for a nonzero journal id, so the reader
                        // must apply the same condition.
                        if (TransLine.JournalId != 0)
                            w.writeNum(TransLine.JourRowId);
                    }
                }
            }
            // Byte 1 closes this bank line's postings and byte 0 follows it.
            w.writeByte(1); // end of Sub
            w.writeByte0(); // end of all           
            return CurrentBalance;
        }

        public Task<ErrorCodes> Settle(BankStatement Bank, BankStatementLine BankLine, IEnumerable<GLTrans> settle)
        {
            var w = InitCall(new Guid(15886257, 23231, 17244, 158, 221, 147, 110, 240, 106, 146, 240));
            var SumAmount = Settle(Bank, BankLine, settle, w);
            if (SumAmount == long.MaxValue)
            {
                w.Release();
                return RetErr(ErrorCodes.TooManyLinesSelected);
            }
            // With a null posting list no amount check is made. Otherwise a bank line of 10000
            // cents against postings of 9990 differs by 10 and passes when the allowance is at
            // least 0.10.
            if (settle != null && Math.Abs(SumAmount - BankLine._AmountCent) > Bank._AllowedDifInMatch * 100d)
            {
                w.Release();
                return RetErr(ErrorCodes.SumNotZero);
            }

            w.writeByte0(); // end
            return CallErrorCode(w);
        }

        public Task<ErrorCodes> Settle(BankStatement Bank, IEnumerable<TransSettle> Settlements)
        {
            var w = InitCall(new Guid(535979953, 23231, 17244, 158, 221, 147, 110, 240, 106, 146, 15));

            GLTrans Last = null;
            foreach (var rec in Settlements)
            {
                // Last advances only after a successful write, so masks are computed against the
                // previous record across the whole batch.
                if (Settle(Bank, rec.TransLine, Last, rec.BankLines, w))
                    Last = rec.TransLine;
                else
                {
                    w.Release();
                    return RetErr(ErrorCodes.TooManyLinesSelected);
                }
            }

            w.writeNum(64);
            w.writeByte0(); // end
            return CallErrorCode(w);
        }

        /// <summary>
        /// Writes one posting masked against Last, then the bank lines settled against it, and ends
        /// with a zero byte. Here the account is written before the date, unlike the
        /// bank-line-first variant. It returns false when the secure size check fails, and the
        /// caller then releases the writer.
        /// </summary>
        bool Settle(BankStatement Bank, GLTrans TransLine, GLTrans Last, IEnumerable<BankStatementLine> settle, StreamingManagerReuse w)
        {
            CheckCompany(TransLine);
            if (!w.TestSecureSize())
                return false;
            int changed;
            if (Last != null)
            {
                changed = 0;
                if (Last._Date != TransLine._Date)
                    changed |= 1;
                if (Last._Voucher != TransLine._Voucher)
                    changed |= 2;
                if (Last._JournalPostedId != TransLine._JournalPostedId)
                    changed |= 4;
                if ((Last._DocumentRef != TransLine._DocumentRef))
                    changed |= 8;
                if (Last._Invoice != TransLine._Invoice)
                    changed |= 16;
                if (Last._TransType != TransLine._TransType)
                    changed |= 32;
                if (Last._Account != TransLine._Account)
                    changed |= 64;
                if (Last._DCAccount != TransLine._DCAccount)
                    changed |= 128;
                if (Last.JournalId != TransLine.JournalId)
                    changed |= 256;
            }
            else
                changed = 511;
            w.writeNum(changed);
            if ((changed & 64) != 0)
                w.write(TransLine._Account);
            if ((changed & 1) != 0)
                Streaming.writeSmallDate(TransLine._Date, w);
            if ((changed & 2) != 0)
                w.writeNum(TransLine._Voucher);
            if ((changed & 4) != 0)
                w.writeNum(TransLine._JournalPostedId);
            if ((changed & 8) != 0)
                w.writeNum(TransLine._DocumentRef);
            if ((changed & 16) != 0)
                w.writeNum(TransLine._Invoice);
            // The company-currency amount is written regardless of the bank's currency; the
            // currency choice only affects the balance check below.
            w.writeNum(TransLine._AmountCent);
            if ((changed & 32) != 0)
                w.write(TransLine._TransType);
            w.writeNum(TransLine._VoucherLine);
            if ((changed & 128) != 0)
            {
                w.write((byte)TransLine._DCType);
                w.write(TransLine._DCAccount);
            }
            if ((changed & 256) != 0)
            {
                w.writeNum(TransLine.JournalId);
                if (TransLine.JournalId != 0)
                    w.writeNum(TransLine.JourRowId);
            }

            if (settle != null)
            {
                // A posting of 12000 against bank lines of 7000 and 5000 leaves 0.
                var totalAmount = CompanyEntity.SameCurrency(Bank._Currency) ? TransLine._AmountCent : TransLine._AmountCurCent;

                foreach (var BankLine in settle)
                {
                    CheckCompany(BankLine);
                    totalAmount -= BankLine._AmountCent;
                    if (!w.TestSecureSize())
                        return false;
                    Streaming.writeSmallDate(BankLine._Date, w);
                    w.writeNum(BankLine.BankId);
                    w.writeNum(BankLine.LineNumber);
                }

                // Exceeding the allowance throws after releasing the writer instead of returning
                // an error code.
                if (Math.Abs(totalAmount) > NumberConvert.ToLong(100d * Bank._AllowedDifInMatch))
                {
                    w.Release();
                    throw new TorlatecException("Sum of settlements does not equal the same value");
                }
            }

            w.writeByte0(); // end

            return true;
        }

        public Task<ErrorCodes> Settle(BankStatement Bank, GLTrans TransLine, IEnumerable<BankStatementLine> settle)
        {
            // Same server function as the batch form; a null Last gives the full 511 mask.
            var w = InitCall(new Guid(535979953, 23231, 17244, 158, 221, 147, 110, 240, 106, 146, 15));
            if (!Settle(Bank, TransLine, null, settle, w))
            {
                w.Release();
                return RetErr(ErrorCodes.TooManyLinesSelected);
            }

            // The same trailer as the batch form follows the single record.
            w.writeNum(64);
            w.writeByte0(); // end

            return CallErrorCode(w);
        }

        public Task<BankStatementLine[]> GetTransactions(BankStatementLine ObjectType, BankStatement Bank, DateTime FromDate, DateTime ToDate, bool LookForMatch)
        {
            CheckCompany(Bank);
            var w = InitCall(new Guid(416587414, 14850, 17554, 9, 197, 10, 130, 100, 60, 64, 173));
            w.writeNum(Bank.RowId);
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            w.write(LookForMatch);
            // A faulted call completes the task with null and sets _LastError to Exception instead
            // of faulting the returned task. Otherwise ObjectType is passed to UnpackCompression
            // and the result is cast to an array.
            var tcs = new TaskCompletionSource<BankStatementLine[]>();

            Call(w).ContinueWith(r =>
            {
                if(r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                    tcs.TrySetResult((BankStatementLine[])UnpackCompression(ObjectType, r.Result, null, false));
            });
            return tcs.Task;
        }

        public Task<ErrorCodes> DeleteLines(BankStatement Bank, DateTime FromDate, DateTime ToDate, bool OnlyVoided = false)
        {
            CheckCompany(Bank);
            var w = InitCall(new Guid(1027217736, 29601, 17892, 145, 161, 159, 197, 200, 230, 238, 165));
            // The bank row id, the date range and the flag are written in this order; OnlyVoided
            // defaults to false.
            w.writeNum(Bank.RowId);
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            w.write(OnlyVoided);

            return CallErrorCode(w);
        }

        public Task<ErrorCodes> RemoveSettlements(BankStatement Bank, DateTime FromDate, DateTime ToDate, int JournalPostedId = 0, int Voucher = 0)
        {
            CheckCompany(Bank);
            var w = InitCall(new Guid(771993073, 26968, 17426, 166, 175, 132, 32, 103, 97, 156, 163));
            w.writeNum(Bank.RowId);
            Streaming.writeSmallDate(FromDate, w);
            Streaming.writeSmallDate(ToDate, w);
            // JournalPostedId and Voucher default to 0 and are sent unchanged after the bank id
            // and date range.
            w.writeNum(JournalPostedId);
            w.writeNum(Voucher);

            return CallErrorCode(w);
        }

        public Task<ErrorCodes> AddBankConnect(string FunctionId, int MasterCompany, int CallFunction)
        {
            var w = InitCall(new Guid(1216063552, 2551, 17319, 167, 179, 159, 183, 219, 170, 117, 142));
            // The function id, master company and function number are sent in this order.
            w.write(FunctionId);
            w.writeNum(MasterCompany);
            w.writeNum(CallFunction);
            return CallErrorCode(w);
        }

        public Task<ErrorCodes> ActivateBankConnect(string FunctionId, byte Format, string ActivationKey)
        {
            var w = InitCall(new Guid(1154921471, 29429, 19813, 152, 12, 111, 29, 16, 113, 67, 99));
            // The function id, format byte and activation key are sent in this order.
            w.write(FunctionId);
            w.write(Format);
            w.write(ActivationKey);
            return CallErrorCode(w);
        }

        public Task<string> ShowBankConnect(string FunctionId)
        {
            var w = InitCall(new Guid(461085696, 11196, 16495, 148, 185, 14, 134, 148, 19, 62, 122));
            w.write(FunctionId);

            var tcs = new TaskCompletionSource<string>();
            Call(w).ContinueWith(r =>
            {
                if (r.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    string s;
                    // The result is null when the call faults or the reply has no data. Otherwise
                    // one string is read, and the reader is released afterwards.
                    var data = unpack(r.Result);
                    if (data != null)
                    {
                        var mgr = StreamingManagerReuse.Create(CompanyId, 0, data);
                        s = mgr.readString();
                        mgr.Release();
                    }
                    else
                        s = null;
                    tcs.TrySetResult(s);
                }
            });
            return tcs.Task;
        }
    }
}
