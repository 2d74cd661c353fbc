/*
 * Streams a per-company number stored under a row type, written as a type byte followed by the
 * number.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    public class CompanyNumber : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public CompanyNumberType _RowType;
        public int _Number;

        public override bool Equals(object obj)
        {
            CompanyNumber n = obj as CompanyNumber;
            // Numbers match on row type when the other's row type is non-zero.
            if (n != null && n._RowType != 0)
                return this._RowType == n._RowType;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The row type fills the top bits and the company id the low bits. For example, type 2
            // with company 1000 gives 536870912 + 1000 = 536871912.
            return (((int)_RowType) << 28) + _CompanyId;
        }
        public Type BaseEntityType()
        {
            return typeof(CompanyNumber);
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 12;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.write((byte)_RowType);
            Streaming.writeMaxVal(_Number, int.MaxValue, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Unlike the other entities here, an unknown version is thrown as a VersionException.
            if (SavedWithVersion != 1)
                throw new VersionException(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            this._RowType = (CompanyNumberType)r.readByte();
            _Number = (int)r.readNum();
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) this._CompanyId = value; } }
    }
}
