using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ZenmeTor.System;
using ZenmeTor.GeneralLedger;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;
using Torlatec.Common.User;
using ZenmeTor.Service;
using Newtonsoft.Json;
using System.Linq;

namespace ZenmeTor.Inventory
{
    /// <summary>
    /// Contains all methods to get inventory stock and cost
    /// </summary>
    public class PostingAPI : BaseAPI
    {
        /// <summary>
        /// Contains methods for inventory journals
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="CompanyEntity">Company Entity</param>
        public PostingAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        public PostingAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Post Journal
        /// </summary>
        /// <param name="Journal">Journal</param>
        /// <param name="Date">The date to post on</param>
        /// <param name="Text">Text</param>
        /// <param name="TransType">TransType</param>
        /// <param name="Comment">Comment</param>
        /// <param name="FixedVoucher">Set the fixed voucher, if fixed voucher is not allowed this will be ignored</param>
        /// <param name="Simulation">If true the journal will only be simulated, transactions defined in TypeForSimulation will be return</param>
        /// <param name="TypeForSimulation">The Type for the simulation, if your Type is of type GLDailyJournalLine you use GLDailyJournalLineClient, the return value is a subset of the Type</param>
        /// <param name="LinesToPost">The number of lines to post from each journal (default all lines)</param>
        /// <returns>true if success otherwise false</returns>
        public Task<PostingResult> PostJournal(InvJournal Journal, DateTime Date, string Text, string TransType, string Comment, int FixedVoucher, bool Simulation, GLTrans TypeForSimulation, int LinesToPost) => _PostJournal(Journal, null, Date, Text, TransType, Comment, FixedVoucher, Simulation, TypeForSimulation, LinesToPost);

        /// <summary>
        /// Post Journal
        /// </summary>
        /// <param name="Journal">Journal to post</param>
        /// <param name="Lines">Journal lines</param>
        /// <param name="Date">The date to post on</param>
        /// <param name="Text">Text</param>
        /// <param name="TransType">TransType</param>
        /// <param name="Comment">Comment</param>
        /// <param name="FixedVoucher">Set the fixed voucher, if fixed voucher is not allowed this will be ignored</param>
        /// <param name="Simulation">If true the journal will only be simulated, transactions defined in TypeForSimulation will be return</param>
        /// <param name="TypeForSimulation">The Type for the simulation, if your Type is of type GLDailyJournalLine you use GLDailyJournalLineClient, the return value is a subset of the Type</param>
        /// <returns>true if success otherwise false</returns>
        public Task<PostingResult> PostJournal(InvJournal Journal, IEnumerable<InvJournalLine> Lines, DateTime Date, string Text, string TransType, string Comment, int FixedVoucher, bool Simulation, GLTrans TypeForSimulation) => _PostJournal(Journal, Lines, Date, Text, TransType, Comment, FixedVoucher, Simulation, TypeForSimulation, 0);

        Task<PostingResult> _PostJournal(InvJournal Journal, IEnumerable<InvJournalLine> Lines, DateTime Date, string Text, string TransType, string Comment, int FixedVoucher, bool Simulation, GLTrans TypeForSimulation, int LinesToPost)
        {
            CheckCompany(Journal);

            // The guid selects the server operation; the fields below must be written in exactly
            // this order because the server reads them positionally.
            var m = InitCall(new Guid(1714651947, 16172, 18157, 185, 68, 120, 12, 158, 48, 28, 125));
            // An unset date (DateTime.MinValue) means post on the current local date and time.
            if (Date == DateTime.MinValue)
                Date = DateTime.Now;

            Streaming.writeSmallDate(Date, m);
            m.write(Simulation);
            Streaming.writeString(TransType, m);
            Streaming.writeString(Text, m);
            Streaming.writeString(Comment, m);
            m.writeNum(FixedVoucher);
            m.writeNum(Journal.RowId);

            // A flag byte tells the server whether explicit lines follow; when false, the server
            // takes the lines from the journal identified by its row id.
            if (Lines != null)
            {
                m.write(true);
                m.ToStream(Lines, false);
            }
            else
                m.writeByte0();

            // Zero is passed by the overload that takes explicit lines; the other overload passes
            // the caller's count, which its documentation describes as the number of lines to post
            // from each journal.
            m.writeNum(LinesToPost);

            var tcs = new TaskCompletionSource<PostingResult>();
            // A fault is passed on as an exception here, unlike the report methods, which turn a
            // fault into a null result.
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(e.Exception);
                }
                else
                {
                    // A result object is always returned when the call does not fault; on an empty
                    // reply it carries only the last error code.
                    var res = new PostingResult();
                    var result = unpack(e.Result);
                    if (result != null)
                    {
                        // The pooled streaming manager is released right after reading, so the
                        // result object must not keep a reference to it.
                        var mg = StreamingManagerReuse.Create(result, CompanyId);
                        // Setting the element type tells the reader which class to build for the
                        // simulated transactions; with no simulation type it is null and the
                        // reader gets no type.
                        mg.type = TypeForSimulation?.GetType();
                        mg.ToObject(res);
                        mg.Release();
                    }
                    else
                        res.Err = _LastError;
                    tcs.TrySetResult(res);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Delete Journal lines
        /// </summary>
        /// <param name="Journal">Journal</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> DeleteJournalLines(InvJournal Journal)
        {
            CheckCompany(Journal);

            var m = InitCall(new Guid(1334124701, 32511, 19775, 172, 147, 47, 251, 36, 47, 97, 48));
            m.writeNum(Journal.RowId);
            return CallErrorCode(m);
        }

        /// <summary>
        /// Restate cost from the start
        /// </summary>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> RestateCost()
        {
            // Same operation as the overload with parameters, sent with no body.
            var m = InitCall(new Guid(402596920, 31174, 18013, 161, 152, 163, 171, 89, 87, 87, 179));
            return CallErrorCode(m);
        }

        /// <summary>
        /// Restate cost from the start
        /// </summary>
        /// <param name="NumberSerie">Spicify the number serie, if blank it from end company setup inventory tab is used</param>
        /// <param name="PostingDate">Posting date</param>
        /// <param name="Comment">Comment</param>
        /// <param name="AllInJournal">false if only negative</param>
        /// <param name="NoCorrectionsBefore">No correct will be made before this date</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> RestateCost(string NumberSerie, DateTime PostingDate, string Comment, bool AllInJournal, DateTime NoCorrectionsBefore)
        {
            var m = InitCall(new Guid(402596920, 31174, 18013, 161, 152, 163, 171, 89, 87, 87, 179));
            // The leading true marks this as the extended request, so the parameters after it are
            // read; the parameterless overload uses the same guid but sends nothing.
            m.write(true); // restatecost occured before, this we need to enforce this to run
            m.write(AllInJournal);
            Streaming.writeSmallDate(PostingDate, m);
            Streaming.writeString(NumberSerie, m);
            Streaming.writeString(Comment, m);
            // Average cost is not restated for transactions after this date.
            Streaming.writeSmallDate(NoCorrectionsBefore, m); // avgerage cost does not have to restate transactions after this date

            return CallErrorCode(m);
        }

        /// <summary>
        /// Recalculate Storage
        /// </summary>
        /// <param name="RunAtNight">If true, the calc. will run at night</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> RecalcStorage(bool RunAtNight = false)
        {
            var m = InitCall(new Guid(381939861, 19420, 18788, 186, 195, 61, 247, 0, 24, 178, 162));
            m.write(RunAtNight);
            return CallErrorCode(m);
        }

        /// <summary>
        /// Recalculate serial/batch numbers, it can take some time, do not call this if goods is not counted wrong
        /// </summary>
        public Task<ErrorCodes> RecalcSeriaBatch()
        {
            var m = InitCall(new Guid(1828094792u, (ushort)47607, (ushort)19295, 133, 47, 68, 17, 59, 8, 82, 124));
            return CallErrorCode(m);
        }

        /// <summary>
        /// Delete a posted journal
        /// </summary>
        /// <param name="JournalPosted">Posted journal to delete</param>
        /// <param name="Comment">Comment as to why the posted journal is deleted</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> DeletePostedJournal(InvJournalPosted JournalPosted, string Comment)
        {
            CheckCompany(JournalPosted);

            var m = InitCall(new Guid(1525055958, 9952, 19245, 136, 170, 192, 240, 132, 167, 90, 220));
            m.writeNum(JournalPosted.RowId);
            m.write(Comment);
            // The caller gets the server's task directly; the local deletion fields are filled in
            // a continuation, so they may not be set yet when the caller resumes.
            var task = CallErrorCode(m);
            task.ContinueWith(e =>
            {
                // The posted journal is only marked deleted locally when the server reports
                // success, so a failed delete leaves the object unchanged.
                if (!e.IsFaulted && e.Result == ErrorCodes.Succes)
                {
                    var user = session.User;
                    JournalPosted._DeletedBy = user._Name;
                    JournalPosted._DeletedByUser = user.Uid;
                    JournalPosted._Comment = Comment;
                    // UTC is used for the local deletion time.
                    JournalPosted._Deleted = DateTime.UtcNow;
                }
            });
            return task;
        }
    }
    /// <summary>
    /// Contains methods to make reports on stock and generate lists of stock
    /// </summary>
    public class ReportAPI : BaseAPI
    {
        /// <summary>
        /// Contains methods to make reports on stock and generate lists of stock
        /// </summary>
        /// <param name="session"></param>
        /// <param name="CompanyEntity"></param>
        public ReportAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        /// <summary>
        /// Contains methods to make reports on stock and generate lists of stock
        /// </summary>
        /// <param name="api">API</param>
        public ReportAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Statistick for items
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <param name="ItemRow">Specify an item, 0 for all</param>
        /// <param name="AccountRow">Specify an account, 0 for all</param>
        /// <param name="Code">0 = account and date, 1=account, 2 = item, 3 = item and account</param>
        /// <returns>array og record type specified</returns>
        private Task<Statistick[]> GetTrans(Statistick record, DateTime From, DateTime To, int ItemRow, int AccountRow, byte Code)
        {
            // Fields follow the leading byte in a fixed order: the period, the item row, the
            // account row, then the code that picks the grouping.
            var m = InitCall(new Guid("c9e295f4-c8dd-4bfe-b807-2278cb289ab4"));
            m.write((byte)1);
            Streaming.writeSmallDate(From, m);
            Streaming.writeSmallDate(To, m);
            m.writeNum(ItemRow);
            m.writeNum(AccountRow);
            // Code values: 0 is account and date, 1 is account, 2 is item, 3 is item and account.
            // A row id of 0 means all.
            m.write(Code);

            var tcs = new TaskCompletionSource<Statistick[]>();
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    // Faults are not thrown; they set the last error and return null, so callers
                    // must check for null.
                    tcs.TrySetResult(null);
                }
                else
                {
                    var result = unpack(e.Result);
                    if (result != null)
                        tcs.TrySetResult((Statistick[]) StreamingManager.ToArray(record.GetType(), result, StreamingManager.ArrayType.Normal, CompanyId));
                    else
                        tcs.TrySetResult(null);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Statistick for items
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <returns>array of record type</returns>
        public Task<Statistick[]> ItemStat(Statistick record, DateTime From, DateTime To)
        {
            return GetTrans(record, From, To, 0, 0, 2);
        }

        /// <summary>
        /// Statistick for items from a given Date
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <param name="Item"></param>
        /// <returns></returns>
        public Task<Statistick[]> ItemStatDate(Statistick record, DateTime From, DateTime To, InvItem Item)
        {
            CheckCompany(Item);

            // Code 0 with an item row and a zero account row filters by item and date.
            return GetTrans(record, From, To, Item.RowId, 0, 0);
        }

        /// <summary>
        /// Statistick for items and account
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <returns></returns>
        public Task<Statistick[]> ItemAccountStat(Statistick record, DateTime From, DateTime To)
        {
            return GetTrans(record, From, To, 0, 0, 3);
        }

        /// <summary>
        /// Statistick for all accounts
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <returns></returns>
        public Task<Statistick[]> AccountStat(Statistick record, DateTime From, DateTime To)
        {
            return GetTrans(record, From, To, 0, 0, 1);
        }

        /// <summary>
        /// Statistick for one account
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <param name="Account"></param>
        /// <returns></returns>
        public Task<Statistick[]> AccountStat(Statistick record, DateTime From, DateTime To, Debtor Account)
        {
            CheckCompany(Account);

            return GetTrans(record, From, To, 0, Account.RowId, 1);
        }

        /// <summary>
        /// Statistick for one account from a given date
        /// </summary>
        /// <param name="record">Use type StatistickClient if you want a subset of statistick record, use Statistick if you only want use StatistickClient</param>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <param name="Account"></param>
        /// <returns></returns>
        public Task<Statistick[]> AccountStatDate(Statistick record, DateTime From, DateTime To, Debtor Account)
        {
            CheckCompany(Account);

            // Code 0 with an account row filters by account and date.
            return GetTrans(record, From, To, 0, Account.RowId, 0);
        }

        /// <summary>
        /// Get Transactions
        /// </summary>
        /// <param name="From">Date From</param>
        /// <param name="To">Date To</param>
        /// <param name="FromItem">Range from item</param>
        /// <param name="ToItem">Range To item</param>
        /// <returns></returns>
        public Task<InvTrans[]> GetInvTrans(InvTrans record, DateTime From, DateTime To, string FromItem, string ToItem)
        {
            var m = InitCall(new Guid(1167603200, 9959, 18254, 148, 105, 146, 70, 124, 190, 135, 16));
            Streaming.writeString(FromItem, m);
            Streaming.writeString(ToItem, m);
            Streaming.writeSmallDate(From, m);
            Streaming.writeSmallDate(To, m);

            var tcs = new TaskCompletionSource<InvTrans[]>();
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    var trans = (InvTrans[]) UnpackCompression(record, e.Result);
                    // Results are sorted by item (case-insensitive, current culture), then date,
                    // then line number before being returned.
                    if (trans != null)
                        Array.Sort(trans, new InvTransDateSort());
                    tcs.TrySetResult(trans);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Get Variant information for stock on an event
        /// </summary>
        /// <param name="EAN"></param>
        /// <returns></returns>
        public Task<InvVariantDetail> GetInvVariantDetail(string EAN)
        {
            var m = InitCall(new Guid(1928614907, 9016, 18499, 176, 203, 81, 246, 222, 223, 138, 48));
            m.write(EAN);

            var tcs = new TaskCompletionSource<InvVariantDetail>();
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    var result = unpack(e.Result);
                    if (result != null)
                        tcs.TrySetResult((InvVariantDetail)StreamingManager.CreateClass(typeof(InvVariantDetail), result, StreamingManager.ArrayType.Normal, CompanyId));
                    else
                        tcs.TrySetResult(null);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Get Item from Item customer number
        /// </summary>
        /// <param name="Record">Debtor or creditor record</param>
        /// <param name="CustomerItem"></param>
        public Task<InvItemText> FindItemFromCustomerItem(DCOrder Record, string CustomerItem)
        {
            var m = InitCall(new Guid(1470341973, 1163, 19731, 153, 23, 143, 212, 60, 246, 166, 80));
            // The debtor/creditor type byte is sent first so the server knows which kind of
            // account the account number refers to.
            m.writeByte(Record.__DCType());
            m.write(Record._DCAccount);
            m.write(CustomerItem);

            var tcs = new TaskCompletionSource<InvItemText>();
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    var result = unpack(e.Result);
                    if (result != null)
                        tcs.TrySetResult((InvItemText)StreamingManager.CreateClass(typeof(InvItemText), result, StreamingManager.ArrayType.Normal, CompanyId));
                    else
                        tcs.TrySetResult(null);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Get item from serial number
        /// </summary>
        /// <param name="SerialNumber"></param>
        /// <returns></returns>
        public Task<long> GetItemFromSerialNumber(string SerialNumber)
        {
            var m = InitCall(new Guid(670323487, 12931, 18241, 28, 47, 21, 102, 237, 31, 73, 19));
            m.write(SerialNumber);
            // The answer comes back as a long.
            return CallLong(m);
        }

        /// <summary>
        /// Get all transactions in a BOM
        /// </summary>
        /// <param name="Record">Use Type</param>
        public Task<InvTrans[]> GetTransInBOM(InvTrans Record)
        {
            CheckCompany(Record);

            var m = InitCall(new Guid(273079296, 24451, 18759, 179, 226, 115, 142, 46, 237, 6, 79));
            // A transaction is identified on the server by item, date and line number together;
            // all three are sent in this order.
            Streaming.writeString(Record._Item, m);
            Streaming.writeSmallDate(Record._Date, m);
            StreamingManager.writeNum(Record._LineNumber, m);
            var tcs = new TaskCompletionSource<InvTrans[]>();
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    var trans2 = (InvTrans[])UnpackCompression(Record, e.Result);
                    if (trans2 != null)
                        Array.Sort(trans2, new InvTransLineSort());
                    tcs.TrySetResult(trans2);
                }
            });
            return tcs.Task;
        }

        /// <summary>
        /// Get Serie Batch in BOM information for one transaction
        /// </summary>
        /// <param name="record">transaction</param>
        /// <param name="batchType">InvSerieBatch type</param>
        public Task<TorlatecMasterDetail[]> GetSeriaBatchInBOM(InvTrans record, InvSerieBatch batchType)
        {
            CheckCompany(record);

            var m = InitCall(new Guid(1549696348, 9402, 16438, 166, 233, 102, 79, 49, 116, 180, 110));
            Streaming.writeString(record._Item, m);
            Streaming.writeSmallDate(record._Date, m);
            StreamingManager.writeNum(record._LineNumber, m);

            // The master and child types tell the unpacker which classes to build for each master
            // row and its serial/batch children.
            var parm = new MasterDetailParm();
            parm.MasterType = record.GetType();
            parm.ChildType = batchType.GetType();

            var tcs = new TaskCompletionSource<TorlatecMasterDetail[]>();
            Call(m).ContinueWith(e =>
            {
                if (e.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetResult(null);
                }
                else
                {
                    tcs.TrySetResult((TorlatecMasterDetail[])UnpackCompression(new TorlatecMasterDetail(), e.Result, parm));
                }
            });
            return tcs.Task;
        }
    }

    public class InvSerieBatchLineSort : IComparer<InvSerieBatch>
    {
        public int Compare(InvSerieBatch x, InvSerieBatch y)
        {
            // Subtraction gives the ordering; RowId values with a very large difference could
            // overflow int and give the wrong sign.
            return x.RowId - y.RowId;
        }
    }
    public class InvTransLineSort : IComparer<InvTrans>
    {
        public int Compare(InvTrans x, InvTrans y)
        {
            // Same subtraction scheme as the row id comparer; line numbers far apart could
            // overflow.
            return x._LineNumber - y._LineNumber;
        }
    }

    public class InvTransDateSort : IComparer<InvTrans>
    {
        public int Compare(InvTrans x, InvTrans y)
        {
            // Item comes first, then date, then line number.
            int result = string.Compare(x._Item, y._Item, StringComparison.CurrentCultureIgnoreCase);
            if (result != 0)
                return result;

            if (x._Date < y._Date)
                return -1;
            if (x._Date > y._Date)
                return 1;

            return x._LineNumber - y._LineNumber;
        }
    }

    /// <summary>
    /// Contains methods to add, delete and edit transactions on Inventory journals
    /// </summary>
    public class TransactionsAPI : BaseAPI
    {
        /// <summary>
        /// Contains methods to add, delete and edit transactions on Inventory journals
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="CompanyEntity">Company Entity</param>
        public TransactionsAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }

        /// <summary>
        /// Contains methods to add, delete and edit transactions on Inventory journals
        /// </summary>
        /// <param name="api">API</param>
        public TransactionsAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Change Warehouse or Location for a specific transaction
        /// </summary>
        /// <param name="trans">Transaction</param>
        /// <param name="NewWarehouse">New Warehouse</param>
        /// <param name="NewLocation">New Storage location</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> ChangeStorage(InvTrans trans, InvWarehouse NewWarehouse, InvLocation NewLocation)
        {
            CheckCompany(trans);
            // Warehouse and location are optional; a null one is written as a null string.
            if (NewWarehouse != null)
                CheckCompany(NewWarehouse);
            if (NewLocation != null)
                CheckCompany(NewLocation);

            var m = InitCall(new Guid(1050226472, 19771, 19560, 146, 180, 101, 250, 84, 46, 189, 110));
            Streaming.writeString(trans._Item, m);
            Streaming.writeSmallDate(trans._Date, m);
            m.writeNum(trans._LineNumber);
            Streaming.writeString(NewWarehouse?._Warehouse, m);
            Streaming.writeString(NewLocation?._Location, m);
            return CallErrorCode(m);
        }
        /// <summary>
        /// Change all or one specific variant on the transaction
        /// </summary>
        /// <param name="trans">Transaction</param>
        /// <param name="Variant1">correct name for variant1</param>
        /// <param name="Variant2">correct name for variant2, set to null to ignore this</param>
        /// <param name="Variant3">correct name for variant3, set to null to ignore this</param>
        /// <param name="Variant4">correct name for variant4, set to null to ignore this</param>
        /// <param name="Variant5">correct name for variant5, set to null to ignore this</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> ChangeVariant(InvTrans trans, string Variant1, string Variant2, string Variant3, string Variant4, string Variant5)
        {
            CheckCompany(trans);

            var m = InitCall(new Guid(1605450183, 2812, 19453, 168, 86, 110, 178, 113, 64, 98, 44));
            Streaming.writeString(trans._Item, m);
            Streaming.writeSmallDate(trans._Date, m);
            m.writeNum(trans._LineNumber);

            // The count is set by the highest non-null variant, so a null below it is still sent,
            // as a null string. Example: only Variant3 set gives a count of 3 and sends Variant1,
            // Variant2 (both null) and Variant3.
            int cnt;
            if (Variant5 != null)
                cnt = 5;
            else if (Variant4 != null)
                cnt = 4;
            else if (Variant3 != null)
                cnt = 3;
            else if (Variant2 != null)
                cnt = 2;
            else if (Variant1 != null)
                cnt = 1;
            else
                cnt = 0;

            // Exactly cnt strings follow the count byte, in order from variant 1.
            m.write((byte)cnt);
            if (cnt >= 1)
            {
                Streaming.writeString(Variant1, m);
                if (cnt >= 2)
                {
                    Streaming.writeString(Variant2, m);
                    if (cnt >= 3)
                    {
                        Streaming.writeString(Variant3, m);
                        if (cnt >= 4)
                        {
                            Streaming.writeString(Variant4, m);
                            if (cnt >= 5)
                            {
                                Streaming.writeString(Variant5, m);
                            }
                        }
                    }
                }
            }

            return CallErrorCode(m);
        }

        /// <summary>
        /// Remove connection between Inventory and Serial/Batch
        /// </summary>
        /// <param name="trans">Transaction</param>
        /// <param name="SerieBatch">Serial/Batch</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> RemoveSerieBatch(InvTrans trans, InvSerieBatch SerieBatch)
        {
            CheckCompany(trans);
            CheckCompany(SerieBatch);
            // Transaction and serial/batch must be for the same item number; the check runs before
            // any call is made.
            if (SerieBatch._Item != trans._Item)
                throw new TorlatecException("Items are different");

            var m = InitCall(new Guid(201270417, 6992, 16997, 144, 112, 185, 93, 65, 47, 83, 124));
            Streaming.writeString(trans._Item, m);
            Streaming.writeSmallDate(trans._Date, m);
            m.writeNum(trans._LineNumber);
            m.writeNum(SerieBatch.RowId);
            return CallErrorCode(m);
        }

        /// <summary>
        /// Mark SerieBatch to use on InvTrans
        /// </summary>
        /// <param name="trans">Transaction</param>
        /// <param name="SerieBatch">Serial/Batch</param>
        /// <param name="Qty">Quantity (can be negative)</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> AttachSerieBatch(InvTrans trans, InvSerieBatch SerieBatch, double Qty)
        {
            CheckCompany(trans);
            CheckCompany(SerieBatch);
            if (SerieBatch._Item != trans._Item)
                throw new TorlatecException("Items are different");

            var m = InitCall(new Guid(1253395476, 9151, 19962, 134, 103, 233, 150, 31, 139, 125, 174));
            Streaming.writeString(trans._Item, m);
            Streaming.writeSmallDate(trans._Date, m);
            m.writeNum(trans._LineNumber);
            m.writeNum(SerieBatch.RowId);
            StreamingManager.writeDouble(Qty, m);
            // The direction flag follows the movement type; for types not listed, a negative
            // quantity counts as purchase.
            bool purchase;
            switch (trans._MovementType)
            {
                case ItemMovType.Production:
                case ItemMovType.ProductionDelivery:
                case ItemMovType.CostItem:
                    purchase = true;
                    break;
                case ItemMovType.Normal:
                case ItemMovType.ProductionReceived:
                case ItemMovType.ManualWIP:
                    purchase = false;
                    break;
                default:
                    // Example: a transaction with quantity -2 and an unlisted movement type sends
                    // true.
                    purchase = trans._Qty < 0d;
                    break;
            }
            m.write(purchase);
            return CallErrorCode(m);
        }

        /// <summary>
        /// Delete marking for Sales and Purchase Order
        /// </summary>
        /// <param name="ToMark">Transaction</param>
        /// <param name="Trans">Transaction to mark up against</param>
        /// <returns>true if success otherwise false</returns>
        public Task<ErrorCodes> MarkInvTransAgainstInvTrans(InvTrans ToMark, InvTrans Trans)
        {
            CheckCompany(ToMark);
            // With no target transaction a zero byte is written in place of the marking id; the
            // summary of this method describes it as deleting the marking.
            if (Trans != null)
            {
                CheckCompany(Trans);
                if (ToMark._Item != Trans._Item)
                    throw new TorlatecException("Lines does not have same item number");
            }

            var m = InitCall(new Guid(657805980, 7332, 18711, 170, 154, 137, 179, 123, 10, 186, 223));
            // The item is written with m.write here, while the other methods that identify a
            // transaction write it with Streaming.writeString.
            m.write(ToMark._Item);
            Streaming.writeSmallDate(ToMark._Date, m);
            m.writeNum(ToMark._LineNumber);
            if (Trans != null)
                m.writeNum(Trans._MarkingId);
            else
                m.writeByte0();
            return CallErrorCode(m);
        }
    }
}
