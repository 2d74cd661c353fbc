/*
 * Defines a project group with its key and name and streams them. The row number is held as a
 * short but exposed as an int RowId. On load, the company's cached copy with the same row number
 * is looked up so that unchanged strings reuse the cached instances.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Project group, keyed by _Group (Project._Group points to it).
    /// </summary>
    public class ProjectGroup : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        public const int CLASSID = 5004;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        short _RowNo;
        /// <summary>
        /// Setting RowId casts to short, so values outside -32768..32767 wrap: 40000 becomes
        /// -25536.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
        public string _Group;
        public string _Name;

        public string KeyStr { get { return _Group; } set { _Group = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Group"; } }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Notes and documents always read false, and setting them does nothing.
        /// </summary>
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        public Type BaseEntityType() { return typeof(ProjectGroup); }

        public override bool Equals(object obj)
        {
            var g = obj as ProjectGroup;
            // Groups with a nonzero row number on either side compare by row number; two with row
            // number 0 compare only by reference.
            if (g != null && (g._RowNo != 0 || _RowNo != 0))
                return _RowNo == g._RowNo;
            return (object)this == g;
        }
        public override int GetHashCode() { return _RowNo; }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Group, w);
            Streaming.writeString(_Name, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // When the cache holds no group for this row, the instance itself serves as the source
            // of the old strings.
            var cached = Company.GetRecordFromCache(_CompanyId, typeof(ProjectGroup), _RowNo) as ProjectGroup ?? this;
            // Group keys are cut to 20 characters and names to 40. A value equal to the cached one
            // keeps the cached string instance.
            _Group = Streaming.readString(r, cached._Group, 20);
            _Name = Streaming.readString(r, cached._Name, 40);
        }
    }
}
