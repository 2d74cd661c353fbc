/*
 * Holds one general-ledger transaction log entry and streams it in format 1, delta-encoding three
 * identity fields against the entry streamed just before it. saveFields compares with the entry
 * left in the writer's clientParm, writes a flag byte and all fixed fields, then only the flagged
 * fields, and leaves itself in clientParm. loadFields reads in the same order and copies unflagged
 * fields from the reader's clientParm. Entries must therefore be read back in exactly the order
 * they were written.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class GLTransLog : TorlatecBaseEntity, global::Torlatec.Common.TorlatecStreamableEntity
    {
        /// <summary>
        /// Not streamed; loadFields takes it from the reader, and the CompanyId setter only fills
        /// it while it is still zero.
        /// </summary>
        int _CompanyId;
        public int _JournalPostedId;
        public int _Voucher;
        public int _Invoice;
        public int _ByUser;
        public int _Journal;
        public DateTime _Time;
        public DateTime _TransDate;
        public string _Comment;
        public string _TransText;
        public string _ByUserName;
        public TransLogActions _Action;
        public GLDailyJournalPostedReference _JournalType;
        public double _Amount;

        public Type BaseEntityType()
        {
            return typeof(GLTransLog);
        }

        /// <summary>
        /// Entries with a posted-journal id are equal when that id and the time match; with id 0 on
        /// this side, only the same instance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as GLTransLog;
            if (other != null)
            {
                if (this._JournalPostedId != 0)
                    return _JournalPostedId == other._JournalPostedId && _Time == other._Time;
            }
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return _JournalPostedId * global::Torlatec.Common.Utility.Util.GetHashCode(_Time);
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 216;
        }

        public void saveFields(global::Torlatec.Common.CustomWriter w, int SaveVersion)
        {
            // Bit 0x1 marks user id and name, 0x2 the journal, 0x4 the posted-journal id. With no
            // previous entry all three are set (0x7); an entry that differs from the previous one
            // only in posted-journal id gets 0x4 and writes just that id.
            var changedFlags = 0;
            var origin = w.clientParm as GLTransLog;

            if (origin != null)
            {
                if (this._ByUser != origin._ByUser) changedFlags |= 0x1;
                if (this._Journal != origin._Journal) changedFlags |= 0x2;
                if (this._JournalPostedId != origin._JournalPostedId) changedFlags |= 0x4;
            }
            else
                changedFlags = 0x7;

            w.writeByte((byte)changedFlags);
            StreamingManager.writeNum(this._Voucher, w);
            Streaming.writeNum(_Invoice, w);
            Streaming.writeMoney(_Amount, w);
            StreamingManager.writeSmallDateTime(_Time, w);
            Streaming.writeSmallDate(_TransDate, w);
            Streaming.writeString(_TransText, w);
            Streaming.writeString(_Comment, w);
            w.writeByte((byte)_Action);
            w.writeByte((byte)_JournalType);

            // save conditionals
            if ((changedFlags & 0x1) != 0)
            {
                StreamingManager.writeNum(_ByUser, w);
                Streaming.writeString(_ByUserName, w);
            }
            if ((changedFlags & 0x2) != 0)
                StreamingManager.writeNum(_Journal, w);
            if ((changedFlags & 0x4) != 0)
                StreamingManager.writeNum(_JournalPostedId, w);

            // Becomes the comparison base for the next entry written on this writer.
            w.clientParm = this;
        }

        public void loadFields(global::Torlatec.Common.CustomReader r, int SavedWithVersion)
        {
            // Only format 1 exists, matching Version, which always returns 1.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            var origin = r.clientParm as GLTransLog;

            var changedFlags = r.readByte();
            this._Voucher = (int)r.readNum();
            this._Invoice = Streaming.readNum32Null(r);
            this._Amount = Streaming.readMoney(r);
            _Time = StreamingManager.readSmallDateTime(r);
            _TransDate = Streaming.readSmallDate(r);
            _TransText = r.readString();
            _Comment = r.readString();
            _Action = (TransLogActions)r.readByte();
            _JournalType = (GLDailyJournalPostedReference)r.readByte();

            // Unflagged fields come from the previously loaded entry, so the flags only make sense
            // against the same sequence saveFields wrote.
            if ((changedFlags & 0x1) != 0)
            {
                _ByUser = (int)r.readNum();
                _ByUserName = r.readString();
            }
            else
            {
                _ByUser = origin._ByUser;
                _ByUserName = origin._ByUserName;
            }
            if ((changedFlags & 0x2) != 0)
                _Journal = (int)r.readNum();
            else
                _Journal = origin._Journal;
            if ((changedFlags & 0x4) != 0)
                _JournalPostedId = (int)r.readNum();
            else
                _JournalPostedId = origin._JournalPostedId;

            // Becomes the source of unflagged fields for the next entry read.
            r.clientParm = this;
        }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
