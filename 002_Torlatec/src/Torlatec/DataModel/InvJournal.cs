/*
 * Describes an inventory journal setup: its name, option flags, transaction type, number series,
 * dimensions, accounts and a fixed movement type. It is streamed in save versions 1 and 2, which
 * share one field order. The boolean options are packed into the _Flags short and exposed through
 * the underscore-named properties. Identity rests on RowId: Equals and GetHashCode use it, and
 * loadFields looks up the company cache by it before reading the name.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    public class InvJournal : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        int _CompanyId;
        int _RowId;
        public string _Journal;
        /// <summary>
        /// Bits of _Flags: 0x10 blocked, 0x20 delete lines, 0x40 generate voucher, 0x80 one voucher
        /// for all, 0x1000 autosave and 0x2000 inverted compress posting. The whole short is
        /// written and read as one number.
        /// </summary>
        short _Flags;
        public string _TransType;
        public string _NumberSerie;
        public string _Account;
        public string _OffsetAccount;
        public InvMovementType _FixedMovement;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;

        public string KeyStr
        {
            get { return _Journal; }
            set { _Journal = value; }
        }
        public string KeyName
        {
            get { return this._Journal; }
        }
        public string PropertyOfKeyStr { get { return "Journal"; } }

        

        public DateTime UpdatedAt { get; set; }

        
        /// <summary>
        /// Notes and documents are not kept for journals: both properties read false and discard
        /// writes.
        /// </summary>
        public bool HasNotes
        {
            get { return false;}
            set {  }
        }

        public bool HasDocs
        {
            get { return false; }
            set { }
        }

        public object Attachment { get; set; }
         public bool _Blocked {
            get { return (_Flags & 0x10) != 0; }
            set { _Flags = (short)((_Flags & ~0x10) | (value ? 0x10 : 0)); }
        }
        public bool _DeleteLines {
            get { return (_Flags & 0x20) != 0; }
            set { _Flags = (short)((_Flags & ~0x20) | (value ? 0x20 : 0)); }
        }
        public bool _GenerateVoucher {
            get { return (_Flags & 0x40) == 0x40; }
            set { _Flags = (short)((_Flags & ~0x40) | (value ? 0x40 : 0)); }
        }
        public bool _OneVoucherForAll {
            get { return (_Flags & 0xC0) == 0xC0; }
            set { _Flags = (short)((_Flags & ~0x80) | (value ? 0x80 : 0)); }
        }
        public bool _AutoSave {
            get { return (_Flags & 0x1000) != 0; }
            set { _Flags = (short)((_Flags & ~0x1000) | (value ? 0x1000 : 0)); }
        }
        /// <summary>
        /// Inverted bit: a clear 0x2000 means true, so setting true clears the bit and a new
        /// journal compresses postings by default.
        /// </summary>
        public bool _CompressPosting {
            get { return (_Flags & 0x2000) == 0; }
            set { _Flags = (short)((_Flags & ~0x2000) | (value ? 0 : 0x2000)); }
        }
        
        public Type BaseEntityType()
        {
            return typeof(InvJournal);
        }

        /// <summary>
        /// Once either side has a nonzero RowId, the ids decide. When both are zero, or obj is not
        /// an InvJournal, only the same instance counts as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
             InvJournal obj2 = obj as InvJournal;
             if(obj2 != null) {
                 if( (obj2._RowId != 0 || this._RowId != 0)) {
                     return this._RowId == obj2._RowId;
                 }
             }
            return (this == obj2);
        }

        /// <summary>
        /// Hashes by RowId alone, so all journals with RowId 0 share hash 0.
        /// </summary>
        public override int GetHashCode()
        {
            return this._RowId;
        }

        /// <summary>
        /// Client API 68 and up gets version 2, and lower versions get 1. Both versions use the
        /// same layout in saveFields and loadFields.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion >= 68 ? 2 : 1;
        }

        public int ClassId()
        {
            return 21;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Journal, w);
            w.writeNum(_Flags);
            Streaming.writeString(_TransType,w);
            Streaming.writeString(_NumberSerie,w);
            Streaming.writeString(_Dim1, w);
            Streaming.writeString(_Dim2, w);
            Streaming.writeString(_Dim3, w);
            Streaming.writeString(_Dim4, w);
            Streaming.writeString(_Dim5, w);
            Streaming.writeString(_Account,w);
            Streaming.writeString(_OffsetAccount,w);
            w.write((byte)_FixedMovement);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            _RowId = (Int32)r.readNum();
            // A cached journal with the same RowId supplies the current name passed to readString.
            // Without a cache hit, this record's own value is used.
            var x = (InvJournal)Company.GetRecordFromCache(_CompanyId, typeof(InvJournal), _RowId) ?? this;
            this._Journal = Streaming.readString(r, x._Journal, 30);
            _Flags = (short)r.readNum();
            this._TransType = Streaming.ReadKeyStr(r, typeof(GLTransType));
            this._NumberSerie = Streaming.ReadKeyStr(r, typeof(NumberSerie));
            this._Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            this._Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            this._Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            this._Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            this._Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            this._Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            this._FixedMovement = (InvMovementType)r.readByte();
        }

        /// <summary>
        /// Starts _Flags at 0x20, so delete lines is on and every other option is off except
        /// compress posting, which reads true because its bit is clear.
        /// </summary>
        public InvJournal()
        {
            _DeleteLines = true;
        }
        public int CompanyId
        {
            get { return this._CompanyId; }
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
