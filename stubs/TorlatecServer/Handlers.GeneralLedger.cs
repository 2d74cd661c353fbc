// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.GeneralLedger;

namespace TorlatecServer
{
    /// <summary>
    /// The general ledger calls (postings, documents, bank statements, period totals), with the session, query
    /// and inventory calls that the main table leaves, and the small generic handlers: Ok (ErrorCodes after an
    /// optional change to the store), Num (a number computed from request and store), Rows (the stored records
    /// of a table the request names, as a plain or UnpackCompression list), and the postings (journal lines
    /// turned into transactions under a new posted-journal id).
    /// </summary>
    public static partial class Handlers
    {
        static void Ok(string guid, string name, Func<Call, ErrorCodes> apply = null)
        {
            Add(guid, name, c => apply != null ? apply(c) : ErrorCodes.Succes);
        }

        static void Num(string guid, string name, Func<Call, long> f)
        {
            Add(guid, name, c => f(c));
        }

        /// <summary>Stored records of table that pass the filter the request is read into.</summary>
        static void Rows(string guid, string name, string table, bool compressed, Func<Call, Func<TorlatecBaseEntity, bool>> filter)
        {
            Add(guid, name, c =>
            {
                var f = filter(c);
                var recs = c.Table(table).Where(f).ToList();
                return compressed ? c.UList(recs) : c.List(recs);
            });
        }

        static string S(TorlatecBaseEntity r, string field)
        {
            return Convert.ToString(Entities.Get(r, field), System.Globalization.CultureInfo.InvariantCulture);
        }

        static DateTime D(TorlatecBaseEntity r, string field = "Date")
        {
            var v = Entities.Get(r, field);
            return v is DateTime d ? d : DateTime.MinValue;
        }

        static bool InRange(DateTime d, DateTime from, DateTime to)
        {
            return (from == DateTime.MinValue || d >= from) && (to == DateTime.MinValue || d <= to);
        }

        static bool KeyInRange(string v, string from, string to)
        {
            return (from == null || string.Compare(v, from, StringComparison.OrdinalIgnoreCase) >= 0) && (to == null || string.Compare(v, to, StringComparison.OrdinalIgnoreCase) <= 0);
        }

        static TorlatecBaseEntity ByRowId(Call c, string table, long id)
        {
            return c.Table(table).FirstOrDefault(r => Entities.GetRowId(r) == id);
        }

        /// <summary>The first stored record of table whose field has that value.</summary>
        static TorlatecBaseEntity ByField(Call c, string table, string field, string value)
        {
            return c.Table(table).FirstOrDefault(r => S(r, field) == value);
        }

        /// <summary>The stored record of table whose key (IdKey.KeyStr) is key.</summary>
        static TorlatecBaseEntity ByKey(Call c, string table, string key)
        {
            return c.Table(table).FirstOrDefault(r => (r as IdKey)?.KeyStr == key);
        }

        /// <summary>Removes the master's stored lines of table; CouldNotFind when there is no master.</summary>
        static ErrorCodes RemoveLines(Call c, TorlatecBaseEntity master, string table)
        {
            if (master == null)
                return ErrorCodes.CouldNotFind;
            c.Table(table).RemoveAll(l => Entities.MatchesMaster(l, master));
            return ErrorCodes.Succes;
        }

        static ErrorCodes Found(TorlatecBaseEntity r)
        {
            return r != null ? ErrorCodes.Succes : ErrorCodes.CouldNotFind;
        }

        static void AddGeneralLedger()
        {
            #region Session
            Add("75bca852-e972-4936-9068-76514628a92c", "Session.GetErrors", c => c.List(c.Session.LastError == ErrorCodes.Succes ? new StandardError[0]
                : new[] { new StandardError { error = c.Session.LastError, message = c.Session.LastError.ToString(), time = c.Session.LastErrorTime } }));
            Ok("99827a08-6b37-4829-9d54-5ef4a0b7348b", "Session.IsLoggedIn");
            Num("2cdbd65f-a68f-40c1-84d0-6a9b53ce2f5c", "Session.GetServerVersion", c => ((long)ServerVersion << 32) | SmallDateTime.Pack(BuildTime));
            Num("7a221f37-7e63-476d-85d5-d9ff17225e46", "Session.LastActiveMS", c => (long)(DateTime.UtcNow - c.Session.PreviousCall).TotalMilliseconds);
            Ok("6193a7d3-5bf8-4073-b6c0-2a7b01bd4a47", "Session.ChangePassword", c =>
            {
                var old = c.R.readString();
                var nw = c.R.readString();
                if (old != c.Store.Password)
                    return ErrorCodes.UserOrPasswordIsWrong;
                c.Store.Password = nw;
                return ErrorCodes.Succes;
            });
            Ok("70e44b9e-33fd-4177-81ab-678a0ce2a9cd", "Session.RecoverPassword", c => string.Equals(c.R.readString(), c.Store.User._LoginId, StringComparison.OrdinalIgnoreCase) ? ErrorCodes.Succes : ErrorCodes.UserDoesNotExist);
            Ok("449ac770-21ba-4a53-baa0-9fecbaa47890", "Session.ValidateToken", c => c.R.readString() != null ? ErrorCodes.Succes : ErrorCodes.NoSucces);
            Ok("74b9d8f5-1263-4f45-893f-79b41bb9dd26", "Session.MessageRecieved");
            Ok("0abfaaeb-0b87-43df-9dc3-6313597727f7", "Session.SetDefaultCompany", c => { c.Store.User._DefaultCompany = (int)c.R.readNum(); return ErrorCodes.Succes; });
            Ok("5e41cae9-21c8-4747-9da1-bee5044bebfc", "Session.UpdateUserPreference", c =>
            {
                c.Store.PreferenceFlags = c.R.readNum();
                c.Store.Preference = StreamingManager.readBytes(c.R);
                return ErrorCodes.Succes;
            });
            Ok("3491cb08-aa7f-49a0-9a82-537880705463", "Session.RequestCompanyAccess", c =>
            {
                var name = c.R.readString();
                var id = (int)c.R.readNum();
                return Found(c.Store.Companies.FirstOrDefault(x => x.RowId == id || string.Equals(x._Name, name, StringComparison.OrdinalIgnoreCase)));
            });
            Add("aa47ab6e-7f33-461c-bb13-e8fad31555df", "Session.CreateCompany", c =>
            {
                var comp = (Company)c.R.ToObject(typeof(Company));
                comp.RowId = c.Store.Companies.Max(x => x.RowId) + 1;
                c.Store.Companies.Add(comp);
                var w = c.W();
                WriteCompany(w, comp);
                return Call.Bytes(w);
            });
            Ok("eb855ec6-f994-436e-becc-74f598d6d591", "Session.ReportException", c => { c.Server.Log?.WriteLine("client reports: " + c.R.readString() + " " + c.R.readString()); return ErrorCodes.Succes; });
            Num("ad3bf363-6f65-4472-ad6f-33d8d4a0e32a", "Session.ExchangeRate", c =>
            {
                Streaming.readSmallDate(c.R);
                return c.R.readByte() == c.R.readByte() ? 10000000000L : 0L; // no rates kept: only a currency to itself is known
            });
            #endregion

            #region QueryAPI / CrudAPI
            Add("29705b6e-444f-45d5-b67d-f83e348a110d", "QueryAPI.Query(master-detail)", QueryMasterDetail);
            Ok("bf936681-c091-4580-aad4-686dc6daf631", "QueryAPI.ValidateKeyStr", c =>
            {
                var table = c.R.readString();
                var key = c.R.readString();
                return Found(c.Table(table).FirstOrDefault(r => string.Equals((r as IdKey)?.KeyStr, key, StringComparison.OrdinalIgnoreCase)));
            });
            Add("e2db6586-a42c-438c-807a-f321a5919433", "QueryAPI.GetKeyValues", c =>
            {
                var table = c.R.readString();
                var max = (int)c.R.readNum();
                var filter = c.R.readString();
                var keys = c.Table(table).OfType<IdKey>()
                    .Where(k => filter == null || (k.KeyStr ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0 || (k.KeyName ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Take(max > 0 ? max : int.MaxValue)
                    .Select(k => new KeyNamePair { _RowId = k.RowId, _KeyStr = k.KeyStr, _KeyName = k.KeyName });
                return c.List(keys.ToList());
            });
            Ok("7e806af5-1862-4c04-9c42-8a2a3c774808", "CrudAPI.SetImportSize");
            #endregion

            #region Inventory
            Ok("4f85209d-7eff-4d3f-ac93-2ffb242f6130", "Inventory.PostingAPI.DeleteJournalLines", c => RemoveLines(c, ByRowId(c, "InvJournal", c.R.readNum()), "InvJournalLine"));
            Ok("17ff2438-79c6-465d-a198-a3ab595757b3", "Inventory.PostingAPI.RestateCost");
            Ok("16c3f095-4bdc-4964-bac3-3df70018b2a2", "Inventory.PostingAPI.RecalcStorage");
            Ok("6cf68348-b9f7-4b5f-852f-44113b08527c", "Inventory.PostingAPI.RecalcSeriaBatch");
            Ok("5ae681d6-26e0-4b2d-88aa-c0f084a75adc", "Inventory.PostingAPI.DeletePostedJournal", c => DeletePosted(c, "InvJournalPosted", (int)c.R.readNum(), "InvTrans", "InvJournalPostedId"));
            Rows("45983600-26e7-474e-9469-92467cbe8710", "Inventory.ReportAPI.GetInvTrans", "InvTrans", true, c =>
            {
                var fromItem = c.R.readString();
                var toItem = c.R.readString();
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                return r => KeyInRange(S(r, "Item"), fromItem, toItem) && InRange(D(r), from, to);
            });
            Add("72f453fb-2338-4843-b0cb-51f6dedf8a30", "Inventory.ReportAPI.GetInvVariantDetail", c => { var ean = c.R.readString(); return ObjectOrNotFound(c, ByField(c, "InvVariantDetail", "EAN", ean)); });
            Add("57a3a355-048b-4d13-9917-8fd43cf6a650", "Inventory.ReportAPI.FindItemFromCustomerItem", c =>
            {
                c.R.readByte();
                var account = c.R.readString();
                var item = c.R.readString();
                return ObjectOrNotFound(c, c.Table("InvItemText").FirstOrDefault(r => S(r, "CustomerItemNumber") == item || S(r, "Item") == item));
            });
            Num("27f4531f-3283-4741-1c2f-1566ed1f4913", "Inventory.ReportAPI.GetItemFromSerialNumber", c =>
            {
                var number = c.R.readString();
                var sb = ByField(c, "InvSerieBatch", "Number", number);
                return sb == null ? 0 : Entities.GetRowId(ByField(c, "InvItem", "Item", S(sb, "Item")) ?? sb);
            });
            Rows("1046dc00-5f83-4947-b3e2-738e2eed064f", "Inventory.ReportAPI.GetTransInBOM", "InvTrans", true, c =>
            {
                c.R.readString();
                var date = Streaming.readSmallDate(c.R);
                return r => D(r) == date;
            });
            Ok("3e992f28-4d3b-4c68-92b4-65fa542ebd6e", "Inventory.TransactionsAPI.ChangeStorage", c =>
            {
                var t = FindInvTrans(c);
                if (t == null) return ErrorCodes.CouldNotFind;
                t._Warehouse = c.R.readString();
                t._Location = c.R.readString();
                return ErrorCodes.Succes;
            });
            Ok("5fb139c7-0afc-4bfd-a856-6eb27140622c", "Inventory.TransactionsAPI.ChangeVariant", c =>
            {
                var t = FindInvTrans(c);
                if (t == null) return ErrorCodes.CouldNotFind;
                var n = c.R.readByte();
                for (int i = 1; i <= n && i <= 5; i++)
                    Entities.Set(t, "Variant" + i, c.R.readString());
                return ErrorCodes.Succes;
            });
            Ok("0bff2491-1b50-4265-9070-b95d412f537c", "Inventory.TransactionsAPI.RemoveSerieBatch", c => SerieBatch(c, false));
            Ok("4ab54c14-23bf-4dfa-8667-e9961f8b7dae", "Inventory.TransactionsAPI.AttachSerieBatch", c => SerieBatch(c, true));
            Ok("2735529c-1ca4-4917-aa9a-89b37b0abadf", "Inventory.TransactionsAPI.MarkInvTransAgainstInvTrans", MarkInvTrans);
            #endregion

            #region GeneralLedger
            Add("11f8ec07-e5f1-4d2a-acb6-5ccede8b57ad", "GeneralLedger.PostingAPI.Check/PostJournal", PostGLLines);
            Add("fa17146a-a5bb-4d44-8cb6-3ba1f154b26b", "GeneralLedger.PostingAPI.Check/PostDailyJournal", PostGLDailyJournal);
            Add("d94f0972-2e75-468b-af75-5bdf3dc7fd0d", "GeneralLedger.PostingAPI.PostClosingSheet", PostClosingSheet);
            Num("4815b025-745d-4fee-a825-75bf5be15e97", "GeneralLedger.PostingAPI.MaxLineNumber", c =>
            {
                var j = ByField(c, "GLDailyJournal", "Journal", c.R.readString());
                return j == null ? 0 : (long)c.Table("GLDailyJournalLine").Where(l => Entities.MatchesMaster(l, j)).Select(l => Convert.ToDouble(Entities.Get(l, "_LineNumber"))).DefaultIfEmpty(0).Max();
            });
            Ok("2c0fd5d9-ec1e-4f24-ba8a-7e12274a5b19", "GeneralLedger.PostingAPI.DeleteJournalLines", c => RemoveLines(c, ByField(c, "GLDailyJournal", "Journal", c.R.readString()), "GLDailyJournalLine"));
            Ok("45846161-5be7-49e0-86cf-32d7f4962320", "GeneralLedger.PostingAPI.MoveJournalLines", c =>
            {
                var from = ByField(c, "GLDailyJournal", "Journal", c.R.readString());
                var to = ByField(c, "GLDailyJournal", "Journal", c.R.readString());
                if (from == null || to == null) return ErrorCodes.CouldNotFind;
                foreach (TorlatecChildEntity l in c.Table("GLDailyJournalLine").Where(l => Entities.MatchesMaster(l, from)).ToList())
                {
                    var id = Entities.GetRowId(l);
                    l.SetMaster(to);
                    Entities.SetRowId(l, id);
                }
                return ErrorCodes.Succes;
            });
            Ok("0816f9e2-e783-4d12-a77e-5106f074d138", "GeneralLedger.PostingAPI.DeletePostedJournal/Voucher", c => DeletePosted(c, "GLDailyJournalPosted", (int)c.R.readNum(), "GLTrans", "JournalPostedId"));
            Ok("318cc9cc-13b7-449b-9b72-b2191a57e247", "GeneralLedger.PostingAPI.UpdateTransText", c => UpdateVoucher(c, () => c.R.readString(), (t, s) => t._Text = s));
            Ok("2b20696a-5870-483f-8de0-d38e873f52fb", "GeneralLedger.PostingAPI.UpdateTransReference", c => UpdateVoucher(c, () => c.R.readString(), (t, s) => t._ReferenceNumber = s));
            Ok("7b8cc9cc-13b7-549b-9b72-b2911a57e293", "GeneralLedger.PostingAPI.UpdateTransQty", c => UpdateVoucher(c, () => StreamingManager.readMoney(c.R), (t, q) => t._Qty = q));
            Ok("51391c97-3d03-4250-8ff8-74f6e0f0ae60", "GeneralLedger.PostingAPI.UpdateTransDate", c =>
            {
                var (date, voucher, posted) = (Streaming.readSmallDate(c.R), (int)c.R.readNum(), (int)c.R.readNum());
                var to = Streaming.readSmallDate(c.R);
                var (trans, dc) = (VoucherTrans(c, date, voucher, posted), DCVoucher(c, date, voucher, posted));
                if (to == DateTime.MinValue) return ErrorCodes.DateNotSet;
                if (trans.Count + dc.Count == 0) return ErrorCodes.CouldNotFind;
                trans.ForEach(t => t._Date = to);
                dc.ForEach(t => t._Date = to);
                return ErrorCodes.Succes;
            });
            Ok("5467eae3-41bd-4980-8121-e8d18dc9fe12", "GeneralLedger.PostingAPI.SetNewDCAccount", c =>
            {
                var (date, voucher, posted) = (Streaming.readSmallDate(c.R), (int)c.R.readNum(), (int)c.R.readNum());
                var trans = VoucherTrans(c, date, voucher, posted, (int)c.R.readNum());
                var type = c.R.readByte();
                var account = c.R.readString();
                if (trans.Count == 0) return ErrorCodes.CouldNotFind;
                if (ByKey(c, type == 2 ? "Creditor" : "Debtor", account) == null) return ErrorCodes.AccountDoesNotExist;
                foreach (var t in trans)
                {
                    foreach (var d in DCVoucher(c, date, voucher, posted).Where(d => d._Account == t._DCAccount && d.__DCType() == type))
                        d._Account = account;
                    (t._DCType, t._DCAccount) = ((GLTransRefType)type, account);
                }
                return ErrorCodes.Succes;
            });
            Ok("756dfc19-7098-4f72-9e4f-46d833933ad3", "GeneralLedger.PostingAPI.SetNewDimensions", c =>
            {
                var date = Streaming.readSmallDate(c.R);
                var (account, _, line) = (c.R.readString(), c.R.readNum(), (int)c.R.readNum()); // account, amount, voucher line: all 0 for the whole voucher
                var trans = VoucherTrans(c, date, (int)c.R.readNum(), (int)c.R.readNum(), line, account);
                c.R.readString(); // number serie
                var dims = Enumerable.Range(1, 5).Select(n => (n, id: c.R.readNum())).Where(d => d.id != -1).Select(d => (d.n, d.id, dim: Dim(c, d.n, d.id))).ToList();
                var to = c.R.readString();
                if (trans.Count == 0) return ErrorCodes.CouldNotFind;
                if (to != null && ByKey(c, "GLAccount", to) == null) return ErrorCodes.AccountDoesNotExist;
                if (dims.Any(d => d.id != 0 && d.dim == null)) return ErrorCodes.DimensionDoesNotExist;
                foreach (var t in trans)
                {
                    dims.ForEach(d => Entities.Set(t, "_Dimension" + d.n, d.dim?._Dim));
                    t._Account = to ?? t._Account;
                }
                return ErrorCodes.Succes;
            });
            Ok("3f6fe638-3ffc-4317-94cd-8ebff343c6cc", "GeneralLedger.PostingAPI.ChangeVoidState", c =>
            {
                var date = Streaming.readSmallDate(c.R);
                var line = StreamingManager.readShortId(c.R);
                var (voucher, posted, _) = ((int)c.R.readNum(), (int)c.R.readNum(), c.R.readByte());
                var trans = VoucherTrans(c, date, voucher, posted, line, c.R.readString());
                StreamingManager.readMoney(c.R);
                c.R.readBoolean();
                var (mask, flags) = (c.R.readNum(), c.R.readNum()); // the flag bits changed (the void bit) and their new values
                if (trans.Count == 0) return ErrorCodes.CouldNotFind;
                if (trans.Any(t => t._PrimoTrans)) return ErrorCodes.CannotVoidPrimoTransaction;
                trans.ForEach(t => t._Void = (flags & mask & 256) != 0);
                return ErrorCodes.Succes;
            });
            Ok("948cc9bb-c1b7-459a-9b72-2b4c1ab79f85", "GeneralLedger.PostingAPI.CancelVoucher/InvertSignOnVoucher", c =>
            {
                var (date, voucher, _, text) = (Streaming.readSmallDate(c.R), (int)c.R.readNum(), c.R.readString(), c.R.readString());
                var posted = (int)c.R.readNum();
                var reverse = c.R.readBoolean();
                var day = Streaming.readSmallDate(c.R);
                var (trans, dc) = (VoucherTrans(c, date, voucher, posted), DCVoucher(c, date, voucher, posted));
                if (trans.Count + dc.Count == 0) return ErrorCodes.CouldNotFind;
                if (reverse)
                {
                    trans.ForEach(Negate);
                    dc.ForEach(Negate);
                    return ErrorCodes.Succes;
                }
                if (trans.Any(t => t._Canceled)) return ErrorCodes.VoucherAllreadyCanceled;
                if (dc.Any(d => d._AmountOpen != d._Amount)) return ErrorCodes.CannotCancelVoucher; // settled in part or in full
                day = day != DateTime.MinValue ? day : date;
                var gl = trans.Select(t =>
                {
                    t._Canceled = true;
                    var n = (GLTrans)Entities.Create("GLTrans", t);
                    (n._Date, n._Text) = (day, text ?? n._Text);
                    Negate(n);
                    return (TorlatecBaseEntity)n;
                });
                var open = dc.Select(d =>
                {
                    var n = (DCTrans)Entities.Create(TransTable(d.__DCType()), d);
                    (n._Date, n._Text) = (day, text ?? n._Text);
                    d._AmountOpen = d._AmountOpenCur = n._AmountOpen = n._AmountOpenCur = 0; // the two settle each other
                    d._Open = n._Open = false;
                    Negate(n);
                    return (TorlatecBaseEntity)n;
                });
                Book(c, text, gl.Concat(open).ToList());
                return ErrorCodes.Succes;
            });
            Ok("138cc9bb-31b7-559a-9b72-2b4c1ab79f74", "GeneralLedger.PostingAPI.AddPhysicalVoucher", c =>
            {
                var (date, line, voucher, posted, _, doc) = (Streaming.readSmallDate(c.R), (int)c.R.readNum(), (int)c.R.readNum(), (int)c.R.readNum(), c.R.readString(), (int)c.R.readNum());
                var trans = VoucherTrans(c, date, voucher, posted, line, c.R.readString());
                if (trans.Count == 0 || (doc != 0 && ByRowId(c, "Document", doc) == null)) return ErrorCodes.CouldNotFind;
                trans.ForEach(t => t._DocumentRef = doc); // one document per line: an appended one takes the place of the one before
                return ErrorCodes.Succes;
            });
            foreach (var (g, n) in new[] { ("182988a1-48cc-4ba3-b663-cd8f7be90670", "RemoveVat"), ("232b1653-076c-4d95-b8a8-6e6d6b783ab1", "AddVat") })
                Ok(g, "GeneralLedger.PostingAPI." + n, c => Found(FindVoucher(c)));
            Ok("617fb227-217c-40dc-878e-f4e02d72c60d", "GeneralLedger.PostingAPI.MoveDimensions", c =>
            {
                var ids = Enumerable.Range(0, 10).Select(i => c.R.readNum()).ToList(); // five dimensions from, five to (0 = none)
                var moves = Enumerable.Range(1, 5).Where(n => ids[n - 1] != 0).Select(n => (n, from: Dim(c, n, ids[n - 1]), to: Dim(c, n, ids[n + 4]), toId: ids[n + 4])).ToList();
                if (moves.Any(m => m.from == null || (m.toId != 0 && m.to == null))) return ErrorCodes.DimensionDoesNotExist;
                foreach (var m in moves)
                    foreach (var t in c.Table("GLTrans").Where(t => S(t, "_Dimension" + m.n) == m.from._Dim))
                        Entities.Set(t, "_Dimension" + m.n, m.to?._Dim);
                return ErrorCodes.Succes;
            });
            Ok("9f94e28c-9b0e-4d55-9030-2f1d9583149c", "GeneralLedger.PostingAPI.DeleteJournalLines(closing sheet)", c =>
            {
                var (code, sheet) = (c.R.readNum(), ByRowId(c, "GLClosingSheet", c.R.readNum())); // code -1: every code
                if (sheet == null) return ErrorCodes.CouldNotFind;
                c.Table("GLClosingSheetLine").RemoveAll(l => Entities.MatchesMaster(l, sheet) && (code == -1 || ((GLClosingSheetLine)l)._Code == code));
                return ErrorCodes.Succes;
            });
            foreach (var (g, n) in new[] {
                ("d2655e1d-f137-4752-b1db-8861694bf9b7", "ImportJournalLines"),
                ("3c8c439d-25b3-4e09-a1ef-b54179c2d07c", "GenerateCurrencyRegulation"), ("5a9f43ed-6b49-4954-bfa2-ff2f08c48029", "GenerateDepreciation") })
                Ok(g, "GeneralLedger.PostingAPI." + n);
            Ok("11655e1d-1137-4752-b1db-8861694bf9aa", "GeneralLedger.PostingAPI.GenerateJournalFromDocument", c =>
            {
                // flags: 1 only approved, 2 new vouchers, 4 with a list (may be empty); the RowIds end with 0
                var (journal, date, asCredit, flags) = (c.R.readString(), Streaming.readSmallDate(c.R), c.R.readBoolean(), c.R.readByte());
                var docs = new List<Document>();
                for (long id; (id = c.R.readNum()) != 0;)
                    docs.Add(ByRowId(c, "Document", id) as Document);
                if (docs.Contains(null))
                    return ErrorCodes.CouldNotFind;
                if (docs.Count == 0) // no list: the documents themselves, only approved ones when asked
                    docs = c.Table("Document").OfType<Document>().Where(d => !d._Envelope && ((flags & 1) == 0 || d._Approved)).ToList();
                return ToJournal(c, journal, docs.Where(d => !d._InJournal).ToList(), (flags & 2) != 0, (n, d) =>
                {
                    var amount = asCredit ? -d._Amount : d._Amount;
                    (n._Account, n._OffsetAccount, n._OffsetAccountType) = (d._CostAccount, d._CreditorAccount ?? d._PayAccount, (byte)(d._CreditorAccount != null ? GLJournalAccountType.Creditor : GLJournalAccountType.Finans));
                    (n._Debit, n._Credit, n._Date, n._DocumentDate, n._Text, n._TransType, n._Invoice, n._Vat, n._DocumentRef) = (Math.Max(amount, 0), Math.Max(-amount, 0), date != DateTime.MinValue ? date : d._DocumentDate, d._DocumentDate, d._Text, d._TransType, d._Invoice, d._Vat, d.RowId);
                    for (int i = 1; i <= 5; i++)
                        Entities.Set(n, "_Dim" + i, Entities.Get(d, "_Dim" + i));
                    d._InJournal = true;
                });
            });
            Ok("7a2072c3-296e-4615-bd12-595357d7f9ba", "GeneralLedger.PostingAPI.TransferBankStatementToJournal", c =>
            {
                var (bank, journal) = (ByRowId(c, "BankStatement", c.R.readNum()) as BankStatement, c.R.readString());
                var (from, to, asOffset, flags) = (Streaming.readSmallDate(c.R), Streaming.readSmallDate(c.R), c.R.readBoolean(), c.R.readByte());
                return bank == null ? ErrorCodes.CouldNotFind : ToJournal(c, bank, journal, BankLines(c, bank, from, to).Where(l => (flags & 1) == 0 || l._Account != null), asOffset, (flags & 2) != 0);
            });
            Ok("dfe2c270-da17-4c02-afd5-da2ecfa0145e", "GeneralLedger.PostingAPI.TransferBankStatementToJournal(lines)", c =>
            {
                var (id, journal) = (c.R.readNum(), c.R.readString());
                var lines = new List<BankStatementLine>();
                for (DateTime d; (d = Streaming.readSmallDate(c.R)) != DateTime.MinValue;)
                    lines.Add(BankLine(c, id, d, c.R.readNum()));
                var (asOffset, voucher) = (c.R.readByte() != 0, c.R.readByte() != 0);
                var bank = ByRowId(c, "BankStatement", id) as BankStatement;
                return bank == null || lines.Contains(null) ? ErrorCodes.CouldNotFind : ToJournal(c, bank, journal, lines, asOffset, voucher);
            });
            foreach (var (g, n, dims) in new (string, string, Action<Call>)[] {
                ("394308b2-65b3-41e8-930d-41ec9a26be14", "GenerateTotalQty", SkipDimParms), ("0a37cf8d-4d44-4b2a-af7d-3a45309f34d0", "GenerateTotal", SkipDimParms),
                ("3fe1a0ca-9896-4ebe-916e-cddca2ff8cf3", "GenerateTotal(dims)", c => { SkipDims(c); c.R.readNum(); /* detail mask */ }),
                ("3b37cf8d-3d33-4b2a-af1d-2a45299f32c1", "GenerateBudgetTotals", null), ("79faf71a-2d8c-48bf-a3f5-0b8f2df61662", "GenerateBudgetTotal(dims)", null),
                ("0d10541b-2e77-48a3-a14c-42fd295db23f", "VatCodeSum", null) })
                Add(g, "GeneralLedger.ReportAPI." + n, c => Totals(c, dims));
            Rows("6821dd11-1ab9-4184-a41a-d1c462f55ad7", "GeneralLedger.ReportAPI.GetTransactions(DimParms)", "GLTrans", true, c => GLTransFilter(c, SkipDimParms));
            Rows("64dd5d77-0994-4f11-8da8-2ce0f69d1886", "GeneralLedger.ReportAPI.GetTransactions/GetBank", "GLTrans", true, c => GLTransFilter(c, SkipDims));
            Add("48d1f9e1-2619-4fb4-8ae0-9f8eb1e457ba", "GeneralLedger.PeriodTotalAPI.Generate", c =>
            {
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var sums = c.Table("GLTrans").OfType<GLTrans>().Where(t => InRange(t._Date, from, to))
                    .GroupBy(t => (Account: AccountRowId(c, t._Account), Month: new DateTime(t._Date.Year, t._Date.Month, 1)))
                    .Select(g => new Wire(new GLPeriodSum(), w =>
                    {
                        w.writeByte(1 | 2 | 4 | 8 | 16 | 32 | 64); // every field: dimensions, account, date
                        Streaming.writeMoney(g.Where(t => t._AmountCent > 0).Sum(t => t._AmountCent) / 100d, w);
                        Streaming.writeMoney(-g.Where(t => t._AmountCent < 0).Sum(t => t._AmountCent) / 100d, w);
                        w.writeNum(g.Key.Account);
                        Streaming.writeSmallDate(g.Key.Month, w);
                        for (int i = 0; i < 5; i++) StreamingManager.writeShortId(0, w);
                    }));
                return c.List(sums.ToList());
            });
            foreach (var (g, n) in new[] { ("382fa8a4-bd92-4b33-b890-055ced98b895", "RecalcSum"), ("bd4ba727-d6a7-4ce6-bd82-a72949d0a74c", "CheckYear") })
                Ok(g, "GeneralLedger.FinancialYearAPI." + n);
            Ok("125ae310-fda2-430a-a84e-4668f3525c88", "GeneralLedger.FinancialYearAPI.EraseYear", c =>
            {
                var to = Streaming.readSmallDate(c.R);
                var year = Year(c, to);
                if (to != DateTime.MinValue && year == null) return ErrorCodes.FinancePeriodDoesNotExist;
                c.Table("GLTrans").RemoveAll(t => year == null || InRange(((GLTrans)t)._Date, year._FromDate, year._ToDate)); // no year: every year
                return ErrorCodes.Succes;
            });
            Ok("1b0fd5d9-ec1e-4f24-ba8a-7e12274a5b15", "GeneralLedger.FinancialYearAPI.GeneratePrimoTransactions", c =>
            {
                var (year, textBalance, textPL, serie, voucher, remove) = (Year(c, Streaming.readSmallDate(c.R)), c.R.readString(), c.R.readString(), c.R.readString(), (int)c.R.readNum(), c.R.readBoolean());
                if (year == null) return ErrorCodes.FinancePeriodDoesNotExist;
                c.Table("GLTrans").RemoveAll(t => ((GLTrans)t)._PrimoTrans && ((GLTrans)t)._Date == year._FromDate);
                if (remove) return ErrorCodes.Succes;
                // the previous year's balances (all before when no year precedes): a P&L account's to its primo account
                var prev = c.Table("CompanyFinanceYear").OfType<CompanyFinanceYear>().Where(y => y._ToDate < year._FromDate).OrderBy(y => y._ToDate).LastOrDefault();
                voucher = voucher != 0 ? voucher : c.Table("GLTrans").OfType<GLTrans>().Select(t => t._Voucher).DefaultIfEmpty(0).Max() + 1;
                var primo = c.Table("GLTrans").OfType<GLTrans>().Where(t => t._Date < year._FromDate && (prev == null || t._Date >= prev._FromDate))
                    .GroupBy(t => { var a = ByKey(c, "GLAccount", t._Account) as GLAccount; return (Account: a?._PrimoAccount ?? t._Account, PL: a != null && a._AccountType < (byte)GLAccountTypes.BalanceSheet); })
                    .Where(g => g.Sum(t => t._AmountCent) != 0).Select((g, i) =>
                    {
                        var t = (GLTrans)Entities.Create("GLTrans");
                        (t._Account, t._AmountCent, t._Date, t._Voucher, t._VoucherLine, t._NumberSerie, t._Text, t._PrimoTrans) = (g.Key.Account, g.Sum(x => x._AmountCent), year._FromDate, voucher, i + 1, serie, g.Key.PL ? textPL : textBalance, true);
                        return (TorlatecBaseEntity)t;
                    }).ToList();
                Book(c, "Primo", primo);
                return ErrorCodes.Succes;
            });
            Ok("204fb47d-431c-4c1e-bfab-0f1fb3e606c2", "GeneralLedger.MaintableAPI.JoinTwoAccounts", c =>
            {
                var del = ByRowId(c, "GLAccount", c.R.readNum());
                var into = ByRowId(c, "GLAccount", c.R.readNum());
                if (del == null || into == null) return ErrorCodes.CouldNotFind;
                foreach (var t in c.Table("GLTrans").OfType<GLTrans>().Where(t => t._Account == S(del, "Account")))
                    t._Account = S(into, "Account");
                c.Store.Remove(c.CompanyId, del);
                return ErrorCodes.Succes;
            });
            Ok("0741dddf-3c6a-4aca-b8ed-d1a64008a7d4", "GeneralLedger.MaintableAPI.JoinTwoDimensions", c =>
            {
                var (del, into, n) = (c.R.readNum(), c.R.readNum(), c.R.readByte());
                var (d, i) = (Dim(c, n, del), Dim(c, n, into));
                if (d == null || (into != 0 && i == null)) return ErrorCodes.DimensionDoesNotExist;
                foreach (var (table, field) in new[] { ("GLTrans", "_Dimension"), ("GLDailyJournalLine", "_Dim"), ("GLDailyJournal", "_Dim"), ("GLAccount", "_Dim"), ("BankStatement", "_Dim"), ("BankStatementLine", "_Dim") })
                    foreach (var r in c.Table(table).Where(r => S(r, field + n) == d._Dim))
                        Entities.Set(r, field + n, i?._Dim);
                c.Table("GLDimType" + n).Remove((TorlatecBaseEntity)d);
                return ErrorCodes.Succes;
            });
            Ok("7decc0ca-3f59-4a1d-936d-88e21cb96d3d", "GeneralLedger.BankStatementAPI.RemoveJournalBank", c =>
            {
                var pairs = new List<(TorlatecBaseEntity, BankStatementLine)>();
                for (var n = c.R.readNum(); n > 0; n--)
                {
                    var (journal, row) = ((int)c.R.readNum(), (int)c.R.readNum());
                    var jl = JournalLine(c, journal, row);
                    var line = BankLine(c, c.R.readNum(), Streaming.readSmallDate(c.R), c.R.readNum());
                    if (jl == null || line == null) return ErrorCodes.CouldNotFind;
                    pairs.Add((jl, line));
                }
                foreach (var (jl, line) in pairs)
                {
                    c.Store.Remove(c.CompanyId, jl);
                    line._InJournal = false;
                }
                return ErrorCodes.Succes;
            });
            Ok("00f267b1-5abf-435c-9edd-936ef06a92f0", "GeneralLedger.BankStatementAPI.Settle", c =>
            {
                var pairs = new List<(BankStatementLine Line, TorlatecBaseEntity With)>();
                for (long bank; (bank = c.R.readNum()) != 0;)
                {
                    var line = BankLine(c, bank, Streaming.readSmallDate(c.R), c.R.readNum());
                    if (line == null) return ErrorCodes.CouldNotFind;
                    pairs.Add((line, null));
                    GLTrans last = null;
                    for (int mask; !c.R.eof && ((mask = (int)c.R.readNum()) != 1 || !NextIsZero(c));) // 1 0 ends the line's postings
                    {
                        var p = Posting(c, last = ReadPosting(c, mask, last, false));
                        if (p == null) return ErrorCodes.CouldNotFind;
                        pairs.Add((line, p));
                    }
                    c.R.readByte();
                }
                return SettleBank(c, pairs);
            });
            Ok("1ff267b1-5abf-435c-9edd-936ef06a920f", "GeneralLedger.BankStatementAPI.Settle(postings)", c =>
            {
                var pairs = new List<(BankStatementLine Line, TorlatecBaseEntity With)>();
                GLTrans last = null;
                for (int mask; !c.R.eof && ((mask = (int)c.R.readNum()) != 64 || !NextIsZero(c));) // 64 0 ends the list
                {
                    var p = Posting(c, last = ReadPosting(c, mask, last, true));
                    if (p == null) return ErrorCodes.CouldNotFind;
                    // the posting's settlement is made anew (with no bank lines it is removed)
                    pairs.AddRange(c.Table("BankStatementLine").OfType<BankStatementLine>().Where(l => l._Reconciled && l.LineNumber == (p as GLTrans)?.BankStatementLine).Select(l => (l, (TorlatecBaseEntity)null)));
                    for (DateTime d; (d = Streaming.readSmallDate(c.R)) != DateTime.MinValue;)
                    {
                        var line = BankLine(c, c.R.readNum(), d, c.R.readNum());
                        if (line == null) return ErrorCodes.CouldNotFind;
                        pairs.Add((line, p));
                    }
                }
                return SettleBank(c, pairs);
            });
            Ok("3d3a1948-73a1-45e4-91a1-9fc5c8e6eea5", "GeneralLedger.BankStatementAPI.DeleteLines", c =>
            {
                var (bank, from, to, onlyVoided) = (ByRowId(c, "BankStatement", c.R.readNum()), Streaming.readSmallDate(c.R), Streaming.readSmallDate(c.R), c.R.readBoolean());
                if (bank == null) return ErrorCodes.CouldNotFind;
                foreach (var l in BankLines(c, bank, from, to).Where(l => !onlyVoided || l._Void).ToList())
                {
                    Unsettle(c, l);
                    c.Store.Remove(c.CompanyId, l);
                }
                return ErrorCodes.Succes;
            });
            Ok("2e03adf1-6958-4412-a6af-842067619ca3", "GeneralLedger.BankStatementAPI.RemoveSettlements", c =>
            {
                var (bank, from, to, posted, voucher) = (ByRowId(c, "BankStatement", c.R.readNum()), Streaming.readSmallDate(c.R), Streaming.readSmallDate(c.R), c.R.readNum(), c.R.readNum());
                if (bank == null) return ErrorCodes.CouldNotFind;
                foreach (var l in BankLines(c, bank, from, to).Where(l => (posted == 0 || l._JournalPostedId == posted) && (voucher == 0 || l._Voucher == voucher)))
                    Unsettle(c, l);
                return ErrorCodes.Succes;
            });
            foreach (var (g, n) in new[] { ("487ba840-09f7-43a7-a7b3-9fb7dbaa758e", "AddBankConnect"), ("44d6b3ff-72f5-4d65-980c-6f1d10714363", "ActivateBankConnect") })
                Ok(g, "GeneralLedger.BankStatementAPI." + n);
            Rows("18d49e96-3a02-4492-09c5-0a82643c40ad", "GeneralLedger.BankStatementAPI.GetTransactions", "BankStatementLine", true, c =>
            {
                var bank = ByRowId(c, "BankStatement", c.R.readNum());
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                return r => bank != null && Entities.MatchesMaster(r, bank) && InRange(D(r), from, to);
            });
            Add("1b7b9c00-2bbc-406f-94b9-0e8694133e7a", "GeneralLedger.BankStatementAPI.ShowBankConnect", c => { var w = c.W(); w.write(c.R.readString()); return Call.Bytes(w); });
            Ok("599b0268-7579-4d7d-9e22-79f586b297a4", "GeneralLedger.DocumentAPI.CreateAttachment", c =>
            {
                var doc = ByRowId(c, "Document", c.R.readNum()) as Document;
                var acc = c.R.readString();
                var delete = c.R.readBoolean();
                var type = c.R.readByte();
                var order = c.R.readNum();
                // type 0 GL account, 1 debtor, 2 creditor, 3 project; with an order RowId the order of that type, where an
                // offer goes as a debtor order (1): the debtor order or offer with that RowId and account
                var target = type > 3 ? null : order == 0 ? ByKey(c, new[] { "GLAccount", "Debtor", "Creditor", "Project" }[type], acc)
                    : type == 2 ? ByRowId(c, "CreditorOrder", order)
                    : c.Table("DebtorOrder").Concat(c.Table("DebtorOffer")).FirstOrDefault(r => Entities.GetRowId(r) == order && S(r, "DCAccount") == acc);
                if (doc == null || target == null)
                    return acc == null && order == 0 ? ErrorCodes.KeyIsEmpty : ErrorCodes.CouldNotFind;
                var att = (TableAddOnData)Entities.Create("TableAddOnData");
                att.SetMaster(target);
                att._Data = doc._Data;
                att._Text = doc._Text;
                att._DocumentType = doc._Fileextension;
                att._Created = DateTime.Now;
                c.Store.Add(c.CompanyId, att);
                if (delete)
                    c.Store.Remove(c.CompanyId, doc);
                return ErrorCodes.Succes;
            });
            Ok("77b0701f-5960-418c-a5b6-15098c5fcedf", "GeneralLedger.DocumentAPI.DocumentSetStatus", c =>
            {
                var doc = ByRowId(c, "Document", c.R.readNum()) as Document;
                var approver = c.R.readString();
                return SetStatus(c, doc, approver, c.R.readByte()); // a note follows: the document has no field for it
            });
            Ok("2c93f649-4e7a-43ac-b14e-aae5d8854a15", "GeneralLedger.DocumentAPI.DocumentSetStatus(key)", c =>
            {
                var folder = c.R.readByte();
                c.R.readString(); // note: the document has no field for it
                return SetStatus(c, FindByKey(c, "Document") as Document, null, folder);
            });
            Ok("3a92c127-4bd5-7f54-bf9f-ffb3db60e01c", "GeneralLedger.DocumentAPI.SendEmail2Approver");
            Ok("76ac7d66-5f2d-44c0-a8d4-66b4f280a907", "GeneralLedger.DocumentAPI.ChangeApprover", c =>
            {
                var doc = ByRowId(c, "Document", c.R.readNum()) as Document;
                var approver = c.R.readString(); // subject and message follow: the mail to the new approver
                if (approver == null)
                    return ErrorCodes.KeyIsEmpty;
                if (doc == null || ByKey(c, "Employee", approver) == null)
                    return ErrorCodes.CouldNotFind;
                if (doc._Approved)
                    doc._Approver2 = approver;
                else
                    doc._Approver1 = approver;
                return ErrorCodes.Succes;
            });
            Ok("c4347425-27cd-4546-acdc-270da4dbec1b", "GeneralLedger.DocumentAPI.DocumentMove", c =>
            {
                var doc = ByRowId(c, "Document", c.R.readNum());
                c.R.readByte(); // file extension
                var to = c.Store.GetCompany((int)c.R.readNum());
                if (doc == null)
                    return ErrorCodes.CouldNotFind;
                if (to == null)
                    return ErrorCodes.CompanyDoesNotExist;
                c.Store.Remove(c.CompanyId, doc);
                c.Store.Add(to.RowId, doc);
                return ErrorCodes.Succes;
            });
            Ok("78c17a79-064b-4840-992e-67ae58efb5f4", "GeneralLedger.DocumentAPI.DocumentUpload", c =>
            {
                var mail = c.R.readString();
                var emp = c.R.readString();
                // The header has no company: the scan e-mail names it, else it is the user's default company.
                var comp = c.Store.Companies.FirstOrDefault(x => mail == null ? x.RowId == c.Store.User._DefaultCompany : string.Equals(x.ScanEmail, mail, StringComparison.OrdinalIgnoreCase));
                if (comp == null)
                    return ErrorCodes.CompanyDoesNotExist;
                c.CompanyId = comp.RowId;
                if (emp != null && ByKey(c, "Employee", emp) == null)
                    return ErrorCodes.CouldNotFind;
                c.Store.Add(c.CompanyId, c.ReadRecord("Document"));
                return ErrorCodes.Succes;
            });
            Rows("1af56976-74f0-4e92-bc68-b12722bbdc8b", "GeneralLedger.DocumentAPI.GetEnvelopeContent", "Document", true, c =>
            {
                var env = (int)c.R.readNum();
                return r => Convert.ToInt32(Entities.Get(r, "_Envelope") ?? 0) == env;
            });
            Rows("3324d602-48f1-4b82-91a8-ea701bd42ec0", "GeneralLedger.DocumentAPI.DocumentsForApproval", "Document", true, c =>
            {
                var approver = c.R.readString();
                return r => approver == null || S(r, "Approver1") == approver;
            });
            Add("120c78e7-2e72-3683-9faa-a2d5114aad83", "GeneralLedger.DocumentAPI.DocumentsInJournals", c =>
            {
                var w = c.W();
                foreach (var l in c.Table("GLDailyJournalLine"))
                {
                    var d = Convert.ToInt32(Entities.Get(l, "_DocumentRef") ?? 0);
                    if (d != 0) w.writeNum(d);
                }
                w.writeByte0();
                return Call.Bytes(w);
            });
            Add("1082eadb-6ea9-44b7-8695-a3ab290922bb", "GeneralLedger.DocumentAPI.Create/Delete/AppendTo/RemoveFromEnvelope", c =>
            {
                c.R.readByte();
                var env = ByRowId(c, "DocumentEnvelope", c.R.readNum()) ?? c.Store.Add(c.CompanyId, Entities.Create("DocumentEnvelope"));
                return c.Object(env);
            });
            Add("66371555-6eb9-4652-8494-ec7d640761df", "GeneralLedger.DocumentAPI.ReadDocument", c => ReadByKey(c, "Document"));
            #endregion
        }

        static object ObjectOrNotFound(Call c, TorlatecBaseEntity r)
        {
            return r == null ? (object)ErrorCodes.CouldNotFind : c.Object(r);
        }

        /// <summary>A 16-byte document key (Guid) → the stored record whose Document Guid matches (or null).</summary>
        static TorlatecBaseEntity FindByKey(Call c, string table)
        {
            var key = new Guid(c.R.readBytes(16));
            var doc = Document.GetDocument(key);
            if (c.CompanyId == 0 && doc != null)
                c.CompanyId = doc.CompanyId; // the key carries the company (the call's header has none)
            return c.Table(table).FirstOrDefault(r => (Entities.Get(r, "DocumentGuid") as Guid?) == key || Document.GetGuid(c.CompanyId, Entities.GetRowId(r)) == key);
        }

        /// <summary>The record FindByKey names (or CouldNotFind), written for internal use: Document.saveFields leaves the file data out otherwise.</summary>
        static object ReadByKey(Call c, string table)
        {
            var r = FindByKey(c, table);
            if (r == null)
                return ErrorCodes.CouldNotFind;
            var w = c.W();
            w.InternalUse = true;
            w.ToStream(r);
            return Call.Bytes(w);
        }

        /// <summary>
        /// Puts the document in the status folder (2 approved, 3 rejected, 4 waiting: AppEnums.ViewBin); approving marks
        /// the named approver's approval (the first approver's when none is named). A named approver must be an employee
        /// and, when the document names approvers, one of them.
        /// </summary>
        static ErrorCodes SetStatus(Call c, Document doc, string approver, byte folder)
        {
            if (doc == null || (approver != null && ByKey(c, "Employee", approver) == null))
                return ErrorCodes.CouldNotFind;
            if (approver != null && doc._Approver1 != null && approver != doc._Approver1 && approver != doc._Approver2)
                return ErrorCodes.NoRights;
            doc._ViewInFolder = folder;
            if (folder == 2 && approver != null && approver == doc._Approver2)
            {
                doc._Approved2 = true;
                doc._Approved2Date = DateTime.Now;
            }
            else if (folder == 2)
            {
                doc._Approved = true;
                doc._Approved1Date = DateTime.Now;
            }
            return ErrorCodes.Succes;
        }

        /// <summary>Removes the posted journal and its transactions; the stock inventory transactions made is taken back.</summary>
        static ErrorCodes DeletePosted(Call c, string table, int id, string transTable, string transField)
        {
            var posted = ByRowId(c, table, id);
            if (posted == null)
                return ErrorCodes.CouldNotFind;
            Predicate<TorlatecBaseEntity> ofJournal = t => Convert.ToInt32(Entities.Get(t, transField) ?? 0) == id;
            foreach (var t in c.Table(transTable).Where(t => ofJournal(t)).OfType<InvTrans>())
                AddStock(c, t, -1);
            c.Table(transTable).RemoveAll(ofJournal);
            c.Store.Remove(c.CompanyId, posted);
            return ErrorCodes.Succes;
        }

        /// <summary>s item, SmallDate, num line: the InvTrans they name.</summary>
        static InvTrans FindInvTrans(Call c)
        {
            var item = c.R.readString();
            var date = Streaming.readSmallDate(c.R);
            var line = (int)c.R.readNum();
            return c.Table("InvTrans").OfType<InvTrans>().FirstOrDefault(t => t._Item == item && t._Date.Date == date.Date && (line == 0 || t._LineNumber == line));
        }

        /// <summary>
        /// The transaction (FindInvTrans), num serial/batch RowId, on attach double qty and bool purchase: the item's
        /// serial/batch joins the transaction's list (a copy holding the qty bought or sold through it) and its qty or
        /// qty sold moves by that; on remove it leaves the list and its qty moves back.
        /// </summary>
        static ErrorCodes SerieBatch(Call c, bool attach)
        {
            var t = FindInvTrans(c);
            var id = (int)c.R.readNum();
            var sb = c.Table("InvSerieBatch").OfType<InvSerieBatch>().FirstOrDefault(b => b.RowId == id && b._Item == t?._Item);
            var links = (t?.InvoiceSerieBatchLst ?? new InvSerieBatch[0]).ToList();
            var link = links.FirstOrDefault(b => b.RowId == id);
            if (sb == null || (!attach && link == null))
                return ErrorCodes.CouldNotFind;
            if (link == null)
            {
                links.Add(link = (InvSerieBatch)Entities.Create("InvSerieBatch", sb));
                link.RowId = id;
                link._Qty = link._QtySold = 0;
            }
            double qty = attach ? StreamingManager.readDouble(c.R) : -link._Qty, sold = attach ? 0 : -link._QtySold;
            if (attach && !c.R.readBoolean()) { sold = qty; qty = 0; }
            sb._Qty += qty; link._Qty += qty;
            sb._QtySold += sold; link._QtySold += sold;
            if (!attach) links.Remove(link);
            t.InvoiceSerieBatchLst = links.Count > 0 ? links.ToArray() : null;
            t._HasSeriaBatch = links.Count > 0;
            return ErrorCodes.Succes;
        }

        /// <summary>SmallDate, num voucher, num journal posted id, num voucher line, s account: that GL transaction.</summary>
        static GLTrans FindVoucher(Call c)
        {
            return VoucherTrans(c, Streaming.readSmallDate(c.R), (int)c.R.readNum(), (int)c.R.readNum(), (int)c.R.readNum(), c.R.readString()).FirstOrDefault();
        }

        /// <summary>
        /// SmallDate, num voucher, num journal posted id, the new value (read), then num voucher line and s account (the
        /// amount that follows is not needed), or 0 0 for every line: applies the value to those transactions.
        /// </summary>
        static ErrorCodes UpdateVoucher<T>(Call c, Func<T> read, Action<GLTrans, T> apply)
        {
            var (date, voucher, posted, value) = (Streaming.readSmallDate(c.R), (int)c.R.readNum(), (int)c.R.readNum(), read());
            var trans = VoucherTrans(c, date, voucher, posted, (int)c.R.readNum(), c.R.readString());
            foreach (var t in trans)
                apply(t, value);
            return trans.Count > 0 ? ErrorCodes.Succes : ErrorCodes.CouldNotFind;
        }

        /// <summary>The GL transactions of a voucher (date MinValue, posted id 0, line 0 or account null: any).</summary>
        static List<GLTrans> VoucherTrans(Call c, DateTime date, int voucher, int posted, int line = 0, string account = null)
        {
            return c.Table("GLTrans").OfType<GLTrans>().Where(t => (date == DateTime.MinValue || t._Date.Date == date.Date) && t._Voucher == voucher && (posted == 0 || t._JournalPostedId == posted)
                && (line == 0 || t._VoucherLine == line) && (account == null || t._Account == account)).ToList();
        }

        /// <summary>The debtor and creditor transactions of a voucher.</summary>
        static List<DCTrans> DCVoucher(Call c, DateTime date, int voucher, int posted)
        {
            return new[] { "DebtorTrans", "CreditorTrans" }.SelectMany(n => Recs<DCTrans>(c, n)).Where(t => t._Date.Date == date.Date && t._Voucher == voucher && (posted == 0 || t._JournalPostedId == posted)).ToList();
        }

        static void Negate(GLTrans t)
        {
            (t._AmountCent, t._AmountCurCent, t._AmountVatCent, t._AmountBaseCent) = (-t._AmountCent, -t._AmountCurCent, -t._AmountVatCent, -t._AmountBaseCent);
        }

        static void Negate(DCTrans t)
        {
            (t._Amount, t._AmountCur, t._AmountOpen, t._AmountOpenCur) = (-t._Amount, -t._AmountCur, -t._AmountOpen, -t._AmountOpenCur);
        }

        static CompanyFinanceYear Year(Call c, DateTime to)
        {
            return c.Table("CompanyFinanceYear").OfType<CompanyFinanceYear>().FirstOrDefault(y => y._ToDate.Date == to.Date);
        }

        /// <summary>The dimension of number n (1-5) with that RowId.</summary>
        static GLDimType Dim(Call c, int n, long id)
        {
            return c.Table("GLDimType" + n).OfType<GLDimType>().FirstOrDefault(d => d.RowId == id);
        }

        static TorlatecBaseEntity JournalLine(Call c, int journal, int row)
        {
            return c.Table("GLDailyJournalLine").FirstOrDefault(l => ((GLDailyJournalLine)l).JournalId == journal && Entities.GetRowId(l) == row);
        }

        /// <summary>A bank statement line by its key: bank RowId, date, line number.</summary>
        static BankStatementLine BankLine(Call c, long bank, DateTime date, long line)
        {
            return c.Table("BankStatementLine").OfType<BankStatementLine>().FirstOrDefault(l => l.BankId == bank && l._Date.Date == date.Date && l.LineNumber == line);
        }

        static IEnumerable<BankStatementLine> BankLines(Call c, TorlatecBaseEntity bank, DateTime from, DateTime to)
        {
            return c.Table("BankStatementLine").OfType<BankStatementLine>().Where(l => l.BankId == Entities.GetRowId(bank) && InRange(l._Date, from, to));
        }

        static bool NextIsZero(Call c)
        {
            return c.R.position >= c.R.length || c.R.buf[c.R.position] == 0;
        }

        /// <summary>
        /// A posting of a bank settlement: the fields the mask says differ from the last posting (s account first when
        /// accountFirst), amount and voucher line always.
        /// </summary>
        static GLTrans ReadPosting(Call c, int mask, GLTrans last, bool accountFirst)
        {
            var t = (GLTrans)Entities.Create("GLTrans", last);
            if (accountFirst && (mask & 64) != 0) t._Account = c.R.readString();
            if ((mask & 1) != 0) t._Date = Streaming.readSmallDate(c.R);
            if ((mask & 2) != 0) t._Voucher = (int)c.R.readNum();
            if ((mask & 4) != 0) t._JournalPostedId = (int)c.R.readNum();
            if ((mask & 8) != 0) t._DocumentRef = (int)c.R.readNum();
            if ((mask & 16) != 0) t._Invoice = (int)c.R.readNum();
            t._AmountCent = c.R.readNum();
            if ((mask & 32) != 0) t._TransType = c.R.readString();
            if (!accountFirst && (mask & 64) != 0) t._Account = c.R.readString();
            t._VoucherLine = (int)c.R.readNum();
            if ((mask & 128) != 0) (t._DCType, t._DCAccount) = ((GLTransRefType)c.R.readByte(), c.R.readString());
            if ((mask & 256) != 0) t.JourRowId = (t.JournalId = (int)c.R.readNum()) != 0 ? (int)c.R.readNum() : 0;
            return t;
        }

        /// <summary>The stored posting a settlement names: an unposted journal line (journal id and row id) or a GL transaction.</summary>
        static TorlatecBaseEntity Posting(Call c, GLTrans p)
        {
            return p.JournalId != 0 ? JournalLine(c, p.JournalId, p.JourRowId) : VoucherTrans(c, p._Date, p._Voucher, p._JournalPostedId, p._VoucherLine, p._Account).FirstOrDefault();
        }

        /// <summary>
        /// Settles each bank line with its postings (none: its settlement is removed): the GL postings are reconciled
        /// against it and it takes the first one's voucher, the sum and the reconciled flag; a journal line puts it in journal.
        /// </summary>
        static ErrorCodes SettleBank(Call c, List<(BankStatementLine Line, TorlatecBaseEntity With)> pairs)
        {
            foreach (var g in pairs.GroupBy(p => p.Line))
            {
                var l = g.Key;
                Unsettle(c, l);
                foreach (var j in g.Select(p => p.With).OfType<GLDailyJournalLine>())
                {
                    Entities.Set(j, "_BankStatementLine", l.LineNumber);
                    l._InJournal = true;
                }
                var trans = g.Select(p => p.With).OfType<GLTrans>().ToList();
                if (trans.Count == 0)
                    continue;
                trans.ForEach(t => (t._Reconciled, t.BankStatementLine) = (true, l.LineNumber));
                (l._Voucher, l._JournalPostedId, l._VoucherLine, l._SumMarkedCent) = (trans[0]._Voucher, trans[0]._JournalPostedId, trans[0]._VoucherLine, trans.Sum(t => t._AmountCent));
                Entities.Set(l, "_Flags", (byte)((byte)Entities.Get(l, "_Flags") | 64));
            }
            return ErrorCodes.Succes;
        }

        /// <summary>Removes a bank line's settlement: the GL postings reconciled against it are no longer.</summary>
        static void Unsettle(Call c, BankStatementLine l)
        {
            if (!l._Reconciled)
                return;
            foreach (var t in c.Table("GLTrans").OfType<GLTrans>().Where(t => t._Reconciled && t.BankStatementLine == l.LineNumber))
                (t._Reconciled, t.BankStatementLine) = (false, 0);
            (l._Voucher, l._JournalPostedId, l._VoucherLine, l._SumMarkedCent) = (0, 0, 0, 0);
            Entities.Set(l, "_Flags", (byte)((byte)Entities.Get(l, "_Flags") & ~64));
        }

        /// <summary>
        /// Copies the bank lines neither in a journal nor settled into the journal: a line between the bank's account and
        /// the line's account (the bank as offset account when asOffset), numbered on, with new vouchers when asked.
        /// </summary>
        static ErrorCodes ToJournal(Call c, BankStatement bank, string journal, IEnumerable<BankStatementLine> lines, bool asOffset, bool addVoucher)
        {
            return ToJournal(c, journal, lines.Where(l => !l._InJournal && !l._Reconciled).ToList(), addVoucher, (n, l) =>
            {
                (n._Account, n._AccountType, n._OffsetAccount, n._OffsetAccountType) = asOffset ? (l._Account, l._AccountType, bank._Account, (byte)0) : (bank._Account, (byte)0, l._Account, l._AccountType);
                var amount = asOffset ? -l._Amount : l._Amount;
                (n._Debit, n._Credit, n._Date, n._Text, n._TransType, n._Invoice, n._Vat) = (Math.Max(amount, 0), Math.Max(-amount, 0), l._Date, l._JournalText ?? l._Text, l._TransType ?? bank._TransType, l._Invoice, l._Vat);
                for (int i = 1; i <= 5; i++)
                    Entities.Set(n, "_Dim" + i, Entities.Get(l, "_Dim" + i) ?? Entities.Get(bank, "_Dim" + i));
                Entities.Set(n, "_BankStatementLine", l.LineNumber);
                l._InJournal = true;
            });
        }

        /// <summary>A new line in the named GL daily journal for each of todo, filled by fill, numbered on, with new vouchers when asked.</summary>
        static ErrorCodes ToJournal<T>(Call c, string journal, List<T> todo, bool addVoucher, Action<GLDailyJournalLine, T> fill)
        {
            if (journal == null)
                return ErrorCodes.KeyIsEmpty;
            var j = ByKey(c, "GLDailyJournal", journal);
            if (j == null)
                return ErrorCodes.CouldNotFind;
            if (todo.Count == 0)
                return ErrorCodes.NoLinesFound;
            var old = Select(c, "GLDailyJournalLine", new[] { j }).Cast<GLDailyJournalLine>().ToList();
            var lineNo = old.Select(l => l._LineNumber).DefaultIfEmpty(0).Max();
            var voucher = c.Table("GLTrans").OfType<GLTrans>().Select(t => t._Voucher).Concat(old.Select(l => l._Voucher)).DefaultIfEmpty(0).Max();
            foreach (var x in todo)
            {
                var n = (GLDailyJournalLine)Entities.Create("GLDailyJournalLine");
                n.SetMaster(j);
                fill(n, x);
                (n._LineNumber, n._Voucher) = (++lineNo, addVoucher ? ++voucher : 0);
                c.Store.Add(c.CompanyId, n);
            }
            return ErrorCodes.Succes;
        }

        /// <summary>Stores GL or debtor/creditor transactions under a new GLDailyJournalPosted and returns its id (0: none to store).</summary>
        static int Book(Call c, string comment, List<TorlatecBaseEntity> trans)
        {
            if (trans.Count == 0)
                return 0;
            var id = Entities.GetRowId(NewPosted(c, "GLDailyJournalPosted", comment, 0, trans.Select(t => D(t, "_Date")).ToList()));
            foreach (var t in trans)
            {
                Entities.Set(t, "_JournalPostedId", id);
                c.Store.Add(c.CompanyId, t);
            }
            return id;
        }

        /// <summary>s account (0 = a range follows), SmallDate from, SmallDate to, dimension parameters (skipDims), s journal, s from account, s to account.</summary>
        static Func<TorlatecBaseEntity, bool> GLTransFilter(Call c, Action<Call> skipDims)
        {
            var account = c.R.readString();
            var from = Streaming.readSmallDate(c.R);
            var to = Streaming.readSmallDate(c.R);
            string fromAcc = null, toAcc = null;
            if (account == null)
            {
                skipDims(c);
                c.R.readString(); // journal
                fromAcc = c.R.readString();
                toAcc = c.R.readString();
            }
            return r => (account == null ? KeyInRange(S(r, "Account"), fromAcc, toAcc) : S(r, "Account") == account) && InRange(D(r), from, to);
        }

        static int AccountRowId(Call c, string account)
        {
            var a = ByKey(c, "GLAccount", account);
            return a != null ? Entities.GetRowId(a) : 0;
        }

        /// <summary>Dimension parameters as a list: per dimension its number and values, a 0 byte, the detail mask.</summary>
        static void SkipDimParms(Call c)
        {
            while (c.R.readByte() != 0)
                for (var n = StreamingManager.readShortId(c.R); n > 0; n--) StreamingManager.readShortId(c.R);
            c.R.readNum();
        }

        /// <summary>Dimension parameters one by one: the five dimension values (-1 = any).</summary>
        static void SkipDims(Call c)
        {
            for (int i = 0; i < 5; i++) c.R.readNum();
        }

        /// <summary>
        /// SmallDate from, SmallDate to: per account the debit and credit of the stored GL transactions in the period;
        /// the account number is sent only for an account not in the chart (Format adds such an account by it).
        /// With skipDims, the dimension parameters it skips are followed by the account RowIds asked for (none = all);
        /// without, all accounts are summed.
        /// </summary>
        static object Totals(Call c, Action<Call> skipDims)
        {
            var from = Streaming.readSmallDate(c.R);
            var to = Streaming.readSmallDate(c.R);
            List<long> accounts = null;
            if (skipDims != null)
            {
                skipDims(c);
                var count = c.R.readNum();
                if (count > 0)
                    accounts = Enumerable.Range(0, (int)count).Select(i => c.R.readNum()).ToList();
            }
            var sums = c.Table("GLTrans").OfType<GLTrans>().Where(t => InRange(t._Date, from, to) && (accounts == null || accounts.Contains(AccountRowId(c, t._Account)))).GroupBy(t => t._Account)
                .Select(g => new Wire(new FinancialBalance(), w =>
                {
                    var id = AccountRowId(c, g.Key);
                    w.writeByte(1 | 2 | 4 | 16); // debit, credit, base amount, number and name (null for a chart account)
                    w.writeNum(id);
                    w.writeNum(g.Where(t => t._AmountCent > 0).Sum(t => t._AmountCent));
                    w.writeNum(-g.Where(t => t._AmountCent < 0).Sum(t => t._AmountCent));
                    w.writeNum(g.Sum(t => t._AmountBaseCent));
                    w.write(id == 0 ? g.Key : null);
                    w.write((string)null);
                }));
            return c.UList(sums.ToList());
        }

        #region GL posting
        /// <summary>byte mode (0 check, 1 post, 2 simulate), GLPostingHeader, list GLPostingLine.</summary>
        static object PostGLLines(Call c)
        {
            var mode = c.R.readByte();
            var header = new GLPostingHeader();
            c.R.ToObject(header);
            var lines = (GLPostingLine[])c.R.ToArray(typeof(GLPostingLine));
            var trans = lines.Select(l =>
            {
                var t = (GLTrans)Entities.Create("GLTrans");
                t._Account = l.Account;
                t._Date = l.Date != DateTime.MinValue ? l.Date : header.Date;
                t._DocumentDate = l.DocumentDate;
                t._Voucher = l.Voucher != 0 ? l.Voucher : header.FixedVoucherNumber;
                t._AmountCent = (long)Math.Round(l.Amount * 100);
                t._AmountCurCent = (long)Math.Round(l.AmountCur * 100);
                t._Qty = l.Qty;
                t._Text = l.Text ?? header.Comment;
                t._TransType = l.TransType ?? header.TransType;
                t._NumberSerie = header.NumberSerie;
                t._Vat = l.Vat;
                t._Project = l.Project;
                t._PrCategory = l.PrCategory;
                t._ReferenceNumber = l.ReferenceNumber;
                t._DocumentRef = l.DocumentRef;
                t._DCType = (GLTransRefType)l.AccountType;
                int inv;
                if (int.TryParse(l.Invoice, out inv))
                    t._Invoice = inv;
                return t;
            }).ToList();
            return PostGL(c, mode, trans, header.Comment, 0);
        }

        /// <summary>
        /// num journal RowId, SmallDate, s comment, byte post (1) / check (0), byte simulation, s, num LinesToPost,
        /// bool AddVoucherNumber, byte 1 + lines | 0. The journal's lines (or those sent) become GL transactions:
        /// debit − credit on the account and the opposite on the offset account.
        /// </summary>
        static object PostGLDailyJournal(Call c)
        {
            var journal = ByRowId(c, "GLDailyJournal", c.R.readNum());
            var date = Streaming.readSmallDate(c.R);
            var comment = c.R.readString();
            var post = c.R.readByte() != 0;
            var simulate = c.R.readByte() != 0;
            c.R.readString();
            var linesToPost = (int)c.R.readNum();
            c.R.readBoolean();
            var sent = c.R.readByte() != 0 ? c.ReadList<GLDailyJournalLine>("GLDailyJournalLine") : null;
            if (journal == null)
                return ErrorCodes.CouldNotFind;
            var stored = Select(c, "GLDailyJournalLine", new[] { journal }).Cast<GLDailyJournalLine>().OrderBy(l => l._LineNumber).ToList();
            IEnumerable<GLDailyJournalLine> lines = sent ?? (IEnumerable<GLDailyJournalLine>)stored;
            if (linesToPost == -1) lines = lines.Where(l => l._Debit != 0);
            else if (linesToPost == -2) lines = lines.Where(l => l._Credit != 0);
            else if (linesToPost > 0) lines = lines.Take(linesToPost);
            var posting = lines.ToList();
            var trans = new List<GLTrans>();
            foreach (var l in posting)
            {
                var amount = l._Debit - l._Credit;
                foreach (var (acc, sign, type) in new[] { (l._Account, 1, l._AccountType), (l._OffsetAccount, -1, l._OffsetAccountType) })
                {
                    if (string.IsNullOrEmpty(acc))
                        continue;
                    var t = (GLTrans)Entities.Create("GLTrans", l);
                    t._Account = acc;
                    t._Date = l._Date != DateTime.MinValue ? l._Date : date;
                    t._AmountCent = (long)Math.Round(sign * amount * 100);
                    t._AmountCurCent = (long)Math.Round(sign * (l._DebitCur - l._CreditCur) * 100);
                    t._TransType = l._TransType;
                    t._DCType = (GLTransRefType)type;
                    t._Dimension1 = l._Dim1; t._Dimension2 = l._Dim2; t._Dimension3 = l._Dim3; t._Dimension4 = l._Dim4; t._Dimension5 = l._Dim5;
                    trans.Add(t);
                }
            }
            var res = PostGL(c, !post ? (byte)(simulate ? 2 : 0) : (byte)1, trans, comment, Entities.GetRowId(journal));
            if (post && res is byte[])
                RemovePosted(c, stored, posting);
            return res;
        }

        /// <summary>bool Simulation, num code, SmallDate, s Comment, num FixedVoucher, num sheet RowId: the sheet's lines become GL transactions.</summary>
        static object PostClosingSheet(Call c)
        {
            var simulate = c.R.readBoolean();
            c.R.readNum();
            var date = Streaming.readSmallDate(c.R);
            var comment = c.R.readString();
            var voucher = (int)c.R.readNum();
            var sheet = ByRowId(c, "GLClosingSheet", c.R.readNum());
            if (sheet == null)
                return ErrorCodes.CouldNotFind;
            var trans = Select(c, "GLClosingSheetLine", new[] { sheet }).Select(l =>
            {
                var t = (GLTrans)Entities.Create("GLTrans", l);
                if (t._Date == DateTime.MinValue) t._Date = date;
                if (t._Voucher == 0) t._Voucher = voucher;
                return t;
            }).ToList();
            return PostGL(c, simulate ? (byte)2 : (byte)1, trans, comment, 0);
        }

        /// <summary>
        /// mode 0: check (nothing stored), 2: the transactions as a simulation, 1: stores them under a new
        /// GLDailyJournalPosted (vouchers numbered on from the highest when 0) and returns its id. A line on a
        /// debtor or creditor is stored as an open post on it, as an invoice is. Check and post refuse
        /// amounts that don't sum to 0 in all, per date or per voucher, and an unknown debtor or creditor.
        /// </summary>
        static object PostGL(Call c, byte mode, List<GLTrans> trans, string comment, int journalId)
        {
            if (trans.Count == 0)
                return ErrorCodes.NoLinesFound;
            if (mode == 2)
                return c.Simulated(trans);
            foreach (var (key, err) in new (Func<GLTrans, object>, ErrorCodes)[] { (t => 0, ErrorCodes.SumNotZero), (t => t._Date, ErrorCodes.DateSumNotZero), (t => (t._Date, t._Voucher), ErrorCodes.VoucherSumNotZero) })
                if (trans.GroupBy(key).Any(g => g.Sum(t => t._AmountCent) != 0))
                    return err;
            if (trans.Any(t => IsDC(t) && ByKey(c, t._DCType == GLTransRefType.Creditor ? "Creditor" : "Debtor", t._Account) == null))
                return ErrorCodes.CouldNotFind;
            if (mode == 0)
                return c.Posted(0);
            var voucher = c.Table("GLTrans").OfType<GLTrans>().Select(t => t._Voucher).DefaultIfEmpty(0).Max();
            var line = 0;
            var stored = trans.Select(t =>
            {
                if (t._Voucher == 0)
                    t._Voucher = voucher + 1;
                t._VoucherLine = ++line;
                if (!IsDC(t))
                    return (TorlatecBaseEntity)t;
                var open = (DCTrans)Entities.Create(TransTable((byte)t._DCType), t);
                open._DueDate = open._Date;
                open._Amount = open._AmountOpen = t._Amount;
                open._AmountCur = open._AmountOpenCur = t._AmountCur;
                open._Open = true;
                return (TorlatecBaseEntity)open;
            }).ToList();
            return c.Posted(Book(c, comment, stored));
        }

        static bool IsDC(GLTrans t) { return t._DCType == GLTransRefType.Debtor || t._DCType == GLTransRefType.Creditor; }
        #endregion

        static object QueryMasterDetail(Call c)
        {
            // child: mode, table, masters (none), where; master: mode, table, masters, where; flags
            var childMode = c.R.readByte();
            var childTable = c.R.readString();
            if ((childMode & 1) != 0) c.ReadRecord(childTable);
            c.ReadMasters();
            var childWhere = c.ReadWhere();
            var masterMode = c.R.readByte();
            var masterTable = c.R.readString();
            if ((masterMode & 1) != 0) c.ReadRecord(masterTable);
            var masters = c.ReadMasters();
            var masterWhere = c.ReadWhere();
            var res = Select(c, masterTable, masters, masterWhere).Select(m => new ZenmeTor.System.TorlatecMasterDetail
            {
                Master = m,
                Details = Select(c, childTable, new[] { m }, childWhere).ToArray(),
            });
            return c.UList(res.ToList());
        }
    }
}
