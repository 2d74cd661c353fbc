using Torlatec.Common;
using System.Linq;

namespace Torlatec.DataModel
{
    /// <summary>
    /// This is the base for records one company shares with another. Subclasses only change the
    /// table type, which also selects the class id.
    /// </summary>
    public class CompanyShare
    {
        const byte _TableType = 0;   // shared master data

        /// <summary>
        /// This is the companyId that shares the records.
        /// </summary>
        protected internal int _SharedFromCompanyId;
        /// <summary>
        /// This is the company that have received a share from another company
        /// </summary>
        public int _CompanyId;

        /// <summary>
        /// This is the record number that is being shared.
        /// </summary>
        public int _RowId;

        /// <summary>
        /// This is the name of the company sharing the record.
        /// </summary>
        public string _CompanyName;
        /// <summary>
        /// The table type is 0 here, 1 for PartnerDLLShare and 2 for TableHeaderShare.
        /// </summary>
        internal virtual byte __TableType() { return _TableType; }

        public bool MasterIsSet()
        {
            return _RowId != 0;
        }

        #region Equals
        /// <summary>
        /// Shares are equal when the row and the table type both match, so the same row number in
        /// different tables stays distinct. When the other row is 0, only identity counts.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as CompanyShare;
            if ((b != null) && (b._RowId != 0))
                return ((_RowId == b._RowId) && (__TableType() == b.__TableType()));

            return ((object)this == (object)b);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }
        #endregion

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        /// <summary>
        /// The class id is 230 plus the table type, so 230, 231 and 232. These must stay unique
        /// among the streamed classes.
        /// </summary>
        public int ClassId() { return __TableType() + 230; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_CompanyId, w);
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_CompanyName, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The reader's company is the one sharing the record. The stream holds the receiving
            // company.
            _SharedFromCompanyId = r.CompanyId;
            _CompanyId = (int)r.readNum();
            _RowId = (int)r.readNum();
            _CompanyName = r.readString();
        }

        /// <summary>
        /// CompanyId reports the sharing company, not the receiving _CompanyId. It can be set only
        /// while it is still 0.
        /// </summary>
        public int CompanyId
        {
            get { return _SharedFromCompanyId; }
            set
            {
                if (_SharedFromCompanyId == 0)
                    _SharedFromCompanyId = value;
            }
        }
    }
}
