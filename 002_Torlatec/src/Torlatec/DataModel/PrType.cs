/*
 * Holds a code-and-name record identified by a 16-bit row number, exposing the code as its key
 * string and the name as its display name. saveFields writes row number, code and name, and
 * loadFields reads them back in that order. On load, the defaults for both strings come from the
 * company cache entry with the same row number.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class PrType : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        #region readonly variables
        private int _CompanyId;
        private short _RowNo; // used for KeyField
        public string _Code;
        public string _Name;
        #endregion

        #region Methods overridden

        public System.Type BaseEntityType() { return typeof(PrType); }

        public override bool Equals(object obj)
        {
            var other = obj as PrType;
            // Once either side has a row number, it alone decides equality; two unsaved instances
            // match only by reference, and GetHashCode returns that same row number.
            if (other != null && (_RowNo != 0 || other._RowNo != 0))
                return (_RowNo == other._RowNo);
            return object.ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return _RowNo; }

        #endregion

        #region Cached Properties
        /// <summary>
        /// The short cast wraps values above 32767; for example, 32768 becomes -32768.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }

        public string KeyStr { get { return _Code; } set { _Code = value; } }

        public string KeyName { get { return _Name; } }

        public string PropertyOfKeyStr { get { return "Code"; } }
        #endregion

        #region Methods overridden

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }

        public object Attachment { get; set; }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId() { return 106; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Code, w);
            Streaming.writeString(_Name, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any stream version other than 1 is rejected with an exception.
            if (SavedWithVersion != 1) throw new VersionException(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // Falls back to this instance when nothing is cached, so its own current code and name
            // serve as the defaults for readString.
            var defaultRec = (PrType)Company.GetRecordFromCache(_CompanyId, typeof(PrType), _RowNo) ?? this;
            _Code = Streaming.readString(r, defaultRec._Code, 10);
            _Name = Streaming.readString(r, defaultRec._Name, 30);
        }
        #endregion

        #region Properties-methods

        /// <summary>
        /// Get/Sets the value of CompanyId. 
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        #endregion
    }
}
