/*
 * Carries one budget total row, holding the quantity, cost and sales for a project, category type
 * and category, and streams it in a fixed version-1 layout. Its master is the Project, whose
 * number SetMaster copies into _Project.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Budget totals of a project per category type and category. The subclasses
    /// (ProjectBudgetCategorySum, ProjectBudgetCategoryTypeSum, ProjectBudgetPivot) only name their
    /// own table type.
    /// </summary>
    public class ProjectBudgetSum : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5005;

        internal int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string _Project;
        public CategoryType _CatType;
        public string _PrCategory;
        public double _Qty;
        public double _Cost;
        public double _Sales;

        /// <summary>
        /// A row is attached once the project key is neither null nor empty.
        /// </summary>
        public bool MasterIsSet() { return Streaming.HasValue(_Project); }
        public Type GetMaster() { return typeof(Project); }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Project;
            // Only a Project master sets the key; a master of any other type still sets the
            // company.
            if (master != null)
                _Project = master._Number;
        }
        public Type BaseEntityType() { return typeof(ProjectBudgetSum); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Project, w);
            // The category type goes out as a single byte and comes back through a byte cast in
            // loadFields.
            w.writeByte((byte)_CatType);
            Streaming.writeString(_PrCategory, w);
            // The quantity goes through writeDouble and the cost and sales through writeMoney.
            // Each must be read back with its own matching reader, in this order.
            StreamingManager.writeDouble(_Qty, w);
            Streaming.writeMoney(_Cost, w);
            Streaming.writeMoney(_Sales, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The company comes from the reader, since the stream holds none.
            _CompanyId = r.CompanyId;
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            _CatType = (CategoryType)r.readByte();
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Qty = StreamingManager.readDouble(r);
            _Cost = Streaming.readMoney(r);
            _Sales = Streaming.readMoney(r);
        }
    }
}
