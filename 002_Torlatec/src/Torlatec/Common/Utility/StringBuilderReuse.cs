/*
 * Keeps a growable char array whose live length is pos and edits it in place, so text can be built
 * without a new string per step; characters past pos are stale leftovers. Instances come from a
 * static ReuseList and go back to it, so Init must run before Create, and Release resets the
 * length before returning the object. ToStringAndRelease does both ends for one-shot use. Every
 * method that adds characters calls SecureSize first to grow the array, and most mutators return
 * this so calls chain.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Torlatec.Common.Utility;

namespace Torlatec.Common.Utility
{
    public class StringBuilderReuse : IReuseClass<StringBuilderReuse>
    {
        /// <summary>
        /// Pool shared by all instances; it stays null until Init runs, so Create fails before
        /// then.
        /// </summary>
        private static ReuseList<StringBuilderReuse> ObjectList;
        private char[] buf;
        /// <summary>
        /// Count of live characters; indexes at or above it hold leftovers from earlier content.
        /// </summary>
        private int pos;

        internal static void Init()
        {
            if (ObjectList == null)
                ObjectList = new ReuseList<StringBuilderReuse>();
        }
        public StringBuilderReuse() { buf = new char[4000]; }
        public StringBuilderReuse(int size) { buf = new char[size]; }

        public void Clear() { pos = 0; }

        /// <summary>
        /// Resets the length and appends Val, so the builder then holds exactly Val, or nothing
        /// when Val is null or empty.
        /// </summary>
        public StringBuilderReuse Clear(string Val) { pos = 0; return Append(Val); }

        public static StringBuilderReuse Create()
        {
            return ObjectList.Create();
        }

        public static StringBuilderReuse Create(string Val)
        {
            var m = Create();
            return m.Append(Val);
        }

        /// <summary>
        /// Only shortens. A Size that is negative or not below the current length leaves the text
        /// as is, so setting Length can never grow it.
        /// </summary>
        public StringBuilderReuse Truncate(int Size)
        {
            if (Size >= 0 && Size < pos)
                pos = Size;
            return this;
        }
        public int Length { get { return pos; } set { Truncate(value); } }

        /// <summary>
        /// The getter reads the raw array without checking against the length, so it can return
        /// stale characters. The setter silently ignores writes outside 0 to Length-1.
        /// </summary>
        public char this[int index]
        {
            get { return buf[index]; }
            set { if (index >= 0 && index < pos) buf[index] = value; }
        }
        public UniLinkedListNode<StringBuilderReuse> node { get; set; }
        /// <summary>
        /// After this call the object belongs to the pool again and Create may hand it to another
        /// caller, so the caller must not use it further.
        /// </summary>
        public void Release()
        {
            pos = 0;
            ObjectList.Release(this);
        }

        /// <summary>
        /// Grows to twice the old capacity plus n, so a 4000-char buffer holding 3990 chars that
        /// needs 20 more becomes 8020 chars. Only the first pos characters are carried over, which
        /// is why a caller whose pos is stale must sync it first.
        /// </summary>
        private void SecureSize(int n)
        {
            if (pos + n <= buf.Length)
                return;

            var old = buf;
            int len = old.Length;
            var newsize = (len << 1) + n;
            buf = new char[newsize];
            Array.Copy(old, buf, Math.Min(pos, len));
        }

        public StringBuilderReuse AppendLineConditional(string Val)
        {
            if (Val != null && Val.Length != 0)
                return Append(Val).AppendLine();
            return this;
        }

        /// <summary>
        /// Adds CRLF only when there is text that does not already end in CRLF, so repeated calls
        /// never stack blank lines.
        /// </summary>
        public StringBuilderReuse AppendLineConditional()
        {
            if (pos == 0 || HasNewlineAtEnd)
                return this;

            return AppendLine();
        }

        public StringBuilderReuse AppendLine(string Val)
        {
            return Append(Val).AppendLine();
        }

        public StringBuilderReuse AppendLine(char Val)
        {
            return Append(Val).AppendLine();
        }
        /// <summary>
        /// Copies at most MaxLen characters from the start of Val; a MaxLen of zero or less appends
        /// nothing.
        /// </summary>
        public StringBuilderReuse AppendMax(string Val, int MaxLen)
        {
            if (Val == null)
                return this;

            int ValLen = Math.Min(Val.Length, MaxLen);

            if (ValLen == 0)
                return this;

            SecureSize(ValLen);
            int OrgPos = pos;
            for (int i = 0; i < ValLen; i++)
                buf[OrgPos + i] = Val[i];

            pos += ValLen;
            return this;
        }
        public StringBuilderReuse Append(string Val)
        {
            if (Val == null)
                return this;

            int ValLen = Val.Length;

            if (ValLen == 0)
                return this;

            SecureSize(ValLen);
            int OrgPos = pos;
            for (int i = 0; i < ValLen; i++)
                buf[OrgPos + i] = Val[i];

            pos += ValLen;
            return this;
        }

        public StringBuilderReuse Append(char Val)
        {
            SecureSize(1);
            buf[pos++] = Val;
            return this;
        }

        /// <summary>
        /// A Size of zero or less appends nothing, because the loop stops before its first write.
        /// </summary>
        public StringBuilderReuse Append(char Val, int Size)
        {
            SecureSize(Size);
            int oldPos = pos;
            while((Size -= 1) >= 0)
                buf[oldPos++] = Val;
            pos = oldPos;
            return this;
        }

        public StringBuilderReuse AppendLine()
        {
            SecureSize(2);
            buf[pos] = '\r'; 
            buf[pos+1] = '\n';
            pos += 2;
            return this;
        }

        public StringBuilderReuse Append(StringBuilderReuse Val)
        {
            SecureSize(Val.pos);
            int count = Val.pos;
            Array.Copy(Val.buf, 0, buf, pos, count);
            pos += count;
            return this;
        }
        /// <summary>
        /// Strips only the space character, not tabs or newlines. For "  ab ", end becomes 4 and
        /// Start 2, "ab" moves to the front and the length becomes 2.
        /// </summary>
        public StringBuilderReuse Trim()
        {
            int end = pos;
            while (end > 0 && buf[end - 1] == ' ')
                end--;

            int Start = 0;
            while (Start < end && buf[Start] == ' ')
                Start++;

            if (Start > 0)
                Array.Copy(buf, Start, buf, 0, end-Start);
            pos = end - Start;
            return this;
        }
        public StringBuilderReuse Remove(int Index, int Size)
        {
            if (Index > pos)
                throw new IndexOutOfRangeException();
            // Shifts the tail left over the removed range; Index and Size are expected to stay
            // within the current length.
            Array.Copy(buf, Index+Size, buf, Index, pos - Index - Size);
            pos -= Size;
            return this;
        }
        public StringBuilderReuse Insert(int Index, string Val)
        {
            if (Index > pos)
                throw new IndexOutOfRangeException();

            var insertSize = Val.Length;
            SecureSize(insertSize);

            // Array.Copy handles the overlapping ranges, moving the tail right by the insert
            // length before Val is written into the gap.
            Array.Copy(buf, Index, buf, Index+insertSize, pos - Index);
            int OrgPos = pos;
            for (int i = 0; i < insertSize; i++)
                buf[Index + i] = Val[i];

            pos += insertSize;
            return this;
        }
        public StringBuilderReuse Insert(int Index, char Val)
        {
            if (Index > pos)
                throw new IndexOutOfRangeException();

            SecureSize(1);
            Array.Copy(buf, Index, buf, Index + 1, pos - Index);
            buf[Index] = Val;

            pos += 1;
            return this;
        }

        public StringBuilderReuse Insert(int Index, StringBuilderReuse Val)
        {
            if (Index > pos)
                throw new IndexOutOfRangeException();

            var insertSize = Val.pos;
            SecureSize(insertSize);

            Array.Copy(buf, Index, buf, Index + insertSize, pos - Index);
            Array.Copy(Val.buf, 0, buf, Index, insertSize);
            pos += insertSize;
            return this;
        }

        /// <summary>
        /// Compacts in one pass: each kept character moves left by the number of characters removed
        /// so far.
        /// </summary>
        public StringBuilderReuse Remove(char Val)
        {
            var oldPos = pos;
            var removed = 0;
            for (int i = 0; i < oldPos; i++)
            {
                if (buf[i] != Val)
                    buf[i - removed] = buf[i];
                else
                    removed++;
            }
            pos -= removed;
            return this;
        }
        public int IndexOf(char Val)
        {
            var sz = pos;
            for (int i = 0; i < sz; i++)
                if (buf[i] == Val)
                    return i;
            return -1;
        }

        public int LastIndexOf(char Val)
        {
            int end = pos;
            while ((--end) >= 0)
                if (buf[end] == Val)
                    return end;
            return -1;
        }

        public int IndexOf(string Val)
        {
            var valLen = Val.Length;
            if (valLen == 0)
                return -1;
            char chVal = Val[0];
            // This is the last start position that still leaves room for the whole value, so buf[k
            // + i] never reads past the live text.
            var sz = pos - valLen + 1;
            for (int i = 0; i < sz; i++)
                if (buf[i] == chVal)
                {
                    int k = 1;
                    for (; k < valLen; k++)
                        if (buf[k + i] != Val[k])
                            break;
                    if (k == Val.Length)
                        return i;
                }
            return -1;
        }

        /// <summary>
        /// Single-pass compaction: on a match, i skips past it and removeCount grows; otherwise the
        /// character moves left by removeCount. For "aXYbXY" minus "XY", both matches are dropped,
        /// 'b' moves to index 1 and the length becomes 2.
        /// </summary>
        public StringBuilderReuse Remove(string Val)
        {
            var removeLen = Val.Length;
            if (removeLen == 0)
                return this;
            if (removeLen == 1)
                return Remove(Val[0]);
            char chVal = Val[0];
            var oldPos = pos;
            var removeCount = 0;
            int i = 0, stop = oldPos - removeLen + 1;
            for (; i < stop; i++)
            {
                if (buf[i] == chVal)
                {
                    int k = 1;
                    for (; k < removeLen; k++)
                        if (buf[k + i] != Val[k])
                            break;
                    if (k == Val.Length)
                    {
                        removeCount += k;
                        i += k - 1;
                        continue;
                    }
                }

                if (removeCount > 0)
                    buf[i - removeCount] = buf[i];
            }

            // The main loop cannot start a match in the last removeLen-1 positions, so those
            // characters move here, along with any left behind when a skip jumped past stop.
            if (removeCount > 0)
                for (; i < oldPos; i++)
                    buf[i - removeCount] = buf[i];
            pos -= removeCount;
            return this;
        }
        public StringBuilderReuse Replace(char OldVal, char NewVal)
        {
            var sz = pos;
            for (int i = 0; i < sz; i++)
                if (buf[i] == OldVal)
                    buf[i] = NewVal;
            return this;
        }

        public StringBuilderReuse Replace(string OldVal, string NewVal)
        {
            var removeLen = OldVal.Length;
            if (removeLen == 0)
                return this;

            if (NewVal == null || NewVal.Length == 0)
                return Remove(OldVal);

            char chVal = OldVal[0];
            var oldPos = pos;
            // Reserves room for one NewVal; each match that is longer than OldVal makes room for
            // the difference again below.
            SecureSize(NewVal.Length);

            // oldPos and stop follow the live length as replacements change it, while pos stays
            // stale until the end.
            for (int i = 0, stop = oldPos - removeLen + 1; i < stop; i++)
            {
                if (buf[i] == chVal)
                {
                    int k = 1;
                    for (; k < removeLen; k++)
                        if (buf[k + i] != OldVal[k])
                            break;

                    if (k == OldVal.Length)
                    {
                        var newValLen = NewVal.Length;
                        if (newValLen > k)
                        {
                            // SecureSize decides room and copy length from pos, so pos is synced
                            // to the current length before growing. Tracing "aXb" with "X"
                            // replaced by "YY": at i 1 the buffer grows, 'b' shifts to index 3,
                            // "YY" fills 1 and 2, and the length becomes 4.
                            pos = oldPos;
                            SecureSize(newValLen - k);
                        }
                        if (newValLen != k)
                            Array.Copy(buf, i + k, buf, i + newValLen, oldPos - i - k);

                        for(int m = 0; m < newValLen; m++)
                            buf[i + m] = NewVal[m];

                        // Skips over the inserted text, so a NewVal that itself contains OldVal is
                        // not replaced again.
                        i += newValLen - 1;
                        oldPos += newValLen - k;
                        stop += newValLen - k;
                    }
                }
            }
            pos = oldPos;
            return this;
        }

        public StringBuilderReuse Replace(string OldVal, StringBuilderReuse NewVal)
        {
            var removeLen = OldVal.Length;
            if (removeLen == 0)
                return this;

            if (NewVal == null || NewVal.pos == 0)
                return Remove(OldVal);

            char chVal = OldVal[0];
            var oldPos = pos;
            SecureSize(NewVal.pos);

            for (int i = 0, stop = oldPos - removeLen + 1; i < stop; i++)
            {
                if (buf[i] == chVal)
                {
                    int k = 1;
                    for (; k < removeLen; k++)
                        if (buf[k + i] != OldVal[k])
                            break;

                    if (k == OldVal.Length)
                    {
                        // Length here is NewVal's pos, so only its live characters are copied in.
                        var newValLen = NewVal.Length;
                        if (newValLen > k)
                        {
                            pos = oldPos;
                            SecureSize(newValLen - k);
                        }
                        if (newValLen != k)
                            Array.Copy(buf, i + k, buf, i + newValLen, oldPos - i - k);

                        Array.Copy(NewVal.buf, 0, buf, i, newValLen);

                        i += newValLen - 1;
                        oldPos += newValLen - k;
                        stop += newValLen - k;
                    }
                }
            }
            pos = oldPos;
            return this;
        }

        /// <summary>
        /// Each value is followed by the separator, and the last separator is cut off afterwards. A
        /// null entry adds nothing but still gets a separator.
        /// </summary>
        public StringBuilderReuse Join(string separator, IList<string> values)
        {
            if (values.Count > 0)
            {
                for (int i = 0; i < values.Count; i++)
                    Append(values[i]).Append(separator);
                pos -= separator.Length;
            }
            return this;
        }

        public StringBuilderReuse Join(string separator, IEnumerable<string> values)
        {
            var oldPos = pos;
            foreach (var value in values)
                Append(value).Append(separator);

            // Cuts the trailing separator only when something was appended, so an empty sequence
            // leaves the text untouched.
            if (oldPos != this.pos)
                this.pos -= separator.Length;

            return this;
        }

        /// <summary>
        /// When Str is already at least Size long, no padding is added, since a negative count
        /// appends nothing.
        /// </summary>
        public StringBuilderReuse PadLeft(string Str, int Size, char Ch)
        {
            return Append(Ch, Size - Str.Length).Append(Str);
        }
        public StringBuilderReuse PadRight(string Str, int Size, char Ch)
        {
            return Append(Str).Append(Ch, Size - Str.Length);
        }

        public StringBuilderReuse Append(long n)
        {
            return AppendNum(n);
        }

        /// <summary>
        /// Values 0 to 9 become one char and 10 to 20 come from the StringSplit.numbers table.
        /// Larger values, and negatives after a leading '-', are written digit by digit from the
        /// right into a 24-byte scratch array. So 123 fills 3, 2, 1 backwards and is appended as
        /// "123".
        /// </summary>
        public StringBuilderReuse AppendNum(long n)
        {
            if (n <= 20)
            {
                if (n < 0)
                {
                    Append('-');
                    n *= -1;
                }
                else if (n <= 9)
                    return Append((char)(n + 48));
                else
                    return Append(StringSplit.numbers[n]); // returns a string from 0 - 20
            }

            byte[] buf = new byte[24];
            int ix = 24;
            for (; n > 0; n = n / 10)
                buf[--ix] = (byte)(48 + (n % 10));

            while (ix < 24)
                Append((char)buf[ix++]);

            return this;
        }

        /// <summary>
        /// Left-pads with '0' to Len characters, counting any sign. For example, 123 with Len 6
        /// gets three zeros and becomes "000123", and -42 with Len 5 becomes "-0042".
        /// </summary>
        public StringBuilderReuse AppendNum0(long n, int Len)
        {
            if (n <= 20)
            {
                if (n < 0)
                {
                    Append('-');
                    Len--;
                    n *= -1;
                }
                else 
                    return PadLeft(StringSplit.numbers[n], Len, '0'); // returns a string from 0 - 20
            }

            byte[] buf = new byte[24];

            int ix = 24;
            for (; n > 0; n = n / 10)
                buf[--ix] = (byte)(48 + (n % 10));

            Append('0', Len - (24 - ix));
            
            while (ix < 24)
                Append((char)buf[ix++]);

            return this;
        }


        public string ToStringAndRelease()
        {
            var str = ToString();
            Release();
            return str;
        }

        /// <summary>
        /// An empty builder returns string.Empty without allocating a new string.
        /// </summary>
        public override string ToString()
        {
            return (pos == 0) ? string.Empty : new string(buf, 0, pos);
        }

        /// <summary>
        /// True only when the last two live characters are '\r' then '\n'; a lone '\n' does not
        /// count.
        /// </summary>
        public bool HasNewlineAtEnd
        {
            get 
            {
                var last = pos - 2;
                if (last < 0)
                    return false;

                return (buf[last] == '\r' && buf[last + 1] == '\n');
            }
        }
        public StringBuilderReuse RemoveLastNewline()
        {
            if (HasNewlineAtEnd)
                pos -= 2;
            return this;
        }
    }
    }
