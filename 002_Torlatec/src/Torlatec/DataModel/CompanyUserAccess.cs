/*
 * Holds one user's login, name, rights and packed flag word for a company, and streams them
 * through saveFields and loadFields in a format picked by Version. Equality and hashing go by the
 * numeric user id. The boolean properties each read and write one bit of _Flags, so the flags
 * travel as a single number. Format 1 carries only id, login, name and rights. Format 2 adds
 * flags, menu and a role byte that also holds the server-user bit.
 */
using Torlatec.Common;
using System.ComponentModel.Design;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    public class CompanyUserAccess : TorlatecBaseEntity, TorlatecStreamableEntity
    {
		public string  _LoginId;

		public string _Name;

		private int _CompanyId;
        
		public int _Uid;
        
		public long _Rights;
        
		internal short _Flags;
        
		public byte _Menu;
       
		public byte _Role;
       
		public bool _ServerUser;
        
        /// <summary>
        /// When the other object has a nonzero id, two records match by id alone; otherwise only
        /// the same instance matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            var acc = obj as CompanyUserAccess;
            if (acc != null && acc._Uid != 0)
            {
                return (_Uid == acc._Uid);
            }
            return (this == acc);
        }

        public override int GetHashCode()
        {
            return _Uid;
        }
     public System.Type BaseEntityType()
        { return typeof(CompanyUserAccess); }
        public int Version(int ClientAPIVersion) {
            // Clients below API version 85 get format 1, which leaves out flags, menu and role.
            return ClientAPIVersion < 85 ? 1 : 2; 
        }
        public int ClassId() {return 1112; }
        public bool _IsRequest 
        {
            // Only this bit reads directly, with set meaning true; every flag below is inverted,
            // so a set bit means false.
            get { return System.Convert.ToBoolean(_Flags & 1); }
            set { _Flags = (short)(_Flags & ~1 | (value ? 1 : 0)); }
        }
        public bool _Ledger 
        {
            // Example: _Flags = 6 makes _Ledger and _Debtor false and leaves the other inverted
            // flags true.
            get { return System.Convert.ToBoolean(_Flags & 2) == false; }
            set { _Flags = (short)(_Flags & ~2 | (value ? 0 : 2)); }
        }
        public bool _Debtor 
        {
            get { return System.Convert.ToBoolean(_Flags & 4) == false; }
            set { _Flags = (short)(_Flags & ~4 | (value ? 0 : 4)); }
        }
        public bool _Creditor 
        {
            get { return System.Convert.ToBoolean(_Flags & 8) == false; }
            set { _Flags = (short)(_Flags & ~8 | (value ? 0 : 8)); }
        }
        public bool _Inventory 
        {
            get { return System.Convert.ToBoolean(_Flags & 16) == false; }
            set { _Flags = (short)(_Flags & ~16 | (value ? 0 : 16)); }
        }
        public bool _Project 
        {
            get { return System.Convert.ToBoolean(_Flags & 32) == false; }
            set { _Flags = (short)(_Flags & ~32 | (value ? 0 : 32)); }
        }
        public bool _Company 
        {
            get { return System.Convert.ToBoolean(_Flags & 128) == false; }
            set { _Flags = (short)(_Flags & ~128 | (value ? 0 : 128)); }
        }
        public bool _Tools 
        {
            get { return System.Convert.ToBoolean(_Flags & 256) == false; }
            set { _Flags = (short)(_Flags & ~256 | (value ? 0 : 256)); }
        }
        public bool _Crm 
        {
            get { return System.Convert.ToBoolean(_Flags & 512) == false; }
            set { _Flags = (short)(_Flags & ~512 | (value ? 0 : 512)); }
        }
        public bool _Dashboard 
        {
            get { return System.Convert.ToBoolean(_Flags & 1024) == false; }
            set { _Flags = (short)(_Flags & ~1024 | (value ? 0 : 1024)); }
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_Uid);
            w.write(_LoginId);
            w.write(_Name);
            w.writeNum(_Rights);
            if (SaveVersion >= 2) {
                w.writeNum(_Flags);
                w.write(_Menu);
                // Bit 64 of the written role byte marks a server user, so _Role 3 with _ServerUser
                // true is written as 67.
                int role = (int)_Role;
                if (_ServerUser)
                    role |= 64;
                w.write((byte)role);
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only formats 1 and 2 are read; any other value goes to VersionException.Exit before
            // anything is read.
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
			
            _Uid = (int)r.readNum();
            _LoginId = r.readString();
            _Name = r.readString();
            _Rights = r.readNum();
            if (SavedWithVersion >= 2)
            {
                _Flags = (short)r.readNum();
                _Menu = r.readByte();
                var role = r.readByte();
                // Only the low four bits are kept as the role, so a role above 15 does not come
                // back the same; 67 reads back as role 3 and server user.
                _Role = (byte)(role & 15);
                _ServerUser = ((role & 64) != 0);
            }
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            // The company id can be set only while it is still zero; later assignments are
            // ignored.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
