/*
 * Holds one journal setup record: its key, a transaction type, number series, employee, workspace
 * and five dimension keys, plus a 16-bit flag word read through bit properties.
 * Version(ClientAPIVersion) chooses the save version, and saveFields and loadFields stream the
 * fields in matching order. _NumberOfLines sits outside the database fields but is streamed from
 * version 3.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class PrJournal : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        public const int CLASSID = 112;

        #region "Non-database variables"
        /// <summary>
        /// Line count carried only in the stream from version 3; reading an older stream leaves the
        /// current value in place.
        /// </summary>
        public int _NumberOfLines;
        #endregion

        #region Id
        private int _CompanyId;
        private int _RowId;
        #endregion

        #region "Field Defintions"
        public string _Journal;
        /// <summary>
        /// Flag bits: 4 Blocked, 5 DeleteLines, 6 GenerateVoucher, 7 OneVoucherForAll, 8-9 date
        /// function, 10 a bit that both voucher getters require clear, 12 EmptyAccountOnHold, 13
        /// UseApproved and 14 AutoSave.
        /// </summary>
        short _Flags;

        public string _TransType;
        public string _NumberSerie;
        public string _Employee;
        public string _WorkSpace;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;

        #endregion

        #region IdKeyname implementation
        public string KeyStr { get { return _Journal; } set { _Journal = value; } }
        public string KeyName { get { return _Journal; } }
        public string PropertyOfKeyStr { get { return "Journal"; } }
        #endregion

        public DateTime UpdatedAt { get; set; }

        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        public bool _Blocked
        {
            get
            {
                return (_Flags & 16) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~16)) | (value ? 16 : 0));
            }
        }
        public bool _DeleteLines
        {
            get
            {
                return (_Flags & 32) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~32)) | (value ? 32 : 0));
            }
        }
        /// <summary>
        /// Reads true only when bit 6 is set and bit 10 is clear. The setter changes bit 6 alone,
        /// so while bit 10 is set the getter returns false even after being set to true.
        /// </summary>
        public bool _GenerateVoucher
        {
            get
            {
                return (_Flags & (1 << 10 | 1 << 6)) == (1 << 6);
            }
            set
            {

                _Flags = (short)((_Flags & (~64)) | (value ? 64 : 0));
            }
        }

        /// <summary>
        /// True only when bits 6 and 7 are both set and bit 10 is clear, so it also depends on
        /// GenerateVoucher; the setter writes bit 7 alone. For example, flags 192 read true and
        /// flags 128 read false.
        /// </summary>
        public bool _OneVoucherForAll
        {
            get
            {
                return (_Flags & (1 << 10 | 1 << 7 | 1 << 6)) == (1 << 7 | 1 << 6);
            }
            set
            {
                _Flags = (short)((_Flags & (~(128))) | (value ? 128 : 0));
            }
        }
        public bool _EmptyAccountOnHold
        {
            get
            {
                return (_Flags & (1 << 12)) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~(1 << 12))) | (value ? 1 << 12 : 0));
            }
        }

        public bool _UseApproved
        {
            get
            {
                return (_Flags & (1 << 13)) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~(1 << 13))) | (value ? 1 << 13 : 0));
            }
        }

        public bool _AutoSave
        {
            get
            {
                return (_Flags & (1 << 14)) != 0;
            }
            set
            {
                _Flags = (short)((_Flags & (~(1 << 14))) | (value ? 1 << 14 : 0));
            }
        }

        /// <summary>
        /// Uses bits 8 and 9. The setter keeps the low two bits of the value, so a value of 3 sets
        /// 768 and leaves the other bits alone.
        /// </summary>
        public GLJournalDate _DateFunction
        {
            get
            {
                return (GLJournalDate)((_Flags >> 8) & 3);
            }
            set
            {
                _Flags = (short)((_Flags & (~(3 << 8))) | ((int)value & 3) << 8);
            }

        }
        public Type BaseEntityType()
        {
            return typeof(PrJournal);
        }

        /// <summary>
        /// Compares by row id when either side has one; two records with row id 0 are equal only
        /// when they are the same instance, matching GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            var m = obj as PrJournal;
            if (m != null && (m._RowId != 0 || _RowId != 0))
                return _RowId == m._RowId;
            return this == m;
        }
        public override int GetHashCode()
        {
            return _RowId;
        }
        /// <summary>
        /// For example, client 85 gets version 3, which includes the line count.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 88)
                return 4;
            if (ClientAPIVersion >= 84)
                return 3;
            if (ClientAPIVersion >= 65)
                return 2;
            return 1;
        }
        public int ClassId()
        {
            return CLASSID;
        }

        /// <summary>
        /// Field order must match loadFields. The whole flag word is written as a number in every
        /// version, so no bits are dropped.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.write(_Journal);
            w.writeNum(_Flags);
            if (SaveVersion >= 3)
                w.writeNum(_NumberOfLines);
            Streaming.writeString(_TransType, w);
            Streaming.writeString(_NumberSerie, w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeString(_Employee, w);
            Streaming.writeString(_WorkSpace, w);
        }

        /// <summary>
        /// Accepts versions 1 through 4. The cached journal with the same row id, or this instance,
        /// supplies the prior value for the journal name, and each key read after it is resolved
        /// against its entity type.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 4)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            var obj = (PrJournal)Company.GetRecordFromCache(_CompanyId, typeof(PrJournal), _RowId) ?? this;
            _Journal = Streaming.readString(r, obj._Journal, 30);
            _Flags = (short)r.readNum();
            if (SavedWithVersion >= 3)
                _NumberOfLines = (int)r.readNum();
            _TransType = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLTransType));
            _NumberSerie = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.NumberSerie));
            _Dim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1));
            _Dim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2));
            _Dim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3));
            _Dim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4));
            _Dim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5));
            _Employee = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Employee));
            _WorkSpace = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.PrWorkSpace));
        }


        /// <summary>
        /// New journals start with DeleteLines on and every other flag 0.
        /// </summary>
        public PrJournal()
        {
            _DeleteLines = true;
        }
        /// <summary>
        /// The setter only takes effect while the id is still 0, whereas loadFields assigns the
        /// field directly.
        /// </summary>
        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        public int RowId
        {
            get
            {
                return _RowId;
            }
            set
            {
                _RowId = value;
            }
        }
    }
}
