// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Torlatec.Common;
using Torlatec.DataModel;

namespace TorlatecServer
{
    /// <summary>
    /// Reflection over the library's record classes: which class a table name is read into, member access by
    /// name (property, "_" field or field), RowId, master keys and the query filters (PropValuePair).
    /// </summary>
    public static class Entities
    {
        static readonly Assembly Lib = typeof(Company).Assembly;
        static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();
        static readonly ConcurrentDictionary<(Type, string), MemberInfo> members = new ConcurrentDictionary<(Type, string), MemberInfo>();
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The class a table is read into: the library's client class (Torlatec.ClientTools.DataModel.NameClient)
        /// when it derives from the base record, otherwise the base record Torlatec.DataModel.Name. A client class
        /// name ("DebtorClient") is accepted too.
        /// </summary>
        public static Type RecordType(string name)
        {
            return types.GetOrAdd(name, n =>
            {
                var t = Lib.GetType("Torlatec.DataModel." + n) ?? Lib.GetType("Torlatec.ClientTools.DataModel." + n)
                    ?? Lib.GetTypes().FirstOrDefault(x => x.Name == n && typeof(TorlatecStreamableEntity).IsAssignableFrom(x));
                if (t == null)
                    throw new ArgumentException("Unknown record type " + n);
                var client = Lib.GetType("Torlatec.ClientTools.DataModel." + n + "Client");
                if (client != null && t.IsAssignableFrom(client) && !client.IsAbstract && client.GetConstructor(Type.EmptyTypes) != null)
                {
                    try { Activator.CreateInstance(client); return client; }
                    catch (Exception) { }
                }
                return t;
            });
        }

        /// <summary>A new record of the table, with the fields of "from" (when given) copied by name.</summary>
        public static TorlatecBaseEntity Create(string name, object from = null)
        {
            var rec = (TorlatecBaseEntity)Activator.CreateInstance(RecordType(name));
            if (from != null)
                CopyByName(from, rec);
            return rec;
        }

        /// <summary>The table name of a record (its BaseEntityType, as the library streams it).</summary>
        public static string TableName(TorlatecBaseEntity rec)
        {
            return rec.BaseEntityType().Name;
        }

        #region members
        static IEnumerable<Type> Hierarchy(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                yield return t;
        }

        static FieldInfo Field(Type t, string name)
        {
            foreach (var h in Hierarchy(t))
            {
                var f = h.GetField(name, Inst | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Property Name (with a getter), else field _Name, else field Name; a leading "_" on the name is taken
        /// as a field name.
        /// </summary>
        public static MemberInfo Member(Type t, string name)
        {
            return members.GetOrAdd((t, name), k =>
            {
                var n = k.Item2;
                if (n.StartsWith("_"))
                    return (MemberInfo)Field(k.Item1, n) ?? Member(k.Item1, n.Substring(1));
                var p = Property(k.Item1, n);
                if (p != null && p.CanRead && p.GetIndexParameters().Length == 0)
                    return p;
                return (MemberInfo)Field(k.Item1, "_" + n) ?? Field(k.Item1, n);
            });
        }

        /// <summary>The most derived public instance property of that name (a "new" property hides the base one).</summary>
        static PropertyInfo Property(Type t, string name)
        {
            return Hierarchy(t).Select(h => h.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)).FirstOrDefault(x => x != null);
        }

        public static Type MemberType(MemberInfo m)
        {
            return m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType;
        }

        public static object Get(object o, MemberInfo m)
        {
            return m is PropertyInfo p ? p.GetValue(o) : ((FieldInfo)m).GetValue(o);
        }

        public static object Get(object o, string name)
        {
            var m = Member(o.GetType(), name);
            return m != null ? Get(o, m) : null;
        }

        /// <summary>
        /// Sets a member by name, converting the value to the member's type: property with a setter, else the
        /// "_" field, else the field.
        /// </summary>
        public static bool Set(object o, string name, object value)
        {
            var t = o.GetType();
            var p = Property(t, name);
            if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
            {
                try { p.SetValue(o, Convert(value, p.PropertyType)); return true; }
                catch (Exception) { }
            }
            var f = Field(t, "_" + name) ?? Field(t, name);
            if (f == null)
                return false;
            f.SetValue(o, Convert(value, f.FieldType));
            return true;
        }

        public static object Convert(object value, Type to)
        {
            if (value == null)
                return to.IsValueType && Nullable.GetUnderlyingType(to) == null ? Activator.CreateInstance(to) : null;
            var u = Nullable.GetUnderlyingType(to) ?? to;
            if (u.IsInstanceOfType(value))
                return value;
            if (u.IsEnum)
            {
                if (value is string s)
                    return Enum.Parse(u, s, true);
                return Enum.ToObject(u, System.Convert.ChangeType(value is Enum ? System.Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value, Enum.GetUnderlyingType(u), CultureInfo.InvariantCulture));
            }
            if (value is Enum)
                value = System.Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            if (u == typeof(DateTime) && value is string ds)
                return DateTime.Parse(ds, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
        }

        static FieldInfo RowIdField(Type t)
        {
            return Field(t, "_RowId");
        }

        public static int GetRowId(object rec)
        {
            if (rec is IRowId r)
                return r.RowId;
            var f = RowIdField(rec.GetType());
            return f != null ? (int)f.GetValue(rec) : 0;
        }

        public static bool HasRowId(object rec)
        {
            return RowIdField(rec.GetType()) != null || Property(rec.GetType(), "RowId")?.CanWrite == true;
        }

        public static void SetRowId(object rec, int id)
        {
            var f = RowIdField(rec.GetType());
            if (f != null)
                f.SetValue(rec, id);
            else
            {
                var p = Property(rec.GetType(), "RowId");
                if (p != null && p.CanWrite)
                    p.SetValue(rec, id);
            }
        }

        /// <summary>The instance fields of a record class (private ones of base classes included).</summary>
        public static IEnumerable<FieldInfo> Fields(Type t)
        {
            return Hierarchy(t).SelectMany(h => h.GetFields(Inst | BindingFlags.DeclaredOnly)).Where(f => !f.Name.StartsWith("<") && !f.IsInitOnly);
        }

        /// <summary>
        /// Copies every field of "to" that "from" has under the same name (numbers and enums converted),
        /// except RowId and CompanyId.
        /// </summary>
        public static void CopyByName(object from, object to)
        {
            foreach (var f in Fields(to.GetType()))
            {
                if (f.Name == "_RowId" || f.Name == "_CompanyId")
                    continue;
                var ff = Field(from.GetType(), f.Name);
                if (ff == null)
                    continue;
                var v = ff.GetValue(from);
                try
                {
                    if (v == null || f.FieldType.IsInstanceOfType(v))
                        f.SetValue(to, v);
                    else if (v is IConvertible)
                        f.SetValue(to, Convert(v, f.FieldType));
                }
                catch (Exception) { }
            }
        }
        #endregion

        #region masters
        /// <summary>
        /// True when the record belongs to the master: the master key fields are the fields that SetMaster
        /// gives a fresh record of this class (ids ending in "Id" and strings equal to the master's key); the
        /// record must hold the same values there. Records that are not children match any master. Order lines
        /// (debtor, creditor) are joined to their order by order number, as the server keys them.
        /// </summary>
        public static bool MatchesMaster(TorlatecBaseEntity rec, TorlatecBaseEntity master)
        {
            if (rec is DCOrderLine line && master is DCOrder order)
                return line._OrderNumber == order._OrderNumber;
            if (!(rec is TorlatecChildEntity))
                return true;
            var t = rec.GetType();
            var probe = (TorlatecChildEntity)Activator.CreateInstance(t);
            var blank = Activator.CreateInstance(t);
            probe.SetMaster(master);
            var key = (master as IdKey)?.KeyStr;
            foreach (var f in Fields(t))
            {
                if (f.Name == "_RowId" || f.Name == "_CompanyId")
                    continue;
                var pv = f.GetValue(probe);
                if (Equals(pv, f.GetValue(blank)))
                    continue;
                bool isKey = (pv is int i && i != 0 && f.Name.EndsWith("Id")) || (pv is string s && key != null && s == key);
                if (isKey && !Equals(pv, f.GetValue(rec)))
                    return false;
            }
            return true;
        }
        #endregion

        #region filters
        /// <summary>
        /// Applies a query's PropValuePairs: filter pairs (And/Or) per field, a pair marked Or joins the group
        /// of the pair before it, groups are and-ed; then OrderBy, Skip and Take. Other kinds (SQL where
        /// clauses, parameters, grouping) are not evaluated.
        /// </summary>
        public static IEnumerable<TorlatecBaseEntity> Filter(IEnumerable<TorlatecBaseEntity> recs, IList<PropValuePair> pairs)
        {
            if (pairs == null || pairs.Count == 0)
                return recs;
            var groups = new List<List<PropValuePair>>();
            foreach (var p in pairs)
            {
                if (p == null || p.Nodetype > SelectType.CompareOp || p.OrList == null || p.OrList.Count == 0 || string.IsNullOrEmpty(p.Prop))
                    continue;
                if (p.Nodetype == SelectType.Or && groups.Count > 0)
                    groups[groups.Count - 1].Add(p);
                else
                    groups.Add(new List<PropValuePair> { p });
            }
            var res = recs.Where(r => groups.All(g => g.Any(p => Matches(r, p))));
            foreach (var p in pairs.Where(p => p != null && p.Nodetype == SelectType.OrderBy).Reverse())
            {
                var pp = p;
                res = pp.Descending ? res.OrderByDescending(r => Get(r, pp.Prop) as IComparable) : res.OrderBy(r => Get(r, pp.Prop) as IComparable);
            }
            foreach (var p in pairs.Where(p => p != null && (p.Nodetype == SelectType.Skip || p.Nodetype == SelectType.Take)))
                res = p.Nodetype == SelectType.Skip ? res.Skip(p.N) : res.Take(p.N);
            return res;
        }

        static bool Matches(TorlatecBaseEntity r, PropValuePair p)
        {
            var m = Member(r.GetType(), p.Prop);
            if (m == null)
                return true; // a field this record class does not have is not filtered on
            var v = Get(r, m);
            var mt = Nullable.GetUnderlyingType(MemberType(m)) ?? MemberType(m);
            Func<PropValueNode, bool> node = n => Compare(v, mt, n) != n.IsNot;
            return p.IsAll ? p.OrList.All(node) : p.OrList.Any(node);
        }

        static bool Compare(object v, Type mt, PropValueNode n)
        {
            if (n.Value == "null")
            {
                bool isNull = v == null || (v is string s0 && s0.Length == 0);
                return n.Opr == CompareOperator.NotEqual ? !isNull : isNull;
            }
            int c;
            switch (n.Opr)
            {
                case CompareOperator.StartsWith: return (v as string ?? "").StartsWith(n.Value ?? "", StringComparison.OrdinalIgnoreCase);
                case CompareOperator.EndsWith: return (v as string ?? "").EndsWith(n.Value ?? "", StringComparison.OrdinalIgnoreCase);
                case CompareOperator.Contains: return (ToText(v) ?? "").IndexOf(n.Value ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
                case CompareOperator.BitWiseAnd: return (ToLong(v) & ToLong(Parse(n.Value, mt))) != 0;
                case CompareOperator.Between:
                case CompareOperator.NotBetween:
                    var inRange = Cmp(v, Parse(n.Value, mt)) >= 0 && Cmp(v, Parse(n.SecundaryValue, mt)) <= 0;
                    return n.Opr == CompareOperator.Between ? inRange : !inRange;
            }
            c = Cmp(v, Parse(n.Value, mt));
            switch (n.Opr)
            {
                case CompareOperator.Equal: return c == 0;
                case CompareOperator.NotEqual: return c != 0;
                case CompareOperator.GreaterThan: return c > 0;
                case CompareOperator.GreaterThanOrEqual: return c >= 0;
                case CompareOperator.LessThan: return c < 0;
                case CompareOperator.LessThanOrEqual: return c <= 0;
            }
            return true;
        }

        static string ToText(object v)
        {
            return v == null ? null : System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static long ToLong(object v)
        {
            if (v == null) return 0;
            if (v is Enum) v = System.Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            return System.Convert.ToInt64(v, CultureInfo.InvariantCulture);
        }

        /// <summary>The filter's text as a value of the member's type (dates as ticks or as text).</summary>
        static object Parse(string s, Type mt)
        {
            if (s == null || mt == typeof(string))
                return s;
            try
            {
                if (mt.IsEnum)
                    return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var e) ? Enum.ToObject(mt, e) : Enum.Parse(mt, s, true);
                if (mt == typeof(DateTime))
                    return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks) ? new DateTime(ticks) : DateTime.Parse(s, CultureInfo.CurrentCulture);
                if (mt == typeof(bool))
                    return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
                return double.Parse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return s;
            }
        }

        static int Cmp(object v, object f)
        {
            if (f is string || v is string || v == null || f == null)
            {
                var a = ToText(v) ?? "";
                var b = ToText(f) ?? "";
                return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            }
            if (v is DateTime dv && f is DateTime df)
                return dv.Date == df.Date && df.TimeOfDay == TimeSpan.Zero ? 0 : dv.CompareTo(df);
            if (v is bool bv && f is bool bf)
                return bv.CompareTo(bf);
            if (v is Enum) v = System.Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            if (f is Enum) f = System.Convert.ChangeType(f, Enum.GetUnderlyingType(f.GetType()));
            try
            {
                return System.Convert.ToDouble(v, CultureInfo.InvariantCulture).CompareTo(System.Convert.ToDouble(f, CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                return string.Compare(ToText(v), ToText(f), StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion
    }
}
