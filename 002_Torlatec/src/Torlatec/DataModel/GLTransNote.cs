/*
 * Holds a note attached to a posted general-ledger transaction line and streams it in format 1 as
 * posted-journal id, voucher, voucher line, date and note text. Its key fields are copied from the
 * owning GLTrans through SetMaster, and the company comes from the master or, on load, from the
 * reader.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class GLTransNote : TorlatecChildEntity, TorlatecBaseEntity, global::Torlatec.Common.TorlatecStreamableEntity
    {
        int _CompanyId;
        public int _JournalPostedId;
        public int _Voucher;
        public int _VoucherLine;
        public DateTime _Date;
        public string _Note;

        /// <summary>
        /// True once SetMaster or a load has supplied a nonzero posted-journal id.
        /// </summary>
        public bool MasterIsSet() { return _JournalPostedId != 0; }
        public Type GetMaster()
        {
            return typeof(GLTrans);
        }

        /// <summary>
        /// Company is taken from any master; key fields only when the master is a GLTrans,
        /// otherwise they keep their values.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var trans = MasterEntity as GLTrans;
            if (trans != null)
            {
                _JournalPostedId = trans._JournalPostedId;
                _Voucher = trans._Voucher;
                _VoucherLine = trans._VoucherLine;
                _Date = trans._Date;
            }
        }

        public Type BaseEntityType()
        {
            return typeof(GLTransNote);
        }

        public override bool Equals(object obj)
        {
            var other = obj as GLTransNote;
            if (other != null)
            {
                if (this._JournalPostedId != 0)
                    return _JournalPostedId == other._JournalPostedId && _Voucher == other._Voucher && _VoucherLine == other._VoucherLine;
            }
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return _JournalPostedId * _Voucher * (_VoucherLine + 1);
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 170;
        }

        public void saveFields(global::Torlatec.Common.CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_JournalPostedId, w);
            StreamingManager.writeNum(_Voucher, w);
            // The line number is cast to short before writing and read back with readShortId, so
            // this write order must stay in step with loadFields.
            StreamingManager.writeShortId((short)_VoucherLine, w);
            Streaming.writeSmallDate(_Date, w);
            Streaming.writeString(_Note, w);
        }

        public void loadFields(global::Torlatec.Common.CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _JournalPostedId = (int)r.readNum();
            _Voucher = (int)r.readNum();
            _VoucherLine = (int)StreamingManager.readShortId(r);
            _Date = Streaming.readSmallDate(r);
            _Note = r.readString(300);
        }

        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
