using System;
using System.Linq;
#if !SILVERLIGHT
using Torlatec.ClientTools.DataModel;
#endif
using Torlatec.Common;
using ZenmeTor.System;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class CrmProduct : CrmMember, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        public override byte __GrpType() { return 2; }
        public Type BaseEntityType()
        {
            return typeof(CrmProduct);
        }
    }

    public class CrmInterest : CrmMember, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        public override byte __GrpType() { return 1; }
        public Type BaseEntityType()
        {
            return typeof(CrmInterest);
        }
    }

    public abstract class CrmMember : System.ComponentModel.INotifyPropertyChanged
    {
        public int RowId
        {
            get { return _RowNo; }
            set { _RowNo = (byte)value; }
        }

        int _CompanyId;
        byte _RowNo;
        public string _Name;
        const byte _GrpType = 0;

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string KeyStr
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string KeyName
        {
            get { return String.Empty; }
        }

        public string PropertyOfKeyStr
        {
            get { return "Name"; }
        }

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        public static long SetMemberMask(string Members, SQLCache MemberCache)
        {
            if (String.IsNullOrEmpty(Members) || MemberCache == null)
                return 0L;
            var list = Members.Split(ZenmeTor.Service.IdObject.SemicolonArr);
            var len = list.Length;
            while (--len >= 0)
                list[len] = list[len].Trim();

            long mask = 0L;
            var members = MemberCache.GetKeyStrRecords;
            if (members != null)
            {
                var max = MemberCache.Count;
                var StrCompare = StringNoCaseCompare.GetCompare();
                while (--max >= 0)
                {
                    if (list.Contains(members[max].KeyStr, StrCompare))
                        mask = mask | (1L << (members[max].RowId - 1));
                }
            }

            return mask;
        }

        public static string GetMemberMask(long MemberMask, SQLCache MemberCache)
        {
            string role = null;
            StringBuilderReuse sb = null;
            var members = MemberCache.GetKeyStrRecords;
            if (members == null)
                return null;
            var len = members.Length;
            for (int i = 0; i < len; i++)
            {
                var m = members[i];
                if (m == null)
                    continue;
                if ((MemberMask & (1L << (m.RowId - 1))) != 0)
                {
                    if (role == null)
                        role = m.KeyStr;
                    else
                    {
                        if (sb == null)
                            sb = StringBuilderReuse.Create(role);
                        sb.Append(';').Append(m.KeyStr);
                    }
                }
            }
            if (sb != null) return sb.ToStringAndRelease();
            return role;
        }

        public virtual byte __GrpType() { return _GrpType; }

        public override bool Equals(object obj)
        {
            var m = obj as CrmMember;
            if (m != null && (m._RowNo != 0 || _RowNo != 0))
                return _RowNo == m._RowNo;
            return (object)this == (object)m;
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 190 + __GrpType();
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(_RowNo);
            Streaming.writeString(_Name, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = r.readByte();
            var pre = (CrmMember)Company.GetRecordFromCache(_CompanyId, (__GrpType() == 1 ? typeof(CrmInterest) : typeof(CrmProduct)), _RowNo) ?? this;
            _Name = Streaming.readString(r, pre._Name, 40);
        }

#if !SILVERLIGHT
        public static string GetMemberMask(int CompanyId, long mask, Type t)
        {
            var cache = Company.GetCache(CompanyId, t);
            if (cache != null)
                return GetMemberMask(mask, cache);
            return null;
        }

        public static long SetMemberMask(int CompanyId, string mask, Type t)
        {
            var cache = Company.GetCache(CompanyId, t);
            if (cache != null)
                return SetMemberMask(mask, cache);
            return 0L;
        }
#endif

        #region PropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region CalculatedFields
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
        #endregion
    }
}
