/*
 * Links an item, and optionally one of its numbered stock records by row id, and streams that pair
 * in a single version 1 format. SetMaster fills the key from an item or from a stock record,
 * Equals and GetHashCode use item plus row id, and saveFields and loadFields handle the item
 * first, then the row id.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class InvSerieBatchOpen : TorlatecChildEntity
    {
        int _CompanyId;
        public int _InvSerieBatchRowId;
        public string _Item;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Item);
        }

        public Type GetMaster()
        {
            return typeof(Torlatec.DataModel.InvItem);
        }

        /// <summary>
        /// From an item, the row id is reset to 0; from a stock record, both its item and its RowId
        /// are taken. Any other parent type only sets the company id.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Torlatec.DataModel.InvItem;
            if (master != null)
            {
                _Item = master._Item;
                _InvSerieBatchRowId = 0;
                return;
            }
            var master2 = MasterEntity as Torlatec.DataModel.InvSerieBatch;
            if (master2 != null)
            {
                _Item = master2._Item;
                _InvSerieBatchRowId = master2.RowId;
                return;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as InvSerieBatchOpen;
            // Equality is by row id and item when the other has an item; otherwise it is reference
            // equality.
            if (other != null && Streaming.HasValue(other._Item))
                return _InvSerieBatchRowId == other._InvSerieBatchRowId && _Item == other._Item;
            return (object)this == other;
        }
        public override int GetHashCode() { return Util.GetHashCode(_Item) * Util.GetHashCode(_InvSerieBatchRowId); }

        public Type BaseEntityType()
        {
            return typeof(InvSerieBatchOpen);
        }

        /// <summary>
        /// Only version 1 exists, and loadFields rejects any other version.
        /// </summary>
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId()
        {
            return 149;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Item, w);
            w.writeNum(_InvSerieBatchRowId);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            _InvSerieBatchRowId = (int)r.readNum();
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
