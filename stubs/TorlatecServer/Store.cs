// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Torlatec.Common;
using Torlatec.DataModel;

namespace TorlatecServer
{
    /// <summary>
    /// The stand-in's data: the user, the companies and, per (company, table name), the stored records with
    /// their RowIds. Callers lock Sync around a request.
    /// </summary>
    public class Store
    {
        public readonly object Sync = new object();
        public string Password;
        public User User = new User();
        /// <summary>The user's preferences as the client last sent them (flags and the streamed UserPreference).</summary>
        public long PreferenceFlags;
        public byte[] Preference;
        public readonly List<Company> Companies = new List<Company>();
        /// <summary>The mails EmailAPI.Send was asked to send (the stand-in sends none; it prints them).</summary>
        public readonly List<ZenmeTor.System.EmailAPI.EmailContent> Outbox = new List<ZenmeTor.System.EmailAPI.EmailContent>();
        readonly Dictionary<(int, string), List<TorlatecBaseEntity>> tables = new Dictionary<(int, string), List<TorlatecBaseEntity>>();
        readonly Dictionary<(int, string), int> lastRowId = new Dictionary<(int, string), int>();

        public List<TorlatecBaseEntity> Table(int CompanyId, string TableName)
        {
            List<TorlatecBaseEntity> t;
            if (!tables.TryGetValue((CompanyId, TableName), out t))
                tables.Add((CompanyId, TableName), t = new List<TorlatecBaseEntity>());
            return t;
        }

        /// <summary>The names of the tables stored under the company.</summary>
        public List<string> TableNames(int CompanyId)
        {
            return tables.Keys.Where(k => k.Item1 == CompanyId).Select(k => k.Item2).ToList();
        }

        /// <summary>The stored records of a table as the given class (e.g. Records&lt;InvTrans&gt;).</summary>
        public IEnumerable<T> Records<T>(int CompanyId) where T : TorlatecBaseEntity, new()
        {
            return Table(CompanyId, new T().BaseEntityType().Name).OfType<T>();
        }

        public Company GetCompany(int CompanyId)
        {
            return Companies.FirstOrDefault(c => c.RowId == CompanyId);
        }

        public int NextRowId(int CompanyId, string TableName)
        {
            int id;
            lastRowId.TryGetValue((CompanyId, TableName), out id);
            var max = Table(CompanyId, TableName).Select(r => Entities.GetRowId(r)).DefaultIfEmpty(0).Max();
            id = Math.Max(id, max) + 1;
            lastRowId[(CompanyId, TableName)] = id;
            return id;
        }

        /// <summary>
        /// Stores a new record under the company; a record with a RowId field gets the next RowId, an order
        /// without a number the next order number of its table, and a bank statement line the next line number.
        /// </summary>
        public TorlatecBaseEntity Add(int CompanyId, TorlatecBaseEntity rec)
        {
            var name = Entities.TableName(rec);
            rec.CompanyId = CompanyId;
            if (Entities.HasRowId(rec))
                Entities.SetRowId(rec, NextRowId(CompanyId, name));
            var order = rec as DCOrder;
            if (order != null && order._OrderNumber == 0)
                order._OrderNumber = Table(CompanyId, name).OfType<DCOrder>().Select(o => o._OrderNumber).DefaultIfEmpty(0).Max() + 1;
            if (rec is BankStatementLine line && line.LineNumber == 0)
                Entities.Set(line, "_LineNumber", Table(CompanyId, name).OfType<BankStatementLine>().Select(l => l.LineNumber).DefaultIfEmpty(0).Max() + 1);
            Table(CompanyId, name).Add(rec);
            return rec;
        }

        /// <summary>
        /// The stored record the request names: by RowId when it has one, else by key (IdKey.KeyStr), else the
        /// stored record the class itself counts as equal.
        /// </summary>
        public TorlatecBaseEntity Find(int CompanyId, TorlatecBaseEntity probe)
        {
            var t = Table(CompanyId, Entities.TableName(probe));
            var id = Entities.GetRowId(probe);
            if (id != 0)
                return t.FirstOrDefault(r => Entities.GetRowId(r) == id);
            var key = (probe as IdKey)?.KeyStr;
            if (key != null)
                return t.FirstOrDefault(r => string.Equals((r as IdKey)?.KeyStr, key, StringComparison.OrdinalIgnoreCase));
            return t.FirstOrDefault(r => r.Equals(probe) || probe.Equals(r));
        }

        /// <summary>Puts rec in place of the stored record old (rec keeps old's RowId).</summary>
        public void Replace(int CompanyId, TorlatecBaseEntity old, TorlatecBaseEntity rec)
        {
            var t = Table(CompanyId, Entities.TableName(old));
            if (Entities.HasRowId(rec))
                Entities.SetRowId(rec, Entities.GetRowId(old));
            rec.CompanyId = CompanyId;
            t[t.IndexOf(old)] = rec;
        }

        public bool Remove(int CompanyId, TorlatecBaseEntity rec)
        {
            return Table(CompanyId, Entities.TableName(rec)).Remove(rec);
        }

        /// <summary>
        /// Loads a seed file:
        /// { "user": { "Password": "...", "LoginId": "...", ... },
        ///   "companies": [ { "RowId": 1, "Name": "...", "records": { "TableName": [ { "Field": value, ... } ] } } ] }.
        /// Records are created as the table's library class and filled by member name; "$master": "Table:Field=Value"
        /// attaches a record to a stored master (SetMaster) before it gets its RowId.
        /// </summary>
        public static Store Load(string path)
        {
            var store = new Store();
            var seed = JObject.Parse(File.ReadAllText(path));
            var user = (JObject)seed["user"];
            store.Password = (string)user["Password"];
            foreach (var p in user.Properties().Where(p => p.Name != "Password"))
                Entities.Set(store.User, p.Name, p.Value.ToObject<object>());

            foreach (JObject jc in seed["companies"])
            {
                var comp = new Company();
                foreach (var p in jc.Properties().Where(p => p.Name != "records"))
                    Entities.Set(comp, p.Name, p.Value.ToObject<object>());
                store.Companies.Add(comp);
                var records = (JObject)jc["records"];
                if (records == null)
                    continue;
                foreach (var table in records.Properties())
                    foreach (JObject jr in table.Value)
                    {
                        var rec = Entities.Create(table.Name);
                        rec.CompanyId = comp.RowId;
                        foreach (var p in jr.Properties())
                        {
                            if (p.Name == "$master")
                                ((TorlatecChildEntity)rec).SetMaster(store.FindBy(comp.RowId, (string)p.Value));
                            else if (!Entities.Set(rec, p.Name, p.Value.ToObject<object>()))
                                throw new InvalidDataException(table.Name + " has no member " + p.Name);
                        }
                        store.Add(comp.RowId, rec);
                    }
            }
            return store;
        }

        /// <summary>"Table:Field=Value" → the first stored record of that table whose field has that value.</summary>
        TorlatecBaseEntity FindBy(int CompanyId, string spec)
        {
            var colon = spec.IndexOf(':');
            var eq = spec.IndexOf('=', colon + 1);
            var table = spec.Substring(0, colon);
            var field = spec.Substring(colon + 1, eq - colon - 1);
            var value = spec.Substring(eq + 1);
            var rec = Table(CompanyId, table).FirstOrDefault(r => Convert.ToString(Entities.Get(r, field), System.Globalization.CultureInfo.InvariantCulture) == value);
            if (rec == null)
                throw new InvalidDataException("No master " + spec);
            return rec;
        }
    }
}
