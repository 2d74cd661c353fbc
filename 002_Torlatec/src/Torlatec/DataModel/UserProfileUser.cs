/*
 * Stores one member of a rights profile: a profile key paired with a user id, plus the user's name
 * and login id for display. SetMaster copies the key from a UserProfile master, and MasterIsSet is
 * true once the key has a value. Equality and hashing use both Uid and Profile. The record is
 * streamed with the profile key first.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A user attached to a profile. Profile and Uid form the key; the user's name and login id
    /// are carried for display.
    /// </summary>
    public class UserProfileUser : TorlatecChildEntity
    {
        public const int CLASSID = 5002;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string _Profile;
        public int _Uid;
        public string _UserName;
        public string _LoginId;

        public bool MasterIsSet() { return Streaming.HasValue(_Profile); }
        public Type GetMaster() { return typeof(UserProfile); }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as UserProfile;
            // A master that is not a UserProfile sets only the company id and leaves _Profile as
            // it was.
            if (master != null)
                _Profile = master._Profile;
        }
        public Type BaseEntityType() { return typeof(UserProfileUser); }

        public override bool Equals(object obj)
        {
            var v2 = obj as UserProfileUser;
            // If either side has a non-zero Uid, both Uid and Profile must match; two rows with
            // Uid 0 are equal only when they are the same instance.
            if (v2 != null && (v2._Uid != 0 || _Uid != 0))
                return _Uid == v2._Uid && _Profile == v2._Profile;
            return (object)this == v2;
        }
        /// <summary>
        /// Adding 1 keeps Uid 0 from forcing the hash to 0: Uid 0 gives 1 × the profile's hash.
        /// Equal rows share both parts, so their hashes agree.
        /// </summary>
        public override int GetHashCode() { return (_Uid + 1) * Torlatec.Common.Utility.Util.GetHashCode(_Profile); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Profile, w);
            w.writeNum(_Uid);
            Streaming.writeString(_UserName, w);
            Streaming.writeString(_LoginId, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            // The key is read with ReadKeyStr for the UserProfile type, not with a plain
            // readString.
            _Profile = Streaming.ReadKeyStr(r, typeof(UserProfile));
            _Uid = (int)r.readNum();
            _UserName = Streaming.readString(r, 80);
            _LoginId = Streaming.readString(r, 50);
        }
    }
}
