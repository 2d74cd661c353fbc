/*
 * Holds a closing sheet's settings and streams them through CustomWriter and CustomReader. The
 * settings are a name, two date ranges, an account range, an offset account, a number series, a
 * transaction type and five dimension values. Boolean options and per-dimension bits share the
 * single short _Flags field, so they are saved as one value. saveFields and loadFields must keep
 * the same field order. loadFields accepts only stream version 1 and takes the company id from the
 * reader, not from the stream. Equality and hashing rest on _RowId.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class GLClosingSheet : TorlatecBaseEntity, TorlatecStreamableEntity {
        
        private int _CompanyId;
        
        private int _RowId;
        
        public string _Name;
        
        private short _Flags;
        
        public string _OffsetAccount;
        
        public string _NumberSerie;
        
        public string _TransType;
        
        public DateTime _FromDate;
        
        public DateTime _ToDate;

        public DateTime _FromDate2;

        public DateTime _ToDate2;
        
        public string _FromAccount;
        
        public string _ToAccount;
        
        public string _Dim1;
        
        public string _Dim2;
        
        public string _Dim3;
        
        public string _Dim4;
        
        public string _Dim5;

        /// <summary>
        /// Flag layout in _Flags: values 8, 16, 32, 64 and 128 hold the options below, and bits 8
        /// to 12 (256 to 4096) hold the five dimension bits. Each setter clears its own bit before
        /// OR-ing in the new value, so the other bits are kept.
        /// </summary>
        public bool _BlockedForAllocation
        {
            get { return (_Flags & 8) != 0; }
            set { _Flags = (short)((_Flags & ~8) | (value ? 8 : 0)); }
        }
        
        public bool _Blocked
        {
            get { return (_Flags & 16) != 0;}
            set { _Flags = (short)((_Flags & ~16) | (value ? 16 : 0));}
        }
        
        public bool _ManualAllocation
        {
            get { return (_Flags & 32) != 0; }
            set { _Flags = (short)((_Flags & ~32) | (value ? 32 : 0)); }
        }

        public bool _GenerateVoucher
        {
            get { return (_Flags & 64) != 0; }
            set { _Flags = (short)((_Flags & ~64) | (value ? 64 : 0)); }
        }

        /// <summary>
        /// Reads true only when both 64 and 128 are set, although the setter touches only 128. For
        /// example, _Flags = 128 reads false until _GenerateVoucher is also on.
        /// </summary>
        public bool _OneVoucherForAll
        {
            get { return (_Flags & (64 + 128)) == (64 + 128); }
            set { _Flags = (short)((_Flags & ~128) | (value ? 128 : 0)); }
        }

        /// <summary>
        /// Dimension index 1..5 maps to bit 8+index-1; for example, index 3 gives 1&lt;&lt;10 =
        /// 1024. The bit is stored inverted: the result is true when the bit is clear, so a sheet
        /// with _Flags 0 reports all five as true. An index outside 1..5 returns false.
        /// </summary>
        public bool GetDimBit(int index)
        {
            if (index >= 1 && index <= 5)
                return (_Flags & (1 << (8 + index - 1))) == 0;
            return false;
        }

        /// <summary>
        /// Stores the bit inverted to match GetDimBit: true clears the bit and false sets it. An
        /// index outside 1..5 is ignored. The largest mask, 1&lt;&lt;12 = 4096, fits in Int16.
        /// </summary>
        public void SetDimBit(int index, bool value)
        {
            if (index >= 1 && index <= 5)
            {
                Int16 mask = (Int16)(1 << (8 + index - 1));
                this._Flags = (Int16)((this._Flags & ~mask) | (value ? 0 : mask));
            }
        }
        
        public Type BaseEntityType() {
            return typeof(GLClosingSheet);
        }
        
        /// <summary>
        /// Two sheets with the same non-zero RowId are equal. In every other case, including both
        /// ids being 0 or obj being null or another type, the result comes from this == entity.
        /// </summary>
        public override bool Equals(object obj) {
            GLClosingSheet entity = (obj as GLClosingSheet);
            if ((((entity != null) 
                        && ((entity._RowId != 0) 
                        || (this._RowId != 0)))
                        && (this._RowId == entity._RowId))) {
                // if ids are 0, we are comparing references of entity
                return true;
            }
            return (this == entity);
        }
        
        /// <summary>
        /// The RowId hash agrees with Equals for stored rows; every sheet with RowId 0 lands in
        /// hash bucket 0.
        /// </summary>
        public override int GetHashCode() {
            return this._RowId;
        }
        
        public int Version(int ClientAPIVersion) {
            return (1);
        }
        
        public int ClassId() {
            return (82);
        }
        
        /// <summary>
        /// SaveVersion is not consulted, and _CompanyId is not written; the reader supplies it on
        /// load.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion) {
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_Name, w);
            StreamingManager.writeShortId(_Flags, w);
            Streaming.writeSmallDate(_FromDate, w);
            Streaming.writeSmallDate(_ToDate, w);
            Streaming.writeSmallDate(_FromDate2, w);
            Streaming.writeSmallDate(_ToDate2, w);
            Streaming.writeString(_FromAccount, w);
            Streaming.writeString(_ToAccount, w);
            Streaming.writeString(_OffsetAccount, w);
            Streaming.writeString(_NumberSerie, w);
            Streaming.writeString(_TransType, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
        }
        
        public void loadFields(CustomReader r, int SavedWithVersion) {
            // Any stream version other than 1 goes to VersionException.Exit.
            if ((SavedWithVersion != 1)) {
                VersionException.Exit(this, SavedWithVersion);
            }
            _CompanyId = r.CompanyId;
            _RowId = ((int)(r.readNum()));
            // The name is read with a length limit of 40.
            _Name = Streaming.readString(r, 40);
            _Flags = StreamingManager.readShortId(r);
            _FromDate = Streaming.readSmallDate(r);
            _ToDate = Streaming.readSmallDate(r);
            // The second date pair is read with readSmallDateNull, while the first pair uses
            // readSmallDate, although all four are written with writeSmallDate.
            _FromDate2 = Streaming.readSmallDateNull(r);
            _ToDate2 = Streaming.readSmallDateNull(r);
            _FromAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _ToAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            _TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
        }

        public GLClosingSheet() { }

        /// <summary>
        /// The setter assigns only while the id is still 0, so once set it cannot be changed
        /// through the property. loadFields writes the field directly instead.
        /// </summary>
        public int CompanyId {
            get {
                return this._CompanyId;
            }
            set {
                if ((this._CompanyId == 0)) {
                    this._CompanyId = value;
                }
            }
        }

        public int RowId {
            get {
                return this._RowId;
            }
            set {
                this._RowId = value;
            }
        }
    }
}
