/*
 * Holds one rights record tying a control id to a profile and streams it in delta form: saveFields
 * and loadFields keep the last record handled in clientParm, and the profile string is written
 * only when it differs from that record's. Bit 0 of a leading mask byte marks whether it was
 * written, so records must be read back in the order they were saved.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.DataModel
{
    public class UserProfileControl : TorlatecChildEntity
    {
        /// <summary>
        /// The setter only takes effect while the id is 0, so the first nonzero value sticks;
        /// SetMaster and loadFields write the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        int _CompanyId;
        public int _Controlid; public byte _Rights; public string _Profile;
        public bool MasterIsSet() { return Streaming.HasValue(_Profile); }
        public Type GetMaster() { return typeof(UserProfile); }
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; var master = MasterEntity as UserProfile; if (master != null) _Profile = master._Profile; }
        public Type BaseEntityType() { return typeof(UserProfileControl); }
        /// <summary>
        /// With a nonzero id on either side, equality compares id and profile; two records with id
        /// 0 are equal only if they are the same instance.
        /// </summary>
        public override bool Equals(object obj) { var v2 = obj as UserProfileControl; if (v2 != null && (v2._Controlid != 0 || _Controlid != 0)) return _Controlid == v2._Controlid && _Profile == v2._Profile; return (object)this == v2; }
        public override int GetHashCode() { return ((_Controlid + 1) * Util.GetHashCode(_Profile)); }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 212; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            int _mask = 0;
            var cparm = w.clientParm as UserProfileControl;
            // With no previous record, as for the first one in a stream, the profile is always
            // written.
            if (cparm != null) { if (_Profile != cparm._Profile) _mask |= (1 << 0); } else _mask |= (1 << 0);
            w.writeByte((byte)_mask);
            if ((_mask & (1 << 0)) != 0) Streaming.writeString(_Profile, w);
            w.writeByte(_Rights);
            w.writeNum(_Controlid);
            w.clientParm = this;
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only data saved with version 1, the value Version returns, is accepted.
            if (SavedWithVersion != 1) VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            var cparm = r.clientParm as UserProfileControl;
            var _mask = r.readByte();
            // A clear bit means the profile repeats the previous record's.
            if ((_mask & (1 << 0)) != 0) _Profile = Streaming.ReadKeyStr(r, typeof(UserProfile)); else _Profile = cparm._Profile;
            _Rights = r.readByte();
            _Controlid = (Int32)r.readNum();
            r.clientParm = this;
        }
    }
}
