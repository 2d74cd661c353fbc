using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    #if !SILVERLIGHT
    [CLSCompliant(false)]
    #endif
    public class ProjectCategoryCharge : TorlatecChildEntity
    {
        #region Members
        int _CompanyId;
        protected internal int _RowId;
        public string _Project, _PrCategory, _Name;
        byte _Flags;
        public double _Value;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_PrCategory);
        }
        public Type GetMaster()
        {
            return typeof(ProjectCategory);
        }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            ProjectCategory m = MasterEntity as ProjectCategory;
            if (m != null)
            {
                this._PrCategory = m._PrCategory;
                this._Project = m._Project;
            }
        }
        #endregion

        #region Methods
        public PrCategoryChargeType _ChargeType
        {
            get { return (PrCategoryChargeType)(_Flags & 0x03); }
            set { _Flags = (byte)((_Flags & ~0x03) | ((byte)value & 0x03)); }
        }

        public Type BaseEntityType()
        {
          return typeof(Torlatec.DataModel.ProjectCategoryCharge);
        }
        public override bool Equals(object obj)
        {
            ProjectCategoryCharge Rec = obj as ProjectCategoryCharge;
            if (Rec != null && (Rec._RowId != 0 || _RowId != 0))
                return _RowId == Rec._RowId && _Project == Rec._Project && _PrCategory == Rec._PrCategory;
            else
                return (this == Rec); // as fallback check if reference is equal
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
            return 109;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_Project, w);
            Streaming.writeString(_PrCategory, w);
            Streaming.writeMoney(_Value, w);
            Streaming.writeString(_Name, w);
            w.write(_Flags);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Value = Streaming.readMoney(r);
            _Name = Streaming.readStringClientOrg(r, _Name, 40);
            _Flags = r.readByte();
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
        #endregion
    }
}
