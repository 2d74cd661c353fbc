/*
 * Describes one element of a query for the streaming layer: an ordering, a Skip or Take count, a
 * raw where clause, a typed parameter, or a filter on one property whose nodes are alternatives.
 * The static Generete helpers build these pairs, and the string-input overload turns user syntax
 * into PropValueNode entries. saveFields and loadFields must keep the same field order and the
 * same switch on Nodetype. Version 3 differs from version 2 only by an IsAll flag, which is
 * written after the node count when that count is non-zero.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Torlatec.ClientTools;
using Torlatec.Common.Utility;

namespace Torlatec.Common
{
    /// <summary>
    /// One alternative inside a PropValuePair's OrList. Only Value, Opr, SecundaryValue and IsNot
    /// are written by saveFields and restored by loadFields.
    /// </summary>
    public class PropValueNode
    {
        public string Value;
        public object ObjectValue;
        public CompareOperator Opr;
        /// <summary>
        /// Upper bound of a Between or NotBetween range. The parser fills it from input such as
        /// "1..10".
        /// </summary>
        public string SecundaryValue;
        public object SecundaryObjectValue;
        public bool IsNot;
        public bool Invalid;
        public bool AlwaysFalse;
    }

    public class PropValuePair : TorlatecStreamableEntity
    {
        public string Prop;
        public SelectType Nodetype;
        public string Arg, GroupSelect;
        public bool IsAll, NoCheck, Descending;
        public int N;
        public byte type; // filter type, integer, string, date etc 
        public IList<PropValueNode> OrList; // OrList for FilterBuild

        public int Version(int ClientAPIVersion)
        {
            // Clients below API 36 get version 2, which has no IsAll flag on the stream.
            return (ClientAPIVersion < 36) ? 2 : 3;
        }

        public int ClassId() { return 122; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(Prop);
            w.writeByte(type);
            w.writeByte((byte)Nodetype);
            // Only the field that belongs to the node type follows the type byte. Other node types
            // write nothing here, and loadFields uses the same switch to stay aligned.
            switch (Nodetype)
            {
                case SelectType.OrderBy: w.writeByte(Descending ? (byte)1 : (byte)0); break;
                case SelectType.Take:
                case SelectType.Skip: w.writeNum(N); break;
                case SelectType.WhereClause:
                case SelectType.Parameter: w.write(Arg); break;
            }
            // A null OrList is written as count 0.
            var cnt = OrList != null ? OrList.Count : 0;
            w.writeNum(cnt);
            if (cnt > 0)
            {
                // IsAll is written only when there is at least one node and the version is 3 or
                // higher. loadFields tests both conditions in the same way.
                if (SaveVersion >= 3)
                    w.write(IsAll);

                foreach (var pair in OrList)
                {
                    w.write(pair.Value); // for FilterBuild there is no GroupSelect - and we dont support ValueObject here, only value
                    w.writeByte((byte)pair.Opr);
                    w.write(pair.SecundaryValue);
                    w.write(pair.IsNot);
                }
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 2 and 3 can be read.
            if (SavedWithVersion < 2 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);
            Prop = r.readString();
            type = r.readByte();
            Nodetype = (SelectType)r.readByte();
            switch (Nodetype)
            {
                case SelectType.OrderBy: Descending = r.readByte() != 0; break;
                case SelectType.Take:
                case SelectType.Skip: N = (int)r.readNum(); break;
                case SelectType.WhereClause:
                case SelectType.Parameter: Arg = r.readString(); break;
            }
            var cnt = r.readNum();
            // OrList becomes an array of exactly cnt entries, possibly empty, never null. Because
            // it is an array, calling Add on it through IList throws NotSupportedException.
            var orL = new PropValueNode[cnt];
            OrList = orL;
            if (cnt > 0)
            {
                if (SavedWithVersion >= 3)
                    IsAll = r.readByte() != 0;
                for (int i = 0; i < cnt; i++)
                {
                    var pair = new PropValueNode();
                    pair.Value = r.readString();
                    pair.Opr = (CompareOperator)r.readByte();
                    pair.SecundaryValue = r.readString();
                    pair.IsNot = r.readByte() != 0;
                    orL[i] = pair;
                }
            }
        }

        /// <summary>
        /// Each factory sets only the fields that saveFields writes for its node type.
        /// </summary>
        public static PropValuePair GenereteSkipN(int N)
        {
            return new PropValuePair() { Nodetype = SelectType.Skip, N = N };
        }

        public static PropValuePair GenereteTakeN(int N)
        {
            return new PropValuePair() { Nodetype = SelectType.Take, N = N };
        }

        public static PropValuePair GenereteOrderByElement(string PropName, bool Descending)
        {
            return new PropValuePair() { Nodetype = SelectType.OrderBy, Prop = PropName, Descending = Descending };
        }

        public static PropValuePair GenereteWhere(string SQLWhereStatement)
        {
            return new PropValuePair() { Nodetype = SelectType.WhereClause, Arg = SQLWhereStatement };
        }

        /// <summary>
        /// Maps a CLR type to the FilterType byte that is stored in the type field. Nullable forms
        /// are matched only for double, int, long and DateTime. Any type not listed gives 0.
        /// </summary>
        static byte getType(System.Type type)
        {
            if (type == typeof(string))
                return (byte)FilterType.Text;
            else if (type == typeof(double) || type == typeof(double?) || type == typeof(float))
                return (byte)FilterType.Double;
            if (type == typeof(int) || type == typeof(int?) || type == typeof(byte) || type == typeof(short))
                return (byte)FilterType.Integer;
            else if (type == typeof(long) || type == typeof(long?))
                return (byte)FilterType.Long;
            else if (type == typeof(DateTime) || type == typeof(DateTime?))
                return (byte)FilterType.Date;
            else if (type == typeof(bool))
                return (byte)FilterType.Boolean;
            return 0;
        }

        /// <summary>
        /// Returns null when Value is null or cannot be parsed as PropType. For date properties,
        /// Arg holds the parsed value's ToString text instead of the raw input. All other types
        /// keep the input string unchanged.
        /// </summary>
        public static PropValuePair GenereteParameter(string Name, Type PropType, string Value)
        {
            if (Value == null)
                return null;
            var val = Torlatec.Common.Utility.String2Object.Parse(Value, PropType);
            if (val == null)
                return null;
            var type = getType(PropType);
            if (type == (byte)FilterType.Date)
                Value = val.ToString();
            return new PropValuePair() { Nodetype = SelectType.Parameter, Prop = Name, Arg = Value, type = type };
        }

        /// <param name="userInput">syntax: magale; tampere*; *kuopio*; *tre*;</param>
        public static PropValuePair GenereteWhereElements(PropertyInfo Prop, string userInput)
        {
            return GenereteWhereElements(Prop.Name, Prop.PropertyType, userInput);
        }

        /// <summary>
        /// Each ';'-separated element becomes one OR node. Blank elements are skipped, and null
        /// input yields a pair with an empty OrList. If any value or range bound fails to parse as
        /// PropType, the whole call returns null, not a partial filter.
        /// </summary>
        public static PropValuePair GenereteWhereElements(string PropName, Type PropType, string userInput)
        {
            var type = getType(PropType);
            var GrpPair = new PropValuePair() { Prop = PropName, type = type };
            GrpPair.OrList = new List<PropValueNode>();
            if (userInput == null)
                return GrpPair;
            string[] values;
            if (userInput.IndexOf(';') >= 0)
                values = userInput.Split(new char[] { ';' });
            else
                values = new string[] { userInput };

            foreach (var element in values)
            {
                var uService = element.Trim();
                var Len = uService.Length;
                if (Len == 0)
                    continue;
                var isNot = false;
                // A leading '!' is removed and recorded as a negation. Len is decremented so it
                // still matches uService.
                if (uService[0] == '!')
                {
                    isNot = true;
                    Len--;
                    uService = uService.Substring(1, Len);
                }
                CompareOperator opr;
                string str;
                var Pair = new PropValueNode();

                // Dot prefixes and suffixes are checked before the other operators: "..5" gives
                // LessThanOrEqual 5, and "5.." gives GreaterThanOrEqual 5.
                if (Len >= 2 && uService[0] == '.' && uService[1] == '.')
                {
                    str = uService.Substring(2, Len - 2);
                    opr = CompareOperator.LessThanOrEqual;
                }
                else if (Len >= 2 && uService[Len - 1] == '.' && uService[Len - 2] == '.')
                {
                    str = uService.Substring(0, Len - 2);
                    opr = CompareOperator.GreaterThanOrEqual;
                }
                else if (Len >= 2 && uService[0] == '>')
                {
                    // ">=10" gives GreaterThanOrEqual "10", and ">10" gives GreaterThan "10". The
                    // '<' branch below works the same way.
                    if (uService[1] == '=')
                    {
                        str = uService.Substring(2, Len - 2);
                        opr = CompareOperator.GreaterThanOrEqual;
                    }
                    else
                    {
                        str = uService.Substring(1, Len - 1);
                        opr = CompareOperator.GreaterThan;
                    }
                }
                else if (Len >= 2 && uService[0] == '<')
                {
                    if (uService[1] == '=')
                    {
                        str = uService.Substring(2, Len - 2);
                        opr = CompareOperator.LessThanOrEqual;
                    }
                    else
                    {
                        str = uService.Substring(1, Len - 1);
                        opr = CompareOperator.LessThan;
                    }
                }
                else if (Len >= 2 && uService[0] == '*')
                {
                    // "*tre*" gives Contains "tre", and "*kuopio" gives EndsWith "kuopio". Only
                    // the Contains text is lowercased.
                    if (uService[Len - 1] == '*')
                    {
                        str = uService.Substring(1, Len - 2).ToLower();
                        opr = CompareOperator.Contains;
                    }
                    else
                    {
                        str = uService.Substring(1, Len - 1);
                        opr = CompareOperator.EndsWith;
                    }
                }
                else if (Len >= 2 && uService[Len - 1] == '*')
                {
                    // "tampere*" gives StartsWith "tampere".
                    str = uService.Substring(0, Len - 1);
                    opr = CompareOperator.StartsWith;
                }
                else if (Len >= 4)
                {
                    // A range needs at least one character before "..". For "1..10", str is "1",
                    // SecundaryValue is "10" and the operator is Between, or NotBetween when the
                    // element began with '!'.
                    var dotIndex = uService.IndexOf("..");
                    if (dotIndex > 0)
                    {
                        str = uService.Substring(0, dotIndex);
                        opr = isNot ? CompareOperator.NotBetween : CompareOperator.Between;
                        Pair.SecundaryValue = uService.Substring(dotIndex + 2, Len - (dotIndex + 2)).Trim();
                        // The upper bound must parse as PropType, otherwise the whole filter is
                        // rejected. For dates it is replaced by the parsed value's text.
                        var t = String2Object.Parse(Pair.SecundaryValue, PropType);
                        if (t == null) 
                            return null;
                        if (type == (byte)FilterType.Date)
                            Pair.SecundaryValue = t.ToString();
                    }
                    else
                    {
                        str = uService;
                        opr = CompareOperator.Equal;
                    }
                }
                else
                {
                    str = uService;
                    opr = CompareOperator.Equal;
                }

                str = str.Trim();
                // The literal "null" skips parsing so it can be compared as a null value. Every
                // other value must parse as PropType.
                if (str != "null")
                {
                    var val = Torlatec.Common.Utility.String2Object.Parse(str, PropType);
                    if (val == null)
                        return null;
                    if (type == (byte)FilterType.Date)
                        str = val.ToString();
                }

                // Without a range, a negation is folded into the opposite operator: "!>5" becomes
                // LessThanOrEqual 5 with IsNot false. Operators that have no opposite here, such
                // as Contains, StartsWith and EndsWith, keep IsNot true.
                if (isNot && Pair.SecundaryValue == null)
                {
                    isNot = false;
                    switch (opr)
                    {
                        case CompareOperator.Equal: opr = CompareOperator.NotEqual; break;
                        case CompareOperator.GreaterThan: opr = CompareOperator.LessThanOrEqual; break;
                        case CompareOperator.GreaterThanOrEqual: opr = CompareOperator.LessThan; break;
                        case CompareOperator.LessThan: opr = CompareOperator.GreaterThanOrEqual; break;
                        case CompareOperator.LessThanOrEqual: opr = CompareOperator.GreaterThan; break;
                        default: isNot = true; break;
                    }
                }

                Pair.Value = str;
                Pair.Opr = opr;
                Pair.IsNot = isNot;
                GrpPair.OrList.Add(Pair);
            }

            return GrpPair;
        }

        /// <summary>
        /// PropName equal to Value, taken as it stands (no filter syntax is parsed).
        /// </summary>
        public static PropValuePair GenereteWhereElements(string PropName, string Value)
        {
            return GenereteWhereElements(PropName, (object)Value, CompareOperator.Equal);
        }

        /// <summary>
        /// Builds a filter with a single node and the given operator, with no syntax parsing. The
        /// FilterType comes from the runtime type of Value.
        /// </summary>
        public static PropValuePair GenereteWhereElements(string PropName, Object Value, CompareOperator Cmpr)
        {
            string str;
            Type type;

            // A null value is stored as the text "null" with the Text type, which is the same
            // literal the string parser leaves unparsed.
            if (Value == null)
            {
                str = "null";
                type = typeof(string);
            }
            else
            {
                type = Value.GetType();
                if (type == typeof(DateTime) || type == typeof(DateTime?))
                {
                    DateTime date;
                    if (type == typeof(DateTime))
                        date = (DateTime)Value;
                    else
                    {
                        var t = Value as System.Nullable<DateTime>;
                        date = t != null ? t.GetValueOrDefault() : DateTime.MinValue;
                    }
                    var time = date.TimeOfDay;
                    // A date at exactly midnight is written as its tick count unchanged. A date
                    // with a time of day is converted to UTC, moved forward one minute, and then
                    // written as ticks.
                    if (time == TimeSpan.Zero)
                        str = NumberConvert.ToString(date.Ticks);
                    else
                    {
                        var udt = date.ToUniversalTime();
                        udt = udt.AddMinutes(1.0);
                        str = NumberConvert.ToString(udt.Ticks);
                    }
                }
                else
                    str = Convert.ToString(Value);
            }

            var Pair = new PropValuePair() { Prop = PropName, type = getType(type) };
            Pair.OrList = new List<PropValueNode>() { new PropValueNode() { Opr = Cmpr, Value = str } };
            return Pair;
        }
    }
}
