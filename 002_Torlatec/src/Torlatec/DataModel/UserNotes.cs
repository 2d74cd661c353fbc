/*
 * Stores a note linked to another record by that record's class id and row id. SetMaster fills
 * both values from a master entity, and MasterIsSet reports whether both are non-zero. saveFields
 * and loadFields stream the fields in the same order. _CompanyId is not on the wire and comes from
 * the reader. The two strings are read with r.readString, which is passed the field's current
 * value, instead of Streaming.readString with a number.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A free-text note attached to any record. Like TableAddOnData, the record it belongs to is
    /// identified by that record's class id (_TableId) and row id (_TableRowId).
    /// </summary>
    public class UserNotes : TorlatecChildEntity, IRowId
    {
        public const int CLASSID = 5100;

        int _CompanyId;
        protected internal int _RowId;
        public int _TableId;
        public int _TableRowId;
        public int _Uid;
        public string _UserName;
        public string _Text;
        public DateTime _Created;

        public bool MasterIsSet()
        {
            // Both values must be non-zero; a note that has a table id but no row id counts as
            // unlinked.
            return _TableId != 0 && _TableRowId != 0;
        }

        /// <summary>
        /// Reports Company even though SetMaster accepts any entity and links the note to it.
        /// </summary>
        public Type GetMaster() { return typeof(Company); }

        /// <summary>
        /// Links the note to the master's table and row. A company master (class 1) uses the
        /// company id as its row.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            int cid = MasterEntity.ClassId();
            // A company record (class 1) uses the company id as its row: company 42 gives _TableId
            // 1 and _TableRowId 42.
            if (cid == 1)
            {
                _TableId = 1;
                _TableRowId = _CompanyId;
            }
            else
            {
                _TableId = cid;
                var row = MasterEntity as IRowId;
                // A master that does not implement IRowId leaves _TableRowId unchanged. If it was
                // 0, MasterIsSet stays false.
                if (row != null)
                    _TableRowId = row.RowId;
            }
        }

        public virtual Type BaseEntityType()
        {
            return typeof(UserNotes);
        }

        public override bool Equals(object obj)
        {
            var o = obj as UserNotes;
            // A non-zero row id on either side decides equality. If both are 0, the == below
            // compares references, because UserNotes does not overload it.
            if (o != null && (o._RowId != 0 || _RowId != 0))
                return _RowId == o._RowId;
            return this == o;
        }

        public override int GetHashCode()
        {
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
            w.writeNum(_RowId);
            w.writeNum(_TableId);
            w.writeNum(_TableRowId);
            w.writeNum(_Uid);
            // _Created is written before the two strings; loadFields reads them in the same order.
            StreamingManager.writeSmallDateTime(_Created, w);
            Streaming.writeString(_UserName, w);
            Streaming.writeString(_Text, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any version other than 1 goes to VersionException.Exit.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _TableId = (int)r.readNum();
            _TableRowId = (int)r.readNum();
            _Uid = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            _UserName = r.readString(_UserName);
            _Text = r.readString(_Text);
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                // Set once: the value is accepted only while the field is 0.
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
