/*
 * Stores a rights profile identified by the string key _Profile, with a display name and two flag
 * bits in _Flags. It exposes the key through KeyStr, KeyName and PropertyOfKeyStr. On load, the
 * two strings are read against the cached record with the same row id, falling back to this
 * instance. Equality and hashing use RowId, not the key.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A rights profile, keyed by _Profile. Its control lines are UserProfileControl and its
    /// members UserProfileUser.
    /// </summary>
    public class UserProfile : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        public const int CLASSID = 5001;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public string _Profile;
        public string _Name;
        byte _Flags;

        /// <summary>
        /// Bit 0 of _Flags. The setter keeps the other bit.
        /// </summary>
        public bool _ExcludeList { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        /// <summary>
        /// Bit 1 of _Flags, set and cleared the same way.
        /// </summary>
        public bool _Disable { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }

        /// <summary>
        /// Writes through to _Profile, so setting KeyStr changes the profile key itself.
        /// </summary>
        public string KeyStr { get { return _Profile; } set { _Profile = value; } }
        public string KeyName { get { return _Name; } }
        /// <summary>
        /// Names the property that holds the key.
        /// </summary>
        public string PropertyOfKeyStr { get { return "Profile"; } }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Notes and documents are always reported as absent, and the setter discards any value.
        /// </summary>
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        public Type BaseEntityType() { return typeof(UserProfile); }

        public override bool Equals(object obj)
        {
            var p = obj as UserProfile;
            if (p != null && (p._RowId != 0 || _RowId != 0))
                return _RowId == p._RowId;
            return (object)this == p;
        }
        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Profile, w);
            Streaming.writeString(_Name, w);
            w.writeByte(_Flags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // _CompanyId and _RowId must be set before the cache lookup below, which is keyed on
            // them.
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            // The cached record with the same row id supplies unchanged strings.
            var cached = Company.GetRecordFromCache(_CompanyId, typeof(UserProfile), _RowId) as UserProfile ?? this;
            // When no cached record is found, this instance's own current strings are passed as
            // the fallback.
            _Profile = Streaming.readString(r, cached._Profile, 20);
            _Name = Streaming.readString(r, cached._Name, 40);
            // Both flag bits arrive in this single byte.
            _Flags = r.readByte();
        }
    }
}
