// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torlatec.Common;
using Torlatec.DataModel;

namespace TorlatecServer
{
    /// <summary>
    /// The dispatch table: method Guid → (name, handler). A handler reads the parameters from Call.R and
    /// returns the reply: byte[] (plain payload, encrypted by the server), ErrorCodes, long, or null.
    /// </summary>
    public static partial class Handlers
    {
        static readonly Dictionary<Guid, (string Name, Func<Call, object> Run)> table = new Dictionary<Guid, (string, Func<Call, object>)>();
        static readonly Guid LoginGuid = new Guid("e8c46c66-ecb0-43b9-b50f-ac61a131d756");

        static void Add(string guid, string name, Func<Call, object> run)
        {
            table.Add(new Guid(guid), (name, run));
        }

        public static string Name(Guid method)
        {
            return table.TryGetValue(method, out var h) ? h.Name : method.ToString();
        }

        /// <summary>Runs the method's handler; unknown methods get NoSucces, calls without a session UserNotLoggedIn.</summary>
        public static object Run(Call c)
        {
            if (!table.TryGetValue(c.Method, out var h))
                return ErrorCodes.NoSucces;
            if (c.Session == null && c.Method != LoginGuid)
                return ErrorCodes.UserNotLoggedIn;
            return h.Run(c);
        }

        static Handlers()
        {
            // Session
            table.Add(LoginGuid, ("Session.Login", Login));
            Add("01e4a552-2fa1-4d9f-9e06-346993e76524", "Session.LogOut", c => { c.Server.EndSession(c.Session); return ErrorCodes.Succes; });
            Add("b5df2709-ed88-466b-a7cc-6aefdcaf20b6", "Session.GetCompanies", GetCompanies);
            Add("dff0430f-dff2-4522-83ed-f33ad3547d4e", "Session.GetCompany", GetCompany);
            // Query / CRUD
            Add("19e8a654-eb75-48c0-bf31-f508ac8db792", "QueryAPI.Query", Query);
            Add("57143cdd-bb58-45cf-830c-e05851cd5836", "CrudAPI.Insert", c => Crud(c, false, Insert));
            Add("32ead3c4-827e-474c-9305-8821c9c7cbbe", "CrudAPI.Update", c => Crud(c, true, Update));
            Add("ba7f3d00-b0cf-44f7-8df1-0cab6c80bb3b", "CrudAPI.Update(modified)", c => Crud(c, false, Update));
            Add("420f8ce2-3e73-482b-8cfd-ffc428660096", "CrudAPI.Read", c => Crud(c, false, Read));
            Add("a52d95b7-7ae7-48a5-8fc4-4720ab29d139", "CrudAPI.Delete", Delete);
            Add("d4175e1c-44fb-42c1-84c6-b71e8e986568", "CrudAPI.MultiCrud", MultiCrud);
            // Inventory
            Add("6633832b-3f2c-46ed-b944-780c9e301c7d", "Inventory.PostingAPI.PostJournal", PostInvJournal);
            AddGeneralLedger();
            AddNumberSeries();
            AddDebtorCreditor();
        }

        #region session
        static object Login(Call c)
        {
            var l = new Torlatec.Common.User.LoginCommon();
            c.R.ToObject(l);
            var key = (int)c.R.readNum();
            var callKey = c.R.readInt64();
            var st = c.Store;
            if (!string.Equals(l.LoginId, st.User._LoginId, StringComparison.OrdinalIgnoreCase) || l.password != st.Password)
                return ErrorCodes.UserOrPasswordIsWrong;

            c.Session = c.Server.NewSession(key, l.compression);
            var w = c.W();
            w.ToStream(st.User);
            w.write(c.Session.Cookie);
            StreamingManager.writeSmallDateTime(BuildTime, w);
            w.writeNum(ServerVersion);
            w.writeNum(l.ClientAPIVersion);           // program version: the API version the client speaks
            w.write(false);                           // no update needed
            w.writeByte0();                           // takecare
            w.write(callKey);
            w.writeNum(st.PreferenceFlags);
            w.write(st.Preference != null);           // the stored UserPreference object follows
            w.write(st.Preference);
            w.write((string)null);                    // MessageUrl
            return Call.Bytes(w);
        }

        /// <summary>The stand-in's version: its assembly's major version, built at the assembly file's time.</summary>
        static int ServerVersion { get { return typeof(Server).Assembly.GetName().Version.Major; } }
        static DateTime BuildTime { get { return File.GetLastWriteTimeUtc(typeof(Server).Assembly.Location); } }

        static object GetCompanies(Call c)
        {
            var standard = c.R.readByte();
            c.R.readByte(); // country
            var uid = c.R.readNum(); // 0 = the logged-in user
            if (uid != 0 && uid != c.Store.User.Uid)
                return ErrorCodes.UserDoesNotExist;
            // Standard (1) and read-only (2) companies are templates the stand-in has none of.
            return c.List(standard == 0 ? c.Store.Companies : new List<Company>());
        }

        static object GetCompany(Call c)
        {
            var name = c.R.readString();
            var comp = c.CompanyId != 0 ? c.Store.GetCompany(c.CompanyId)
                : c.Store.Companies.FirstOrDefault(x => string.Equals(x._Name, name, StringComparison.OrdinalIgnoreCase));
            if (comp == null)
                return ErrorCodes.CouldNotFind;
            var w = c.W();
            WriteCompany(w, comp);
            w.writeNum(0);      // no user-defined fields
            w.writeByte0();     // no user tables
            w.writeNum(0);      // no labels
            w.write(false);     // no AD control
            return Call.Bytes(w);
        }

        /// <summary>The company as one object (ClassId, version, fields) with every field, as for full access.</summary>
        static void WriteCompany(StreamingManagerReuse w, Company comp)
        {
            var v = comp.Version(88);
            w.writeNum(comp.ClassId());
            w.writeNum(v);
            comp.saveFields(w, v, true, Torlatec.Common.User.AccessLevel.FullAccess);
        }
        #endregion

        #region query and crud
        static object Query(Call c)
        {
            var mode = c.R.readByte();
            var name = c.R.readString();
            if ((mode & 1) != 0)
                c.ReadRecord(name); // the select record some tables send along
            var masters = c.ReadMasters();
            var where = c.ReadWhere();
            return c.UList(Select(c, name, masters, where), true);
        }

        /// <summary>The stored records of a table that belong to all masters and pass the filter.</summary>
        internal static List<TorlatecBaseEntity> Select(Call c, string table, IList<TorlatecBaseEntity> masters = null, IList<PropValuePair> where = null)
        {
            var recs = c.Table(table).Where(r => masters == null || masters.All(m => Entities.MatchesMaster(r, m)));
            return Entities.Filter(recs, where).ToList();
        }

        /// <summary>Options byte, the CRUD list, one step per entry; a step returning an error ends the call.</summary>
        static object Crud(Call c, bool pairs, Func<Call, TorlatecBaseEntity, TorlatecBaseEntity, object> step)
        {
            c.R.readByte(); // options
            var echo = new List<TorlatecBaseEntity>();
            var err = Steps(c, c.ReadCrudList(pairs), step, echo);
            return err != null ? (object)err.Value : c.List(echo);
        }

        /// <summary>Runs the step on each { loaded, record } entry and adds the record it returns to echo; the first error ends it.</summary>
        static ErrorCodes? Steps(Call c, List<TorlatecBaseEntity[]> entries, Func<Call, TorlatecBaseEntity, TorlatecBaseEntity, object> step, List<TorlatecBaseEntity> echo)
        {
            foreach (var e in entries)
            {
                var res = step(c, e[0], e[1]);
                if (res is ErrorCodes err)
                    return err;
                echo.Add((TorlatecBaseEntity)res);
            }
            return null;
        }

        static object Insert(Call c, TorlatecBaseEntity loaded, TorlatecBaseEntity rec)
        {
            // a key that is stored already is refused, as the table's unique key does
            if (!string.IsNullOrEmpty((rec as IdKey)?.KeyStr) && c.Store.Find(c.CompanyId, rec) != null)
                return ErrorCodes.RecordExists;
            return c.Store.Add(c.CompanyId, rec);
        }

        static object Update(Call c, TorlatecBaseEntity loaded, TorlatecBaseEntity modified)
        {
            var old = c.Store.Find(c.CompanyId, loaded ?? modified);
            if (old == null)
                return ErrorCodes.CouldNotFind;
            c.Store.Replace(c.CompanyId, old, modified);
            return modified;
        }

        static object Read(Call c, TorlatecBaseEntity loaded, TorlatecBaseEntity rec)
        {
            return (object)c.Store.Find(c.CompanyId, rec) ?? ErrorCodes.CouldNotFind;
        }

        static object Delete(Call c)
        {
            c.R.readByte(); // options
            var res = ErrorCodes.Succes;
            foreach (var e in c.ReadCrudList(false))
            {
                var old = c.Store.Find(c.CompanyId, e[1]);
                if (old == null)
                    res = ErrorCodes.CouldNotFind;
                else
                    c.Store.Remove(c.CompanyId, old);
            }
            return res;
        }

        /// <summary>byte (1 = update pairs), inserts, updates, deletes; echoes the inserted then the updated records.</summary>
        static object MultiCrud(Call c)
        {
            c.R.readByte(); // options
            var pairs = c.R.readByte() == 1;
            var inserts = c.ReadCrudList(false);
            var updates = c.ReadCrudList(pairs);
            var deletes = c.ReadCrudList(false);
            var echo = new List<TorlatecBaseEntity>();
            var err = Steps(c, inserts, Insert, echo) ?? Steps(c, updates, Update, echo);
            if (err != null)
                return err.Value;
            foreach (var e in deletes)
            {
                var old = c.Store.Find(c.CompanyId, e[1]);
                if (old != null)
                    c.Store.Remove(c.CompanyId, old);
            }
            return c.List(echo);
        }
        #endregion

        #region inventory posting
        /// <summary>
        /// SmallDate, bool Simulation, s TransType, s Text, s Comment, num FixedVoucher, num Journal RowId,
        /// byte 1 + lines | byte 0, num LinesToPost. The lines (sent, or the journal's stored lines, at most
        /// LinesToPost) become InvTrans with their cost value (a transfer line two: out of its warehouse, into the
        /// one it goes to) under a new InvJournalPosted, change the stock (InvItemStorage) by their quantity and
        /// leave the journal.
        /// </summary>
        static object PostInvJournal(Call c)
        {
            var date = Streaming.readSmallDate(c.R);
            var simulation = c.R.readBoolean();
            var transType = c.R.readString();
            var text = c.R.readString();
            var comment = c.R.readString();
            var voucher = (int)c.R.readNum();
            var journalId = (int)c.R.readNum();
            var sent = c.R.readByte() != 0 ? c.ReadList<InvJournalLine>("InvJournalLine") : null;
            var linesToPost = (int)c.R.readNum();

            var journal = c.Table("InvJournal").FirstOrDefault(j => Entities.GetRowId(j) == journalId);
            if (journal == null)
                return ErrorCodes.CouldNotFind;
            var stored = Select(c, "InvJournalLine", new[] { journal }).Cast<InvJournalLine>().OrderBy(l => l._LineNumber).ThenBy(l => Entities.GetRowId(l)).ToList();
            IEnumerable<InvJournalLine> lines = sent ?? (IEnumerable<InvJournalLine>)stored;
            if (linesToPost > 0)
                lines = lines.Take(linesToPost);
            var post = lines.ToList();
            if (post.Count == 0)
                return ErrorCodes.NoLinesFound;

            if (simulation)
                return c.Simulated(new TorlatecStreamableEntity[0]);

            var trans = post.SelectMany(l =>
            {
                var t = (InvTrans)Entities.Create("InvTrans", l);
                if (t._Date == DateTime.MinValue)
                    t._Date = date;
                if (t._Text == null)
                    t._Text = text;
                t._CostValueCent = l._CostValue != null ? (long)Math.Round(l._CostValue.Value * 100) : CostCent(c, t._Item, t._Qty, l._CostPrice);
                if (l._WarehouseTo == null && l._LocationTo == null)
                    return new[] { t };
                // a transfer: the quantity leaves the line's warehouse and location and arrives where it goes to
                var to = (InvTrans)Entities.Create("InvTrans", t);
                to._Warehouse = l._WarehouseTo ?? l._Warehouse;
                to._Location = l._LocationTo;
                t._Qty = -t._Qty;
                t._CostValueCent = -t._CostValueCent;
                return new[] { t, to };
            }).ToList();
            var posted = (InvJournalPosted)NewPosted(c, "InvJournalPosted", comment, voucher, trans.Select(t => t._Date).ToList());
            posted._JournalId = journalId;
            var postedId = Entities.GetRowId(posted);

            foreach (var t in trans)
            {
                t._InvJournalPostedId = postedId;
                c.Store.Add(c.CompanyId, t);
                AddStock(c, t);
            }
            RemovePosted(c, stored, post);
            return c.Posted(postedId);
        }

        /// <summary>The cost value in cents of qty of the item: at the cost price given, else at the item's cost price.</summary>
        static long CostCent(Call c, string item, double qty, double? costPrice)
        {
            return (long)Math.Round((costPrice ?? (ByField(c, "InvItem", "Item", item) as InvItem)?._CostPrice ?? 0) * qty * 100);
        }

        /// <summary>Adds a transaction's quantity (sign -1: takes it back) to the stock of its item, warehouse, location and variant.</summary>
        static void AddStock(Call c, InvTrans t, int sign = 1)
        {
            if (string.IsNullOrEmpty(t._Item))
                return;
            var probe = (InvItemStorage)Entities.Create("InvItemStorage", t);
            probe._Qty = 0;
            var st = (InvItemStorage)c.Store.Find(c.CompanyId, probe);
            if (st == null)
                st = (InvItemStorage)c.Store.Add(c.CompanyId, probe);
            st._Qty += sign * t._Qty;
        }

        /// <summary>
        /// Stores a new posted journal of the table (InvJournalPosted, GLDailyJournalPosted, PrJournalPosted):
        /// posted now by the user, with the comment, the voucher, and the count and range of the transactions' dates.
        /// </summary>
        static TorlatecBaseEntity NewPosted(Call c, string table, string comment, int voucher, IList<DateTime> dates)
        {
            var posted = Entities.Create(table);
            Entities.Set(posted, "_Posted", DateTime.Now);
            Entities.Set(posted, "_PostedBy", c.Store.User._Name);
            Entities.Set(posted, "_PostedByUser", c.Store.User.Uid);
            Entities.Set(posted, "_Comment", comment);
            Entities.Set(posted, "_Voucher", voucher);
            Entities.Set(posted, "_Lines", dates.Count);
            Entities.Set(posted, "_DateMin", dates.Min());
            Entities.Set(posted, "_DateMax", dates.Max());
            return c.Store.Add(c.CompanyId, posted);
        }

        /// <summary>Removes from the store the journal lines that were posted: the stored line itself, or the stored line with the sent line's RowId.</summary>
        static void RemovePosted<T>(Call c, List<T> stored, IEnumerable<T> posted) where T : class
        {
            foreach (var l in posted)
            {
                var old = stored.FirstOrDefault(s => s == l || (Entities.GetRowId(l) != 0 && Entities.GetRowId(s) == Entities.GetRowId(l)));
                if (old != null)
                    c.Store.Remove(c.CompanyId, (TorlatecBaseEntity)(object)old);
            }
        }
        #endregion
    }
}
