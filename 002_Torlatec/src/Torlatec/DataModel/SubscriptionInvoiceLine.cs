/*
 * Streams subscription invoice lines as deltas against the line handled just before on the same
 * writer or reader. saveFields compares each field with w.clientParm, sets one bit per changed
 * field in a leading flags byte, and writes only those fields; loadFields reads that byte and
 * copies every unflagged field from r.clientParm. Both methods then store the current line as
 * clientParm, so lines must be read in exactly the order they were written, starting from the same
 * state. Layout 2, for client API 74 and up, adds the package and the text.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Class SubscriptionInvoiceLine
    /// </summary>
    public class SubscriptionInvoiceLine : TorlatecBaseEntity
    {
		private int _CompanyId;
		private int _Sid;
        public string _CompanyName;
        public string _UserName;
		public string _Text;
		public int _Comp;
        public int _Uid;
        public DateTime _Date;
        public short _LineNumber;
        public double _Amount;
        public SubscriptionProduct _Product;
        public SubscriptionPackage _Package;

        /// <summary>
        /// Method BaseEntityType is implementation of TorlatecBaseEntity
        /// </summary>
        /// <returns>Object of type Type</returns>
        public Type BaseEntityType()
        {
            return typeof(SubscriptionInvoiceLine);
        }
        #region Streaming Managment
        /// <summary>
        /// Method Version
        /// </summary>
        /// <param name="ClientAPIVersion">ClientAPIVersion is of type int</param>
        /// <returns>Object of type int</returns>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 74)
                return 1;
            else
                return 2;
        }
        /// <summary>
        /// Method ClassId
        /// </summary>
        /// <returns>Object of type int</returns>
        public int ClassId()
        {
            return 311;
        }
        /// <summary>
        /// Method saveFields
        /// </summary>
        /// <param name="w">w is of type CustomWriter</param>
        /// <param name='SaveVersion'>SaveVersion is of type int</param>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The bits are 1 _Sid, 2 _Uid with _UserName, 4 _Comp with _CompanyName, 8 _Date, 16
            // _Product, 32 _Amount, 64 _Package and 128 text; 64 and 128 are used only at layout
            // 2. For example, if the previous line has Sid 5 and Uid 7, and this line has Sid 5,
            // Uid 9, all else equal and _Text null, then at layout 2 flags is 2 and only _Uid and
            // _UserName follow.
            byte flags = 0;
            var cp = w.clientParm as SubscriptionInvoiceLine;
            if (cp != null)
            {
                flags = 0;
                if (_Sid != cp._Sid) flags |= (byte)1;
                if (_Uid != cp._Uid) flags |= (byte)2;
                if (_Comp != cp._Comp) flags |= (byte)4;
                if (_Date != cp._Date) flags |= (byte)8;
                if (_Product != cp._Product) flags |= (byte)16;
                if (_Amount != cp._Amount) flags |= (byte)32;
                if (_Package != cp._Package && SaveVersion >= 2) flags |= (byte)64;
            }
            else
            {
                // With no previous line, every field is sent: 63 covers bits 1 to 32, and 64 is
                // added at layout 2.
                flags = 63;
                if (SaveVersion >= 2)
                    flags |= (byte)64;
            }
            // Text is not delta-coded: it is flagged whenever it is non-null, even when it equals
            // the previous line's text.
            if (SaveVersion >= 2 && _Text != null)
                flags |= (byte)128;

            w.write(flags);
            if ((flags & 1) != 0) StreamingManager.writeNum(_Sid, w);
            if ((flags & 2) != 0) { Streaming.writeNum(_Uid, w); Streaming.writeString(_UserName, w); }
            if ((flags & 4) != 0) { Streaming.writeNum(_Comp, w); Streaming.writeString(_CompanyName, w); }
            if ((flags & 8) != 0) Streaming.writeSmallDate(_Date, w);
            if ((flags & 16) != 0) w.write((byte)_Product);
            // Package (bit 64) is written before Amount (bit 32), and loadFields reads them in the
            // same order, so bit values do not give the field order.
            if ((flags & 64) != 0) w.write((byte)_Package);
            // The amount is sent as a whole number; the cast to long drops any fraction.
            if ((flags & 32) != 0) StreamingManager.writeNum((long)_Amount, w);
            // The line number is written on every line, outside the flags.
            StreamingManager.writeShortId(_LineNumber, w);
            if ((flags & 128) != 0)
            {
                if (_Text != null)
                    Streaming.writeString(_Text, w);
                else
                    w.writeByte0();
            }
            // Becomes the reference for the next line written on this writer.
            w.clientParm = this;
        }
        /// <summary>
        /// Method loadFields
        /// </summary>
        /// <param name="r">r is of type CustomReader</param>
        /// <param name='SavedWithVersion'>SavedWithVersion is of type int</param>
        /// <exception cref="VersionException">This exception is thrown if the Stream does not support the SavedWithVersion given</exception>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);

            // This is the previous line read on this reader. _Sid, _Uid, _Comp, _Date and _Amount
            // are copied from it without a null check, so a line with those bits clear needs a
            // previous line; the writer's first-line flags of 63 cover this.
            var localParm = r.clientParm as SubscriptionInvoiceLine;
            var flags = r.readByte();
            if ((flags & 1) != 0)
            {
                _Sid = (int)r.readNum();
            }
            else
                _Sid = localParm._Sid;

            if ((flags & 2) != 0)
            {
                _Uid = Streaming.readNum32Null(r);
                _UserName = r.readString();
            }
            else
            {
                _Uid = localParm._Uid;
                _UserName = localParm._UserName;
            }

            if ((flags & 4) != 0)
            {
                _Comp = (int)r.readNum();
                _CompanyName = r.readString();
            }
            else
            {
                _Comp = localParm._Comp;
                _CompanyName = localParm._CompanyName;
            }

            if ((flags & 8) != 0)
            {
                _Date = Streaming.readSmallDate(r);
            }
            else
                _Date = localParm._Date;

            _CompanyId = r.CompanyId;
            // Product and package fall back to the previous line only when one exists. At layout
            // 1, bit 64 is never set, so _Package is not read from the stream.
            if ((flags & 16) != 0)
                _Product = (SubscriptionProduct)r.readByte();
            else if (localParm != null)
                _Product = localParm._Product;
            if ((flags & 64) != 0)
                _Package = (SubscriptionPackage)r.readByte();
            else if (localParm != null)
                _Package = localParm._Package;
            if ((flags & 32) != 0)
                _Amount = r.readNum();
            else
                _Amount = localParm._Amount;
            _LineNumber = StreamingManager.readShortId(r);
            // Text is assigned only when bit 128 is set; otherwise _Text keeps its current value.
            if ((flags & 128) != 0)
                _Text = r.readString();
            // Stored so the next loadFields on this reader can fill its unflagged fields from this
            // line.
            r.clientParm = this;
        }
        #endregion

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int Sid { get { return _Sid; } }
    }
}
