/*
 * Holds one posted journal entry and streams it to and from a binary format. saveFields writes
 * every field in a fixed order. loadFields reads the same order but checks each group of fields
 * against a bit mask, and falls back on a default record for any group whose bit is clear. Version
 * 1 streams carry no mask and are read as if every bit were set. Both methods store this record in
 * the stream's clientParm, and loadFields first takes whatever record is already there as its
 * default. Equality and hashing go by RowId alone.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// DataEntity class which represents the table GLDailyJournalPosted
    /// </summary>
	public class GLDailyJournalPosted : TorlatecBaseEntity, IRowId
	{
	    /// <summary>
	    /// The setter only takes effect while the id is still 0, so once a nonzero id is set, later
	    /// assignments are ignored; loadFields assigns the field directly and so always overwrites
	    /// it.
	    /// </summary>
	    private int _CompanyId;
		public int CompanyId	{
			get { return _CompanyId;  }
			set { if (_CompanyId == 0) { _CompanyId = value; } }
		}

		private int _RowId;
		public int RowId {
			get { return _RowId;  }
			set { _RowId=value;  }
		}
		public int _ReferenceId;
        public string _NumberSerie;
		public int _ExternalNumber;
		public int _Lines;
        public DateTime _Posted;
		public int _PostedByUser;
		/// <summary>
		/// Raw byte behind _ReferenceType; loadFields switches on it to pick the entity type whose
		/// key it reads into _ReferenceName.
		/// </summary>
		public byte _Reference;
        public DateTime _DateMin;
        public DateTime _DateMax;
		public int _Voucher;
		public int _InvoiceNumber;
		public string _Comment;
        public string _ReferenceName;
        public string _PostedBy;
        public int _DeletedByUser;
        public string _DeletedBy;
        public DateTime _Deleted;
		
        public GLDailyJournalPostedReference _ReferenceType { get { return (GLDailyJournalPostedReference)this._Reference; } set { this._Reference = (byte)value; } }
        public Type BaseEntityType() { return typeof(GLDailyJournalPosted); }

        /// <summary>
        /// A nonzero RowId on either side decides equality by id, so two instances with RowId 5 are
        /// equal, while two unsaved records (both 0) are equal only when they are the same
        /// instance.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var res = obj as GLDailyJournalPosted;
            if (res != null && (res._RowId != 0 || this._RowId != 0))
                return this._RowId == res._RowId;
            return object.ReferenceEquals(this, res);
        }
        /// <summary>
        /// Matches Equals for saved rows; every unsaved record hashes to 0.
        /// </summary>
        public override int GetHashCode() { return _RowId; }
        /// <summary>
        /// A client API version of 87 gets format 1 (no mask); 88 and above get format 2.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion < 88) ? 1 : 2; }
        public int ClassId() { return 48; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Leaves this record in the writer's clientParm once the write starts.
            w.clientParm = this;
            // For version 2, writes the full mask 2047 (bits 1 to 1024), so every optional field follows and a
            // reader never needs a default record for this stream. Version 1 carries no mask.
            if (SaveVersion >= 2)
                w.writeNum(2047L);
            w.writeNum(_RowId);
            w.writeNum(_ReferenceId);
            Streaming.writeNum(_ExternalNumber, w);
            w.writeNum(_Lines);
            StreamingManager.writeSmallDateTime(_Posted, w);
            w.writeNum(_PostedByUser);
            Streaming.writeSmallDate(_DateMin, w);
            Streaming.writeSmallDate(_DateMax, w);
            Streaming.writeNum(_Voucher, w);
            Streaming.writeNum(_InvoiceNumber, w);
            w.write(_Comment);
            w.writeByte(_Reference);
            Streaming.writeNum(_DeletedByUser, w);
            Streaming.writeString(_PostedBy, w);
            // The deletion time and name are written only for a nonzero deleting user; loadFields
            // applies the same test to the value it has just read, so both sides stay in step.
            if (_DeletedByUser != 0)
            {
                StreamingManager.writeSmallDateTime(_Deleted, w);
                w.write(_DeletedBy);
            }

            // For reference kinds 1, 2, 3, 4, 6, 9 and 12 a zero byte is written here, which is
            // the position where loadFields reads a key string for those same kinds; other kinds
            // write nothing.
            switch (this._Reference)
            {
                case 1: case 2: case 3: case 4: case 6: case 9: case 12: 
                    w.writeByte0();
                    break;
            }
            Streaming.writeString(_NumberSerie, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // The record already left in the reader's clientParm serves as the default for fields
            // whose mask bit is clear; this record then takes its place for the next load on the
            // same reader.
            var defaultRec = r.clientParm as GLDailyJournalPosted;
            r.clientParm = this;
            int Mask;
            // Format 2 reads the mask from the stream; format 1 implies 2047, so every bit is set.
            if (SavedWithVersion == 2)
                Mask = (int)r.readNum();
            else if (SavedWithVersion == 1)
                Mask = 2047;
            else
            {
                VersionException.Exit(this, SavedWithVersion);
                // Mask is assigned 0 after Exit so the variable is definitely assigned on every
                // path.
                Mask = 0;
            }

            // Taken from the reader, which bypasses the set-once CompanyId setter.
            _CompanyId = r.CompanyId;
            // RowId is always present and has no mask bit.
            _RowId = (int)r.readNum();
            // Bit 256 governs three fields together: _ReferenceId here, plus _Reference and
            // _ReferenceName further down.
            if ((Mask & 256) != 0)
                _ReferenceId = (int)r.readNum();
            else
                _ReferenceId = defaultRec._ReferenceId;
            if ((Mask & 32) != 0)
                _ExternalNumber = Streaming.readNum32Null(r); 
            // Read raw and decoded only at the end of the method, once every other field is read.
            var LinesInt = (int)r.readNum();
            if ((Mask & 128) != 0)
                _Posted = StreamingManager.readSmallDateTime(r);
            else
                _Posted = defaultRec._Posted;
            // Bit 64 governs both _PostedByUser here and _PostedBy further down.
            if ((Mask & 64) != 0)
                _PostedByUser = (int)r.readNum();
            else
                _PostedByUser = defaultRec._PostedByUser;
            if ((Mask & 1024) != 0)
                _DateMin = Streaming.readSmallDate(r);
            else
                _DateMin = defaultRec._DateMin;
            // With bit 2 clear, DateMax copies the DateMin just read rather than the default
            // record's value, so a one-day range costs one date.
            if ((Mask & 2) != 0)
                _DateMax = Streaming.readSmallDate(r);
            else
                _DateMax = _DateMin;
            if ((Mask & 1) != 0)
                _Voucher = Streaming.readNum32Null(r);
            if ((Mask & 4) != 0)
                _InvoiceNumber = Streaming.readNum32Null(r);
            if ((Mask & 8) != 0)
                _Comment = r.readString(defaultRec != null ? defaultRec._Comment : null);
            if ((Mask & 256) != 0)
                _Reference = r.readByte();
            else
                _Reference = defaultRec._Reference;
            if ((Mask & 16) != 0)
                _DeletedByUser = Streaming.readNum32Null(r);
            if ((Mask & 64) != 0)
                _PostedBy = r.readString();
            else
                _PostedBy = defaultRec._PostedBy;
            // Uses the user id just read; the deleting user's name falls back on _PostedBy.
            if (_DeletedByUser != 0)
            {
                _Deleted = StreamingManager.readSmallDateTime(r);
                _DeletedBy = r.readString(_PostedBy);
            }
            // The key string is read as a key of the entity type picked by _Reference; any other
            // kind sets the name to null without consuming input.
            if ((Mask & 256) != 0)
            {
                switch (this._Reference)
                {
                    case 1: _ReferenceName = Streaming.ReadKeyStr(r, typeof(GLDailyJournal)); break;
                    case 2: _ReferenceName = Streaming.ReadKeyStr(r, typeof(Debtor)); break;
                    case 3: _ReferenceName = Streaming.ReadKeyStr(r, typeof(Creditor)); break;
                    case 4: _ReferenceName = Streaming.ReadKeyStr(r, typeof(GLClosingSheet)); break;
                    case 6: _ReferenceName = Streaming.ReadKeyStr(r, typeof(PrJournal)); break;
                    case 9: _ReferenceName = Streaming.ReadKeyStr(r, typeof(Employee)); break;
                    case 12: _ReferenceName = Streaming.ReadKeyStr(r, typeof(Project)); break;
                    default: _ReferenceName = null; break;
                }
            }
            else
                _ReferenceName = defaultRec._ReferenceName;
            if ((Mask & 512) != 0)
                _NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            else
                _NumberSerie = defaultRec._NumberSerie;

            // Non-negative counts are used as is. A negative value is reinterpreted as 16 bits: up
            // to 65000 it is taken directly, and above that each extra unit counts 1000. For
            // example, -500 becomes 65036, which gives 65000 + 36 × 1000 = 101000 lines.
            if (LinesInt >= 0)
                _Lines = LinesInt;
            else
            {
                var unsigned = (ushort)(LinesInt);
                if (unsigned <= 65000)
                    _Lines = unsigned;
                else
                    _Lines = 65000 + ((unsigned - 65000) * 1000);
            }
        }
    }
}
