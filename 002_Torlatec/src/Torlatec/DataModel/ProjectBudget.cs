using System;
using Torlatec.Common;
using Torlatec.Common.Utility;



namespace Torlatec.DataModel
{
    #if !SILVERLIGHT
    [CLSCompliant(false)]
    #endif
    public class ProjectBudget : TorlatecChildEntity
    {
        #region Members
        int _CompanyId, _RowId;
        public string _Project, _Group, _Name, _Comment;
        public DateTime _Created;
        public byte _Revision;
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
        }
        public bool _Current
        {
            get { return (_Flags & 0x01) != 0; }
            set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); }
        }
        public bool _Blocked
        {
            get { return (_Flags & 0x02) != 0; }
            set { _Flags = (byte)((_Flags & ~0x02) | (value ? 0x02 : 0)); }
        }
        #endregion

        #region Methods
        public Type BaseEntityType()
        {
          return typeof(Torlatec.DataModel.ProjectBudget);
        }
        public override bool Equals(object obj)
        {
            ProjectBudget Rec = obj as ProjectBudget;
            if (Rec != null && Rec._RowId != 0)
                return _RowId == Rec._RowId;
            else
                return (this == Rec); // as fallback check if reference is equal
        }
        public override int GetHashCode()
        {
            return _RowId;
        }
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 84)
                return 1;
            return 2;
        }
        public int ClassId()
        {
            return 116;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Project, w);
            Streaming.writeString(_Group, w);
            w.write(_Name);
            w.write(_Comment);
            Streaming.writeSmallDate(_Created, w);
            w.write(_Flags);
            w.write(_Revision);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Project = Streaming.ReadKeyStr(r, typeof(Project));
            _Group = Streaming.ReadKeyStr(r, typeof(ProjectBudgetGroup));
            _Name = Streaming.readStringClientOrg(r, _Name, 30);
            _Comment = Streaming.readStringClientOrg(r, _Comment, 50);
            _Created = Streaming.readSmallDate(r);
            _Flags = r.readByte();
            _Revision = r.readByte();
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
