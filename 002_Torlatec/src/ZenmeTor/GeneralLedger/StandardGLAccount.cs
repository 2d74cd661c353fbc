/*
 * Holds a standard ledger account entry as account, name and an account type byte, streamed in
 * that order under version 1 only.
 */
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.GeneralLedger
{
    public class StandardGLAccount : TorlatecStreamableEntity
    {
        public string _Account, _Name;
        public byte _AccountType;

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 125;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Name, w);
            w.write(_AccountType);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any other version throws VersionException here instead of calling
            // VersionException.Exit as the other classes do.
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);

            _Account = r.readString();
            _Name = r.readString();
            _AccountType = r.readByte();
        }
    }
}
