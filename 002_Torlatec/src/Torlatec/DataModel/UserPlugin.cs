/*
 * Stores a user's installed plugin as a streamable record: the user id, the PartnerDLL row it
 * points to, a name and a flags byte. saveFields and loadFields share one field order. CompanyId
 * comes from the reader on load. Equality and hashing use RowId.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A plugin a user has installed: the user and the published PartnerDLL it runs. As a master
    /// it hands its PartnerDLLRowId to PartnerDLL.
    /// </summary>
    public class UserPlugin : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = 5022;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public int _Uid;
        public int _PartnerDLLRowId;
        public string _Name;
        /// <summary>
        /// No accessor reads or writes this byte; it is only streamed, so its value is carried
        /// unchanged through a save and load.
        /// </summary>
        byte _Flags;

        /// <summary>
        /// Reads and writes the same field as the public _PartnerDLLRowId.
        /// </summary>
        public int PartnerDLLRowId { get { return _PartnerDLLRowId; } set { _PartnerDLLRowId = value; } }

        public Type BaseEntityType() { return typeof(UserPlugin); }

        public override bool Equals(object obj)
        {
            var p = obj as UserPlugin;
            // A non-zero RowId on either side decides equality; if both are 0, only the same
            // instance is equal.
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
            w.writeNum(_Uid);
            w.writeNum(_PartnerDLLRowId);
            Streaming.writeString(_Name, w);
            w.writeByte(_Flags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is read; any other version goes to VersionException.Exit.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Uid = (int)r.readNum();
            _PartnerDLLRowId = (int)r.readNum();
            _Name = Streaming.readString(r, 60);
            _Flags = r.readByte();
        }
    }
}
