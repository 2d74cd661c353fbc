/*
 * Serializes entities to and from a compact binary format and supplies the primitive encodings
 * that entity field code calls. Clone and Copy deep-copy entities by a round trip through a pooled
 * StreamingManagerReuse: write with ToStream, call SwapFromWriteToRead, read with ToObject or
 * ToArray, then Release to return the buffer. The CreateClass and ToArray overloads decode a
 * received buffer the same way. The static ToStream overloads return the filled stream unreleased,
 * so releasing it falls to the caller. A decoded array ends with a result byte, and zero there
 * marks a truncated query and raises MellezaStreamingError.
 */
using System;
using System.Linq;
using Torlatec.Common.Utility;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;

namespace Torlatec.Common
{
    public class StreamingManager : CustomWriter
    {
        /// <summary>
        /// Raised through RaiseError when the private ToArray finds a zero result byte after the
        /// records.
        /// </summary>
        public static event OnMellezaStreamingError MellezaStreamingError;
        public long Rights; // used to store the user rights when we decode data send by the server
        public long CallCounter;
        public string logArg;
        public int logArgId;
        public int key; // used to call InvokeClient mechanism.
        public int MessageNumber;
        public int n1, LogCount;
        public int ConnectionId;
        public byte CallType;
        public short MethodId;
        public bool NoCompression;
        public bool _doDispose;
        public ErrorCodes Err;

        public object ownerObject;
        public StreamingManagerReuse WorkingCs; // working streams, use instead of ownerObject

        public CustomWriter WriteStream { get { return this; } }
        public CustomReader ReadStream { get { return this; } }

        protected internal int LengthOfBuffer; // used for streams that uses Release method, so that we know length of buffer for de-serialization
        public static class ArrayType { public const int Normal = 88; } // ClientAPIVersion argument of ToArray/CreateClass for a normal reply
#region Static methods  

        /// <summary>
        /// Called from the private ToArray when a reply is marked as truncated; without subscribers
        /// it does nothing.
        /// </summary>
        internal static void RaiseError()
        {
            if (MellezaStreamingError != null)
                MellezaStreamingError();
        }

        public void DisposeBuf()
        { 
            ReleaseBuffer();
        }
        protected StreamingManager() { }

        /// <summary>
        /// The copy is made with the parameterless constructor of the source's runtime type, so
        /// that type must have one.
        /// </summary>
        public static TorlatecBaseEntity Clone(TorlatecBaseEntity obj)
        {
            var newObj = (TorlatecBaseEntity)Activator.CreateInstance(obj.GetType());
            return Copy(obj, newObj);
        }

        /// <summary>
        /// A null source yields null and leaves the target untouched; otherwise the source's
        /// CompanyId selects the pooled stream.
        /// </summary>
        public static TorlatecBaseEntity Copy(TorlatecBaseEntity from, TorlatecBaseEntity to)
        {
            if (from == null)
                return null;
            Copy(from.CompanyId,from, to);
            return to;
        }

        /// <summary>
        /// The class ids are compared first, and a mismatch is passed to IdException.Raise; then
        /// the source's fields are written, the stream is switched to reading, and the same bytes
        /// are loaded into the target before the buffer is released.
        /// </summary>
        public static void Copy(int CompanyId,TorlatecStreamableEntity from, TorlatecStreamableEntity to)
        {
            if (from.ClassId() != to.ClassId())
                IdException.Raise(from.ClassId(), to, -1, 1, 0);
            var cs = StreamingManagerReuse.Create(CompanyId);
            cs.InternalUse = true;
            cs.ToStream(from);
            cs.SwapFromWriteToRead();
            cs.ToObject(to);
            cs.Release();        
        }

        /// <summary>
        /// An empty sequence gives an empty array; otherwise the CompanyId of the first element is
        /// used for the whole list.
        /// </summary>
        public static TorlatecBaseEntity[] Clone(IEnumerable<TorlatecBaseEntity> lst)
        {
            var first = lst.FirstOrDefault();
            if (first == null)
                return new TorlatecBaseEntity[0];
            var CompanyId = first.CompanyId;
            var cs = StreamingManagerReuse.Create(CompanyId);
            cs.InternalUse = true;
            cs.ToStream((System.Collections.Generic.IEnumerable<TorlatecStreamableEntity>)lst, true);
            cs.SwapFromWriteToRead();
            // CreateNewRecords is true here, so fresh instances are filled and the originals in
            // lst are not overwritten.
            var copyToArray = cs.ToArray(lst, true);
            cs.Release();
            return copyToArray;
        }

        /// <summary>
        /// A null buffer or one of 0 or 1 bytes yields a default instance instead of being decoded.
        /// </summary>
        public static TorlatecStreamableEntity CreateClass(Type objectType, byte[] buf, int ClientAPIVersion, int CompanyId)
        {
            if (buf != null && buf.Length > 1)
            {
                var cs = Torlatec.Common.StreamingManagerReuse.Create(CompanyId, 0, buf);
                cs.ClientAPIVersion = ClientAPIVersion;
                var ret = cs.ToObject(objectType);
                cs.Release();
                return ret;
            }
            else
                return (TorlatecStreamableEntity)Activator.CreateInstance(objectType);
        }

        public static TorlatecStreamableEntity CreateClass(Type objectType, byte[] buf, int ClientAPIVersion)
        {
            if (buf != null && buf.Length > 1)
            {
                var cs = Torlatec.Common.StreamingManagerReuse.Create(buf);
                cs.ClientAPIVersion = ClientAPIVersion;
                var ret = cs.ToObject(objectType);
                cs.Release();
                return ret;
            }
            else
                return (TorlatecStreamableEntity)Activator.CreateInstance(objectType);
        }
 
        /// <summary>
        /// No null or length check is made; decoding runs from offset to the end of buf, with
        /// ClientParm stored on the stream for the records to read.
        /// </summary>
        public static TorlatecStreamableEntity[] ToArray(Type objectType, byte[] buf, int offset, int ClientAPIVersion, int CompanyId, object ClientParm)
        {
            var cs = Torlatec.Common.StreamingManagerReuse.Create(buf, offset, buf.Length - offset);
            cs.ClientAPIVersion = ClientAPIVersion;
            cs._CompanyId = CompanyId;
            cs.clientParm = ClientParm;
            var arr = cs.ToArray(objectType);
            cs.Release();
            return arr;
        }

        /// <summary>
        /// A short or null buffer returns a zero-length array whose element type is objectType, so
        /// callers still get a correctly typed array.
        /// </summary>
        public static TorlatecStreamableEntity[] ToArray(Type objectType, byte[] buf, int ClientAPIVersion, int CompanyId)
        {
            if (buf != null && buf.Length > 1)
            {
                var cs = Torlatec.Common.StreamingManagerReuse.Create(CompanyId, 0, buf);
                cs.ClientAPIVersion = ClientAPIVersion;
                var arr = cs.ToArray(objectType);
                cs.Release();
                return arr;
            }
            else
                return (TorlatecStreamableEntity[])Array.CreateInstance(objectType, 0);
        }

        /// <summary>
        /// CreateNewRecords is false, so the records supplied by typelist are loaded in place and
        /// returned in the array.
        /// </summary>
        public static TorlatecBaseEntity[] ToArray(IEnumerable<TorlatecBaseEntity> typelist, byte[] buf, int ClientAPIVersion, int CompanyId)
        {
            if (buf != null && buf.Length > 1)
            {
                var cs = Torlatec.Common.StreamingManagerReuse.Create(CompanyId, 0, buf);
                cs.ClientAPIVersion = ClientAPIVersion;
                cs._CompanyId = CompanyId;
                var arr = cs.ToArray(typelist, false);
                cs.Release();
                return arr;
            }
            else
            {
                // With no buffer to decode, the empty array takes the type of the first supplied
                // record, or the base type when typelist is empty.
                var objectElement = typelist.FirstOrDefault();
                if (objectElement != null)
                    return (TorlatecBaseEntity[])Array.CreateInstance(objectElement.GetType(), 0);
                return new TorlatecBaseEntity[0];
            }
        }

        /// <summary>
        /// This is the current position, so it equals the bytes written only while the position is
        /// still at the end of the writes.
        /// </summary>
        public long WrittenBufSize 
        { 
            get
            {
                return position;
            }
        }

        public void SetPosition(long pos)
        {
            seek(pos, SeekOrigin.Begin);
        }
        public static StreamingManagerReuse ToStream(System.Collections.Generic.IEnumerable<TorlatecStreamableEntity> lst, int ClientAPIVersion, int CompanyId)
        {
            var cs = Torlatec.Common.StreamingManagerReuse.Create(CompanyId);
            cs.ClientAPIVersion = ClientAPIVersion;
            // LogCount keeps the value returned by cs.ToStream; the stream is returned still
            // holding its buffer.
            cs.LogCount = cs.ToStream(lst);
            return cs;
        }
        public static StreamingManagerReuse ToStream<T>(System.Collections.Generic.IEnumerable<T> lst, int ClientAPIVersion,int CompanyId)
        {
            var cs = Torlatec.Common.StreamingManagerReuse.Create(CompanyId);
            cs.ClientAPIVersion = ClientAPIVersion;
            // The cast needs IEnumerable<T> to convert to IEnumerable<TorlatecStreamableEntity>;
            // otherwise an InvalidCastException is thrown.
            cs.LogCount = cs.ToStream((System.Collections.Generic.IEnumerable<TorlatecStreamableEntity>)lst);
            return cs;
        }
        
        /// <summary>
        /// The layout read is: a uint32 record count, a byte that is nonzero when all records share
        /// one class, then for each record a class id and method id (read for the first record only
        /// when the class is shared, else for every record) followed by its fields, and finally a
        /// result byte.
        /// </summary>
        TorlatecBaseEntity[] ToArray(IEnumerable<TorlatecBaseEntity> typelist, bool CreateNewRecords)
        {
            QueryTruncated = false;
            uint len;
            int Id = -2;
            uint i;
            bool isSameClas;
            TorlatecBaseEntity[] lst = null;
            TorlatecBaseEntity rec;
            Type tp = null;

            len = readUInt32();
            isSameClas = (readByte() != 0);
            if (len != 0)
            {
                // typelist is walked alongside the records; once it runs out, new instances of the
                // last type seen are used, so it must yield at least the first record.
                var recEnum = typelist.GetEnumerator();

                // get existing type
                int methId = -2;
                for (i = 0; i < len; i++)
                {
                    bool doClone;
                    doClone = recEnum.MoveNext();
                    if (doClone)
                        rec = recEnum.Current;
                    else
                        rec = (TorlatecBaseEntity)Activator.CreateInstance(tp);

                    if (isSameClas || i == 0)
                    {
                        if (i == 0)
                        {
                            var tmp_CompanyId = rec.CompanyId;
                            // A nonzero CompanyId on the first record overrides the stream's own
                            // company for the rest of the decode.
                            if (tmp_CompanyId != 0u)
                                _CompanyId = tmp_CompanyId;
                        }

                        Id = (int)readNum();
                        methId = (int)readNum();
                        if (doClone)
                        {
                            tp = rec.GetType();
                            if (lst == null && !isSameClas)
                                lst = (TorlatecBaseEntity[])Array.CreateInstance(tp, len);
                        }

                        if (lst == null)
                            lst = new TorlatecBaseEntity[len];
                    }
                    // A record whose class does not match the id read from the stream stops
                    // decoding with an IdException that carries the 1-based record number and the
                    // stream position.
                    if (ClassIdOk(rec, Id))
                    {
                        if (CreateNewRecords)
                            rec = (TorlatecBaseEntity)Activator.CreateInstance(tp);
                        rec.loadFields(this, methId);
                        lst[i] = rec;
                    }
                    else
                        throw IdException.Raise(Id, rec, methId, (int)i + 1, position);
                }
            }
            if (lst == null)
                lst = new TorlatecBaseEntity[0];

            // A result byte of 0 sets QueryTruncated, which is reset to false at the start, and
            // raises MellezaStreamingError; the records already read are still returned.
            var resultCode = readByte();
            if (resultCode == 0)
            {
                QueryTruncated = true;
                StreamingManager.RaiseError();
            }
            return lst;
        }


        /// <summary>
        /// Copies everything from stream start to the current position into a new array after
        /// offset leading zero bytes; for example offset 4 and position 100000 give a 100004-byte
        /// array.
        /// </summary>
        public byte[] ToByteArray(int offset)
        {
            var size = position;
            var bufsize = offset + size;
            byte[] newbuf;

            // Sizes under 85000 bytes stay off the .NET large object heap, so they are simply
            // allocated; larger ones try the reuse pool first.
            if (bufsize < 85000)
                newbuf = null;
            else
            {
                newbuf = Torlatec.Common.Utility.ReuseBuffer.Get(bufsize, ShiftMatch);
                if (newbuf != null)
                {
                    // A pooled array can be longer than needed; its tail and the first offset
                    // bytes are zeroed so no old data remains in the returned array.
                    if (newbuf.Length > bufsize)
                        Array.Clear(newbuf, bufsize, newbuf.Length - bufsize);
                    var m = offset;
                    while (--m >= 0)
                        newbuf[m] = 0;
                }
                else if (bufsize > MaxBufferSize)
                    return null;
            }
            if (newbuf == null)
                newbuf = new byte[bufsize];

            // Seeking to the start moves the stream's position, so the caller should not expect to
            // keep writing where it left off.
            seek(0, SeekOrigin.Begin);
            read(newbuf, offset, size);
            return newbuf;
        }

        public int ReadBufferSize
        {
            get
            {
                return LengthOfBuffer;
            }
        }

        public byte[] GetRemainingBuffer()
        {
            // If the position is already past LengthOfBuffer the result is null; at exactly the
            // end it is an empty array.
            var rBufLen = LengthOfBuffer - position;
            if (rBufLen >= 0)
            {
                var b = new byte[rBufLen];
                read(b, 0, rBufLen);
                return b;
            }
            return null;
        }

        /// <summary>
        /// Skips the 16 bytes of the ident
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SkipIdent()
        {
            Skip(16);
        }
        #region public readwrite methods
        /// <summary>
        /// Stores the value as whole cents in a variable-length number, with zero written as a
        /// single zero byte. The 0.1 added or subtracted before truncation absorbs floating error:
        /// 0.29 * 100 is 28.999999999999996, plus 0.1 truncates to 29; digits past the second
        /// decimal are dropped.
        /// </summary>
        public static void writeMoney(double val, CustomWriter m)
        {
            if (val == 0d)
                m.writeByte0();
            else if (val > 0)
                m.writeNum((long)(val * 100d + 0.1d));
            else
                m.writeNum((long)(val * 100d - 0.1d));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double readMoney(CustomReader m)
        {
            return ((double)m.readNum()) / 100;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeNum(long val, CustomWriter m)
        {
            m.writeNum(val);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long readNum(CustomReader m)
        {
            return m.readNum();
        }

        public static void write(Guid val, CustomWriter m)
        {
            m.write(val.ToByteArray(), 0, 16);
        }

        /// <summary>
        /// A null value still takes 16 bytes, so fields after it keep their offsets.
        /// </summary>
        public static void write(Guid? val, CustomWriter m)
        {
            if (val != null)
                m.write(((Guid)val).ToByteArray(), 0, 16);
            else
                m.FillEmpty(16);
        }

        /// <summary>
        /// Writes a length prefix followed by the bytes; null and empty arrays both become a single
        /// zero byte, which readBytes turns back into null.
        /// </summary>
        public static void writeBytes(byte[] buf, Unistream m)
        {
            if (buf != null)
            {
                int len = buf.Length;
                if (len > 0)
                {
                    m.writeNum(len);
                    m.write(buf, 0, len);
                    return;
                }
            }
            m.writeByte0();
        }

        public static byte[] readBytes(Unistream m)
        {
            // A length of zero means null; a negative length or one at or above MaxBufferSize sets
            // eof and returns null without consuming any data bytes.
            long len = m.readNum();
            if (len == 0)
                return null;
            if (len > 0 && len < MaxBufferSize)
                return m.readBytes((int)len);
            m.eof = true;
            return null;
        }

        public static UnistreamReuse readStream(Unistream m)
        {
            var len = m.readNum();
            if (len == 0)
                return null;
            // This reader caps the length at 209715200 bytes instead of MaxBufferSize, copies the
            // data into a new pooled stream and rewinds it, so the caller reads from its start.
            if (len > 0 && len < 209715200)
            {
                var strm = UnistreamReuse.Create((int)len);
                m.CopyTo((Stream)strm, (int)len);
                strm.seek(0, SeekOrigin.Begin);
                return strm;
            }
            m.eof = true;
            return null;
        }

        /// <summary>
        /// Uses the same length checks as readBytes but returns a stream over the next len bytes
        /// instead of a copied array.
        /// </summary>
        public static Unistream readMemory(Unistream m)
        {
            var len = m.readNum();
            if (len == 0)
                return null;
            if (len > 0 && len < MaxBufferSize)
                return m.GetStream((int)len);
            m.eof = true;
            return null;
        }

        public static CustomReader readCustomReader(Unistream m)
        {
            var len = m.readNum();
            if (len == 0)
                return null;
            if (len > 0 && len < MaxBufferSize)
                return m.GetStreamReader((int)len);
            m.eof = true;
            return null;
        }

        public static MemoryStream readMemoryStream(Unistream m)
        {
            var len = m.readNum();
            if (len == 0)
                return null;
            if (len > 0 && len < MaxBufferSize)
                return m.GetMemoryStream((int)len);
            m.eof = true;
            return null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string readString(CustomReader r, int MaxLength)
        {
            return r.readString(MaxLength);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string readString(CustomReader r)
        {
            return r.readString();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeString(string s, CustomWriter w)
        {
            w.write(s);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool readBoolean(CustomReader m)
        {
            return m.readByte() != 0;
        }

        //This can be used for collections sine prefix tells the size of the collection
        public static void Write7BitEncodedInt(int value, CustomWriter w)
        {
            // Write out an int 7 bits at a time.  The high bit of the byte,
            // when on, tells reader to continue reading more bytes.
            uint v = (uint)value;   // support negative numbers
            // Each byte carries 7 bits, low bits first, with the high bit set on every byte but
            // the last; 300 becomes 0xAC then 0x02, and a negative value, taken as uint, takes
            // five bytes.
            while (v >= 0x80)
            {
                w.writeByte((byte)(v | 0x80));
                v >>= 7;
            }
            w.writeByte((byte)v);
        }


        public static bool equal(string s1, string s2)
        {
            if (s1 == null)
                return (s2 == null);
            if (s2 == null)
                return false;

            return (s1 == s2);
        }

        public static bool equal(int? s1, int? s2)
        {
            if (s1 == null)
                return (s2 == null);
            if (s2 == null)
                return false;

            return s1 == s2;
        }

        public static bool equal(short? s1, short? s2)
        {
            if (s1 == null)
                return (s2 == null);
            if (s2 == null)
                return false;

            return s1 == s2;
        }

        /// <summary>
        /// Two nulls are equal, exactly one null is not, and otherwise the lengths and every byte
        /// must match.
        /// </summary>
        public static bool equal(byte[] s1, byte[] s2)
        {
            if (s1 == null && s2 == null)
                return true;
            if (s1 == null && s2 != null)
                return false;
            if (s1 != null && s2 == null)
                return false;
            if (s1.Length != s2.Length)
                return false;
            for (int i = 0; i < s1.Length; i++)
                if (s1[i] != s2[i])
                    return false;
            return true;
        }

        public static bool equal(Unistream s1, Unistream s2)
        {
            if (s1 == null && s2 == null)
                return true;
            if (s1 == null && s2 != null)
                return false;
            if (s1 != null && s2 == null)
                return false;
            // Each stream's bytes are read from its underlying buffer starting at its own offset,
            // so streams that share or slice buffers still compare by content.
            if (s1.length != s2.length)
                return false;
            int len = s1.length;
            var b1 = s1.GetBuffer();
            var of1 = s1.GetBufferOffset();
            var b2 = s2.GetBuffer();
            var of2 = s2.GetBufferOffset();
            for (int i = 0; i < len; i++)
                if (b1[i + of1] != b2[i + of2])
                    return false;
            return true;
        }

        /// <summary>
        /// Null is written as a uint 0, the same four-byte width as a packed date.
        /// </summary>
        public static void writeSmallDateTime(DateTime? d, CustomWriter w)
        {
            if (d != null)
                w.write(SmallDateTime.Pack((DateTime)d));
            else
                w.write((uint)0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeSmallDateTime(DateTime d, CustomWriter w)
        {
            w.write(SmallDateTime.Pack(d));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime readSmallDateTime(CustomReader r)
        {
            return SmallDateTime.Unpack( r.readUInt32() );
        }

        /// <summary>
        /// A first byte of 0 means no date and consumes only that byte; otherwise a second byte
        /// supplies the high half of the packed short.
        /// </summary>
        public static DateTime readSmallDate(Unistream m)
        {
            var b1 = m.readByte();
            if (b1 == 0)
                return DateTime.MinValue;
            var b2 = m.readByte() << 8;
            return SmallDate.Unpack((short)(b1 | b2));
        }

        public static short readSmallDateInt(CustomReader m)
        {
            var b1 = m.readByte();
            if (b1 == 0)
                return 0;
            var b2 = m.readByte() << 8;
            return (short)(b1 | b2);
        }

        /// <summary>
        /// Null and a date that packs to 0 are both written as a single zero byte, which the
        /// readers take as absent.
        /// </summary>
        public static void writeSmallDateNull(DateTime? d, CustomWriter m)
        {
            if (d == null)
            {
                m.writeByte0();
                return;
            }
            var i = SmallDate.Pack((DateTime)d);
            if (i != 0)
                m.write(i);
            else
                m.writeByte0();
        }

        public static DateTime? readSmallDateNull(CustomReader m)
        {
            var b1 = m.readByte();
            if (b1 == 0)
                return null;
            var b2 = m.readByte() << 8;
            return SmallDate.Unpack((short)(b1 | b2));
        }

        /// <summary>
        /// Values 0 to 127 take one byte. A negative value is written as 0xff and then its
        /// magnitude, with Int16.MinValue clamped to Int16.MaxValue since it has no positive
        /// counterpart. Larger values take two bytes: the high byte plus 128, then the low byte, so
        /// 300 becomes 129 and 44.
        /// </summary>
        public static void writeShortId(short val, CustomWriter m)
        {
            if (val <= 127)
            {
                if (val >= 0)
                    m.writeByte((byte)val);
                else
                {
                    m.writeByte(0xff);
                    if (val != Int16.MinValue)
                        writeShortId((short)-val, m);
                    else
                        writeShortId(Int16.MaxValue, m);
                }
            }
            else
            {
                var b2 = (val >> 8) + 128;
                // The first byte is capped at 0xfe so it can never equal the 0xff marker for
                // negative values.
                m.writeByte((b2 < 0xff) ? (byte)b2 : (byte)0xfe);
                m.writeByte((byte)val);
            }
        }

        /// <summary>
        /// Decodes writeShortId: 129 followed by 44 gives 44 + (1 &lt;&lt; 8) = 300, and 0xff
        /// followed by 5 gives -5.
        /// </summary>
        public static short readShortId(CustomReader m)
        {
            var b1 = m.readByte();
            if (b1 <= 127)
                return (short)b1;
            if (b1 != 0xff)
            {
                var b2 = m.readByte();
                return (short)(b2 + ((b1 - 128) << 8));
            }
            else
                return (short)-readShortId(m);
        }

        public static bool HasDecimals(double val)
        {
            return val != Math.Floor(val);
        }

        /// <summary>
        /// val must not be null; casting a null double? throws InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasDecimals(double? val)
        {
            return HasDecimals(((double)val));
        }

        /// <summary>
        /// Null is written like zero, so it reads back as 0 rather than null.
        /// </summary>
        public static void writeDouble(double? d, CustomWriter w)
        {
            if (d == null)
                w.writeByte0();
            else
                writeDouble((double)d, w);
        }

        /// <summary>
        /// Writes a tag byte and then the shortest form: 0, 1 and 2 stand alone for 0, 1 and -1; 3
        /// is a whole number, 4 is a value with at most two decimals stored as cents, 5 is a raw
        /// double. For example 2.5 becomes tag 4 with 250.
        /// </summary>
        public static void writeDouble(double d, CustomWriter m)
        {
            double v;
            if (d < 0)
            {
                if (d == -1)
                {
                    m.writeByte(2);
                    return;
                }
                v = -d;
            }
            else
            {
                if (d == 0)
                {
                    m.writeByte0();
                    return;
                }
                if (d == 1)
                {
                    m.writeByte(1);
                    return;
                }
                v = d;
            }

            // The test uses the magnitude v, but d is written so the sign is kept; -3 is written
            // as tag 3 and -3.
            if (v == Math.Floor(v))
            {
                m.writeByte(3);
                m.writeNum(NumberConvert.ToLong(d));
                return;
            }

            // The check is exact: 0.29 * 100 is 28.999999999999996, so 0.29 falls through to tag 5
            // and is stored as a raw double.
            v = v * 100d;
            if (v == Math.Floor(v))
            {
                m.writeByte(4);
                StreamingManager.writeMoney(d, m);
                return;
            }

            m.writeByte(5);
            m.write(d);
        }

        public static double readDouble(CustomReader r)
        {
            switch (r.readByte())
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return -1;
                case 3:
                    return r.readNum();
                case 4:
                    return readMoney(r);
                // Tag 5 and any unknown tag are both read as a raw double.
                default:
                    return r.readDouble();
            }
        }

        #endregion
        #endregion Static methods


    }
}
