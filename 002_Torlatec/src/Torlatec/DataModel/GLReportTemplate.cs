/*
 * Represents a report template header: a name that serves as its key, a font, several size
 * settings, and a raw flag byte. Only format 2 is ever produced or accepted. saveFields writes the
 * fields in a fixed order that loadFields reads back. During a load, the company's cached copy of
 * the same row supplies the defaults for the name and the font.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class GLReportTemplate : TorlatecBaseEntity, IdKey
    {
        private int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        private int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public string _Name;
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string KeyName { get { return string.Empty; } }
        public string PropertyOfKeyStr { get { return "Name"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { set { } get { return false; } }
        public bool HasDocs { set { } get { return false; } }
        public object Attachment { get; set; }
        public string _Font;
        public byte _FontSize;
        public byte _TextSize;
        public byte _AmountSize;
        public byte _LineSpace;
        /// <summary>
        /// No accessors here; the byte is only streamed as is.
        /// </summary>
        private byte _Flags;
        public Type BaseEntityType() { return typeof(GLReportTemplate); }
        public override bool Equals(Object obj)
        {
            var res = obj as GLReportTemplate;
            if (res != null && (res._RowId != 0 || this._RowId != 0))
                return this._RowId == res._RowId;
            return object.ReferenceEquals(this, res);
        }
        public override int GetHashCode() { return _RowId; }
        /// <summary>
        /// Format 2 is returned for every client API version, and loadFields rejects anything else.
        /// </summary>
        public int Version(int ClientAPIVersion) { return 2; }
        public int ClassId() { return 87; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(this._RowId);
            Streaming.writeString(this._Name, w);
            // _Flags and _FontSize are written plainly and read back with readByte, while the
            // three other sizes go through writeNum and come back through readByteNull.
            w.write(_Flags);
            Streaming.writeString(_Font, w);
            w.write(_FontSize);
            Streaming.writeNum(_TextSize, w);
            Streaming.writeNum(_AmountSize, w);
            Streaming.writeNum(_LineSpace, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 2)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            _CompanyId = r.CompanyId;
            this._RowId = (int)r.readNum();
            // With no cached template for this row, the instance's current name and font act as
            // the defaults.
            var defaultRecord = (Company.GetRecordFromCache(_CompanyId, typeof(GLReportTemplate), _RowId) as GLReportTemplate) ?? this;
            this._Name = Streaming.readString(r, defaultRecord._Name, 40);
            this._Flags = r.readByte();
            this._Font = Streaming.readString(r, defaultRecord._Font, 40);
            this._FontSize = r.readByte();
            this._TextSize = Streaming.readByteNull(r);
            this._AmountSize = Streaming.readByteNull(r);
            this._LineSpace = Streaming.readByteNull(r);
        }
    }
}
