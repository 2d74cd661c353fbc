using ZenmeTor.Service;
using System.Threading.Tasks;
using Torlatec.DataModel;
using Torlatec.Common;
using System;
using System.IO;
using System.Collections.Generic;
using System.ServiceModel;
using System.ComponentModel.DataAnnotations;

namespace ZenmeTor.GeneralLedger
{
    /// <summary>
    /// Client-side wrapper for general-ledger posting calls. Each method serialises its arguments
    /// into a request stream in a fixed field order, and the receiving side reads them back in that
    /// same order. Fields must therefore never be reordered, added or dropped without changing both
    /// sides.
    /// </summary>
    public class PostingAPI : BaseAPI
    {
        /// <summary>
        /// Each Guid picks the remote operation. GLRecievePostGuid is shared by CheckJournal and
        /// PostJournal, which tell check from post through the leading mode byte.
        /// </summary>
        static Guid GLRecievePostGuid = new Guid("11f8ec07-e5f1-4d2a-acb6-5ccede8b57ad");
        static Guid GLPostJournalGuid = new Guid("fa17146a-a5bb-4d44-8cb6-3ba1f154b26b");
        static Guid GLTransCancelGuid = new Guid("948cc9bb-c1b7-459a-9b72-2b4c1ab79f85");
        static Guid GLEmptyJournalGuid = new Guid("2c0fd5d9-ec1e-4f24-ba8a-7e12274a5b19");
        static Guid ImportJournalGuid = new Guid("d2655e1d-f137-4752-b1db-8861694bf9b7");
        static Guid PostClosingSheetGuid = new Guid("d94f0972-2e75-468b-af75-5bdf3dc7fd0d");
        static Guid DeleteClosingSheetGuid = new Guid("9f94e28c-9b0e-4d55-9030-2f1d9583149c");
        /// <summary>
        /// DeletePostedJournalGuid serves both DeletePostedJournal and DeletePostedVoucher. They
        /// differ only in the fields written after the comment string.
        /// </summary>
        static Guid DeletePostedJournalGuid = new Guid("0816f9e2-e783-4d12-a77e-5106f074d138");

        /// <summary>
        /// The API version reported for this class is 3.
        /// </summary>
        public override byte Version { get { return 3; } }
        public PostingAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public PostingAPI(BaseAPI api) : base(api) { }
        /// <summary>
        /// When set, AddPhysicalVoucher adds bit 2 to its flags byte. No other method here reads
        /// it.
        /// </summary>
        public bool UsedInConversion;


        /// <summary>
        /// Marks the Debtor and Creditor caches stale, because a posting can change the balances of
        /// both ledgers.
        /// </summary>
        void setCacheDirty()
        {
            setCacheDirty(typeof(Debtor));
            setCacheDirty(typeof(Creditor));
        }

        /// <summary>
        /// Check/simulate journal lines.
        /// </summary>
        /// <param name="JournalHeader">Header information</param>
        /// <param name="lines">Journal lines</param>
        /// <returns>b.lines errors, or 0=ok</returns>
        public Task<PostingResult> CheckJournal(GLPostingHeader JournalHeader, IEnumerable<GLPostingLine> lines)
        {
            // Mode byte 0 means check only, while PostJournal sends 1 to post and 2 to simulate. A
            // check never touches data, so no cache is marked dirty here.
            var cs = InitCall(GLRecievePostGuid);
            cs.writeByte0();
            cs.ToStream(JournalHeader);
            cs.ToStream(lines);
            // A null simulation type means the result is deserialised without a caller-supplied
            // transaction type.
            var task = CallPost(cs, null);
            if (hasEventHandler)
                callEvent(task, new object[] { JournalHeader, lines });
            return task;
        }

        /// <summary>
        /// Post journal lines.
        /// </summary>
        /// <param name="JournalHeader">Header information</param>
        /// <param name="lines">Journal lines</param>
        /// <param name="Simulate">True, if check-only no journal will be posted</param>
        /// <returns>Header information with returned VoucherNr/DocumentNr assigned, or lines in b.lines containing errors. If error posting was not Ok</returns>
        public Task<PostingResult> PostJournal(GLPostingHeader JournalHeader, IEnumerable<GLPostingLine> lines, bool Simulate)
        {
            var cs = InitCall(GLRecievePostGuid);
            // The mode byte must come first. The header and lines follow in the same layout as
            // CheckJournal.
            cs.write((byte)(Simulate ? 2 : 1));
            cs.ToStream(JournalHeader);
            cs.ToStream(lines);
            // Caches are marked dirty before the call is sent, not after it completes, so a failed
            // post also leaves them dirty.
            if (!Simulate)
                setCacheDirty();
            var task = CallPost(cs, null);
            if (hasEventHandler)
                callEvent(task, new object[] { JournalHeader, lines, Simulate });
            return task;
        }

        /// <summary>
        /// Post/simulate a daily journal
        /// </summary>
        /// <param name="Journal">Journal being posted</param>
        /// <param name="Date">Date to post on, if Journal.DateFunction is "Fixed". If invalid date, then postings will be same date as on order/invoice</param>
        /// <param name="Simulation">True, if check-only no journal will be posted</param>
        /// <param name="TypeForSimulation">Pass already initialized BookPostedJournal entity, to return entity with result</param>
        /// <param name="lines">Journal lines to be posted. If null job is used to post, otherwise lines provided will be used and written to storage, before being posted</param>
        /// <param name="LinesToPost">Number of lines to be posted: 0 = all lines, -1 only positive lines (amount is debit), -2 all negative amounts (amount is credit)</param>
        /// <param name="AddVoucherNumber">Assign voucher number to positive lines if not set, from numberseries attached to account, possible created in batch</param>
        /// <returns>Header information with returned VoucherNr/DocumentNr assigned, or lines in b.lines containing errors. If error posting was not Ok</returns>
        public Task<PostingResult> CheckDailyJournal(GLDailyJournal Journal, DateTime Date, bool Simulation, GLTrans TypeForSimulation, int LinesToPost, bool AddVoucherNumber = false, IEnumerable<GLDailyJournalLine> lines = null)
        {
            // The journal must belong to this API's company before any field is written.
            CheckCompany(Journal);
            if (!Simulation)
                setCacheDirty();
            var cs = InitCall(GLPostJournalGuid);
            StreamingManager.writeNum(Journal.RowId, cs);
            // The date function overrides the caller's Date. Today uses the local clock now, and
            // System sends MinValue. Fixed passes Date through unchanged, even when it is
            // MinValue.
            if (Journal._DateFunction == GLJournalDate.Today)
                Date = DateTime.Now;
            else if (Journal._DateFunction == GLJournalDate.System)
                Date = DateTime.MinValue;
            Streaming.writeSmallDate(Date, cs);
            // An empty comment here means the posting keeps whatever text the journal already
            // holds.
            cs.writeByte0(); // write( Comment ) where comment is the journal text to use if Journal._Comment is null
            cs.writeByte0(); // string Payment
            // The simulation flag is sent in this slot. PostDailyJournal always sends true in the
            // same position.
            cs.write(Simulation);
            // LinesToPost follows the documented codes: 0 posts all lines, -1 only debit lines, -2
            // only credit lines.
            cs.writeNum(LinesToPost);
            cs.write(AddVoucherNumber);
            // A true marker followed by the lines tells the receiving side to store and post these
            // lines. A zero byte tells it to use the stored journal lines instead.
            if (lines != null)
            {
                cs.write(true);
                cs.ToStream(lines);
            }
            else
            {
                cs.writeByte0();
            }
            // TypeForSimulation is passed on so that simulated transactions come back as that
            // entity type.
            var task = CallPost(cs, TypeForSimulation);
            if (hasEventHandler)
                callEvent(task, new object[] { Journal, Date, Simulation, LinesToPost, AddVoucherNumber, lines });
            return task;
        }

        /// <summary>
        /// Post/simulate a daily journal
        /// </summary>
        /// <param name="Journal">Journal being posted</param>
        /// <param name="Date">Date to post on, if Journal.DateFunction is "Fixed". If invalid date, then postings will be same date as on order/invoice</param>
        /// <param name="Comment">Optional. If passed, then this text will be assigned to the journal on posting</param>
        /// <param name="lines">Journal lines to be posted. If null job is used to post, otherwise lines provided will be used and written to storage, before being posted</param>
        /// <param name="LinesToPost">Number of lines to be posted: 0 = all lines, -1 only positive lines (amount is debit), -2 all negative amounts (amount is credit)</param>
        /// <param name="AddVoucherNumber">Assign voucher number to positive lines if not set, from numberseries attached to account, possible created in batch</param>
        /// <returns>Header information with returned VoucherNr/DocumentNr assigned, or lines in b.lines containing errors. If error posting was not Ok</returns>
        public Task<PostingResult> PostDailyJournal(GLDailyJournal Journal, DateTime Date, string Comment, int LinesToPost, bool AddVoucherNumber = false, IEnumerable<GLDailyJournalLine> lines = null)
        {
            CheckCompany(Journal);
            var cs = InitCall(GLPostJournalGuid);
            StreamingManager.writeNum(Journal.RowId, cs);
            // Unlike CheckDailyJournal, a Fixed journal with no date given falls back to now. The
            // System date function is passed through unchanged here.
            if (Journal._DateFunction == GLJournalDate.Today || (Journal._DateFunction == GLJournalDate.Fixed && Date == DateTime.MinValue))
                Date = DateTime.Now;
            Streaming.writeSmallDate(Date, cs);
            // The comment is written to the journal on posting. A null comment is written as
            // whatever writeString produces for null.
            Streaming.writeString(Comment, cs); // written to Journal
            // This slot holds the same field CheckDailyJournal fills with its simulation flag.
            cs.write(true);
            cs.writeByte0(); // write( Comment ) where comment is the journal text to use if not '' (as above)
            cs.writeNum(LinesToPost);
            cs.write(AddVoucherNumber);
            if (lines != null)
            {
                cs.write(true);
                cs.ToStream(lines);
            }
            else
            {
                cs.writeByte0();
            }

            // Posting always marks the caches dirty, since this method never simulates.
            setCacheDirty();
            var task = CallPost(cs, null);
            if (hasEventHandler)
                callEvent(task, new object[] { Journal, Date, Comment, LinesToPost, AddVoucherNumber, lines });
            return task;
        }

        /// <summary>
        /// Bridges the raw byte call into a PostingResult task. Faults are propagated as exceptions
        /// rather than as an error code.
        /// </summary>
        private Task<PostingResult> CallPost(StreamingManagerReuse cs, GLTrans TypeForSimulation)
        {
            TaskCompletionSource<PostingResult> tcs = new TaskCompletionSource<PostingResult>(TaskCreationOptions.None);
            var t = Call(cs);
            t.ContinueWith(delegate (Task<byte[]> data)
            {
                if (data.IsFaulted)
                {
                    // _LastError is set to Exception so callers that read it afterwards see that
                    // the call failed.
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(data.Exception);
                    return;
                }
                PostingResult result = new PostingResult();
                var arr = unpack(data.Result);
                // A null payload from unpack is not treated as an exception. It produces a
                // PostingResult whose Err is the last recorded error.
                if (arr != null)
                {
                    var stream = StreamingManagerReuse.Create(CompanyId, 0, arr);
                    // Setting stream.type lets the result's lines deserialise into the caller's
                    // GLTrans subtype. Without it a null type is used.
                    stream.type = (TypeForSimulation != null ? TypeForSimulation.GetType() : null);
                    stream.ToObject(result);
                    // The pooled reader is returned to its pool once the result object has been
                    // filled.
                    stream.Release();
                }
                else
                    result.Err = _LastError;
                // TrySetResult is used rather than SetResult, so a second completion is ignored
                // instead of throwing.
                tcs.TrySetResult(result);
            }, TaskContinuationOptions.None);
            return tcs.Task;
        }

        /// <summary>
        /// Set dimensions on a voucher/account or/and change account
        /// </summary>
        /// <param name="VoucherPost">Transaction on the voucher being updated</param>
        /// <param name="ForAllTransactionsOnVoucher">If false only line on account'/amount combination are changed, ignored if NewAccount is set</param>
        /// <param name="NewAccount">Optional new account to be set on line. The Amount should be passed in</param>
        public Task<ErrorCodes> SetNewDimensions(GLTrans VoucherPost, bool ForAllTransactionsOnVoucher, int? Dim1, int? Dim2 = null, int? Dim3 = null, int? Dim4 = null, int? Dim5 = null, GLAccount NewAccount = null)
        {
            CheckCompany(VoucherPost);
            if (NewAccount != null)
                CheckCompany(NewAccount);
            // The GLAccount cache is marked dirty because moving a line to a new account or
            // dimension changes account totals.
            setCacheDirty(typeof(GLAccount));
            var cs = InitCall(new Guid("756dfc19-7098-4f72-9e4f-46d833933ad3"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            // Zero-filled account, amount and line select every line on the voucher. A new account
            // always forces line-level matching, so the else branch also runs whenever NewAccount
            // is given.
            if (ForAllTransactionsOnVoucher && NewAccount == null)
            {
                cs.writeByte0(); // write( Account ) where
                cs.writeByte0(); // Amount
                cs.writeByte0(); // VoucherLine
            }
            else
            {
                Streaming.writeString(VoucherPost._Account, cs);
                StreamingManager.writeMoney(VoucherPost._Amount, cs);
                StreamingManager.writeNum(VoucherPost._VoucherLine, cs);
            }
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            Streaming.writeString(VoucherPost._NumberSerie, cs);
            // A null dimension is sent as -1, which keeps it apart from any dimension value the
            // caller sets explicitly.
            StreamingManager.writeNum(Dim1 ?? -1, cs);
            StreamingManager.writeNum(Dim2 ?? -1, cs);
            StreamingManager.writeNum(Dim3 ?? -1, cs);
            StreamingManager.writeNum(Dim4 ?? -1, cs);
            StreamingManager.writeNum(Dim5 ?? -1, cs);
            // A null NewAccount sends a null account string, which leaves the account unchanged.
            Streaming.writeString(NewAccount?._Account, cs);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, ForAllTransactionsOnVoucher, Dim1, Dim2, Dim3, Dim4, Dim5, NewAccount });
            return task;
        }

        /// <summary>
        /// Moving a dimension to another dimension
        /// </summary>
        /// <param name="Dim1">From Dimension</param>
        /// <param name="Dim2">From Dimension</param>
        /// <param name="Dim3">From Dimension</param>
        /// <param name="Dim4">From Dimension</param>
        /// <param name="Dim5">From Dimension</param>
        public Task<ErrorCodes> MoveDimensions(int? Dim1, int? Dim2, int? Dim3, int? Dim4, int? Dim5, int? DimTo1, int? DimTo2, int? DimTo3, int? DimTo4, int? DimTo5)
        {
            var cs = InitCall(new Guid("617fb227-217c-40dc-878e-f4e02d72c60d"));
            // Util.Value turns each nullable dimension into a plain number before it is written.
            cs.writeNum(Torlatec.Common.Utility.Util.Value(Dim1));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(Dim2));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(Dim3));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(Dim4));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(Dim5));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(DimTo1));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(DimTo2));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(DimTo3));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(DimTo4));
            cs.writeNum(Torlatec.Common.Utility.Util.Value(DimTo5));
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { Dim1, Dim2, Dim3, Dim4, Dim5, DimTo1, DimTo2, DimTo3, DimTo4, DimTo5 });
            return task;
        }

        /// <summary>
        /// Update voucher voided state
        /// </summary>
        public Task<ErrorCodes> ChangeVoidState(GLTrans VoucherPost)
        {
            CheckCompany(VoucherPost);
            var cs = InitCall(new Guid("3f6fe638-3ffc-4317-94cd-8ebff343c6cc"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            // The voucher line is narrowed to a short id, so line numbers above 32767 would wrap
            // when cast.
            StreamingManager.writeShortId((short)VoucherPost._VoucherLine, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            cs.writeByte0();
            Streaming.writeString(VoucherPost._Account, cs);
            StreamingManager.writeMoney(VoucherPost._Amount, cs);
            cs.write(VoucherPost._Void);
            // This constant and the Flags field that follows carry the new void state. The layout
            // must stay as it is to match the receiving side.
            cs.writeNum(256L);
            cs.writeNum(VoucherPost.Flags);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost });
            return task;
        }

        /// <summary>
        /// Change text on voucher line or all lines on voucher
        /// </summary>
        public Task<ErrorCodes> UpdateTransText(GLTrans VoucherPost, string Text, bool ForAllTransactionsOnVoucher)
        {
            CheckCompany(VoucherPost);
            var cs = InitCall(new Guid("318cc9cc-13b7-449b-9b72-b2191a57e247"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            Streaming.writeString(Text, cs);
            // Zero account and amount fields select every line on the voucher. Otherwise line,
            // account and amount cents pick one line.
            if (ForAllTransactionsOnVoucher)
            {
                cs.writeByte0(); // write(Account)
                cs.writeByte0(); // write(AmountCent), 64bit number currently used as 0
            }
            else
            {
                cs.writeNum(VoucherPost._VoucherLine);
                Streaming.writeString(VoucherPost._Account, cs);
                cs.writeNum(VoucherPost._AmountCent);
            }
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Text, ForAllTransactionsOnVoucher });
            return task;
        }

        /// <summary>
        /// Change reference on voucher line or all lines on voucher
        /// </summary>
        public Task<ErrorCodes> UpdateTransReference(GLTrans VoucherPost, string Text, bool ForAllTransactionsOnVoucher)
        {
            CheckCompany(VoucherPost);
            var cs = InitCall(new Guid("2b20696a-5870-483f-8de0-d38e873f52fb"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            Streaming.writeString(Text, cs);
            // Uses the same line-selection layout as UpdateTransText. Only the operation Guid
            // differs.
            if (ForAllTransactionsOnVoucher)
            {
                cs.writeByte0(); // write(Account)
                cs.writeByte0(); // write(AmountCent), 64bit number currently used as 0
            }
            else
            {
                cs.writeNum(VoucherPost._VoucherLine);
                Streaming.writeString(VoucherPost._Account, cs);
                cs.writeNum(VoucherPost._AmountCent);
            }
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Text, ForAllTransactionsOnVoucher });
            return task;
        }

        /// <summary>
        /// Change qty on voucher line or all lines on voucher
        /// </summary>
        public Task<ErrorCodes> UpdateTransQty(GLTrans VoucherPost, double Qty, bool ForAllTransactionsOnVoucher)
        {
            CheckCompany(VoucherPost);
            var cs = InitCall(new Guid("7b8cc9cc-13b7-549b-9b72-b2911a57e293"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            // The quantity is written with the money encoder, so it uses the same precision as
            // amounts.
            StreamingManager.writeMoney(Qty, cs); // write new Qty here 
            // Only two zero bytes are written in the all-lines case. Unlike the single-line case,
            // there is no voucher-line field.
            if (ForAllTransactionsOnVoucher)
            {
                cs.writeByte0(); // write(Account) where 
                cs.writeByte0(); // this.Amount
            }
            else
            {
                StreamingManager.writeNum(VoucherPost._VoucherLine, cs);
                Streaming.writeString(VoucherPost._Account, cs);
                StreamingManager.writeNum(VoucherPost._AmountCent, cs);
            }
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Qty, ForAllTransactionsOnVoucher });
            return task;
        }

        /// <summary>
        /// Update date on voucher line or all lines on voucher
        /// </summary>
        public Task<ErrorCodes> UpdateTransDate(GLTrans VoucherPost, DateTime NewDate)
        {
            CheckCompany(VoucherPost);
            // Moving a date can shift account period balances, so the GLAccount cache is marked
            // dirty.
            setCacheDirty(typeof(GLAccount));
            var cs = InitCall(new Guid("51391c97-3d03-4250-8ff8-74f6e0f0ae60"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            Streaming.writeSmallDate(NewDate, cs);
            cs.writeNum(VoucherPost._DocumentRef); // documentref, write(mixed.DocumentRef)
            // The DC type and account are sent only when both are present, so the receiving side
            // can update the debtor or creditor line too. Otherwise a single zero byte stands in
            // for both.
            if (VoucherPost._DCType != GLTransRefType.Finans && VoucherPost._DCAccount != null)
            {
                cs.writeByte((byte)VoucherPost._DCType); // dctype
                Streaming.writeString(VoucherPost._DCAccount, cs); // write(dcAccount)
            }
            else
                cs.writeByte0();
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, NewDate });
            return task;
        }

        /// <summary>
        /// Update legal entity on voucher line (given by LedgerOffset)
        /// </summary>
        public Task<ErrorCodes> SetNewDCAccount(GLTrans VoucherPost, DCAccount Account)
        {
            CheckCompany(VoucherPost);
            CheckCompany(Account);
            // Only the cache for the ledger the new account belongs to is marked dirty.
            setCacheDirty(Account.__DCType() == (byte)GLTransRefType.Debtor ? typeof(Debtor) : typeof(Creditor));
            var cs = InitCall(new Guid("5467eae3-41bd-4980-8121-e8d18dc9fe12"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            cs.writeNum(VoucherPost._VoucherLine);
            cs.writeByte(Account.__DCType());
            cs.write(Account._Account);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Account });
            return task;
        }

        /// <summary>
        /// Add physical pdf file to voucher line or all lines on voucher
        /// </summary>
        public Task<ErrorCodes> AddPhysicalVoucher(GLTrans VoucherPost, Document doc, bool ForAllTransactionsOnVoucher, bool AppendDoc = false)
        {
            CheckCompany(VoucherPost);
            if (doc != null)
                CheckCompany(doc);
            var cs = InitCall(new Guid("138cc9bb-31b7-559a-9b72-2b4c1ab79f74"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            if (ForAllTransactionsOnVoucher)
                cs.writeByte0(); // write( VoucherLine )
            else
                cs.writeNum(VoucherPost._VoucherLine);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            // An empty string slot sits between the journal id and the document row id.
            cs.writeByte0(); // write string
            if (doc != null)
                cs.writeNum(doc.RowId); // write docRowId
            else
                cs.writeByte0();
            if (ForAllTransactionsOnVoucher)
                cs.writeByte0(); // write(Account)
            else
                Streaming.writeString(VoucherPost._Account, cs);
            // Bit 1 appends the document instead of replacing it. Bit 2 comes from
            // UsedInConversion.
            int flags = AppendDoc ? 1 : 0;
            if (UsedInConversion)
                flags |= 2;
            cs.writeByte((byte)flags); // AppendAmount
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, doc, ForAllTransactionsOnVoucher, AppendDoc });
            return task;
        }

        /// <summary>
        /// Remove vat from voucher
        /// </summary>
        public Task<ErrorCodes> RemoveVat(GLTrans VoucherPost, string Comment)
        {
            CheckCompany(VoucherPost);
            setCacheDirty(typeof(GLAccount));
            var cs = InitCall(new Guid("182988a1-48cc-4ba3-b663-cd8f7be90670"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            cs.writeNum(VoucherPost._VoucherLine);
            cs.write(VoucherPost._Account);
            cs.write(Comment);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Comment });
            return task;
        }

        /// <summary>
        /// Add/Remove vat/duty to/from voucher line. Call RemoveVat to remove vat, or pass null to VAT. Call AddVat to add vat
        /// </summary>
        public Task<ErrorCodes> AddVat(GLTrans VoucherPost, string Vat, string Comment)
        {
            CheckCompany(VoucherPost);
            setCacheDirty(typeof(GLAccount));
            var cs = InitCall(new Guid("232b1653-076c-4d95-b8a8-6e6d6b783ab1"));
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            cs.writeNum(VoucherPost._Voucher);
            cs.writeNum(VoucherPost._JournalPostedId);
            cs.writeNum(VoucherPost._VoucherLine);
            cs.write(VoucherPost._Account);
            cs.write(Vat);
            cs.write(Comment);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Comment });
            return task;
        }

        /// <summary>
        /// Cancel voucher
        /// transtype should not be passed.
        /// </summary>
        Task<ErrorCodes> CancelVoucher(GLTrans VoucherPost, string Text, bool reverse, DateTime cancelDate)
        {
            CheckCompany(VoucherPost);
            setCacheDirty(typeof(GLAccount));
            // Cancelling also affects the debtor or creditor ledger the voucher points to, so that
            // cache is marked dirty as well.
            if (VoucherPost._DCType == GLTransRefType.Debtor)
                setCacheDirty(typeof(Debtor));
            else if (VoucherPost._DCType == GLTransRefType.Creditor)
                setCacheDirty(typeof(Creditor));
            var cs = InitCall(GLTransCancelGuid);
            Streaming.writeSmallDate(VoucherPost._Date, cs);
            StreamingManager.writeNum(VoucherPost._Voucher, cs);
            // Falls back to the transaction type when the line has no text of its own.
            Streaming.writeString(VoucherPost._Text ?? VoucherPost._TransType, cs);
            Streaming.writeString(Text, cs);
            StreamingManager.writeNum(VoucherPost._JournalPostedId, cs);
            // reverse true inverts the signs rather than cancelling. InvertSignOnVoucher uses it
            // with a null text and a MinValue date.
            cs.write(reverse);
            Streaming.writeSmallDate(cancelDate, cs);
            StreamingManager.writeNum(VoucherPost._Invoice, cs);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { VoucherPost, Text, reverse, cancelDate });
            return task;
        }

        public Task<ErrorCodes> CancelVoucher(GLTrans VoucherPost, string Text, DateTime CancelDate)
        {
            return CancelVoucher(VoucherPost, Text, false, CancelDate);
        }

        public Task<ErrorCodes> InvertSignOnVoucher(GLTrans VoucherPost)
        {
            return CancelVoucher(VoucherPost, null, true, DateTime.MinValue);
        }

        /// <summary>
        /// Delete unposted journal lines
        /// </summary>
        public Task<ErrorCodes> DeleteJournalLines(GLDailyJournal Journal)
        {
            CheckCompany(Journal);
            var cs = InitCall(GLEmptyJournalGuid);
            cs.write(Journal._Journal);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { Journal });
            return task;
        }

        /// <summary>
        /// Move unposted journal lines from one journal to another
        /// </summary>
        public Task<ErrorCodes> MoveJournalLines(GLDailyJournal FromJournal, GLDailyJournal ToJournal)
        {
            CheckCompany(FromJournal);
            CheckCompany(ToJournal);
            var cs = this.InitCall(new Guid("45846161-5be7-49e0-86cf-32d7f4962320"));
            cs.write(FromJournal._Journal);
            cs.write(ToJournal._Journal);
            var task = CallErrorCode(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { FromJournal, ToJournal });
            return task;
        }

        /// <summary>
        /// Max line number on lines
        /// </summary>
        public Task<long> MaxLineNumber(string Journal)
        {
            var cs = this.InitCall(new Guid("4815b025-745d-4fee-a825-75bf5be15e97"));
            cs.write(Journal);
            var task = CallLong(cs);
            if (hasEventHandler)
                callEvent(task, new object[] { Journal });
            return task;
        }

        /// <summary>
        /// Import updates from bank statement. File can be a CSV, PAIN.008, or an XML posted from EBanking
        /// </summary>
        /// <param name="Format">Format used during import from bank</param>
        /// <param name="BankStatement">Reference to bank statement</param>
        /// <param name="Append">Should updates be added to existing rows (true), or replace existing rows</param>
        /// <param name="FromDate">Import only transactions after this date (inclusive)</param>
        /// <param name="ToDate">Import only transactions before this date (inclusive)</param>
        public Task<ErrorCodes> ImportJournalLines(BankImportFormat Format, Document BankStatement, bool Append, DateTime FromDate, DateTime ToDate)
        {
            CheckCompany(BankStatement);
            // When the document has not been saved (RowId 0), this returns a null Task instead of
            // a task holding an error code. Awaiting the result then throws.
            if (BankStatement.RowId == 0)
                return null;
            var cs = this.InitCall(ImportJournalGuid);
            cs.ToStream(Format);
            cs.write(Append);
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            StreamingManager.writeNum(BankStatement.RowId, cs);
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Import updates from bank statement. File can be a CSV, PAIN.008, or an XML posted from EBanking
        /// </summary>
        /// <param name="Format">Format used during import from bank</param>
        /// <param name="ImportedFile">Stream to data</param>
        /// <param name="Append">Should updates be added to existing rows (true), or replace existing rows</param>
        /// <param name="FromDate">Import only transactions after this date (inclusive)</param>
        /// <param name="ToDate">Import only transactions before this date (inclusive)</param>
        public Task<ErrorCodes> ImportJournalLines(BankImportFormat Format, Stream ImportedFile, bool Append, DateTime FromDate, DateTime ToDate)
        {
            var cs = this.InitCall(ImportJournalGuid);
            cs.ToStream(Format);
            cs.write(Append);
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            // An empty row-id slot marks that the file content follows inline, unlike the document
            // overload.
            cs.writeByte0();
            if (ImportedFile == null)
                cs.writeByte0();
            else
            {
                // The stream's Position is used as the data length when it is non-zero. This
                // assumes the stream was just written and not rewound. A stream already at 0 uses
                // Length instead. For example, a memory stream holding 500 bytes with Position 500
                // sends 500. After a seek to 0 it sends Length.
                var filelen = ImportedFile.Position;
                if (filelen == 0)
                    filelen = ImportedFile.Length;
                cs.writeNum(filelen);
                // The stream is rewound so the copy starts from the first byte, whatever the
                // length source was.
                ImportedFile.Seek(0, SeekOrigin.Begin);
                cs.CopyFrom(ImportedFile);
            }
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Transfer bank statement to journal
        /// </summary>
        /// <param name="FromDate">Transfer only transactions after this date (inclusive)</param>
        /// <param name="ToDate">Transfer only transactions before this date (inclusive)</param>
        /// <param name="BankAsOffset">The variable controls whether the transferred lines should reflect the cash flow from the banks perspective (true) or from the company perspective (false)</param>
        /// <param name="OnlyWithAccount">If true then only transactions with an account no are transferred</param>
        /// <param name="AddVoucherNumber">If true then a voucher number will be assigned to all transferred lines where it is needed from TransType</param>
        public Task<ErrorCodes> TransferBankStatementToJournal(BankStatement BankStmt, DateTime FromDate, DateTime ToDate, bool BankAsOffset, bool OnlyWithAccount, bool AddVoucherNumber = false)
        {
            CheckCompany(BankStmt);
            var cs = this.InitCall(new Guid("7a2072c3-296e-4615-bd12-595357d7f9ba"));
            StreamingManager.writeNum(BankStmt.RowId, cs);
            Streaming.writeString(BankStmt._Journal, cs);
            Streaming.writeSmallDate(FromDate, cs);
            Streaming.writeSmallDate(ToDate, cs);
            cs.write(BankAsOffset);
            // Bit 1 transfers only lines that have an account. Bit 2 assigns voucher numbers.
            int flags = OnlyWithAccount ? 1 : 0;
            if (AddVoucherNumber)
                flags |= 2;
            cs.write((byte)flags);
            return CallErrorCode(cs);
        }
        /// <summary>
        /// Transfer bank statement to journal with a filter
        /// </summary>
        /// <param name="BankStmt">Bank Statement</param>
        /// <param name="BankLines">Filter lines to be transfered</param>
        /// <param name="BankAsOffset">The variable controls whether the transferred lines should reflect the cash flow from the banks perspective (true) or from the company perspective (false) (default)</param>
        /// <param name="AddVoucherNumber">If true then a voucher number will be assigned to all transferred lines where it is needed from TransType</param>
        public Task<ErrorCodes> TransferBankStatementToJournal(BankStatement BankStmt, IEnumerable<BankStatementLine> BankLines, bool BankAsOffset, bool AddVoucherNumber = false)
        {
            CheckCompany(BankStmt);
            var cs = this.InitCall(new Guid("dfe2c270-da17-4c02-afd5-da2ecfa0145e"));
            StreamingManager.writeNum(BankStmt.RowId, cs);
            Streaming.writeString(BankStmt._Journal, cs);
            // Each selected line is identified by its date and line number. The zero byte after
            // the loop ends the list, so an empty BankLines sends only the terminator.
            foreach (var line in BankLines)
            {
                CheckCompany(line);
                Streaming.writeSmallDate(line._Date, cs);
                StreamingManager.writeNum(line.LineNumber, cs);
            }
            cs.writeByte(0);
            cs.writeByte((byte)(BankAsOffset ? 1 : 0));
            // Unlike the date-range overload, the two options go in separate bytes, with the
            // voucher flag carried as the value 2.
            cs.writeByte((byte)(AddVoucherNumber ? 2 : 0));
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Transfer handel documents to journal (SalesOrder, PurchaseOrder, Invoice, Purchase Invoice, SalesCredit, Purchase Credit)
        /// </summary>
        /// <param name="Journal">Journal to transfer to</param>
        /// <param name="Date">Journal date</param>
        /// <param name="AmountAsCredit">If true then amount is transferred as Credit rather than Debit when applicable (i.e. Sales Invoice)</param>
        /// <param name="OnlyApproved">If true then only approved documents. Only approved documents will be transferred when 'TransToGL' is set for the current document type. If false then draft documents will also be transferred</param>
        /// <param name="AddVoucherNumber">If true then a voucher number will be assigned to transferred lines</param>
        public Task<ErrorCodes> GenerateJournalFromDocument(string Journal, DateTime Date, bool AmountAsCredit, bool OnlyApproved, bool AddVoucherNumber)
        {
            var cs = this.InitCall(new Guid("11655e1d-1137-4752-b1db-8861694bf9aa"));
            Streaming.writeString(Journal, cs);
            Streaming.writeSmallDate(Date, cs);
            cs.write(AmountAsCredit);

            // (OnlyApproved,AddVoucherNumber)
            int flags = OnlyApproved ? 1 : 0;
            if (AddVoucherNumber)
                flags |= 2;
            cs.write((byte)flags);
            // A zero byte straight after the flags means no document list, so the receiving side
            // selects the documents itself.
            cs.writeByte0();
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Transfer documents to journal (SalesOrder, PurchaseOrder, Invoice, Purchase Invoice, SalesCredit, Purchase Credit)
        /// </summary>
        /// <param name="Journal">Journal to transfer to</param>
        /// <param name="Date">Journal date</param>
        /// <param name="AmountAsCredit">If true then amount is transferred as Credit rather than Debit when applicable (i.e. Sales Invoice)</param>
        /// <param name="AddVoucherNumber">If true then a voucher number will be assigned to transferred lines</param>
        /// <param name="rows">List of documents from which journal lines will be created</param>
        public Task<ErrorCodes> GenerateJournalFromDocument(string Journal, DateTime Date, bool AmountAsCredit, bool AddVoucherNumber, IEnumerable<Document> rows)
        {
            var cs = this.InitCall(new Guid("11655e1d-1137-4752-b1db-8861694bf9aa"));
            Streaming.writeString(Journal, cs);
            Streaming.writeSmallDate(Date, cs);
            cs.write(AmountAsCredit);

            //(false,AmountAsCredit,AddVoucherNumber)
            int flags = AddVoucherNumber ? 2 + 4 /*(AmountBalance is always true if list are given)*/ : 4;
            cs.write((byte)flags);
            // A null rows list is sent as just the terminator, the same shape as the unfiltered
            // overload.
            if (rows != null)
            {
                foreach (var r in rows)
                {
                    CheckCompany(r);
                    cs.writeNum(r.RowId);
                }
            }
            cs.writeByte0(); ;
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Post Closing Sheet
        /// </summary>
        /// <param name="Sheet">Closing Sheet to be posted</param>
        /// <param name="Code">Posting with a specific code if null then it posts all codes</param>
        /// <param name="date">Posting date, if null it posts with the date on the closing date</param>
        /// <param name="Simulation">Post or simulate</param>
        /// <param name="TypeForSimulation">Pass already initialized GLTrans entity, to return entity with result</param>
        /// <param name="Comment">If a posting comment is needed</param>
        /// <param name="FixedVoucher">Posting to specific voucher</param>
        /// <returns>Header information with returned VoucherNr/DocumentNr assigned, or lines in b.lines containing errors. If error posting was not Ok</returns>
        public Task<PostingResult> PostClosingSheet(GLClosingSheet Sheet, byte? Code, bool Simulation, DateTime Date, string Comment, int FixedVoucher, GLTrans TypeForSimulation)
        {
            CheckCompany(Sheet);
            var cs = InitCall(PostClosingSheetGuid);
            cs.write(Simulation);
            // A null code is sent as -1, meaning all codes.
            StreamingManager.writeNum((Code == null) ? -1 : (int)Code, cs);
            Streaming.writeSmallDate(Date, cs);
            Streaming.writeString(Comment, cs);
            StreamingManager.writeNum(FixedVoucher, cs);
            StreamingManager.writeNum(Sheet.RowId, cs);
            return CallPost(cs, TypeForSimulation);
        }

        /// <summary>
        /// Delete Closing Sheet lines
        /// </summary>
        /// <param name="Sheet">Delete lines for this specific Sheet</param>
        /// <param name="Code">Delete lines for a specific Code value if null then it deletes all codes</param>
        public Task<ErrorCodes> DeleteJournalLines(GLClosingSheet Sheet, byte? Code)
        {
            CheckCompany(Sheet);
            var cs = this.InitCall(DeleteClosingSheetGuid);
            StreamingManager.writeNum((Code == null) ? -1 : (int)Code, cs);
            StreamingManager.writeNum(Sheet.RowId, cs);
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Cancel posted journal line(s)
        /// </summary>
        /// <param name="JournalPosted">The posted journal to cancel</param>
        /// <param name="Comment">Comment used to document why a journal is deleted. The journal can't be reused after it is deleted, so the comment can be fetched later</param>
        public Task<ErrorCodes> DeletePostedJournal(GLDailyJournalPosted JournalPosted, string Comment)
        {
            CheckCompany(JournalPosted);
            var cs = this.InitCall(DeletePostedJournalGuid);
            cs.writeNum(JournalPosted.RowId);
            Streaming.writeString(Comment, cs);
            cs.writeByte0();
            var task = CallErrorCode(cs);
            task.ContinueWith(delegate (Task<ErrorCodes> data)
            {
                // On success the local entity is updated to match the deletion, so callers see the
                // deleted state without reloading it. A failure or a fault leaves it untouched.
                if (!data.IsFaulted && data.Result == ErrorCodes.Succes)
                {
                    User usr = session.User;
                    JournalPosted._DeletedBy = usr._Name;
                    JournalPosted._DeletedByUser = usr.Uid;
                    JournalPosted._Comment = Comment;
                    JournalPosted._Deleted = DateTime.UtcNow;
                    setCacheDirty();
                    setCacheDirty(typeof(GLAccount));
                }
            }, TaskContinuationOptions.None);
            return task;
        }

        public Task<ErrorCodes> DeletePostedVoucher(GLTrans trans)
        {
            return DeletePostedVoucher(trans, null);
        }

        /// <summary>
        /// Delete posted voucher
        /// </summary>
        /// <param name="trans">Transaction that belong to the voucher to be deleted</param>
        public Task<ErrorCodes> DeletePostedVoucher(GLTrans trans, string Comment)
        {
            CheckCompany(trans);
            setCacheDirty(typeof(GLAccount));
            if (trans._DCType == GLTransRefType.Debtor)
                setCacheDirty(typeof(Debtor));
            else if (trans._DCType == GLTransRefType.Creditor)
                setCacheDirty(typeof(Creditor));
            var cs = InitCall(DeletePostedJournalGuid);
            // The voucher and date follow the comment, so only that voucher is targeted instead of
            // the whole journal.
            cs.writeNum(trans._JournalPostedId);
            Streaming.writeString(Comment, cs);
            cs.writeNum(trans._Voucher);
            Streaming.writeSmallDate(trans._Date, cs);
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Generate journal for foreign exhchange diffrences
        /// </summary>
        /// <param name="Journal">Enter the journal where foreign exchange are generated into</param>
        /// <param name="Date">Enter the posting date for the foreign exhchange</param>
        /// <param name="AddVoucherNumber">If true then a voucher number will be assigned to transferred lines</param>
        /// <param name="TransType">Enter a transaction type that will we applied on journal lines</param>
        /// <param name="DebtorAccount">Enter exchange difference account for debitors</param>
        /// <param name="DebtorOffset">Enter offset account for debitors</param>
        /// <param name="CreditorAccount">Enter exchange difference account for creditors</param>
        /// <param name="CreditorOffset">Enter offset account for creditors</param>
        /// <param name="LedgerOffset">Enter offset account for general ledger</param>
        public Task<ErrorCodes> GenerateCurrencyRegulation(string Journal, DateTime Date, bool AddVoucherNumber, string TransType, string DebtorAccount,
            string DebtorOffset, string CreditorAccount, string CreditorOffset, string LedgerOffset = null)
        {
            var cs = InitCall(new Guid("3c8c439d-25b3-4e09-a1ef-b54179c2d07c"));
            cs.write(Journal);
            Streaming.writeSmallDate(Date, cs);
            cs.write(TransType);
            cs.write(DebtorAccount);
            cs.write(DebtorOffset);
            cs.write(CreditorAccount);
            cs.write(CreditorOffset);
            // Only bit 1, voucher numbering, is used here.
            int flags = AddVoucherNumber ? 1 : 0;
            cs.write((byte)flags);
            // LedgerOffset is written last, after the flags byte. A null is written as whatever
            // write produces for null.
            cs.write(LedgerOffset);
            return CallErrorCode(cs);
        }

        /// <summary>
        /// Generate depreciation for fixed assets
        /// </summary>
        /// <param name="Assets">Asset to posted depreciation for, if not provided then job looks at all assets and determines which assets should be posted</param>
        /// <param name="Journal">Posting journal, if empty then depreciation will be posted as invoice (credit)</param>
        /// <param name="TransType">Transaction Type on posting, If jorunal is empty then the transaction type is ignored</param>
        /// <param name="PostingDate">
        /// Posting date can be specified, this would overwrite the individual date calculated from the different date functions. 
        /// If Posting Date is Today, MinValue or a date before the calculated posting date, the job will post depreciation based on calculated posting date.
        /// </param>
        public Task<ErrorCodes> GenerateDepreciation(IEnumerable<FAM> Assets, string Journal, string TransType, DateTime PostingDate)
        {
            var cs = InitCall(new Guid("5a9f43ed-6b49-4954-bfa2-ff2f08c48029"));
            Streaming.writeSmallDate(PostingDate, cs);
            cs.write(TransType);
            cs.write(Journal);
            // Each asset's row id is written, then a zero terminator. A null or empty list sends
            // only the terminator, which by the parameter note lets the job pick the assets itself.
            if (Assets != null)
            {
                foreach (var r in Assets)
                {
                    CheckCompany(r);
                    cs.writeNum(r.RowId);
                }
            }
            cs.writeByte0();
            return CallErrorCode(cs);
        }
    }
}
