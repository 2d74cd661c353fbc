/*
 * Holds project transaction totals whose key fields depend on SumVersion. Version() hands
 * SumVersion to the stream, so saveFields writes, and loadFields reads, the category type from
 * version 2, the category from version 3, and the employee and item from version 4. The quantity
 * and the three money totals always follow. Overriding SumVersion in a subclass raises the level
 * of detail.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Project transaction totals. SumVersion is the level of detail: 1 per project, 2 adds the
    /// category type, 3 the category, 4 and above (the invoice base uses 10) the employee and item.
    /// Version() returns it, so a stream says which key fields it holds.
    /// </summary>
    public class ProjectTransSum : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5006;

        internal int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string _Project;
        public CategoryType _CatType;
        public string _PrCategory;
        public string _Employee;
        public string _Item;
        public double _Qty;
        public double _Purchase;
        public double _Cost;
        public double _Sales;

        /// <summary>
        /// The base value 1 writes only the project key before the totals.
        /// </summary>
        public virtual int SumVersion { get { return 1; } }

        public bool MasterIsSet() { return Streaming.HasValue(_Project); }
        public Type GetMaster() { return typeof(Project); }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Project;
            if (master != null)
                _Project = master._Number;
        }
        public Type BaseEntityType() { return typeof(ProjectTransSum); }

        /// <summary>
        /// With SumVersion 3 a row is written as project, category type byte, category, then
        /// quantity, purchase, cost and sales; employee and item are skipped.
        /// </summary>
        public int Version(int ClientAPIVersion) { return SumVersion; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Project, w);
            // The >= tests keep each level a superset of the one below, so a version above 4, such
            // as 10, writes the same fields as version 4.
            if (SaveVersion >= 2)
                w.writeByte((byte)_CatType);
            if (SaveVersion >= 3)
                Streaming.writeString(_PrCategory, w);
            if (SaveVersion >= 4)
            {
                Streaming.writeString(_Employee, w);
                Streaming.writeString(_Item, w);
            }
            // The totals come after the key fields at every version, so their byte position
            // depends on the version.
            StreamingManager.writeDouble(_Qty, w);
            Streaming.writeMoney(_Purchase, w);
            Streaming.writeMoney(_Cost, w);
            Streaming.writeMoney(_Sales, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any version from 1 up is accepted. Fields absent at a lower version are not touched
            // and keep whatever value the instance already had.
            if (SavedWithVersion < 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            if (SavedWithVersion >= 2)
                _CatType = (CategoryType)r.readByte();
            if (SavedWithVersion >= 3)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            if (SavedWithVersion >= 4)
            {
                _Employee = Streaming.ReadKeyStr(r, typeof(Employee));
                _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            }
            _Qty = StreamingManager.readDouble(r);
            _Purchase = Streaming.readMoney(r);
            _Cost = Streaming.readMoney(r);
            _Sales = Streaming.readMoney(r);
        }
    }
}
