using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    #if !SILVERLIGHT
    [CLSCompliant(false)]
    #endif
    public class ProjectCategory : TorlatecChildEntity
    {
        #region Members
        int _CompanyId;
        public string _Project, _PrCategory;
        public double _CostPctCharge, _CostAmountCharge, _SalesPctCharge, _SalesAmountCharge;
        byte _Flags;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Project);
        }
        public Type GetMaster()
        {
            return typeof(Project);
        }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            Project m = MasterEntity as Project;
            if (m != null)
                _Project = m._Number;
            else
            {
                PrCategory cat = MasterEntity as PrCategory;
                if (cat != null)
                    _PrCategory = cat._Number;
            }
        }
        #endregion

        #region Methods

        public Type BaseEntityType()
        {
          return typeof(Torlatec.DataModel.ProjectCategory);
        }
        public override bool Equals(object obj)
        {
            ProjectCategory Rec = obj as ProjectCategory;
            if (Rec != null && Rec._Project != null)
                return (this._Project == Rec._Project && _PrCategory == Rec._PrCategory);
            else
                return (this == Rec); // as fallback check if reference is equal
        }
        public override int GetHashCode()
        {
            return Util.GetHashCode(this._Project) * Util.GetHashCode(_PrCategory);
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 108;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            var prev = w.clientParm as ProjectCategory;
            if (prev?._Project != _Project)
                Streaming.writeString(_Project, w);
            else
                w.writeByte0();
            Streaming.writeString(_PrCategory, w);
            w.write(_Flags);
            Streaming.writeMoney(_CostPctCharge, w);
            Streaming.writeMoney(_CostAmountCharge, w);
            Streaming.writeMoney(_SalesPctCharge, w);
            Streaming.writeMoney(_SalesAmountCharge, w);
            w.clientParm = this;
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            var prev = r.clientParm as ProjectCategory;
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            if (_Project == null && prev != null)
                _Project = prev._Project;
            _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            _Flags = r.readByte();
            _CostPctCharge = Streaming.readMoney32Null(r);
            _CostAmountCharge = Streaming.readMoney32Null(r);
            _SalesPctCharge = Streaming.readMoney32Null(r);
            _SalesAmountCharge = Streaming.readMoney32Null(r);
            r.clientParm = this;
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set { if (_CompanyId == 0) _CompanyId = value; }
        }
        #endregion
    }
}
