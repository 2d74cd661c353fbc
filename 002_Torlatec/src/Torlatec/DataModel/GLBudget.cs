/*
 * Stores a named budget with its date range, comment, base budget name and an active flag, and
 * streams it in a fixed field order. Equality and hashing use the row id. Loading looks up a
 * cached copy of the same record in the company cache and passes its strings to the reads.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using System;
namespace Torlatec.DataModel
{
    public partial class GLBudget : TorlatecBaseEntity
    {
        private int _CompanyId;
        private int _RowId;
        public DateTime _FromDate;
        public DateTime _ToDate;
        public string _Name;
        public string _Comment;
        public string _BaseBudget;
        /// <summary>
        /// Bit 1 holds _Active; the byte is saved and loaded whole.
        /// </summary>
        byte _Flags;
        public Boolean _Active { get { return (_Flags & (byte)1) != 0; } set { _Flags = (byte)((_Flags & ~(byte)1) | ((value ? 1 : 0))); } }
        public Type BaseEntityType() { return typeof(GLBudget); }
        /// <summary>
        /// Records compare by row id once either side has one; two records both without a row id
        /// are equal only when they are the same instance.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = obj as GLBudget;
            if (other != null && (other._RowId != 0 || _RowId != 0))
                return _RowId == other._RowId;
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return _RowId;
        }
        /// <summary>
        /// Client API versions below 87 use format 1; later ones use format 2, which adds the
        /// attachment flags byte at the end.
        /// </summary>
        public int Version(int ClientAPIVersion) { return ClientAPIVersion < 87 ? 1 : 2; }
        public int ClassId() { return 123; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.write(_Name);
            w.write(_Comment);
            w.write(_Flags);
            Streaming.writeSmallDate(_FromDate, w);
            Streaming.writeSmallDate(_ToDate, w);
            Streaming.writeString(_BaseBudget, w);
            if (SaveVersion >= 2)
                w.write(AttachmentFlags);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Formats above 2 go to VersionException.Exit.
            if (SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            // Looks up the record with this row id in the company cache and passes its name and
            // comment to the string reads, falling back to this object when none is cached.
            var old = (GLBudget)Company.GetRecordFromCache(_CompanyId, typeof(GLBudget), _RowId) ?? this;
            _Name = Streaming.readString(r, old._Name, 40);
            _Comment = Streaming.readString(r, old._Comment, 60);
            _Flags = r.readByte();
            _FromDate = Streaming.readSmallDateNull(r);
            _ToDate = Streaming.readSmallDateNull(r);
            // The base budget is read as a key of another GLBudget.
            _BaseBudget = Streaming.ReadKeyStr(r, typeof(GLBudget));
            if (SavedWithVersion >= 2)
                AttachmentFlags = r.readByte();
        }
        public GLBudget() { }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
