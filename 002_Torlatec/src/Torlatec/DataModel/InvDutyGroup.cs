/*
 * Holds a duty group lookup record, a short code with a name, and streams it in format 1. Its
 * single flag byte packs six bits of _Flags with the two attachment bits at the top. When loading,
 * the cached record with the same row number is passed to readString as the reference value for
 * each string.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class InvDutyGroup : TorlatecBaseEntity, IdKeyName, IRowId
    {
        byte AttachmentFlags;
        private int _CompanyId;
        private Int16 _RowNo;
        /// <summary>
        /// The row id is held as a 16-bit value, and the setter casts to fit.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (Int16)value; } }
        public string _DutyGroup;
        public string KeyStr { get { return _DutyGroup; } set { _DutyGroup = value; } }
        public string _Name;
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "DutyGroup"; } }
        public DateTime UpdatedAt { get; set; }
        byte _Flags;
        public bool HasNotes
        {
            get { return (AttachmentFlags & (1 << 0)) != 0; }
            set
            {
                AttachmentFlags = (byte)((AttachmentFlags & ~(1 << 0)) | (value ? 1 << 0 : 0));
            }
        }
        public bool HasDocs
        {
            get { return (AttachmentFlags & (1 << 1)) != 0; }
            set
            {
                AttachmentFlags = (byte)((AttachmentFlags & ~(1 << 1)) | (value ? 1 << 1 : 0));
            }
        }
        public Object Attachment { get; set; }

        public Type BaseEntityType() { return typeof(InvDutyGroup); }
        public override bool Equals(object obj)
        {
            var dg = obj as InvDutyGroup;
            if (dg != null)
            {
                var myRowId = _RowNo;
                var otherRowId = dg._RowNo;
                if (myRowId != 0 || otherRowId != 0)
                    return (myRowId == otherRowId);
            }
            return (this == dg);
        }
        public override int GetHashCode() { return _RowNo; }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 247; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_DutyGroup, w);
            Streaming.writeString(_Name, w);
            // Bits 0–5 carry _Flags and bits 6–7 carry AttachmentFlags; for example, _Flags 3 with
            // HasDocs set gives 3 | 128 = 0x83.
            w.writeByte((byte)(_Flags | AttachmentFlags << 6));
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            // The cached record with the same row number is the reference for the string reads;
            // this object is used when none is cached.
            InvDutyGroup idx = (InvDutyGroup)Company.GetRecordFromCache(_CompanyId, typeof(InvDutyGroup), _RowNo) ?? this;

            // 10 and 40 are passed to readString with each reference value.
            _DutyGroup = Streaming.readString(r, idx._DutyGroup, 10);
            _Name = Streaming.readString(r, idx._Name, 40);

            var flag = r.readByte();
            // Splits the byte back as saveFields packed it: the low six bits go to _Flags and the
            // top two to the attachment flags.
            _Flags = (byte)(flag & 0x3F);
            AttachmentFlags = (byte)(flag >> 6);
        }
        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
