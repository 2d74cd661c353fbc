/*
 * Represents a named, language-tagged row identified by a short row number. It streams the row id,
 * the name, one packed flag byte and the language. RowId, Equals and GetHashCode all use the row
 * number. On load the company id comes from the reader, and a cached record with the same row
 * number, or else this instance, supplies the second argument of the name read.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    public class InvItemNameGroup : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        int _CompanyId;
        short _RowNo;
        public string _Name;
        public Language _Language;
        byte _Flags;
        byte AttachmentFlags;
            
        public int RowId
        {
            get { return _RowNo; }
            // The row id is narrowed to short, so larger values wrap in an unchecked context.
            set { _RowNo = (short)value; }
        }
                
        public string KeyStr { 
            get { return _Name; }
            set { _Name = value;}
        }
        public string PropertyOfKeyStr { get { return "Name"; } }
        public DateTime UpdatedAt { get; set; } 
        public bool HasNotes
        {
            get { return (AttachmentFlags & 1) != 0; }
            // Bit 0 of AttachmentFlags marks notes and bit 1 marks docs. Each setter clears its
            // own bit, then sets it again only when the value is true.
            set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); }
        }

        public bool HasDocs
        {
            get { return (AttachmentFlags & 2) != 0; }
            set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); }
        }

        public object Attachment { get; set; }
        
        public Type BaseEntityType()
        {
            return typeof(InvItemNameGroup);
        }

        public override bool Equals(object obj)
        {
             InvItemNameGroup obj2 = obj as InvItemNameGroup;
             if(obj2 != null) {
                 // Once either row has a non-zero row number, rows match by number alone. Two
                 // unnumbered rows are equal only when they are the same instance. An argument
                 // that is not an InvItemNameGroup never matches.
                 if( (obj2._RowNo != 0 || this._RowNo != 0)) {
                     return this._RowNo == obj2._RowNo;
                 }
             }
            return (this == obj2);
        }

        public override int GetHashCode()
        {
            return this._RowNo;
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 161;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            Streaming.writeString(_Name, w);
            // The low six bits hold _Flags and the top two hold AttachmentFlags. For example,
            // _Flags 5 with notes and docs set gives 5 | (3 << 6) = 197.
            w.writeByte((byte)(_Flags | (AttachmentFlags << 6)));
            w.writeByte((byte)_Language);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) 
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);
            var x = (InvItemNameGroup)Company.GetRecordFromCache(_CompanyId, typeof(InvItemNameGroup), _RowNo) ?? this;
            this._Name = Streaming.readString(r, x._Name, 30);
            var flags = r.readByte();
            // Unpacks the byte that saveFields wrote: 197 gives _Flags 5 and AttachmentFlags 3.
            this._Flags = (byte)(flags & 0x3F);
            this.AttachmentFlags = (byte)(flags >> 6);
            this._Language = (Language)r.readByte();
        }
        public string KeyName {
            get { return _Language.ToString(); }
        }
            
        public InvItemNameGroup()
        {

        }
        public int CompanyId
        {
            get { return this._CompanyId; }
            set { if (this._CompanyId == 0) this._CompanyId = value; }
        }
    }
}
