/*
 * Holds one posted project journal record and streams it. saveFields and loadFields share one
 * version-1 layout in which the deletion time and name appear only when the deleting user id is
 * nonzero, so the reader must test that same field before reading them. _Reference decides which
 * record type the reference key is read as. Equality and hashing use the row id.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A posted project journal. _Reference says what _ReferenceId names: a project journal or,
    /// for time journals, an employee. The deleted-by fields are set when the posting is deleted.
    /// </summary>
    public class PrJournalPosted : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = 5007;

        int _CompanyId;
        /// <summary>
        /// Setting the company takes effect only while it is 0; the first nonzero value sticks.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        /// <summary>
        /// Streamed as a single byte, so its values must fit 0 to 255.
        /// </summary>
        public ProjectPostedJournalType _Reference;
        public string _ReferenceId;
        public int _GLJournalPostedId;
        public string _NumberSerie;
        public DateTime _Posted;
        public int _PostedByUser;
        public string _PostedBy;
        public int _Voucher;
        public int _Lines;
        public DateTime _DateMin;
        public DateTime _DateMax;
        public string _Comment;
        public DateTime _Deleted;
        public int _DeletedByUser;
        public string _DeletedBy;

        public Type BaseEntityType() { return typeof(PrJournalPosted); }

        public override bool Equals(object obj)
        {
            var p = obj as PrJournalPosted;
            if (p != null && (p._RowId != 0 || _RowId != 0))
                return _RowId == p._RowId;
            // When both row ids are 0, the cast to object forces a plain reference comparison.
            return (object)this == p;
        }
        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            // The enum is cast to a byte here and back from a byte in loadFields, so both sides
            // must agree on its values.
            w.writeByte((byte)_Reference);
            Streaming.writeString(_ReferenceId, w);
            w.writeNum(_GLJournalPostedId);
            Streaming.writeString(_NumberSerie, w);
            StreamingManager.writeSmallDateTime(_Posted, w);
            w.writeNum(_PostedByUser);
            Streaming.writeString(_PostedBy, w);
            w.writeNum(_Voucher);
            w.writeNum(_Lines);
            Streaming.writeSmallDate(_DateMin, w);
            Streaming.writeSmallDate(_DateMax, w);
            Streaming.writeString(_Comment, w);
            // The deletion time and name follow only when a deleting user is set.
            w.writeNum(_DeletedByUser);
            if (_DeletedByUser != 0)
            {
                StreamingManager.writeSmallDateTime(_Deleted, w);
                Streaming.writeString(_DeletedBy, w);
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Reference = (ProjectPostedJournalType)r.readByte();
            // Time postings read the key as an Employee key and all other postings as a PrJournal
            // key. Both were written with writeString.
            _ReferenceId = _Reference == ProjectPostedJournalType.Time ? Streaming.ReadKeyStr(r, typeof(Employee)) : Streaming.ReadKeyStr(r, typeof(PrJournal));
            _GLJournalPostedId = (int)r.readNum();
            _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            _Posted = StreamingManager.readSmallDateTime(r);
            _PostedByUser = (int)r.readNum();
            // The user name is read with a limit of 80 characters and, further down, the comment
            // with 200, while saveFields writes them as they are.
            _PostedBy = Streaming.readString(r, 80);
            _Voucher = (int)r.readNum();
            _Lines = (int)r.readNum();
            _DateMin = Streaming.readSmallDate(r);
            _DateMax = Streaming.readSmallDate(r);
            _Comment = Streaming.readString(r, 200);
            _DeletedByUser = (int)r.readNum();
            // This branch mirrors the writeNum/if pair in saveFields. Reading the two fields
            // without checking the user id would shift every later read.
            if (_DeletedByUser != 0)
            {
                _Deleted = StreamingManager.readSmallDateTime(r);
                _DeletedBy = Streaming.readString(r, 80);
            }
            else
            {
                // With no deleting user, both fields are reset so that a reused instance does not
                // keep an earlier deletion.
                _Deleted = DateTime.MinValue;
                _DeletedBy = null;
            }
        }
    }
}
