/*
 * Defines company data records that the streaming layer can persist. Each record reports a class
 * id and a stream version for a given client API version, writes its fields in saveFields, and
 * reads them back in the same order in loadFields, rejecting versions it does not know. Equality
 * and hashing use the key fields; when the key is unset they fall back to reference identity.
 * Several records pack booleans or small numbers into a flags byte or a 64-bit field. Two
 * SQLCacheFilter subclasses pick cached records by one of those flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Approval-wait record keyed by row id, approver and creation time; all three take part in
    /// Equals.
    /// </summary>
    public class DocumentApproveAwait : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// CompanyId's setter only accepts a value while this is zero, so the first non-zero
        /// company sticks; loadFields writes the field directly and bypasses that rule.
        /// </summary>
        private int _CompanyId;
        protected internal int _RowId;
        public DateTime _Created;
        public string _Approver;

        public Type BaseEntityType()
        {
            return typeof(DocumentApproveAwait);
        }
        /// <summary>
        /// Compares row id, approver and creation time whenever obj is a DocumentApproveAwait; for
        /// any other obj, including null, the ReferenceEquals call gets null and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as DocumentApproveAwait;
            if (o != null)
                return _RowId == o._RowId && _Approver == o._Approver && _Created == o._Created;
            return object.ReferenceEquals(this, o);
        }
        /// <summary>
        /// Multiplies the row id by the approver's hash, so two records with row id 0 both hash to
        /// 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId * Torlatec.Common.Utility.Util.GetHashCode(_Approver);
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId() { return 322; }

        /// <summary>
        /// Field order here is the wire format: row id, creation time, approver. loadFields must
        /// read in exactly this order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            StreamingManager.writeSmallDateTime(_Created, w);
            w.write(_Approver);
        }
        /// <summary>
        /// Only version 1 is accepted; any other version goes to VersionException.Exit before a
        /// field is read.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _RowId = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            // The approver is read as a key string of the Employee type rather than as a plain
            // string, though it was written with w.write.
            _Approver = Streaming.ReadKeyStr(r, typeof(Employee));
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
namespace Torlatec.DataModel
{
    /// <summary>
    /// Folder record keyed by a short row number, with the name as its string key.
    /// </summary>
    public class DocumentFolder : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        private int _CompanyId;
        private short _RowNo;
        public string _Name;
        
        /// <summary>
        /// The row id is stored as a short. In an unchecked context a value outside the short range
        /// wraps, so 40000 would read back as -25536.
        /// </summary>
        public int RowId
        {
            get { return _RowNo; }
            set { _RowNo = (System.Int16)value; }
        }
        public string KeyStr
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string KeyName
        {
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Names the property that holds the string key, matching KeyStr, which maps to _Name.
        /// </summary>
        public string PropertyOfKeyStr
        {
            get
            {
                return "Name";
            }
        }
        
        public Type BaseEntityType()
        {
            return typeof(DocumentFolder);
        }

        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// HasNotes and HasDocs always read false and their setters discard the value.
        /// </summary>
        public bool HasNotes
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public bool HasDocs
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public object Attachment { get; set; }

        /// <summary>
        /// Row numbers decide equality as soon as either side has a non-zero one. When both are 0,
        /// only the same instance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as DocumentFolder;
            if (o != null)
            {
                if (o._RowNo != 0 || _RowNo != 0)
                    return _RowNo == o._RowNo;
            }
            return object.ReferenceEquals(this, o);
        }
        /// <summary>
        /// Uses the row number itself, which agrees with Equals since equal records share a row
        /// number.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowNo;
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId() { return 236; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_Name);
        }
        /// <summary>
        /// Only version 1 is accepted; the stream holds the short row id followed by the name.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _RowNo = StreamingManager.readShortId(r);
            // Looks up the cached folder with the same row number, falling back to this instance,
            // and passes its current name to readString together with the 40 limit.
            var _this = (DocumentFolder) Company.GetRecordFromCache(_CompanyId, typeof(DocumentFolder), _RowNo) ?? this;
            _Name = Streaming.readString(r, _this._Name, 40);
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
namespace Torlatec.DataModel
{
    /// <summary>
    /// Link record tied to a Document through its row id, with a flags byte whose bit 0 is
    /// _Attached.
    /// </summary>
    public class DocumentNoRef : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public Int32 _DocumentRef;

        /// <summary>
        /// The link counts as set once the document row id is non-zero.
        /// </summary>
        public bool MasterIsSet() { return _DocumentRef != 0; }
        public Type GetMaster() { return typeof(Document); }
        /// <summary>
        /// Always copies the company from the master; the row id is copied only when the master is
        /// a Document, so any other master leaves _DocumentRef unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; var m = MasterEntity as Document; if (m != null) _DocumentRef = m.RowId; }

        private byte _Flags;
        /// <summary>
        /// Clears bit 0 and then sets it from value, leaving the other flag bits untouched. For
        /// example, flags 6 with true become 7, and flags 7 with false become 6.
        /// </summary>
        public bool _Attached { get { return (_Flags & (byte)1) != 0; } set { _Flags = (byte)((_Flags & ~(byte)1) | (byte)(value ? 1 : 0)); } }

        /// <summary>
        /// Compares document refs only when obj's ref is non-zero; otherwise only the same instance
        /// is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            DocumentNoRef o = obj as DocumentNoRef;
            if (o != null && o._DocumentRef != 0)
                return _DocumentRef == o._DocumentRef;
            return object.ReferenceEquals(this, o);
        }
        /// <summary>
        /// Hashes to the document row id, so unset links all hash to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _DocumentRef;
        }
        
        public Type BaseEntityType()
        {
            return typeof(DocumentNoRef);
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId() { return 68; }
        
        /// <summary>
        /// Layout: document ref, a constant byte of 15, the flags byte, a zero byte, then a zero
        /// Int32. Only the ref and the flags carry data.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_DocumentRef, w);
            // The constant is the sum 1+2+4+8 = 15 and is written the same way every time,
            // whatever the field values.
            const byte biNullBits = 1 + 2 + 4 + 8; byte bits = biNullBits; w.write((byte) bits);
            w.write(_Flags);
            w.writeByte0();
            w.write((int)0);
        }
        /// <summary>
        /// Only version 1 is accepted, and an unknown version throws rather than calling Exit.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                throw new Torlatec.Common.VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _DocumentRef = (int)r.readNum();
            // Reads past the constant byte. The later readByte and readInt32 skip the zero byte
            // and the zero Int32, keeping the reader aligned with saveFields.
            r.readByte();
            _Flags =  r.readByte();
            r.readByte();
            r.readInt32();
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
namespace Torlatec.DataModel
{
    /// <summary>
    /// Exchange rate between two currency codes on a date. The rate is kept as a single-precision
    /// float.
    /// </summary>
    public class ExchangeRate : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public DateTime _Date;
        public Byte _CCY1;
        public Byte _CCY2;
        public float _Rate;

        /// <summary>
        /// Ccy1 and Ccy2 cast the stored bytes to Currencies. They are read-only; the raw bytes are
        /// the fields to set.
        /// </summary>
        public Currencies Ccy1
        {
            get { return (Currencies)_CCY1; }
        }

        public Currencies Ccy2
        {
            get { return (Currencies)_CCY2; }
        }
        
        public Type BaseEntityType()
        {
            return typeof(ExchangeRate);
        }

        /// <summary>
        /// Compares date and both currencies when obj's first currency is non-zero; otherwise only
        /// the same instance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as ExchangeRate;
            if (o != null && o._CCY1 != 0)
                return _Date == o._Date && _CCY1 == o._CCY1 && _CCY2 == o._CCY2;
            return object.ReferenceEquals(this, o);
        }
        /// <summary>
        /// The product of the two currency bytes and the date hash: currencies 3 and 5 give 15
        /// times the date hash. If either byte is 0, the hash is 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _CCY1 * _CCY2 * Torlatec.Common.Utility.Util.GetHashCode(_Date);
        }
        
        
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId() { return 111; }
        

        /// <summary>
        /// Unlike the other records here, CompanyId is a plain auto-property, so it can be
        /// overwritten at any time.
        /// </summary>
        public int CompanyId { get; set; }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeSmallDate(_Date, w);
            w.write(_CCY1);
            w.write(_CCY2);
            w.write(_Rate);
        }
        /// <summary>
        /// Only version 1 is accepted. It reads date, both currency bytes and a single-precision
        /// rate, matching saveFields.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                throw new Torlatec.Common.VersionException(this, SavedWithVersion);
            CompanyId = r.CompanyId;
            
            _Date = Streaming.readSmallDate(r);
            _CCY1 = r.readByte();
            _CCY2 = r.readByte();
            _Rate = r.readSingle();
        }
        /// <summary>
        /// The protected constructor means instances come from this class or a subclass.
        /// </summary>
        protected ExchangeRate() { }
    }
}
namespace Torlatec.DataModel
{
    /// <summary>
    /// Company-level exchange rate. Same key as ExchangeRate, but the rate is a double, with a
    /// float fallback for older clients.
    /// </summary>
    public class ExchangeRateCompany : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public DateTime _Date;
        public Byte _CCY1;
        public Byte _CCY2;
        public double _Rate;

        public Currencies Ccy1
        {
            get { return (Currencies)_CCY1; }
        }

        public Currencies Ccy2
        {
            get { return (Currencies)_CCY2; }
        }
        
        public Type BaseEntityType()
        {
            return typeof(ExchangeRateCompany);
        }
        public override bool Equals(object obj)
        {
            var o = obj as ExchangeRateCompany;
            if (o != null && o._CCY1 != 0)
                return _Date == o._Date && _CCY1 == o._CCY1 && _CCY2 == o._CCY2;
            return object.ReferenceEquals(this, o);
        }
        public override int GetHashCode()
        {
            return _CCY1 * _CCY2 * Torlatec.Common.Utility.Util.GetHashCode(_Date);
        }
        
        
        /// <summary>
        /// Clients below API version 84 get version 1 and the rest get version 2. For example,
        /// client 83 gets version 1, so the rate goes out as a float.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 84)
                return 1;
            else
                return 2;
        }
        public int ClassId() { return 110; }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeSmallDate(_Date, w);
            w.write(_CCY1);
            w.write(_CCY2);
            // Version 2 writes the full double. Version 1 narrows the rate to float, so digits
            // beyond single precision are lost on the way to an older client.
            if (SaveVersion >= 2)
                StreamingManager.writeDouble(_Rate, w);
            else
                w.write((float)_Rate);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                throw new Torlatec.Common.VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _Date = Streaming.readSmallDate(r);
            _CCY1 = r.readByte();
            _CCY2 = r.readByte();
            if (SavedWithVersion >= 2)
                _Rate = StreamingManager.readDouble(r);
            else
                _Rate = Torlatec.Common.Utility.NumberConvert.ToDouble(r.readSingle());
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}

namespace Torlatec.DataModel
{
    /// <summary>
    /// Cache filter that keeps VAT types whose sale/buy flag equals the one given at construction.
    /// </summary>
    public class VatTypeSQLCacheFilter : SQLCacheFilter
    {
        readonly GLVatSaleBuy VatType;
        public VatTypeSQLCacheFilter(SQLCache cache, GLVatSaleBuy VatType) : base(cache)
        {
            this.VatType = VatType;
        }
        public override bool IsValid(object rec)
        {
            // Casts every record to GLVatType, so a record of any other type throws
            // InvalidCastException here.
            return ((GLVatType)rec)._VatType == this.VatType;
        }
    }
    /// <summary>
    /// VAT type keyed by country and a byte row number. Flags and sixteen signed byte positions are
    /// packed into _Flags, _Positions and _PositionsB.
    /// </summary>
    public class GLVatType : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        private int _CompanyId;
        public byte _CountryId;
        public byte _RowNo;
        public string _Code;
        public string _Name;
        public byte _Flags;
        public Double _Pct1;
        public Double _Pct2;
        public DateTime _Date;
        public Int64 _Positions;
        public Int64 _PositionsB;

        public Type BaseEntityType()
        {
            return typeof(GLVatType);
        }
        /// <summary>
        /// The row number is a byte; the cast keeps only the low 8 bits of the value set.
        /// </summary>
        public int RowId
        {
            get { return (Int32)_RowNo; }
            set { _RowNo = (Byte)value; }
        }
        public string KeyStr
        {
            get { return _Code; }
            set { _Code = value; }
        }
        public string PropertyOfKeyStr
        {
            get
            {
                return "Code";
            }
        }
        public string KeyName
        {
            get
            {
                return _Name;
            }
        }

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public bool HasDocs
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public object Attachment { get; set; }

        /// <summary>
        /// Bit 0 of _Flags holds the sale/buy type. The getter yields only enum values 0 or 1, and
        /// the setter stores 1 for any non-zero enum value.
        /// </summary>
        public GLVatSaleBuy _VatType { get { return (GLVatSaleBuy)(_Flags & 1); } set { _Flags = (Byte)((_Flags & ~1) | ((int)value == 0 ? 0 : 1)); } }
        /// <summary>
        /// Bit 1 (value 2) marks no offset account.
        /// </summary>
        public bool _NoOffsetAccount { get { return (_Flags & 2) != 0; } set { _Flags = (Byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        /// <summary>
        /// Read-only inverse of bit 1: true exactly when _NoOffsetAccount is false.
        /// </summary>
        public bool _UseOffsetAccount { get { return (_Flags & 2) == 0; } }
        /// <summary>
        /// Bit 2 (value 4) marks use of the transaction account.
        /// </summary>
        public bool _UseTransAccount { get { return (_Flags & 4) != 0; } set { _Flags = (Byte)((_Flags & ~4) | (value ? 4 : 0)); } }

        /// <summary>
        /// Compares country and row number when obj's country is non-zero; otherwise only the same
        /// instance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as GLVatType;
            if (o != null && o._CountryId != 0)
                return _CountryId == o._CountryId && _RowNo == o._RowNo;
            return object.ReferenceEquals(this, o);
        }
        /// <summary>
        /// Puts the country above bit 16 and adds the row number. For example, country 2 and row 7
        /// give 2*65536 + 7 = 131079.
        /// </summary>
        public override int GetHashCode()
        {
            return (_CountryId << 16) + _RowNo;
        }
        
        
        /// <summary>
        /// Clients below 11 get version 1, clients 11 to 58 get version 2, and 59 and up get
        /// version 3. For example, client 30 gets version 2, which adds _PositionsB but not
        /// percentages, date or _Positions.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 59)
            {
                if (ClientAPIVersion < 11) return 1;
                return 2;
            }
            return 3;
        }
        public int ClassId() { return 113; }
        
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(_CountryId);
            w.write(_RowNo);
            w.write(_Flags);
            Streaming.writeString(_Code, w);
            Streaming.writeString(_Name, w);
            // Each version only appends fields, so an older stream is a prefix of the newer
            // layout.
            if (SaveVersion >= 2)
                Streaming.writeNum(_PositionsB, w);
            if (SaveVersion >= 3)
            {
                Streaming.writeMoney(_Pct1, w);
                Streaming.writeMoney(_Pct2, w);
                Streaming.writeSmallDate(_Date, w);
                Streaming.writeNum(_Positions, w);
            }
        }
        /// <summary>
        /// Accepts versions 1 to 3; a version-1 stream leaves _PositionsB, both percentages, the
        /// date and _Positions as they were before loading.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _CountryId = r.readByte();
            _RowNo = r.readByte();
            _Flags = r.readByte();
            // Code and name are read with 5 and 300 as the readString arguments.
            _Code = r.readString(5);
            _Name = r.readString(300);
            // These are read through the Null variants of the readers, unlike the plain writers
            // used in saveFields.
            if (SavedWithVersion >= 2)
                _PositionsB = Streaming.readNum64Null(r);
            if (SavedWithVersion >= 3)
            {
                _Pct1 = Streaming.readMoney16Null(r);
                _Pct2 = Streaming.readMoney16Null(r);
                _Date = Streaming.readSmallDateNull(r);
                _Positions = Streaming.readNum64Null(r);
            }
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }

        /// <summary>
        /// Each position setter masks the sign-extended sbyte to its low 8 bits before shifting, so
        /// -1 is stored as 0xFF in its byte and reads back as -1 through the sbyte cast.
        /// </summary>
        public sbyte _Position1
        {
            get { return (sbyte)_Positions; }
            // Clears the target byte with the inverted mask first, so bits belonging to other
            // positions survive. For example, setting _Position2 to 5 on 0xFF00FF gives 0xFF05FF.
            set { _Positions = (_Positions & ~0xFFL) | ((value & 0xFFL)); }
        }
        public sbyte _Position2
        {
            get { return (sbyte)(_Positions >> 8); }
            set { _Positions = (_Positions & ~0xFF00L) | ((value & 0xFFL) << 8); }
        }
        public sbyte _Position3
        {
            get { return (sbyte)(_Positions >> 16); }
            set { _Positions = (_Positions & ~0xFF0000L) | ((value & 0xFFL) << 16); }
        }
        public sbyte _Position4
        {
            get { return (sbyte)(_Positions >> 24); }
            set { _Positions = (_Positions & ~0xFF000000L) | ((value & 0xFFL) << 24); }
        }
        public sbyte _Position5
        {
            get { return (sbyte)(_Positions >> 32); }
            set { _Positions = (_Positions & ~0xFF00000000L) | ((value & 0xFFL) << 32); }
        }
        public sbyte _Position6
        {
            get { return (sbyte)(_Positions >> 40); }
            set { _Positions = (_Positions & ~0xFF0000000000L) | ((value & 0xFFL) << 40); }
        }
        public sbyte _Position7
        {
            // Reads and writes bits 56-63. Position7 takes the top byte while Position8 takes bits
            // 48-55, so the properties do not run in byte order.
            get { return (sbyte)(_Positions >> 56); }
            set { _Positions = (_Positions & ~(0xFFL << 56)) | ((value & 0xFFL) << 56); }
        }
        public sbyte _Position8
        {
            get { return (sbyte)(_Positions >> 48); }
            set { _Positions = (_Positions & ~0xFF000000000000L) | ((value & 0xFFL) << 48); }
        }
        /// <summary>
        /// Positions 9 to 16 use _PositionsB in plain byte order: 9 is bits 0-7, up to 16 at bits
        /// 56-63.
        /// </summary>
        public sbyte _Position9
        {
            get { return (sbyte)(_PositionsB); }
            set { _PositionsB = (_PositionsB & ~0xFFL) | ((value & 0xFFL)); }
        }
        public sbyte _Position10
        {
            get { return (sbyte)(_PositionsB >> 8); }
            set { _PositionsB = (_PositionsB & ~0xFF00L) | ((value & 0xFFL) << 8); }
        }
        public sbyte _Position11
        {
            get { return (sbyte)(_PositionsB >> 16); }
            set { _PositionsB = (_PositionsB & ~0xFF0000L) | ((value & 0xFFL) << 16); }
        }
        public sbyte _Position12
        {
            get { return (sbyte)(_PositionsB >> 24); }
            set { _PositionsB = (_PositionsB & ~0xFF000000L) | ((value & 0xFFL) << 24); }
        }
        public sbyte _Position13
        {
            get { return (sbyte)(_PositionsB >> 32); }
            set { _PositionsB = (_PositionsB & ~0xFF00000000L) | ((value & 0xFFL) << 32); }
        }
        public sbyte _Position14
        {
            get { return (sbyte)(_PositionsB >> 40); }
            set { _PositionsB = (_PositionsB & ~0xFF0000000000L) | ((value & 0xFFL) << 40); }
        }
        public sbyte _Position15
        {
            get { return (sbyte)(_PositionsB >> 48); }
            set { _PositionsB = (_PositionsB & ~0xFF000000000000L) | ((value & 0xFFL) << 48); }
        }
        public sbyte _Position16
        {
            get { return (sbyte)(_PositionsB >> 56); }
            // Writes all of bits 56-63, the same bits the getter returns.
            set { _PositionsB = (_PositionsB & ~(0xFFL << 56)) | ((value & 0xFFL) << 56); }
        }
        public GLVatType() { }
        
        /// <summary>
        /// Shares bits 0-7 of _PositionsB with _Position9 but reads them unsigned. After _Position9
        /// = -2, this reads 254; setting either property changes the other.
        /// </summary>
        public byte _ModelBoxId
        {
            get { return (byte)(_PositionsB); }
            set { _PositionsB = (_PositionsB & ~0xFFL) | ((value & 0xFFL)); }
        }
    }

}
namespace Torlatec.DataModel
{
    /// <summary>
    /// Free-text note attached to any record, addressed by a table id and that table's row id, with
    /// a per-note uid and creation time.
    /// </summary>
    public class Note : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        protected internal int _CompanyId;
        public int _TableId;
        public Int32 _TableRowId;

        public int _Uid;

        public DateTime _Created;
        private byte _Flags;
        public string _UserName;
        public string _Group;
        public string _Text;
        
        /// <summary>
        /// A note is attached only when both the table id and the row id are non-zero.
        /// </summary>
        public bool MasterIsSet() { return _TableId != 0 && _TableRowId != 0; }
        public Type GetMaster() { return typeof(Company); }
        /// <summary>
        /// Derives the table id and row id from the master. Most masters use their class id and row
        /// id, but some types are redirected to a different table id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            var id = MasterEntity.ClassId();
            _CompanyId = MasterEntity.CompanyId;
            // For a Company master the table and row are filled in only if no table id was set
            // yet, and the method returns early. A note already pointing elsewhere keeps its
            // target and only picks up the company id.
            if (id == (int)AdminTables.Company)
            {
                if (_TableId == 0)
                {
                    _TableId = (int)AdminTables.Company;
                    _TableRowId = _CompanyId;
                }
                return;
            }
            // Starts from the class id; the cases below may replace it. For a type in a case that
            // fails its pattern match, the class id stays and _TableRowId is unchanged.
            _TableId = id;
            switch (_TableId)
            {
                // User-field table rows and transactions report their own table id, so notes point
                // at that table rather than at the generic class.
                case 61: // TableData
                    if (MasterEntity is TableData t) {_TableId = t.UserFieldTableId(); _TableRowId = t.RowId; }
                    break;
                case 400: // TableTrans
                    if (MasterEntity is TableTrans tt) {_TableId = tt.UserFieldTableId(); _TableRowId = tt.RowId; }
                    break;
                case 64: // TableHeader
                    // Only the table id changes here; _TableRowId keeps whatever it held before.
                    if (MasterEntity is TableHeader th) { _TableId = th.ClassIdForTableData(); }
                    break;
                // The note is stored against the underlying debtor, creditor, contact or lead row,
                // not against the membership record. A member type outside these cases leaves the
                // table id at 187.
                case 187: // CrmCampaignMember - special case for notes on people associated with a campaign
                    if (MasterEntity is CrmCampaignMember m) { _TableRowId = m._DCRowId;
                        switch((CrmCampaignMemberType)m._DCType) {
                            case CrmCampaignMemberType.Debtor:
                            // Debtor and creditor map to AdminTables.Debtor offset by the member's
                            // type value minus one, so the two types land on consecutive table
                            // ids.
                            case CrmCampaignMemberType.Creditor: _TableId = (int)AdminTables.Debtor + (int)m._DCType -1; break;
                            case CrmCampaignMemberType.Contact:  _TableId = (int)AdminTables.Contact; break;
                            case CrmCampaignMemberType.Prospect:     _TableId = (int)AdminTables.Crm_Leads; break;
                        }
                    }
                    break;
                // IdKey is tried before IRowId; a master implementing neither leaves _TableRowId
                // unchanged.
                default:
                    if (MasterEntity is IdKey key) { _TableRowId = key.RowId; }
                    else if (MasterEntity is IRowId row) { _TableRowId = row.RowId; }
                    break;
            }
        }

        /// <summary>
        /// Notes with a non-zero uid on obj compare table, row, uid and creation time; otherwise
        /// only the same instance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as Note;
            if (o != null && o._Uid != 0)
                return _TableId == o._TableId && _TableRowId == o._TableRowId && _Uid == o._Uid && _Created == o._Created;
            return object.ReferenceEquals(this, o);
        }
        /// <summary>
        /// Adding 1 to the uid and to the date hash keeps a zero uid from zeroing the product. A
        /// zero table id or row id still gives 0, for example 2 * 10 * (0+1) * (h+1) for table 2,
        /// row 10, uid 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _TableId * _TableRowId * (_Uid + 1) * (_Created.GetHashCode() + 1);
        }
        
        public Type BaseEntityType()
        {
            return typeof(Note);
        }
        public int Version(int ClientAPIVersion)
        {
            return 2;
        }
        public int ClassId() { return 67; }
        
        /// <summary>
        /// Order on the wire: table id, row id, uid, creation time, flags, then text, user name and
        /// group. loadFields reads them back in this order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_TableId, w);
            StreamingManager.writeNum(_TableRowId, w);

            StreamingManager.writeNum(_Uid, w);

            StreamingManager.writeSmallDateTime(_Created, w);
            w.write(_Flags);
            Streaming.writeString(_Text, w);
            Streaming.writeString(_UserName, w);
            Streaming.writeString(_Group, w);
        }
        /// <summary>
        /// Only version 2 is accepted.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 2)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _TableId = (int)r.readNum();
            _TableRowId = (int)r.readNum();

            _Uid = (int)r.readNum();

            _Created = StreamingManager.readSmallDateTime(r);
            _Flags = r.readByte();
            // The text read gets the current _Text and a 1000 limit passed along.
            _Text = Streaming.readStringClientOrg(r, _Text, 1000);
            // A non-null user name from the stream replaces the field. A null one clears it only
            // when uid is 0; otherwise the name already on the object is kept.
            var t = r.readString();
            if (t != null)
                _UserName = t;
            else if (_Uid == 0)
                _UserName = null;
            // The group is read as a key string of NoteGroup.
            _Group = Streaming.ReadKeyStr(r, typeof(NoteGroup));
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
namespace Torlatec.DataModel
{
    /// <summary>
    /// Cache filter that keeps number series whose GenerateKey flag matches the one given at
    /// construction.
    /// </summary>
    public class NumberSerieSQLCacheFilter : SQLCacheFilter
    {
        readonly bool GenerateKey;
        public NumberSerieSQLCacheFilter(SQLCache cache, bool GenerateKey) : base(cache)
        {
            this.GenerateKey = GenerateKey;
        }
        public override bool IsValid(object rec)
        {
            return ((NumberSerie)rec)._GenerateKey == this.GenerateKey;
        }
    }
    /// <summary>
    /// Number series with a short row number, a string key, and flags such as Blocked, Manual and
    /// GenerateKey packed into _Flags through SeriesFlags.
    /// </summary>
    public class NumberSerie : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        private int _CompanyId;
        private short _RowNo;
        
        public string _Serie;
        public string _Name;
        public byte _Flags;
        
        public byte _Length;

        public int _FirstValue;
        public int _Next;
        public int _LastValue;
        public string _Prefix;

        /// <summary>
        /// Stored as a short, so the same narrowing applies as for DocumentFolder.
        /// </summary>
        public int RowId
        {
            get { return _RowNo; }
            set { _RowNo = (System.Int16)value; }
        }
        public string KeyStr
        {
            get { return _Serie; }
            set { _Serie = value; }
        }
        public string KeyName
        {
            get
            {
                return _Name;
            }
        }

        public string PropertyOfKeyStr
        {
            get
            {
                return "Serie";
            }
        }

        /// <summary>
        /// Each flag property clears its SeriesFlags bit and then ORs it back in when value is
        /// true, leaving the other flags as they were.
        /// </summary>
        public bool _Blocked
        {
            get
            {
                return (_Flags & (byte)SeriesFlags.Blocked) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~((byte)SeriesFlags.Blocked)) | (value ? ((byte)SeriesFlags.Blocked) : 0));
            }
        }

        public bool _Manual
        {
            get
            {
                return (_Flags & (byte)SeriesFlags.Manual) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~((byte)SeriesFlags.Manual)) | (value ? ((byte)SeriesFlags.Manual) : 0));
            }
        }

        public bool _Continuous
        {
            get
            {
                return (_Flags & (byte)SeriesFlags.Continuous) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~((byte)SeriesFlags.Continuous)) | (value ? ((byte)SeriesFlags.Continuous) : 0));
            }
        }

        public bool _KeepAbortedNumbers
        {
            get { return (_Flags & (byte)SeriesFlags.KeepAbortedNumbers) != 0; }
            set { _Flags = (byte)((_Flags & ~((byte)SeriesFlags.KeepAbortedNumbers)) | (value ? ((byte)SeriesFlags.KeepAbortedNumbers) : 0)); }
        }

        public bool _InUse
        {
            get
            {
                return (_Flags & (byte)SeriesFlags.InUse) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~((byte)SeriesFlags.InUse)) | (value ? ((byte)SeriesFlags.InUse) : 0));
            }
        }

        public bool _GenerateKey
        {
            get
            {
                return (_Flags & (byte)SeriesFlags.GenerateKey) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~((byte)SeriesFlags.GenerateKey)) | (value ? ((byte)SeriesFlags.GenerateKey) : 0));
            }
        }

        public System.DateTime UpdatedAt { get; set; }
        public bool HasNotes
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public bool HasDocs
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public object Attachment { get; set; }

        public Type BaseEntityType()
        {
            return typeof(NumberSerie);
        }
        /// <summary>
        /// Equality follows the row number once either side has a non-zero one. When both are 0,
        /// only the same instance matches, and GetHashCode agrees by returning the row number.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as NumberSerie;
            if (o != null)
            {
                if (o._RowNo != 0 || _RowNo != 0)
                    return _RowNo == o._RowNo;
            }
            return object.ReferenceEquals(this, o);
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        /// <summary>
        /// Clients below API version 64 get version 1, which leaves _Length out of the stream.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 64)
                return 1;
            else
                return 2;
        }
        public int ClassId() { return 41; }

        /// <summary>
        /// _Length sits between LastValue and Next, so in a version-1 stream Next follows LastValue
        /// directly; loadFields mirrors that order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Serie, w);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_Prefix, w);
            w.writeByte(_Flags);
            Streaming.writeMaxVal(_FirstValue, int.MaxValue, w);
            Streaming.writeMaxVal(_LastValue, int.MaxValue, w);
            if (SaveVersion >= 2)
                Streaming.writeNum(_Length, w);
            Streaming.writeMaxVal(_Next, int.MaxValue, w);
        }
        /// <summary>
        /// Accepts versions 1 and 2; a version-1 stream leaves _Length at its prior value.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;

            _RowNo = StreamingManager.readShortId(r);
            // Looks up the cached series with the same row number, falling back to this instance,
            // and passes its current series key, name and prefix to readString with limits 10, 30
            // and 10.
            var _this = (NumberSerie)Company.GetRecordFromCache(_CompanyId, typeof(NumberSerie), _RowNo) ?? this;
            _Serie = Streaming.readString(r, _this._Serie, 10);
            _Name = Streaming.readString(r, _this._Name, 30);
            _Prefix = Streaming.readString(r, _this._Prefix, 10);
            _Flags = r.readByte();
            // The first value is clamped to at least 1, so 0 or a negative number read from the
            // stream becomes 1.
            int first = (int)r.readNum();
            _FirstValue = Math.Max(1, first);
            _LastValue = (int)r.readNum();
            if (SavedWithVersion >= 2)
                _Length = Streaming.readByteNull(r);
            _Next = (int)r.readNum();
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }

    /// <summary>
    /// Partner subtype that differs only in class id, partner type byte and BaseEntityType.
    /// Reseller and Accountant below follow the same pattern.
    /// </summary>
    public class Distributor : Partner, Torlatec.Common.TorlatecBaseEntity, Torlatec.Common.TorlatecStreamableEntity, Torlatec.Common.IdKeyName, Torlatec.Common.IdKey, Torlatec.Common.IRowId
    {
        /// <summary>
        /// The new keyword hides the base constant. Code that reads CLASSID through Partner sees
        /// the base value, not 306.
        /// </summary>
        public new const int CLASSID = 306;

        public override byte __PType() { return (byte)PType.Distributor; }

        /// <summary>
        /// Because the class lists the Torlatec interfaces again, calls through those interfaces
        /// map to this method and return Distributor.
        /// </summary>
        public Type BaseEntityType()
        {
            return typeof(Distributor);
        }
    }

    public class Reseller : Partner, Torlatec.Common.TorlatecBaseEntity, Torlatec.Common.TorlatecStreamableEntity, Torlatec.Common.IdKeyName, Torlatec.Common.IdKey, Torlatec.Common.IRowId
    {
        public new const int CLASSID = 305;

        public override byte __PType() { return (byte)PType.Reseller; }

        /// <summary>
        /// Same re-listing as Distributor, so interface calls return Reseller.
        /// </summary>
        public Type BaseEntityType()
        {
            return typeof(Reseller);
        }
    }
    
    public class Accountant : Partner, Torlatec.Common.TorlatecBaseEntity, Torlatec.Common.TorlatecStreamableEntity, Torlatec.Common.IdKeyName, Torlatec.Common.IdKey, Torlatec.Common.IRowId
    {
        public new const int CLASSID = 304;

        public override byte __PType() { return (byte)PType.Accountant; }

        /// <summary>
        /// Same re-listing as Distributor, so interface calls return Accountant.
        /// </summary>
        public Type BaseEntityType()
        {
            return typeof(Accountant);
        }
    }
}
