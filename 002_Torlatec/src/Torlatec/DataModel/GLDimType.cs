/*
 * Models general-ledger dimension types. Five subclasses differ only in the dimension number they
 * return and their BaseEntityType. The shared base class holds the row number, code, name and a
 * flag byte, and does the streaming. Because ClassId adds the dimension number to 140, and Equals
 * and GetHashCode both include it, rows from different dimensions never collide. loadFields uses
 * the company's cached record of the same concrete type and row as the default for the strings.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Each subclass fixes __DimType, which drives ClassId, Equals and GetHashCode, and names
    /// itself for cache lookups.
    /// </summary>
    public class GLDimType5 : GLDimType, TorlatecBaseEntity, IdKeyName
    {
        public override byte __DimType() { return 5; }
        public Type BaseEntityType() { return typeof(GLDimType5); }
    }

    public class GLDimType4 : GLDimType, TorlatecBaseEntity, IdKeyName
    {
        public override byte __DimType() { return 4; }
        public Type BaseEntityType() { return typeof(GLDimType4); }
    }
    public class GLDimType3 : GLDimType, TorlatecBaseEntity, IdKeyName
    {
        public override byte __DimType() { return 3; }
        public Type BaseEntityType() { return typeof(GLDimType3); }
    }
    public class GLDimType2 : GLDimType, TorlatecBaseEntity, IdKeyName
    {
        public override byte __DimType() { return 2; }
        public Type BaseEntityType() { return typeof(GLDimType2); }
    }
    public class GLDimType1 : GLDimType, TorlatecBaseEntity, IdKeyName
    {
        public override byte __DimType() { return 1; }
        public Type BaseEntityType() { return typeof(GLDimType1); }
    }

    /// <summary>
    /// Base class for all dim type classes.
    /// Does not implement TorlatecBaseEntity.BaseEntityType(). 
    /// </summary>
    public class GLDimType : TorlatecStreamableEntity
    {
        private int _CompanyId;
        /// <summary>
        /// Only takes a value while the id is still 0; loadFields writes the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        /// <summary>
        /// Stored as a short, so RowId's setter truncates: 70000 becomes 4464.
        /// </summary>
        private short _RowNo;
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        public string _Dim;
        public const int MaxDimensions = 5;
        public string _Name;

        private const byte _DimType = 0;

        /// <summary>
        /// Protected, so instances come only from subclasses.
        /// </summary>
        protected GLDimType() { }

        /// <summary>
        /// The dimension number is compared too, so row 3 of dimension 1 is not equal to row 3 of
        /// dimension 2.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var dimType = obj as GLDimType;
            if (dimType != null && (dimType._RowNo != 0 || this._RowNo != 0))
                return (__DimType() == dimType.__DimType() && this._RowNo == dimType._RowNo);
            return object.ReferenceEquals(this, dimType);
        }
        /// <summary>
        /// Row 3 of dimension 2 hashes to 3 × 2048 = 6144; row 0 always hashes to 0.
        /// </summary>
        public override int GetHashCode() { return (_RowNo * (__DimType() << 10)); }

        public virtual byte __DimType()
        {
            return 0;
        }

        public string KeyStr { get { return this._Dim; } set { this._Dim = value; } }

        public string KeyName { get { return this._Name; } }
        public string PropertyOfKeyStr { get { return "Dim"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { set { } get { return false; } }
        public bool HasDocs { set { } get { return false; } }
        public object Attachment { get; set; }
        const byte ActiveMask = 1;
        /// <summary>
        /// Bit 1 of _Flags; the setter clears that bit and then sets it from the value, keeping the
        /// other bits unchanged.
        /// </summary>
        public bool _Blocked { get { return (_Flags & 1) == ActiveMask; } set { _Flags = (byte)((_Flags & ~ActiveMask) | (value ? 1 : 0)); } }
        private byte _Flags;

        /// <summary>
        /// Clients below API version 77 get format 1, which omits the flag byte.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion < 77) ? 1 : 2; }

        /// <summary>
        /// Yields 141 to 145 for dimensions 1 to 5.
        /// </summary>
        public int ClassId() { return 140 + __DimType(); }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // loadFields reads the same order: row number, code, name, and then flags from format
            // 2 on.
            StreamingManager.writeShortId(_RowNo, w);
            w.write(this._Dim);
            w.write(this._Name);
            if (SaveVersion >= 2)
                Streaming.writeNum(_Flags, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only formats 1 and 2 are accepted.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The cast runs the subclass's BaseEntityType, so the cache is searched under the
            // concrete dimension type; with no cached row, the instance's own current values act
            // as the defaults.
            var defaultRecord = (Company.GetRecordFromCache(this._CompanyId, ((TorlatecBaseEntity)this).BaseEntityType(), (int)_RowNo) as GLDimType) ?? this;
            _Dim = Streaming.readString(r, defaultRecord._Dim, 10);
            _Name = Streaming.readString(r, defaultRecord._Name, 30);
            // A format 1 stream has no flag byte, so _Flags keeps whatever value it had before the
            // load.
            if (SavedWithVersion >= 2)
                _Flags = Streaming.readByteNull(r);
        }

    }
}
