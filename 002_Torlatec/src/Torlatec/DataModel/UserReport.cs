/*
 * Stores a report layout as a company-level child record. saveFields writes the kind byte from
 * __ReportVersion after the row id, and loadFields consumes it without using it. Four options are
 * bits of the _Flags byte, which is streamed whole. MasterIsSet always returns true, and SetMaster
 * copies only the company id. Equality and hashing use RowId.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A stored report layout. The subclasses (UserPivot, UserReportDevExpress and the standard
    /// reports) differ only in __ReportVersion, which is streamed with the record and tells the
    /// kind of report. ClassId is CompanyEntities.UserReport.
    /// </summary>
    public class UserReport : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = (int)CompanyEntities.UserReport;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _RowId;
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public string _Name;
        public string _Comment;
        public int _ForSubId;
        public int _ForCompanyId;
        public DateTime _UpdatedAt;
        public byte[] _Layout;
        byte _Flags;

        /// <summary>
        /// Bits 0 to 3 of _Flags. Each setter keeps the other bits: with _Flags 1, setting
        /// _AllCompanies true gives 5.
        /// </summary>
        public bool _OpenForEdit { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _AllUsers { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _AllCompanies { get { return (_Flags & 4) != 0; } set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _CustomSource { get { return (_Flags & 8) != 0; } set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); } }

        /// <summary>
        /// Kind of report; 0 for a plain UserReport.
        /// </summary>
        public virtual byte __ReportVersion() { return 0; }

        /// <summary>
        /// Always true, because a report needs nothing from its master beyond the company id.
        /// </summary>
        public bool MasterIsSet() { return true; }
        public Type GetMaster() { return typeof(Company); }
        public void SetMaster(TorlatecBaseEntity MasterEntity) { _CompanyId = MasterEntity.CompanyId; }
        public Type BaseEntityType() { return typeof(UserReport); }

        public override bool Equals(object obj)
        {
            var u = obj as UserReport;
            // A non-zero RowId on either side decides equality; if both are 0, only the same
            // instance is equal.
            if (u != null && (u._RowId != 0 || _RowId != 0))
                return _RowId == u._RowId;
            return (object)this == u;
        }
        public override int GetHashCode() { return _RowId; }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            // The byte comes from the runtime type's __ReportVersion, so a subclass writes its own
            // kind here.
            w.writeByte(__ReportVersion());
            Streaming.writeString(_Name, w);
            w.writeByte(_Flags);
            w.writeNum(_ForSubId);
            w.writeNum(_ForCompanyId);
            StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            Streaming.writeString(_Comment, w);
            // The layout bytes go last, and loadFields reads them last.
            Streaming.writeBytes(_Layout, w);
        }

        /// <summary>
        /// The streamed report kind is read and dropped: the instance's own __ReportVersion
        /// decides its kind.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is read; any other version goes to VersionException.Exit.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            // The byte must still be consumed so that the reads that follow, starting with _Name,
            // line up with the stream.
            r.readByte();
            _Name = Streaming.readString(r, 50);
            _Flags = r.readByte();
            _ForSubId = (int)r.readNum();
            _ForCompanyId = (int)r.readNum();
            _UpdatedAt = StreamingManager.readSmallDateTime(r);
            _Comment = Streaming.readString(r, 200);
            _Layout = Streaming.readBytes(r);
        }
    }
}
