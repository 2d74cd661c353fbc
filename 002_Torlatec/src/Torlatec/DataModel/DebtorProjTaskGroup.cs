/*
 * Defines a streamable link between a project task group and a debtor account, and the pair forms
 * its key. SetMaster fills one key per call, MasterIsSet needs both, and Equals and GetHashCode
 * use the pair. The stream holds the account and then the group, and they are read back in that
 * order.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class DebtorProjTaskGroup : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public string _Group;
        public string _Account;

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public bool MasterIsSet() { return Streaming.HasValue(_Group) && Streaming.HasValue(_Account); }
        public Type GetMaster() { return typeof(Debtor); }
        /// <summary>
        /// Each call copies the company id and sets just one key: a PrTaskGroup gives _Group and a
        /// DCAccount gives _Account, while other types set no key.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            this._CompanyId = MasterEntity.CompanyId;
            { var tmp = MasterEntity as PrTaskGroup; if (tmp != null) { _Group = tmp._Number; return; } }
            { var tmp = MasterEntity as DCAccount; if (tmp != null) { _Account = tmp._Account; return; } }
        }
        public Type BaseEntityType() { return typeof(DebtorProjTaskGroup); }
      
        #region Hash
        /// <summary>
        /// Keys are compared once either side has a group; otherwise equality falls back to
        /// reference identity.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DebtorProjTaskGroup;
            if (other != null && (Streaming.HasValue(other._Group) || Streaming.HasValue(_Group)))
                return _Group == other._Group && _Account == other._Account;
            return (object)this == (object)other;
        }
        public override int GetHashCode() { return Util.GetHashCode(_Group) * Util.GetHashCode(_Account); }
        #endregion

        #region Save/Load
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 397; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Group, w);
        }
        /// <summary>
        /// Only version 1 is accepted, and the company id is taken from the reader.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                global::Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Account = Streaming.ReadKeyStr(r, typeof(Debtor));
            _Group = Streaming.ReadKeyStr(r, typeof(PrTaskGroup));
        }
        #endregion Save/Load
    }
}
