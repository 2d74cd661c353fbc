using System;
using System.Runtime.CompilerServices;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Field codecs used by the entities' saveFields/loadFields; each read reads exactly what the
    /// matching write writes (see Unistream for the byte layout):
    /// writeNum / read...Null numbers: num; a 0 byte (null) reads as 0.
    /// money: num(round(value * 100)); readMoney... divide by 100.
    /// dates: SmallDate (2 bytes, or one 0 byte for null/MinValue); SmallDateTime: uint32, 0 = null.
    /// strings: Unistream string; ReadKeyStr reads a plain writeString.
    /// bytes: num(length) then the bytes; 0 = null.
    /// The "...Null" reads return the plain type, with 0 / MinValue for null.
    /// </summary>
    public static class Streaming
    {
        #region numbers
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeNum(long val, CustomWriter w)
        {
            w.writeNum(val);
        }

        /// <summary>
        /// null is written as 0.
        /// </summary>
        public static void writeNum(long? val, CustomWriter w)
        {
            w.writeNum(val ?? 0);
        }

        /// <summary>
        /// Float as 4 raw bytes (the same as w.write(float)); read with readNumFloatNull.
        /// </summary>
        public static void writeNum(float val, CustomWriter w)
        {
            w.write(val);
        }

        /// <summary>
        /// Writes val capped to max (as num).
        /// </summary>
        public static void writeMaxVal(long val, long max, CustomWriter w)
        {
            w.writeNum(val > max ? max : val);
        }

        public static int readNum32Null(CustomReader r) { return (int)r.readNum(); }
        public static short readNum16Null(CustomReader r) { return (short)r.readNum(); }
        public static long readNum64Null(CustomReader r) { return r.readNum(); }
        public static byte readByteNull(CustomReader r) { return (byte)r.readNum(); }

        /// <summary>
        /// Reads what writeNum(float) / write(float) wrote.
        /// </summary>
        public static float readNumFloatNull(CustomReader r) { return r.readSingle(); }

        /// <summary>
        /// Reads StreamingManager.writeDouble (tagged).
        /// </summary>
        public static double readDoubleNull(CustomReader r) { return StreamingManager.readDouble(r); }

        public static short readShortIdNull(CustomReader r) { return StreamingManager.readShortId(r); }
        #endregion

        #region money
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeMoney(double val, CustomWriter w)
        {
            StreamingManager.writeMoney(val, w);
        }

        /// <summary>
        /// For fields whose flag bit says they are present; same bytes as writeMoney.
        /// </summary>
        public static void writeMoneyNotNull(double val, CustomWriter w)
        {
            StreamingManager.writeMoney(val, w);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double readMoney(CustomReader r)
        {
            return StreamingManager.readMoney(r);
        }

        /// <summary>
        /// Reads a value written as writeMoney(value * factor), e.g. factor 1000 for prices with
        /// five decimals.
        /// </summary>
        public static double readMoney(CustomReader r, int factor)
        {
            return StreamingManager.readMoney(r) / factor;
        }

        public static double readMoneyNull(CustomReader r) { return StreamingManager.readMoney(r); }
        public static double readMoney32(CustomReader r) { return StreamingManager.readMoney(r); }
        public static double readMoney32Null(CustomReader r) { return StreamingManager.readMoney(r); }
        public static double readMoney16(CustomReader r) { return StreamingManager.readMoney(r); }
        public static double readMoney16Null(CustomReader r) { return StreamingManager.readMoney(r); }
        #endregion

        #region dates
        /// <summary>
        /// SmallDate: one 0 byte for MinValue, otherwise 2 bytes.
        /// </summary>
        public static void writeSmallDate(DateTime d, CustomWriter w)
        {
            StreamingManager.writeSmallDateNull(d, w);
        }

        public static DateTime readSmallDate(CustomReader r)
        {
            return StreamingManager.readSmallDate(r);
        }

        public static DateTime readSmallDateNull(CustomReader r)
        {
            return StreamingManager.readSmallDate(r);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeSmallDateTime(DateTime d, CustomWriter w)
        {
            StreamingManager.writeSmallDateTime(d, w);
        }

        public static DateTime readSmallDateTime(CustomReader r)
        {
            return StreamingManager.readSmallDateTime(r);
        }

        public static DateTime readSmallDateTimeNull(CustomReader r)
        {
            return StreamingManager.readSmallDateTime(r);
        }
        #endregion

        #region strings
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void writeString(string s, CustomWriter w)
        {
            w.write(s);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string readString(CustomReader r)
        {
            return r.readString();
        }

        public static string readString(CustomReader r, int MaxLength)
        {
            return StreamingManager.readString(r, MaxLength);
        }

        /// <summary>
        /// Reads a string cut to MaxLength characters; when it equals old, the old instance is
        /// returned (so cached records share their strings).
        /// </summary>
        public static string readString(CustomReader r, string old, int MaxLength)
        {
            return r.readString(old, MaxLength);
        }

        /// <summary>
        /// Reads a string written by writeString, keeping the client's current (original) instance
        /// when the value is unchanged.
        /// </summary>
        public static string readStringClientOrg(CustomReader r, string org, int MaxLength)
        {
            return readString(r, org, MaxLength);
        }

        /// <summary>
        /// Reads a key (account, item number...) of a record of type KeyType, written by
        /// writeString.
        /// </summary>
        public static string ReadKeyStr(CustomReader r, Type KeyType)
        {
            return r.readString();
        }
        #endregion

        #region bytes
        public static void writeBytes(byte[] buf, CustomWriter w)
        {
            StreamingManager.writeBytes(buf, w);
        }

        public static byte[] readBytes(CustomReader r)
        {
            return StreamingManager.readBytes(r);
        }

        /// <summary>
        /// Returns old itself when the bytes read equal it.
        /// </summary>
        public static byte[] readBytes(byte[] old, CustomReader r)
        {
            bool same;
            return readBytes(old, r, out same);
        }

        /// <summary>
        /// Returns old itself when the bytes read equal it; same tells whether it did.
        /// </summary>
        public static byte[] readBytes(byte[] old, CustomReader r, out bool same)
        {
            var b = StreamingManager.readBytes(r);
            same = b != null && StreamingManager.equal(b, old);
            return same ? old : b;
        }
        #endregion

        #region HasValue
        public static bool HasValue(string s) { return !string.IsNullOrEmpty(s); }
        public static bool HasValue(long v) { return v != 0; }
        public static bool HasValue(double v) { return v != 0d; }
        public static bool HasValue(DateTime v) { return v != DateTime.MinValue; }
        public static bool HasValue(Guid v) { return v != Guid.Empty; }
        #endregion
    }
}
