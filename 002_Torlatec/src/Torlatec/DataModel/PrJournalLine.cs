/*
 * Holds one project journal line and moves it to and from a stream. SetMaster attaches the line to
 * its PrJournal by copying the company, the journal's row id and the journal key. saveFields and
 * loadFields then write and read the fields in one fixed order under version 1. Equality and
 * hashing go by the row id once either side has one, so lines not yet stored compare only by
 * reference.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A line in a project journal (PrJournal): quantity of an item or category booked on a
    /// project by an employee, with its cost and sales price.
    /// </summary>
    public class PrJournalLine : TorlatecChildEntity, IRowId
    {
        public const int CLASSID = 5101;

        int _CompanyId;
        protected internal int _RowId;
        protected internal int _JournalId;
        public string _Journal;
        public DateTime _Date;
        public string _Project;
        public string _PrCategory;
        public string _Employee;
        public string _Item;
        public string _Warehouse;
        public string _Location;
        public string _Text;
        public double _Qty;
        public double _CostPrice;
        public double _SalesPrice;

        /// <summary>
        /// A line counts as attached once it carries a nonzero journal row id, which SetMaster
        /// copies from the PrJournal.
        /// </summary>
        public bool MasterIsSet()
        {
            return _JournalId != 0;
        }

        public Type GetMaster() { return typeof(PrJournal); }

        /// <summary>
        /// The company is taken from any master, but the journal fields are set only when the
        /// master is a PrJournal. Any other type leaves them as they were.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var jour = MasterEntity as PrJournal;
            if (jour != null)
            {
                _JournalId = jour.RowId;
                _Journal = jour._Journal;
                // Resetting the row id to 0 makes the line compare as unsaved (see Equals) after
                // it is attached to a journal.
                _RowId = 0;
            }
        }

        public virtual Type BaseEntityType()
        {
            return typeof(PrJournalLine);
        }

        public override bool Equals(object obj)
        {
            var o = obj as PrJournalLine;
            // With row ids 7 and 7 the lines are equal; with 7 and 0 they are unequal; with 0 and
            // 0 the test falls through to a reference comparison.
            if (o != null && (o._RowId != 0 || _RowId != 0))
                return _RowId == o._RowId;
            return this == o;
        }

        public override int GetHashCode()
        {
            // Unsaved lines all hash to 0, and Equals still tells them apart by reference.
            return _RowId;
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // loadFields reads the fields in exactly this order, so moving or adding a write here
            // shifts every field read after it.
            w.writeNum(_JournalId);
            w.writeNum(_RowId);
            Streaming.writeString(_Journal, w);
            Streaming.writeSmallDate(_Date, w);
            StreamingManager.writeDouble(_Qty, w);
            Streaming.writeMoney(_CostPrice, w);
            Streaming.writeMoney(_SalesPrice, w);
            Streaming.writeString(_Project, w);
            Streaming.writeString(_PrCategory, w);
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_Item, w);
            Streaming.writeString(_Warehouse, w);
            Streaming.writeString(_Location, w);
            Streaming.writeString(_Text, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is known, and any other version goes to VersionException.Exit before
            // any field is read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The company comes from the reader rather than the stream, because saveFields writes
            // none.
            _CompanyId = r.CompanyId;
            _JournalId = (int)r.readNum();
            _RowId = (int)r.readNum();
            _Journal = Streaming.ReadKeyStr(r, typeof(PrJournal));
            _Date = Streaming.readSmallDate(r);
            _Qty = StreamingManager.readDouble(r);
            _CostPrice = Streaming.readMoney(r);
            _SalesPrice = Streaming.readMoney(r);
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
            // Location and text are plain strings read with their current value passed to the
            // reader, unlike the key fields above, which go through ReadKeyStr.
            _Location = r.readString(_Location);
            _Text = r.readString(_Text);
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            // The company can be set only once: after it becomes nonzero, later values are
            // ignored.
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
