/*
 * Holds one row of user-defined field values as an object array and converts it to and from a
 * compact byte packet. The packet starts with format byte 16 and a value count, then gives each
 * value a one-byte type tag, where 0 marks an empty value, followed by that type's payload.
 * UnpackFieldsObject decodes a packet against the field definitions that GetFieldDef finds for a
 * company and table, reusing each field's LastValue object for repeated values and converting
 * values whose tag differs from the field's type. The two PackFieldsInStreamingManager overloads
 * encode the row either by the declared field types or by the runtime type of each value, and
 * PackFields turns the result into a byte array.
 */
using System;
using Torlatec.Common;
using ZenmeTor.Service;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class TableFieldDataRow : TableFieldDataRowBase
    {
        /// <summary>
        /// Looks up the user field definitions for a table. A CompanyId of 0 means
        /// Company.LastCompany is used instead of a lookup. If no company is found, the
        /// null-conditional gives null, and decoding then runs untyped with no per-field
        /// conversion.
        /// </summary>
        public static TableField[] GetFieldDef(int CompanyId, int TableId)
        {
            if (CompanyId == 0)
                return Company.LastCompany?.GetUserField(TableId);
            else
                return Company.Get(CompanyId)?.GetUserField(TableId);
        }

        /// <summary>
        /// Decodes a packed buffer into this row using the definitions for the given company and
        /// table. A null buffer skips decoding entirely, so _data keeps whatever value the base
        /// class gives it.
        /// </summary>
        public TableFieldDataRow(byte[] buf, int CompanyId, int TableId)
        {
            if (buf != null)
                UnpackFields(buf, GetFieldDef(CompanyId, TableId));
        }

        /// <summary>
        /// Stores the caller's array itself, not a copy, so later changes the caller makes to that
        /// array show up in this row.
        /// </summary>
        public TableFieldDataRow(object[] Values)
        {
            _data = Values;
        }

        void UnpackFields(byte[] buf, TableField[] Fields)
        {
            _data = UnpackFieldsObject(Fields, buf);
        }

        /// <summary>
        /// Decodes a packet into one object per value. With field definitions, the result has
        /// Fields.Length entries, and fields missing from the packet stay null. Without
        /// definitions, it has as many entries as the packet's count. A format byte other than 16
        /// gives null.
        /// </summary>
        public static object[] UnpackFieldsObject(TableField[] Fields, byte[] buf)
        {
            // The reader is released on every exit path below: on the bad-format return, on the
            // unknown-tag return and after the loop.
            var b = UnistreamReuse.Create(buf);

            var UnpackVersion = b.readByte();
            if (UnpackVersion != 16)
            {
                b.GetInternalArrayAndRelease();
                return null;
            }
            object[] Values;
            // The stored count can differ from the current number of fields. If the packet holds
            // more values than there are definitions, the extra values are never read, because
            // reading stops once every field has a value.
            int readFields = (int)b.readNum();
            if (Fields != null)
            {
                Values = new object[Fields.Length];
                if (readFields > Fields.Length)
                    readFields = Fields.Length;
            }
            else
                Values = new object[readFields];
            // Any exception while reading, such as a truncated buffer, ends decoding silently. The
            // values read so far are returned, and the rest stay null.
            try
            {
                // Field and Fieldtype live outside the loop. With a null Fields they stay null and
                // 255, so every branch keyed on Fieldtype is skipped, and the LastValue reuse and
                // the conversion block below never run.
                TableField Field = null;
                byte Fieldtype = 255;
                for (int idx = 0; idx < readFields; idx++)
                {
                    var RecievedType = b.readByte();
                    // Tag 0 marks an empty value. It has no payload, so the entry is left null and
                    // the reader moves to the next tag.
                    if (RecievedType != 0)
                    {
                        object LastValue = null;
                        if (Fields != null)
                        {
                            // LastValue holds the value this field decoded most recently. Equal
                            // values in later rows reuse that object instead of boxing a new one.
                            Field = Fields[idx];
                            LastValue = Field.LastValue;
                            Fieldtype = Field.fieldtype;
                        }
                        object value;
                        switch (RecievedType)
                        {
                            case 1: // String
                            case 9: // UserInstance
                                string s;
                                // A field declared as type 9 reads its payload through the field's
                                // GetInstance, whether the tag is 1 or 9. Any other field reads a
                                // plain string and passes the field's previous string to
                                // readString.
                                if (Fieldtype == 9)     // must for speed for userfields of Grid
                                    s = Field.GetInstance(b);
                                else
                                    s = b.readString(LastValue as string);
                                if (Fieldtype == 1 || Fieldtype == 9) // must for speed for userfields of Grid
                                    Field.LastValue = s;
                                value = s;
                                break;
                            case 2: // Bool
                                // A bool has no payload. The presence of tag 2 means true, because
                                // the packers write false as tag 0.
                                value = IdObject.get(true);
                                break;
                            case 3: // Amount (long) : integer
                            case 10: // Instance
                                long m = b.readNum();
                                // Tags 3 and 10 both carry a single number. Reuse only happens
                                // when the field is declared as type 3 or 10, which guarantees
                                // that LastValue, when set, is a boxed long and the cast is valid.
                                if (Fieldtype == 3 || Fieldtype == 10)
                                {
                                    if (LastValue != null && (long)LastValue == m)
                                        value = LastValue; // to optimize for memory, instead of creating a new instance of long
                                    else
                                        Field.LastValue = value = IdObject.get(m);
                                }
                                else
                                    value = IdObject.get(m);
                                break;
                            // The payload is a whole number of hundredths. For example, a stored
                            // 1250 is read back as 12.5 and 7 as 0.07.
                            case 4: // Amount (double), always in money currency, => we saved it as long, devided by 100, this version will never return integer
                                double d;
                                d = b.readNum() / 100d;
                                // Type 4 and type 7 fields both keep a double in LastValue, so
                                // either field type can share the cached object.
                                if (Fieldtype == 4 || Fieldtype == 7)
                                {
                                    if (LastValue != null && ((double)LastValue) == d)
                                        value = LastValue;
                                    else
                                        Field.LastValue = value = IdObject.get(d);
                                }
                                else
                                    value = IdObject.get(d);
                                break;
                            // The payload is a raw double. PackFieldsInStreamingManager uses this
                            // tag when a value cannot be stored exactly as hundredths.
                            case 7: // Percent or qty (double) // we dont save percent or qty as long since the delta can be too high for long, chache memory efficiency for percent and qty columns
                                d = b.readDouble();
                                if (Fieldtype == 7 || Fieldtype == 4)
                                {
                                    if (LastValue != null && (double)LastValue == d)
                                        value = LastValue;
                                    else
                                        Field.LastValue = value = IdObject.get(d);
                                }
                                else
                                    value = IdObject.get(d);
                                break;
                            case 8: // Single / float
                                float f;
                                f = b.readSingle();
                                if (Fieldtype == 8)
                                {
                                    if (LastValue != null && ((float)LastValue) == f)
                                        value = LastValue;
                                    else
                                        Field.LastValue = value = IdObject.get(f);
                                }
                                else
                                    value = IdObject.get(f);
                                break;
                            case 5: // Date
                                DateTime Datetime;
                                Datetime = StreamingManager.readSmallDate(b);
                                if (Fieldtype == 5 || Fieldtype == 6)
                                {
                                    if (LastValue != null && ((DateTime)LastValue) == Datetime)
                                        value = LastValue;
                                    else
                                        Field.LastValue = value = IdObject.get(Datetime);
                                }
                                else
                                    value = IdObject.get(Datetime);
                                break;
                            case 6: // DateTime
                                // The payload holds UTC ticks, which the packers write with
                                // ToUniversalTime. A value outside DateTime's tick range gives
                                // null instead of throwing. A valid value is turned back into
                                // local time.
                                long ticks = b.readInt64();
                                if (ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks)
                                {
                                    Datetime = new DateTime(ticks).ToLocalTime();
                                    if (Fieldtype == 6 || Fieldtype == 5)
                                    {
                                        if (LastValue != null && ((DateTime)LastValue) == Datetime)
                                            value = LastValue;
                                        else
                                            Field.LastValue = value = IdObject.get(Datetime);
                                    }
                                    else
                                        value = IdObject.get(Datetime);
                                }
                                else
                                    value = null;
                                break;
                            // On an unknown tag the payload length is unknown, so nothing after it
                            // can be read. Decoding stops, and the array is returned with this and
                            // every later entry null.
                            default:
                                value = null;
                                b.GetInternalArrayAndRelease();
                                return Values;
                        }
                        Values[idx] = value;

                        // This block runs only when definitions were supplied. It clears values of
                        // fields marked _Delete, and it turns values whose stored tag differs from
                        // the field's current type into that type.
                        if (Field != null)
                        {
                            if (!Field._Delete && value != null)
                            {
                                // Converted values go through their text form. For example, a type
                                // 3 field whose stored tag is 1 with text "42" becomes 42, and
                                // text "0" becomes null.
                                if (Fieldtype != RecievedType)
                                {
                                    long m; double d; float f; DateTime Datetime;
                                    switch (Fieldtype)
                                    {
                                        case 1:     // String
                                            value = value.ToString();
                                            break;
                                        case 9:
                                            value = Field.GetInstance(value.ToString().Trim());
                                            break;
                                        case 2:     // Bool
                                            // Text "1" or "true" (any case) gives true. Otherwise
                                            // the text is looked up in the field's _Format, and
                                            // only a match after its first character counts as
                                            // true. Anything else becomes null.
                                            var str = value.ToString().Trim();
                                            if (str == "1" || String.Compare(str, "true", StringComparison.OrdinalIgnoreCase) == 0)
                                                value = IdObject.get(true);
                                            else if (Field._Format != null)
                                            {
                                                int y = Field._Format.IndexOf(str, StringComparison.OrdinalIgnoreCase);
                                                if (y > 0)
                                                    value = IdObject.get(true);
                                                else
                                                    value = null;
                                            }
                                            else
                                                value = null;
                                            break;
                                        case 3:     // Long
                                        case 10:
                                            // Tags 3 and 10 carry the same number, so a type 3
                                            // field holding a tag 10 value, or the reverse, keeps
                                            // the number unchanged.
                                            switch (RecievedType)
                                            {
                                                case 3:
                                                case 10:
                                                    break;
                                                default:
                                                    // A parsed 0 becomes null, which matches the packers
                                                    // writing 0 as an empty tag.
                                                    m = NumberConvert.ToInt(value.ToString());
                                                    if (m != 0)
                                                        value = IdObject.get(m);
                                                    else
                                                        value = null;
                                                    break;
                                            }
                                            break;
                                        case 4: // double
                                        case 7:
                                            // Tags 4 and 7 both decode to a double, so no
                                            // conversion is needed between these two field types.
                                            switch (RecievedType)
                                            {
                                                case 7:
                                                case 4:
                                                    break;
                                                default:
                                                    if (Double.TryParse(value.ToString(), out d))
                                                    {
                                                        if (d != 0d)
                                                            value = d;
                                                        else
                                                            value = null;
                                                    }
                                                    else
                                                        value = null;
                                                    break;
                                            }
                                            break;
                                        case 8: // Single
                                            // A type 8 field always goes through text, whatever
                                            // its stored tag. For example, a tag 7 value of 2.5
                                            // becomes 2.5f, and NaN or 0 becomes null.
                                            f = NumberConvert.ToFloat(value.ToString());
                                            if (!Single.IsNaN(f) && f != 0)
                                                value = f;
                                            else
                                                value = null;
                                            break;

                                        case 5: // date
                                        case 6: // datetime
                                            // Tags 5 and 6 both decode to a DateTime, so only
                                            // other tags are parsed. A result of DateTime.MinValue
                                            // is treated as an empty value.
                                            switch (RecievedType)
                                            {
                                                case 5:
                                                case 6:
                                                    break;
                                                default:
                                                    Datetime = NumberConvert.ToDate(value.ToString());
                                                    if (Datetime != DateTime.MinValue)
                                                        value = Datetime;
                                                    else
                                                        value = null;
                                                    break;
                                            }
                                            break;
                                        // A field type outside the known set gets null for any
                                        // value whose tag does not match it.
                                        default:
                                            value = null;
                                            break;
                                    }
                                    Values[idx] = value;
                                }
                            }
                            else
                                Values[idx] = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            b.GetInternalArrayAndRelease();
            return Values;
        }

        /// <summary>
        /// Returns null when the row has nothing to write, meaning every value is null, empty or
        /// zero.
        /// </summary>
        public byte[] PackFields(TableField[] Fields)
        {
            return PackFieldsInStreamingManager(Fields)?.ToByteArrayAndExit(0);
        }

        /// <summary>
        /// Encodes the row by each field's declared type. With no definitions, it falls back to the
        /// overload that encodes by runtime type. It returns null when _data is null or when every
        /// value is empty. Otherwise it returns the writer, which the caller then owns.
        /// </summary>
        public StreamingManagerReuse PackFieldsInStreamingManager(TableField[] Fields)
        {
            if (Fields == null)
                return PackFieldsInStreamingManager();

            var Values = _data;
            if (Values == null)
                return null;

            // Values past the last definition are dropped. Trailing nulls are then trimmed. For
            // example, with values [a, null, b, null, null] and five fields, valCount becomes 3,
            // so the reader leaves entries 3 and 4 null.
            int valCount = Math.Min(Values.Length, Fields.Length);
            for (; valCount > 0 && Values[valCount - 1] == null; valCount--) ;
            if (valCount == 0)
                return null;

            // Tracks whether any value produced a payload. If none did, the packet would only
            // record empties, so the writer is released and null is returned.
            bool modified = false;

            var w = StreamingManagerReuse.Create();
            // Format byte 16 is the only format UnpackFieldsObject accepts.
            w.writeByte(16);
            w.writeNum(valCount);
            for (int idx = 0; idx < valCount; idx++)
            {
                var Field = Fields[idx];
                var value = Values[idx];
                if (value == null)
                {
                    w.writeByte0();
                    continue;
                }
                switch (Field.fieldtype)
                {
                    case 1: // string
                    case 9: // UserInstance
                        // Types 1 and 9 are both written with tag 1. On reading, a type 9 field
                        // routes the tag 1 payload through GetInstance. An empty string is written
                        // as tag 0.
                        var StrVal = value.ToString();
                        if (StrVal.Length == 0)
                            w.writeByte0();
                        else
                        {
                            w.writeByte(1);
                            w.writeNotNullStr(StrVal);
                            modified = true;
                        }
                        break;
                    case 2: // Bool
                        if (value is Boolean)
                        {
                            if ((Boolean)value)
                            {
                                w.writeByte(2);
                                modified = true;
                            }
                            else
                                w.writeByte0();
                        }
                        else
                        {
                            var str = value.ToString();
                            // Text other than "1" or "true" (any case) counts as false, and false
                            // is written as tag 0.
                            bool boolval = (str == "1" || String.Compare(str, "true", StringComparison.OrdinalIgnoreCase) == 0);
                            if (boolval)
                            {
                                w.writeByte(2);
                                modified = true;
                            }
                            else
                                w.writeByte0();
                        }
                        break;
                    case 3: // Long
                    case 10: // Instance
                        long v;
                        // Integer types are widened to long, and any other value is parsed from
                        // its text. A result of 0 is written as tag 0, so it reads back as null.
                        if (value is Int64)
                            v = (Int64)value;
                        else if (value is Int32)
                            v = (Int32)value;
                        else if (value is Int16)
                            v = (Int16)value;
                        else if (value is byte)
                            v = (byte)value;
                        else
                            v = NumberConvert.ToInt(value.ToString());

                        if (v != 0)
                        {
                            w.writeByte(3);
                            w.writeNum(v);
                            modified = true;
                        }
                        else
                            w.writeByte0();
                        break;
                    case 4: // double
                        double d;
                        if (value is Double)
                            d = (Double)value;
                        else if (value is Int64)
                            d = (Int64)value;
                        else if (value is Int32)
                            d = (Int32)value;
                        else if (value is Int16)
                            d = (Int16)value;
                        else if (value is byte)
                            d = (byte)value;
                        else
                            d = NumberConvert.ToDouble(value.ToString());

                        // Tag 4 is read back by dividing the stored number by 100, so writeMoney's
                        // output must match that scaling. NaN and 0 are written as empties.
                        if (!Double.IsNaN(d) && d != 0)
                        {
                            w.writeByte(4);
                            StreamingManager.writeMoney(d, w);
                            modified = true;
                        }
                        else
                            w.writeByte0();
                        break;

                    case 7:

                        double dd;
                        if (value is Double)
                            dd = (double)value;
                        else
                            dd = NumberConvert.ToDoubleNoThousandSeperator(value.ToString());

                        if (!(Double.IsNaN(dd) || dd == 0))
                        {
                            // The value is written as tag 4 hundredths when that is exact, and as
                            // a raw double with tag 7 otherwise. For example, 12.5 gives 1250,
                            // which is exact, so it is written as tag 4 with 1250. The value 0.125
                            // gives 12.5, whose long 12 differs, so it is written as tag 7.
                            double scaleNum = (dd * 100d);
                            long longAmount = (long)scaleNum;
                            if (longAmount == scaleNum)
                            {
                                w.writeByte(4);
                                w.writeNum(longAmount);
                            }
                            else
                            {
                                w.writeByte(7);
                                w.write(dd);
                            }
                            modified = true;
                        }
                        else
                            w.writeByte0();
                        break;

                    case 8: // single
                        float f;
                        if (value is Single)
                            f = (Single)value;
                        else
                            f = NumberConvert.ToFloat(value.ToString());

                        // NaN and 0 are both written as tag 0, so they read back as null.
                        if (!(Single.IsNaN(f) || f == 0))
                        {
                            w.writeByte(8);
                            w.write(f);
                            modified = true;
                        }
                        else
                            w.writeByte0();
                        break;

                    case 5: // date
                        DateTime Datetime;
                        // A date accepts a DateTime, a nullable DateTime, a short unpacked by
                        // SmallDate, or parsable text. Failed parsing yields DateTime.MinValue,
                        // which is written as tag 0.
                        if (value is DateTime)
                            Datetime = (DateTime)value;
                        else if (value is DateTime?)
                            Datetime = Torlatec.Common.Utility.Util.Value(value as DateTime?);
                        else if (value is short)
                            Datetime = SmallDate.Unpack((short)value);
                        else if (!DateTime.TryParse(value.ToString(), out Datetime))
                            Datetime = DateTime.MinValue;

                        if (Datetime != DateTime.MinValue)
                        {
                            w.writeByte(5);
                            Streaming.writeSmallDate(Datetime, w);
                            modified = true;
                        }
                        else
                            w.writeByte0();
                        break;

                    case 6: // datetime
                        if (value is DateTime)
                            Datetime = (DateTime)value;
                        else if (value is DateTime?)
                            Datetime = Torlatec.Common.Utility.Util.Value(value as DateTime?);
                        else if (value is short)
                            Datetime = SmallDate.Unpack((short)value);
                        else if (!DateTime.TryParse(value.ToString(), out Datetime))
                            Datetime = DateTime.MinValue;

                        if (Datetime != DateTime.MinValue)
                        {
                            w.writeByte(6);
                            // The value is stored as UTC ticks. The reader converts it back with
                            // ToLocalTime, so a local time comes back as the same local time.
                            w.write(Datetime.ToUniversalTime().Ticks);
                            modified = true;
                        }
                        else
                            w.writeByte0();
                        break;
                }
            }
            if (!modified)
            {
                w.Release();
                return null;
            }
            return w;
        }

        /// <summary>
        /// Encodes the row without definitions, picking each tag from the value's runtime type. The
        /// checks run in this order: bool, integer types, double, float, DateTime, nullable
        /// DateTime, and finally text for any other type. A decimal, for example, is written as its
        /// string form.
        /// </summary>
        public StreamingManagerReuse PackFieldsInStreamingManager()
        {
            var Values = _data;
            if (Values == null)
                return null;

            int valCount = Values.Length;
            // Only trailing nulls are trimmed, and nothing is dropped for length. Nulls in the
            // middle are still written as tag 0 so that later values keep their positions.
            for (; valCount > 0 && Values[valCount - 1] == null; valCount--) ;

            if (valCount == 0)
                return null;

            bool modified = false;

            var w = StreamingManagerReuse.Create();
            w.writeByte(16);
            w.writeNum(valCount);
            for (int idx = 0; idx < valCount; idx++)
            {
                var value = Values[idx];
                if (value == null)
                {
                    w.writeByte0();
                    continue;
                }
                if (value is Boolean)
                {
                    if ((Boolean)value)
                    {
                        w.writeByte(2);
                        modified = true;
                    }
                    else
                        w.writeByte0();
                    continue;
                }
                if (value is Int64 || value is Int32 || value is Int16 || value is Byte)
                {
                    var v = Convert.ToInt64(value);
                    if (v != 0)
                    {
                        w.writeByte(3);
                        w.writeNum(v);
                        modified = true;
                    }
                    else
                        w.writeByte0();
                    continue;
                }
                if (value is Double)
                {
                    var dval = (Double)value;
                    if (!Double.IsNaN(dval) && dval != 0)
                    {
                        // A whole-number double is written as tag 4 through writeMoney, and any
                        // fraction uses tag 7. For example, 3.0 is written as tag 4 and 3.5 as tag
                        // 7.
                        if (dval != Math.Round(dval))
                        {
                            w.writeByte(7);
                            w.write(dval);
                        }
                        else
                        {
                            w.writeByte(4);
                            StreamingManager.writeMoney(dval, w);
                        }
                        modified = true;
                    }
                    else
                        w.writeByte0();
                    continue;
                }
                if (value is Single)
                {
                    var sval = (Single)value;
                    if (!Single.IsNaN(sval) && sval != 0)
                    {
                        w.writeByte(8);
                        w.write(sval);
                        modified = true;
                    }
                    else
                        w.writeByte0();
                    continue;
                }
                if (value is DateTime)
                {
                    var Datetime = (DateTime)value;
                    if (Datetime != DateTime.MinValue)
                    {
                        // A DateTime at exactly midnight is written as a tag 5 small date, and any
                        // other time as tag 6 UTC ticks. For example, a date with a time of 00:00
                        // keeps only its date part.
                        if (Datetime.TimeOfDay == TimeSpan.Zero)
                        {
                            w.writeByte(5);
                            Streaming.writeSmallDate(Datetime, w);
                        }
                        else
                        {
                            w.writeByte(6);
                            w.write(Datetime.ToUniversalTime().Ticks);
                        }
                        modified = true;
                    }
                    else
                        w.writeByte0();
                    continue;
                }
                // A nullable DateTime is handled the same way as a DateTime after Util.Value
                // unwraps it.
                if (value is DateTime?)
                {
                    var Datetime = Torlatec.Common.Utility.Util.Value(value as DateTime?);
                    if (Datetime != DateTime.MinValue)
                    {
                        if (Datetime.TimeOfDay == TimeSpan.Zero)
                        {
                            w.writeByte(5);
                            Streaming.writeSmallDate(Datetime, w);
                        }
                        else
                        {
                            w.writeByte(6);
                            w.write(Datetime.ToUniversalTime().Ticks);
                        }
                        modified = true;
                    }
                    else
                        w.writeByte0();
                    continue;
                }

                // Any other runtime type falls back to its ToString text. Empty text is written as
                // tag 0.
                var v2 = value.ToString();
                if (v2.Length == 0)
                    w.writeByte0();
                else
                {
                    w.writeByte(1);
                    w.writeNotNullStr(v2);
                    modified = true;
                }
            }
            // If no value produced a payload, the pooled writer is released here and null is
            // returned. The caller then has nothing to release.
            if (!modified)
            {
                w.Release();
                return null;
            }
            return w;
        }
    }
}
