/*
 * Holds a support ticket header: its row id, a user id, a company reference, creation time,
 * language, type, flags and title. It streams in format 1 with a fixed field order shared by
 * saveFields and loadFields, and its own company id comes from the reader rather than the stream.
 */
using System;
using Torlatec.Common;
namespace Torlatec.DataModel
{
    public class SupportTicket : TorlatecBaseEntity, IRowId
    {
        private int _CompanyId;
        private int _RowId;
        public int _InCompanyId;
        private int _Uid;
        public string _Title;
        public DateTime _Created;
        public byte _Language;
        /// <summary>
        /// Bit 0 of _Flags marks the ticket closed and bit 1 marks it viewed.
        /// </summary>
        public bool _Closed { get { return (_Flags & (1 << 0)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 0)) | (value ? 1 << 0 : 0)); } }
        public bool _Viewed { get { return (_Flags & (1 << 1)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 1)) | (value ? 1 << 1 : 0)); } }
        public byte _Flags;
        public SupportType _TicketType;
        public int CompanyId
        {
            get { return _CompanyId; }
            // The company can be assigned only while it is still 0.
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public int RowId
        {
            get { return _RowId;  }
            set { _RowId = value;  }
        }
        public int Uid
        {
            get { return _Uid; }
        }

        /// <summary>
        /// Saved tickets compare by row id; two unsaved tickets are equal only when they are the
        /// same reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var tick = obj as SupportTicket;
            if (tick != null)
            {
                var myRowId = _RowId;
                var otherRowId = tick._RowId;
                if (myRowId != 0 || otherRowId != 0)
                    return (myRowId == otherRowId);
            }
            return (this == tick);
        }
        public override int GetHashCode() { return _RowId; }

        public Type BaseEntityType() { return typeof(SupportTicket); }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 301; }
        /// <summary>
        /// The write order is row id, user id, in-company id, created time, flags, language, type
        /// and title, and loadFields reads them in that order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            StreamingManager.writeNum(_Uid, w);
            StreamingManager.writeNum(_InCompanyId, w);
            StreamingManager.writeSmallDateTime(_Created, w);
            w.write(_Flags);
            w.write(_Language);
            // The ticket type is stored as a single byte.
            w.write((byte)_TicketType);
            Streaming.writeString(_Title, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);

            _RowId = (int)r.readNum();
            _Uid = (int)r.readNum();
            _InCompanyId = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            _Flags = r.readByte();
            _Language = r.readByte();
            // _CompanyId is not in the stream; it is set from the reader's company.
            _CompanyId = r.CompanyId;
            _TicketType = (SupportType)r.readByte();
            _Title = r.readString(100);
        }
    }
}
