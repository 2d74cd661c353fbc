/*
 * Links a budget to one sub-budget, both named by budget keys, as a child row of a GLBudget. The
 * master's name becomes _BudgetId, and the pair of names is the row's identity for equality and
 * hashing. Only format 1 exists, and it writes the two keys in order.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using System;
namespace Torlatec.DataModel
{
    public partial class GLBudgetBudget : TorlatecChildEntity
    {
        private int _CompanyId;
        public string _BudgetId;
        public string _SubBudget;
        /// <summary>
        /// A row has values once Streaming.HasValue reports a sub-budget name.
        /// </summary>
        public Boolean HasValues() { return Streaming.HasValue(_SubBudget); }
        
        public Boolean MasterIsSet() { return Streaming.HasValue(_BudgetId); }
        public Type GetMaster() { return typeof(GLBudget); }
        /// <summary>
        /// The budget id is taken from the master's name only when the master is a GLBudget; the
        /// company is taken from any master.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var masterObj = MasterEntity as GLBudget;
            if (masterObj != null)
                _BudgetId = masterObj._Name;
        }
        
        public Type BaseEntityType() {return typeof(GLBudgetBudget); }
        /// <summary>
        /// When either side has a budget id, rows match on both names; otherwise only the same
        /// instance is equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = obj as GLBudgetBudget;
            if (other != null)
                if (Streaming.HasValue(other._BudgetId) || Streaming.HasValue(_BudgetId))
                    return _SubBudget == other._SubBudget && _BudgetId == other._BudgetId;
            return (object)this == (object)other;
        }
        
        public override int GetHashCode()
        {
            // Multiplies the two name hashes, so rows with the same pair of names hash alike.
            return Util.GetHashCode(_SubBudget) * Util.GetHashCode(_BudgetId);
        }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() {return 171; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_BudgetId, w);
            Streaming.writeString(_SubBudget, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any format other than 1 goes to VersionException.Exit.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _BudgetId = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLBudget));
            // The sub-budget is read as a GLBudget key too, since it names another budget.
            _SubBudget = Torlatec.DataModel.Streaming.ReadKeyStr(r, typeof(GLBudget));
        }
        public GLBudgetBudget() { }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
