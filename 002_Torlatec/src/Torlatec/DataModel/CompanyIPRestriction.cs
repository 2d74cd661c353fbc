/*
 * Streams a company IP restriction, keyed by an address held as an int, with a disabled flag and a
 * comment that are added in save version 2.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    public class CompanyIPRestriction : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public int _CompanyId;
        public int _IPAddress;
        public string _Comment;
        private byte _Flags;

        /// <summary>
        /// Restrictions match on address once the other side's address is non-zero; the address
        /// itself serves as the hash code.
        /// </summary>
        public override bool Equals(object obj)
        {
            CompanyIPRestriction r = obj as CompanyIPRestriction;
            if (r != null && r._IPAddress != 0)
                return this._IPAddress == r._IPAddress;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return _IPAddress;
        }

        public Type BaseEntityType()
        {
            return typeof(CompanyIPRestriction);
        }
        /// <summary>
        /// Clients on API 84 or later get version 2. Older clients get version 1, which carries
        /// only the address, so the disabled flag and comment are not sent to them.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion >= 84 ? 2 : 1;
        }
        public int ClassId()
        {
            return 253;
        }
        /// <summary>
        /// This is bit 0 of _Flags; the setter leaves the other bits unchanged.
        /// </summary>
        public bool _Disabled
        {
            get { return (_Flags & 0x01) != 0; }
            set { _Flags = (byte)((_Flags & (~0x01)) | (value ? 0x01 : 0)); }
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(this._IPAddress);
            if (SaveVersion >= 2)
            {
                w.write(_Flags);
                w.write(_Comment);
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            this._IPAddress = (int)r.readNum();
            if (SavedWithVersion >= 2)
            {
                this._Flags = r.readByte();
                this._Comment = Streaming.readString(r, _Comment, 100);
            }
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) this._CompanyId = value; } }
    }
}
