/*
 * Holds one fixed-asset total and streams its four values in order: asset key, posting type,
 * opening amount and movement. On load the company id comes from the reader, not from the stream.
 * Only version 1 is accepted.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Fixed-asset totals per asset and posting type: opening balance and movement, in cents.
    /// </summary>
    public class FAMTransSum : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5012;

        internal int _CompanyId;
        /// <summary>
        /// Set-once: assignments are ignored once the company id is non-zero.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string _Asset;
        public FAMTransCodes _AssetPostType;
        public long _Primo;
        public long _Amount;

        public Type BaseEntityType() { return typeof(FAMTransSum); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Asset, w);
            // The posting type is stored as a single byte and cast back to FAMTransCodes on load.
            w.writeByte((byte)_AssetPostType);
            w.writeNum(_Primo);
            w.writeNum(_Amount);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Asset = Streaming.ReadKeyStr(r, typeof(FAM));
            _AssetPostType = (FAMTransCodes)r.readByte();
            _Primo = r.readNum();
            _Amount = r.readNum();
        }
    }
}
