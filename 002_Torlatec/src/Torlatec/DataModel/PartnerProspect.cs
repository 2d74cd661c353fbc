/*
 * Stores a sales prospect tied to a partner: address and contact details, classification codes,
 * follow-up state, module bits and flag bytes, keyed by _RowId. SetMaster pulls the country, and
 * for one partner type the partner id, from a Partner master. The stream starts with a presence
 * mask: saveFields sets one bit for each optional field that is present, writes the mask and then
 * only the flagged values. loadFields reads the mask first and takes the values in exactly the
 * same order, so a new optional field needs a free bit and matching positions in both methods.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    /// <summary>
    /// <seealso cref="TorlatecChildEntity" />
    /// Master: <see cref="Partner"/>
    /// </summary>
    public class PartnerProspect : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        public const int CLASSID = 309;
        private int _CompanyId;
        /// <summary>
        /// _RowId is the record key behind KeyStr, RowId, Equals and GetHashCode.
        /// </summary>
        public int _RowId;

        public int _CreatedUid;
        public int _Pid;

        public int _LinkedToUid;
        public string _Name;

        public string _UserName;
        public string _LinkedToUserName;
        public string _Address1;
        public string _Address2;
        public string _Address3;
        public string _ZipCode;
        public string _City;
        public string _Area;
        public string _Phone;
        public string _LegalIdent;
        public string _Www;
        public string _ContactPerson;
        public string _ContactEmail;
        public string _MobilPhone;
        public string _Comment;

        public CountryCode _Country;
        public Language _Language;
        public CompanyType _CompanyType;
        public ContactFrom _CommingFrom;
        public ERPSystem _CurrentERP;
        public int _NumberOfUsers;
        public int _Group;
        public DateTime _Created;

        public FollowUpAction _Action;
        public CloseReasonType _CloseReason;
        public byte _UniEmployee;
        public byte _Probability;
        public int _Sid;
        /// <summary>
        /// Holds one bit per module, accessed through _Ledger to _Mobil below with values 1 to 128.
        /// </summary>
        private short _Modules;
        /// <summary>
        /// Bit 1 is _Blocked and bit 2 is _InActive. The byte is streamed on every save, regardless
        /// of the mask.
        /// </summary>
        private byte _Flags;

        /// <summary>
        /// Gets a bool indicating if the child's master pk is already set
        /// </summary>
        public bool MasterIsSet()
        {
            // Always returns true, so this child is never reported as lacking its master key.
            return true;
        }

        /// <summary>
        /// Defines the child's type of master.<para />
        /// </summary>
        /// <returns>Type represented by <see cref="Partner"/></returns>
        public Type GetMaster()
        {
            return typeof(Partner);
        }

        /// <summary>
        /// Sets values defining relation between child and master before insert or when iterating rows inside master.<para />
        /// </summary>
        /// <seealso cref="InsertDocuments.SetDefaultMasterRows"/>
        /// <param name="MasterEntity">The master entity.</param>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            var prt = MasterEntity as Partner;
            if (prt != null)
            {
                _Country = prt._CountryId;
                // The country is copied from any Partner master, but _Pid only when __PType()
                // returns 2; otherwise the existing _Pid stays. A master that is not a Partner
                // changes nothing.
                if (prt.__PType() == 2)
                    _Pid = prt.Pid;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IdKey.KeyStr"/> identifying the record
        /// </summary>
        public string KeyStr { get { return NumberConvert.ToStringNull(_RowId); } set { _RowId = (int)NumberConvert.ToInt(value); } }

        public string KeyName { get { return _Name; } }

        public string PropertyOfKeyStr { get { return "RowId"; } }

        public System.DateTime _UpdatedAt;
        public System.DateTime UpdatedAt { get { return _UpdatedAt; } set { _UpdatedAt = value; } }

        public object Attachment { get; set; }

        /// <summary>
        /// Bit 1 backs HasNotes and bit 2 backs HasDocs. The byte is streamed only when nonzero,
        /// under mask bit 13.
        /// </summary>
        internal byte AttachmentFlags;

        public bool HasNotes { get { return (AttachmentFlags & 1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); } }

        public bool HasDocs { get { return (AttachmentFlags & 2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); } }

        public System.Type BaseEntityType() { return typeof(PartnerProspect); }

        public override bool Equals(object obj)
        {
            var pp = obj as PartnerProspect;
            if (pp != null)
                if (pp._RowId != 0 || this._RowId != 0)
                    return (_RowId == pp._RowId);
            return this == pp;
        }

        public override int GetHashCode()
        {
            // This matches Equals: equal row ids always give equal hashes.
            return _RowId;
        }

        public int ClassId()
        {
            return CLASSID;
        }

        // Properties calculated based on flag-bytes
        public bool _Blocked { get { return ((_Flags & 1) != 0); } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _InActive { get { return ((_Flags & 2) != 0); } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }

        /// <summary>
        /// Each setter clears its bit and then ORs it back in when true. For example, _Project =
        /// true on _Modules 3 gives 11, and setting it false gives 3 again.
        /// </summary>
        public bool _Ledger { get { return ((_Modules & 1) != 0); } set { _Modules = (short)((_Modules & ~1) | (value ? 1 : 0)); } }
        public bool _Logistic { get { return ((_Modules & 2) != 0); } set { _Modules = (short)((_Modules & ~2) | (value ? 2 : 0)); } }
        public bool _Production { get { return ((_Modules & 4) != 0); } set { _Modules = (short)((_Modules & ~4) | (value ? 4 : 0)); } }
        public bool _Project { get { return ((_Modules & 8) != 0); } set { _Modules = (short)((_Modules & ~8) | (value ? 8 : 0)); } }
        public bool _Time { get { return ((_Modules & 16) != 0); } set { _Modules = (short)((_Modules & ~16) | (value ? 16 : 0)); } }
        public bool _Crm { get { return ((_Modules & 32) != 0); } set { _Modules = (short)((_Modules & ~32) | (value ? 32 : 0)); } }
        public bool _Asset { get { return ((_Modules & 64) != 0); } set { _Modules = (short)((_Modules & ~64) | (value ? 64 : 0)); } }
        public bool _Mobil { get { return ((_Modules & 128) != 0); } set { _Modules = (short)((_Modules & ~128) | (value ? 128 : 0)); } }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Presence mask: bit 0 is unused, and bits 1 to 27 each mark one optional field. For
            // example, with only Address1 and City set the mask is 2 + 16 = 18.
            int flags = 0;

            if (this._Address1 != null)
                flags |= (1 << 1);
            if (this._Address2 != null)
                flags |= (1 << 2);
            if (this._Address3 != null)
                flags |= (1 << 3);
            if (this._City != null)
                flags |= (1 << 4);
            if (this._Phone != null)
                flags |= (1 << 5);
            if (this._ZipCode != null)
                flags |= (1 << 6);
            if (this._CompanyType != 0)
                flags |= (1 << 7);
            if (this._CurrentERP != 0)
                flags |= (1 << 8);
            if (this._CommingFrom != 0)
                flags |= (1 << 9);
            if (this._Language != 0)
                flags |= (1 << 10);
            if (this._Area != null)
                flags |= (1 << 11);
            if (this._NumberOfUsers != 0)
                flags |= (1 << 12);
            if (this.AttachmentFlags != 0)
                flags |= (1 << 13);
            if (this._Www != null)
                flags |= (1 << 14);
            if (this._LegalIdent != null)
                flags |= (1 << 15);
            if (this._ContactPerson != null)
                flags |= (1 << 16);
            if (this._ContactEmail != null)
                flags |= (1 << 17);
            if (this._Comment != null)
                flags |= (1 << 18);
            if (this._MobilPhone != null)
                flags |= (1 << 19);
            // Presence of _LinkedToUid, _Probability and _Sid is decided by Streaming.HasValue,
            // not by the plain nonzero or null tests used for the other fields.
            if (Streaming.HasValue(_LinkedToUid))
                flags |= (1 << 20);
            if (this._Group != 0)
                flags |= (1 << 21);
            if (this._Action != 0)
                flags |= (1 << 22);
            if (this._CloseReason != 0)
                flags |= (1 << 23);
            if (this._UniEmployee != 0)
                flags |= (1 << 24);
            if (this._Modules != 0)
                flags |= (1 << 25);
            if (Streaming.HasValue(_Probability))
                flags |= (1 << 26);
            if (Streaming.HasValue(_Sid))
                flags |= (1 << 27);

            // The mask goes first because loadFields needs it before it can tell which optional
            // values follow.
            w.writeNum((int)flags);

            // Row id, partner id, creator id, creation time and name are always written, in this
            // order.
            w.writeNum(_RowId);
            w.writeNum(_Pid);
            w.writeNum(_CreatedUid);

            Streaming.writeSmallDateTime(_Created, w);
            Streaming.writeString(_Name, w);

            // Values are not written in bit order. Strings for bits 1-6 and 11 come first, then
            // bits 12-19 and 21, then the two fixed bytes, then bits 7-10, and loadFields repeats
            // this exact sequence.
            if ((flags & (1 << 1)) != 0)
                Streaming.writeString(_Address1, w);
            if ((flags & (1 << 2)) != 0)
                Streaming.writeString(_Address2, w);
            if ((flags & (1 << 3)) != 0)
                Streaming.writeString(_Address3, w);
            if ((flags & (1 << 4)) != 0)
                Streaming.writeString(_City, w);
            if ((flags & (1 << 5)) != 0)
                Streaming.writeString(_Phone, w);
            if ((flags & (1 << 6)) != 0)
                Streaming.writeString(_ZipCode, w);
            if ((flags & (1 << 11)) != 0)
                Streaming.writeString(_Area, w);

            if ((flags & (1 << 12)) != 0)
                StreamingManager.writeNum(_NumberOfUsers, w);
            if ((flags & (1 << 13)) != 0)
                w.writeByte(AttachmentFlags);
            if ((flags & (1 << 14)) != 0)
                Streaming.writeString(_Www, w);
            if ((flags & (1 << 15)) != 0)
                Streaming.writeString(_LegalIdent, w);
            if ((flags & (1 << 16)) != 0)
                Streaming.writeString(_ContactPerson, w);
            if ((flags & (1 << 17)) != 0)
                Streaming.writeString(_ContactEmail, w);
            if ((flags & (1 << 18)) != 0)
                Streaming.writeString(_Comment, w);
            if ((flags & (1 << 19)) != 0)
                Streaming.writeString(_MobilPhone, w);

            if ((flags & (1 << 21)) != 0)
                StreamingManager.writeNum(_Group, w);

            // _Flags and _Country are always written, whatever the mask says.
            w.writeByte(_Flags);
            w.writeByte((byte)_Country);

            if ((flags & (1 << 7)) != 0)
                w.writeByte((byte)_CompanyType);
            if ((flags & (1 << 8)) != 0)
                w.writeByte((byte)_CurrentERP);
            if ((flags & (1 << 9)) != 0)
                w.writeByte((byte)_CommingFrom);
            if ((flags & (1 << 10)) != 0)
                w.writeByte((byte)_Language);

            // Bit 20 covers a pair: the linked user id and that user's name are written together
            // or not at all.
            if ((flags & (1 << 20)) != 0)
            {
                w.writeNum(_LinkedToUid);
                Streaming.writeString(_LinkedToUserName, w);
            }

            // _UserName is written on every save, between the linked pair and the values for bits
            // 22-27.
            Streaming.writeString(_UserName, w);
            if ((flags & (1 << 22)) != 0)
                w.writeByte((byte)_Action);
            if ((flags & (1 << 23)) != 0)
                w.writeByte((byte)(_CloseReason));
            if ((flags & (1 << 24)) != 0)
                w.writeByte(_UniEmployee);
            // _Modules goes through writeNum rather than as a byte, so its 16 bits are kept.
            if ((flags & (1 << 25)) != 0)
                w.writeNum(_Modules);
            if ((flags & (1 << 26)) != 0)
                w.writeByte(_Probability);
            if ((flags & (1 << 27)) != 0)
                w.writeNum(_Sid);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 1 is accepted; any other version goes to VersionException.Exit.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The company id comes from the reader, not from the stream.
            _CompanyId = r.CompanyId;

            int flags = (int)r.readNum();

            _RowId = (int)r.readNum();
            _Pid = (int)r.readNum();
            _CreatedUid = (int)r.readNum();

            _Created = Streaming.readSmallDateTime(r);
            // Each string read passes that field's own size argument, for example 60 for name and
            // address lines, 30 for city and area, and 500 for comment.
            _Name = r.readString(60);
            // An optional string whose bit is clear is set to null, so a reused instance does not
            // keep old text.
            if ((flags & (1 << 1)) != 0)
                _Address1 = r.readString(60);
            else
                _Address1 = null;
            if ((flags & (1 << 2)) != 0)
                _Address2 = r.readString(60);
            else
                _Address2 = null;
            if ((flags & (1 << 3)) != 0)
                _Address3 = r.readString(60);
            else
                _Address3 = null;
            if ((flags & (1 << 4)) != 0)
                _City = r.readString(30);
            else
                _City = null;
            if ((flags & (1 << 5)) != 0)
                _Phone = r.readString(20);
            else
                _Phone = null;
            if ((flags & (1 << 6)) != 0)
                _ZipCode = r.readString(12);
            else
                _ZipCode = null;
            if ((flags & (1 << 11)) != 0)
                _Area = r.readString(30);
            else
                _Area = null;

            // The value is cast through short, so only its low 16 bits survive: a stored 70000
            // loads as 4464. _Group is read the same way.
            if ((flags & (1 << 12)) != 0)
                _NumberOfUsers = (short)r.readNum();
            else
                _NumberOfUsers = 0;
            // AttachmentFlags and the fields for bits 7-10 and 22-27 are not reset when their bit
            // is clear. They keep whatever the instance held before the load.
            if ((flags & (1 << 13)) != 0)
                AttachmentFlags = r.readByte();
            if ((flags & (1 << 14)) != 0)
                _Www = r.readString(60);
            else
                _Www = null;
            if ((flags & (1 << 15)) != 0)
                _LegalIdent = r.readString(20);
            else
                _LegalIdent = null;
            if ((flags & (1 << 16)) != 0)
                _ContactPerson = r.readString(60);
            else
                _ContactPerson = null;
            if ((flags & (1 << 17)) != 0)
                _ContactEmail = r.readString(60);
            else
                _ContactEmail = null;
            if ((flags & (1 << 18)) != 0)
                _Comment = r.readString(500);
            else
                _Comment = null;
            if ((flags & (1 << 19)) != 0)
                _MobilPhone = r.readString(20);
            else
                _MobilPhone = null;

            if ((flags & (1 << 21)) != 0)
                _Group = (short)r.readNum();
            else
                _Group = 0;

            // The two fixed bytes sit after _Group and before the bit 7-10 codes, mirroring
            // saveFields.
            _Flags = r.readByte();
            _Country = (CountryCode)r.readByte();

            if ((flags & (1 << 7)) != 0)
                _CompanyType = (CompanyType)r.readByte();
            if ((flags & (1 << 8)) != 0)
                _CurrentERP = (ERPSystem)r.readByte();
            if ((flags & (1 << 9)) != 0)
                _CommingFrom = (ContactFrom)r.readByte();
            if ((flags & (1 << 10)) != 0)
                _Language = (Language)r.readByte();

            // With bit 20 clear, only _LinkedToUid is reset to 0, and _LinkedToUserName keeps its
            // previous value.
            if ((flags & (1 << 20)) != 0)
            {
                _LinkedToUid = (int)r.readNum();
                _LinkedToUserName = r.readString();
            }
            else
                _LinkedToUid = 0;

            // This is read unconditionally to match saveFields; the bit 22-27 values follow after
            // it.
            _UserName = r.readString();
            if ((flags & (1 << 22)) != 0)
                _Action = (FollowUpAction)r.readByte();
            if ((flags & (1 << 23)) != 0)
                _CloseReason = (CloseReasonType)(r.readByte());
            if ((flags & (1 << 24)) != 0)
                _UniEmployee = r.readByte();
            if ((flags & (1 << 25)) != 0)
                _Modules = (short)r.readNum();
            if ((flags & (1 << 26)) != 0)
                _Probability = r.readByte();
            if ((flags & (1 << 27)) != 0)
                _Sid = (int)r.readNum();
        }

        /// <summary>
        /// Assignments take effect only while the id is still 0. loadFields sets the field directly
        /// from the reader instead.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
