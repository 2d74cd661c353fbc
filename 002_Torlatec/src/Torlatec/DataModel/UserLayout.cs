/*
 * Defines stored entities for per-user layouts and per-language user labels, plus two report
 * subclasses that differ only in the report version they return. Each entity writes its fields to
 * a stream in a fixed order and reads them back in the same order, rejecting versions it does not
 * know. UserLayout packs four boolean options into one flag byte. Its last byte-array field is
 * streamed only from version 3, and clients below API 56 get version 2. Equality uses key fields
 * once a key is set and otherwise falls back to ==.
 */
using System;
using Torlatec.Common;
using ZenmeTor.Service;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class UserLayout : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public const int CLASSID = 70;

        int _Uid;
        public string _Name;
        public string _SubName;
        public byte _LayoutType;
        /// <summary>
        /// Bit layout: 0x1 is _Default, 0x2 is _Global, 0x4 is _Compressed and 0x8 is _AllUsers;
        /// each setter changes only its own bit.
        /// </summary>
        byte _Flags;
        byte _ExtraLayout;
        public int _SubId;
        public byte[] _Layout;
        public byte[] _Data;

        public Layouts LayoutTypeEnum { get { return (Layouts)_LayoutType; } set { _LayoutType = (byte)value; } }
        public bool _Default
        {
            get { return (_Flags & 0x1) != 0; }
            // The setter clears the bit and then ORs it back in if true; for example, _Flags 0x6
            // set true gives 0x7, and set false leaves 0x6.
            set { _Flags = (byte)((_Flags & ~0x1) | (value ? 0x1 : 0)); }
        }
        public bool _Global 
        { get 
            {                
                return (_Flags & 0x2) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~0x2) | (value ? 0x2 : 0));
            }
        }
        public bool _Compressed
        {
            get
            {
                return (_Flags & 0x4) != 0;
            }
            set
            {
                _Flags = (byte)((_Flags & ~0x4) | (value ? 0x4 : 0));
            }
        }
        public bool _AllUsers
        {
            get { return (_Flags & 0x8) != 0; }
            set { _Flags = (byte)((_Flags & ~0x8) | (value ? 0x8 : 0)); }
        }
        public override bool Equals(object obj)
        {
            var u = obj as UserLayout;
            // Only the other object's _Uid is checked; when it is 0 the result falls back to
            // comparing with ==.
            if (u != null && u._Uid != 0)
            {
                return this._Uid == u._Uid && this._SubId == u._SubId && this._LayoutType == u._LayoutType
                    && this._ExtraLayout == u._ExtraLayout && this._Name == u._Name;
            }
            else
                return this == u;
        }

        public override int GetHashCode()
        {
           // Multiplies the key fields, each offset by 1 so that a zero field does not zero the
           // product; _Uid has no offset, so a _Uid of 0 always hashes to 0.
           return _Uid * (_SubId + 1) * (_LayoutType + 1) * (_ExtraLayout + 1) * Util.GetHashCode(_Name);
        }

        public Type BaseEntityType()
        {
            return typeof(UserLayout);
        }

        public int CompanyId { get { return _CompanyId; } set { _CompanyId = value; } }
        /// <summary>
        /// Version 2 streams omit _Data, so older clients never receive it.
        /// </summary>
        public int Version(int ClientAPIVersion) { if (ClientAPIVersion < 56) return 2; else return 3; }
        public int ClassId() { return CLASSID; }

        /// <summary>
        /// The field order here must match loadFields exactly, or every later field will be
        /// misread.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_Uid);
            Streaming.writeString(_Name, w);
            w.write(_Flags);
            w.write(_LayoutType);
            w.writeNum(_SubId);
            w.write(_ExtraLayout);
            Streaming.writeString(_SubName, w);
            Streaming.writeBytes(_Layout, w);
            if (SaveVersion >= 3)
                Streaming.writeBytes(_Data, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 2 and 3 are accepted.
            if (SavedWithVersion < 2 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            // The company comes from the reader's context, not from the stream.
            _CompanyId = r.CompanyId;
            _Uid = (int)r.readNum();
            _Name = Streaming.readString(r, _Name, 50);
            _Flags = r.readByte();
            _LayoutType = r.readByte();
            _SubId = (int)r.readNum();
            _ExtraLayout = r.readByte();
            _SubName = Streaming.readString(r, _SubName, 50);
            _Layout = Streaming.readBytes(r);
            // Version 2 data leaves _Data unchanged.
            if (SavedWithVersion >= 3)
                _Data = Streaming.readBytes(r);
        }
        /// <summary>
        /// _SubName, _ExtraLayout and _CompanyId are not copied, and the byte arrays are shared by
        /// reference rather than duplicated.
        /// </summary>
        public void CopyFields(UserLayout CopyFrom)
        {
            _Uid = CopyFrom._Uid;
            _Name = CopyFrom._Name;
            _Flags = CopyFrom._Flags;
            _LayoutType = CopyFrom._LayoutType;
            _SubId = CopyFrom._SubId;
            _Layout = CopyFrom._Layout;
            _Data = CopyFrom._Data;
        }
        public void SetMaster(BaseAPI api)
        {
            // Ties the layout to the calling session's company and user.
            CompanyId = api.CompanyId;
            _Uid = api.session.Uid;
        }

        /// <summary>
        /// <b>Key Column: </b>Uid
        /// </summary>
        public int Uid { get { return _Uid; } }

        /// <summary>
        /// <b>Key Column: </b>ExtraLayout
        /// </summary>
        public byte ExtraLayout { get { return _ExtraLayout; } }
    }

    /// <summary>
    /// Use this to save a Pivot Table in <see cref="CrudAPI.Save(TorlatecBaseEntity[], CrudAPI.SaveOptions)"/>
    /// </summary>
    public class UserPivot : UserReport, TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Pivots report version 2.
        /// </summary>
        public override byte __ReportVersion() { return 2; }
    }

    /// <summary>
    /// Use this to save a Report from TorlatecReportDevExpress in <see cref="CrudAPI.Save(TorlatecBaseEntity[], CrudAPI.SaveOptions)"/>
    /// </summary>
    public class UserReportDevExpress : UserReport, TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __ReportVersion() { return 1; }
    }

    public class UserLabel : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        private int _RowId;
        public Language _Language;
        public string _Label;
        public string _Text;

        /// <summary>
        /// The first pass counts matching labels so the dictionary can be sized up front, and it
        /// returns null rather than an empty dictionary when none match.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> CreateDictionary(Language lan, System.Collections.Generic.List<UserLabel> lst)
        {
            int count = lst.Count;
            int cnt = 0;
            int n = count;
            while (--n >= 0)
            {
                if (lst[n]._Language == lan)
                    cnt++;
            }
            if (cnt == 0)
                return null;
            var d = new System.Collections.Generic.Dictionary<string, string>(cnt, StringNoCaseCompare.GetCompare());
            n = count;
            // Because the list is walked from the end and existing keys are skipped, the last
            // duplicate wins; labels at index 1 and 4 with the same key keep index 4's text.
            while (--n >= 0)
            {
                var ul = lst[n];
                if (ul._Language == lan)
                {
                    if (!d.ContainsKey(ul._Label))
                        d.Add(ul._Label, ul._Text);
                }
            }
            return d;
        }

        public Type BaseEntityType()
        {
            return typeof(UserLabel);
        }

        public override bool Equals(object obj)
        {
            var u = obj as UserLabel;
            if (u != null)
            {
                // If either row id is set, the row ids decide equality; two unsaved labels fall
                // back to ==.
                if (u._RowId != 0 || _RowId != 0)
                    return _RowId == u._RowId;
            }
            return this == u;
        }

        public override int GetHashCode()
        {
            return _RowId;
        }
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return 254; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // This must mirror loadFields: the row id, then the language as one byte, then the
            // label and the text.
            StreamingManager.writeNum(_RowId, w);
            w.write((byte)_Language);
            Streaming.writeString(_Label, w);
            Streaming.writeString(_Text, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Language = (Language)r.readByte();
            _Label = Streaming.readStringClientOrg(r, _Label, 30);
            _Text = Streaming.readStringClientOrg(r, _Text, 500);
        }

        /// <summary>
        /// The setter only takes effect while the company is 0, so the first company assigned
        /// sticks; loadFields writes the field directly and bypasses this.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
