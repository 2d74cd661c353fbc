/*
 * Holds a row id, a key string and a display name as a streamable entity. saveFields and
 * loadFields move only those three values, in the order row id, key, name. The company id comes
 * from the reader rather than from the stream.
 */
using Torlatec.Common.Utility;

namespace Torlatec.Common
{
    public class KeyNamePair : TorlatecStreamableEntity, IdKeyName
    {
        public int _RowId;
        private int _CompanyId;
        public string _KeyStr, _KeyName;

        public int RowId { get { return _RowId; } }
        public int CompanyId { get { return _CompanyId; } }

        public string KeyStr { get { return _KeyStr; } set { _KeyStr = value; } }
        public string PropertyOfKeyStr { get { return "KeyStr"; } }
        /// <summary>
        /// These members return fixed values (MinValue, false, null) and ignore anything assigned
        /// to them.
        /// </summary>
        public System.DateTime UpdatedAt { get { return System.DateTime.MinValue; } set { } }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get { return null; } set { } }

        public string Name { get { return _KeyName; } }

        public string KeyName { get { return _KeyName; } }

        /// <summary>
        /// Always 1, and loadFields throws VersionException for any other saved version.
        /// </summary>
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 123; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            StreamingManager.writeString(_KeyStr, w);
            StreamingManager.writeString(_KeyName, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);
            // Taken from the reader's context, since saveFields never writes it.
            _CompanyId = r.CompanyId;
            _RowId = (int)StreamingManager.readNum(r);
            _KeyStr = StreamingManager.readString(r);
            _KeyName = StreamingManager.readString(r);
        }
    }
}
