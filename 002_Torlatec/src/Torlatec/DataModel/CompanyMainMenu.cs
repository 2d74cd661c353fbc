/*
 * Streams a named company main menu, keyed by a one-byte row number. Loading takes prior values
 * from a cached record for the same row when one exists.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    public class CompanyMainMenu : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        private int _CompanyId;
        private byte _RowNo;
        /// <summary>
        /// The setter casts to byte and keeps only the low 8 bits, so rows range from 0 to 255 and
        /// 256 becomes 0.
        /// </summary>
        public int RowId {
            get { return (int)_RowNo; }
            set { _RowNo = (byte)value; }
        }

        public string _Menu;
        public string _Name;
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Name"; } }

        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get => false; set { } }
        public bool HasDocs { get => false; set { } }
        public object Attachment { get; set; }

        public Type BaseEntityType()
        {
            return typeof(CompanyMainMenu);
        }
        /// <summary>
        /// Menus match on row number alone, including row 0; the row number also serves as the
        /// hash.
        /// </summary>
        public override bool Equals(object obj)
        {
            CompanyMainMenu p = obj as CompanyMainMenu;
            if (p != null)
                return this._RowNo == p._RowNo;
            return base.Equals(obj);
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
            return 345;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write(this._RowNo);
            w.write(_Name);
            w.write(_Menu);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            _RowNo = r.readByte();
            // The company id and row number are read first because the cache lookup is keyed on
            // them. When a cached record exists, its name and menu are passed to the reads below;
            // otherwise this object's own values are.
            var rec = ((CompanyMainMenu)Company.GetRecordFromCache(_CompanyId, typeof(CompanyMainMenu), _RowNo)) ?? this;
            this._Name = Streaming.readString(r, rec._Name, 30);
            this._Menu = r.readString(rec._Menu);
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) this._CompanyId = value; } }
    }
}
