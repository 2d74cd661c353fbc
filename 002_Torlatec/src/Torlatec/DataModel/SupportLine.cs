/*
 * Holds one message line of a support ticket, linked to its ticket by the ticket's row id. It
 * streams in format 1 with a fixed field order that saveFields and loadFields must keep in step.
 * Equality and hashing follow the same row-id pattern as the other entities.
 */
using System;
using Torlatec.Common;
using Torlatec.ClientTools.DataModel;
namespace Torlatec.DataModel
{
    public class SupportLine : TorlatecChildEntity, IRowId
    {
        private int _RowId;
        public string _Text;
        public DateTime _Created;
        private int _SupportRowId;
        /// <summary>
        /// Bit 0 of _Flags marks the line as an answer.
        /// </summary>
        public bool _Answer { get { return (_Flags & (1 << 0)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 0)) | (value ? 1 << 0 : 0)); } }
        public byte _Flags;
        /// <summary>
        /// Bit 1 of _Flags marks an attachment.
        /// </summary>
        public bool _HasAttachment { get { return (_Flags & (1 << 1)) != 0; } set { _Flags = (byte)((_Flags & ~(1 << 1)) | (value ? 1 << 1 : 0)); } }

        public bool MasterIsSet()
        {
            return _SupportRowId != 0;
        }
        public Type GetMaster()
        {
            return typeof(SupportTicket);
        }
        /// <summary>
        /// Only a SupportTicket master is taken; its row id links the line and the line's own id is
        /// reset to 0. Any other type is ignored.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            var master = MasterEntity as SupportTicket;
            if (master != null)
            {
                _SupportRowId = master.RowId;
                _RowId = 0;
            }
        }
        /// <summary>
        /// Saved lines compare by row id; two unsaved lines are equal only when they are the same
        /// reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var line = obj as SupportLine;
            if (line != null)
            {
                var myRowId = _RowId;
                var otherRowId = line._RowId;
                if (myRowId != 0 || otherRowId != 0)
                    return (myRowId == otherRowId);
            }
            return (this == line);
        }
        public override int GetHashCode() { return _RowId; }

        public Type BaseEntityType() { return typeof(SupportLine); }
        public int CompanyId { get; set; }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 302; }
        /// <summary>
        /// The write order is row id, ticket id, created time, flags, text, and loadFields reads in
        /// that same order.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            StreamingManager.writeNum(_SupportRowId, w);
            StreamingManager.writeSmallDateTime(_Created, w);
            w.write(_Flags);
            Streaming.writeString(_Text, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any format other than 1 throws.
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);

            _RowId = (int)r.readNum();
            _SupportRowId = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            _Flags = r.readByte();
            _Text = r.readString(1000);
        }

        // --- properties ---
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
        public int SupportRowId
        {
            get { return _SupportRowId; }
        }
    }
}
