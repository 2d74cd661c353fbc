/*
 * Records the quantity of one numbered stock record held at a warehouse and location, keyed by
 * item, row id, warehouse and location. Its parent is the stock record itself, from which
 * SetMaster copies the item and RowId. saveFields writes item, warehouse, location, row id and
 * quantity in that order, and loadFields reads them back in the same order under a single version
 * 1.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class InvSerieBatchStorage : TorlatecChildEntity
    {
        int _RowId;
        int _CompanyId;
        public string _Item;
        public string _Warehouse;
        public string _Location;
        public double _Qty;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Item);
        }

        public Type GetMaster()
        {
            return typeof(Torlatec.DataModel.InvSerieBatch);
        }

        /// <summary>
        /// A parent of any other type only sets the company id and leaves the key unchanged.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Torlatec.DataModel.InvSerieBatch;
            if (master != null)
            {
                _Item = master._Item;
                _RowId = master.RowId;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as InvSerieBatchStorage;
            // When the other has an item, all four key parts must match, so rows for the same
            // stock record at different locations are distinct.
            if (other != null && Streaming.HasValue(other._Item))
                return _RowId == other._RowId && _Item == other._Item && _Warehouse == other._Warehouse && _Location == other._Location;
            return (object) this == other;
        }

        /// <summary>
        /// Product of the four key hashes, so rows that are equal under Equals share it.
        /// </summary>
        public override int GetHashCode() { return Util.GetHashCode(_Item) * Util.GetHashCode(_RowId) * Util.GetHashCode(_Warehouse) * Util.GetHashCode(_Location); }

        public Type BaseEntityType()
        {
            return typeof(InvSerieBatchStorage);
        }

        public int Version(int ClientAPIVersion) { return 1; }

        public int ClassId()
        {
            return 342;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(_Item);
            w.write(_Warehouse);
            w.write(_Location);
            w.writeNum(_RowId);
            StreamingManager.writeDouble(_Qty, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Item = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            _Warehouse = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvWarehouse));
            _Location = r.readString(_Location);
            _RowId = (int)r.readNum();
            _Qty = StreamingManager.readDouble(r);
        }

        /// <summary>
        /// Read-only here; the value is set only by SetMaster or loadFields.
        /// </summary>
        public int RowId { get { return _RowId; } }

        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
    }
}
