/*
 * Holds one subscription record and converts it to and from the versioned binary stream. Version
 * picks a stream layout from the client's API version. saveFields writes the fields in a fixed
 * order, with newer fields appended per version, and loadFields reads them back in that same
 * order, so the two methods must change together. Several booleans are packed as bits in _Flags,
 * AttachmentFlags and _Modules. SetMaster copies keys from whichever parent entity it is given,
 * and equality and hashing rest on _Sid.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class Subscription : TorlatecChildEntity, IdKey, IRowId
    {
        public const int CLASSID = 308;

#pragma warning disable CS0169
        /// <summary>
        /// Bit 1 backs HasNotes and bit 2 backs HasDocs; this byte is streamed only from layout 8.
        /// </summary>
        private byte AttachmentFlags;
        private int _CompanyId;
        /// <summary>
        /// _Sid is the record key: RowId, Sid, Equals and GetHashCode all read it, and it is the
        /// first value streamed.
        /// </summary>
        protected internal int _Sid;
        protected internal int _Pid;
        public int _OwnerUid;
        public int _CreatedBy;
        public int _UnivisorOwner;
        public int _InvoiceCompany;
        public string _Name;
        public string _Address1;
        public string _Address2;
        public string _City;
        public string _State;
        public string _LegalIdent;
        public CountryCode _Country;
        public Currencies _Currency;
        public string _ZipCode;
        public string _Phone;
        /// <summary>
        /// Packs the seven booleans _Blocked through _FixedPrice at bits 1 to 64, and is streamed
        /// as a single byte.
        /// </summary>
        private byte _Flags;
        public double _DiscountPct;
        public string _ContactPerson;
        public string _ContactEmail;
        public string _InvoiceEmail;
        public string _Account;
        public string _Comment;
        public string _UserName;
        public DateTime _Created;
        public DateTime _Start;
        public DateTime _Ended;
        public DateTime _LastInvoice;
        public DateTime _UpdatedAt;
        public byte _Package;
        /// <summary>
        /// Holds the module bits that the _Module properties test and change.
        /// </summary>
        public int _Modules;
        public int _Users;
        public int _Companies;
        public int _TransCount;
        public int _UpdatedBy;
        public Guid _ADClientId;
        public Guid _ADTenantId;
#pragma warning restore CS0169

        public int RowId { get { return _Sid; } }
        /// <summary>
        /// KeyStr reads and writes _Name, and PropertyOfKeyStr gives that field's name as a string.
        /// </summary>
        public string KeyStr { get { return _Name; } set { _Name = value; } }
        public string KeyName { get { return _UserName; } }
        public string PropertyOfKeyStr { get { return "Name"; } }
        /// <summary>
        /// Each setter clears its own bit and then ORs in the new value; for example,
        /// AttachmentFlags 3 with HasNotes set to false gives 3 &amp; 254 = 2, which leaves HasDocs
        /// on.
        /// </summary>
        public bool HasNotes { get { return (AttachmentFlags & 1) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & 254) | (value ? 1 : 0)); } }
        public bool HasDocs { get { return (AttachmentFlags & 2) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & 253) | (value ? 2 : 0)); } }
        public object Attachment { get; set; }

        /// <summary>
        /// Always reports the master as set, and GetMaster names User as the master type.
        /// </summary>
        public bool MasterIsSet()
        {
            return true;
        }
        public Type GetMaster()
        {
            return typeof(User);
        }
        /// <summary>
        /// Tries User, Partner, SubscriptionInvoice and Company in that order and takes keys from
        /// the first type that matches; any other entity leaves the record unchanged. A User or a
        /// Partner also supplies the country.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            var usr = MasterEntity as User;
            if (usr != null)
            {
                _OwnerUid = usr.Uid;
                _Country = usr._Nationality;
                return;
            }
            var partner = MasterEntity as Partner;
            if (partner != null)
            {
                _Pid = partner.Pid;
                _Country = partner._CountryId;
                return;
            }
            var invoice = MasterEntity as SubscriptionInvoice;
            if (invoice != null)
            {
                this._Sid = invoice._Sid;
                return;
            }
            var comp = MasterEntity as Company;
            if (comp != null)
            {
                _CompanyId = comp.RowId;
                return;
            }
        }

        /// <summary>
        /// Two records with nonzero _Sid are equal when their ids match. If obj is not a
        /// Subscription, or either id is 0, the result is this == rhs instead.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rhs = obj as Subscription;
            if (rhs == null || (rhs._Sid == 0 || _Sid == 0))
                return this == rhs;
            return _Sid == rhs._Sid;
        }
        /// <summary>
        /// Consistent with Equals: records with the same _Sid hash alike, and every record whose
        /// _Sid is 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _Sid;
        }

        /// <summary>
        /// Each of these properties tests and sets one bit of _Flags: _Blocked 1, _NoFee 2,
        /// _IsUnivisor 4, _Cancel 8, _Yearly 16, _FreeTime 32 and _FixedPrice 64; no property uses
        /// bit 128.
        /// </summary>
        public bool _Blocked { get { return (_Flags & 1) != 0; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); } }
        public bool _NoFee { get { return (_Flags & 2) != 0; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)); } }
        public bool _IsUnivisor { get { return (_Flags & 4) != 0; } set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); } }
        public bool _Cancel { get { return (_Flags & 8) != 0; } set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); } }
        public bool _Yearly { get { return (_Flags & 16) != 0; } set { _Flags = (byte)((_Flags & ~16) | (value ? 16 : 0)); } }
        public bool _FreeTime { get { return (_Flags & 32) != 0; } set { _Flags = (byte)((_Flags & ~32) | (value ? 32 : 0)); } }
        public bool _FixedPrice { get { return (_Flags & 64) != 0; } set { _Flags = (byte)((_Flags & ~64) | (value ? 64 : 0)); } }

        /// <summary>
        /// The six module properties use bits 1, 2, 4, 8, 16 and 32 of the value Util.Value returns
        /// for _Modules, and each setter stores the changed value back into _Modules.
        /// </summary>
        public bool _ModuleLogistic { get { return (Util.Value(_Modules) & 1) != 0; } set { _Modules = (short)((Util.Value(_Modules) & ~1) | (value ? 1 : 0)); } }
        public bool _ModuleProject { get { return (Util.Value(_Modules) & 2) != 0; } set { _Modules = (short)((Util.Value(_Modules) & ~2) | (value ? 2 : 0)); } }
        public bool _ModuleCrm { get { return (Util.Value(_Modules) & 4) != 0; } set { _Modules = (short)((Util.Value(_Modules) & ~4) | (value ? 4 : 0)); } }
        public bool _ModuleOrder { get { return (Util.Value(_Modules) & 8) != 0; } set { _Modules = (short)((Util.Value(_Modules) & ~8) | (value ? 8 : 0)); } }
        public bool _ModuleUnused { get { return (Util.Value(_Modules) & 16) != 0; } set { _Modules = (short)((Util.Value(_Modules) & ~16) | (value ? 16 : 0)); } }

        public bool _ModuleProduction { get { return (Util.Value(_Modules) & 32) != 0; } set { _Modules = (short)((Util.Value(_Modules) & ~32) | (value ? 32 : 0)); } }

        #region Streaming Managment

        public Type BaseEntityType()
        {
            return typeof(Subscription);
        }

        /// <summary>
        /// Maps the client API version to a layout: below 53 gives 5, 53 to 75 gives 6, 76 and 77
        /// give 7, 78 to 86 give 8, and 87 or more gives 9. For example, client 77 gets layout 7,
        /// so saveFields writes _CreatedBy and the transaction block but neither AttachmentFlags
        /// nor the AD ids.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 87)
                if (ClientAPIVersion < 78)
                    if (ClientAPIVersion < 76)
                        if (ClientAPIVersion < 53)
                            return 5;
                        else
                            return 6;
                    else
                        return 7;
                else
                    return 8;
            else
                return 9;
        }

        public int ClassId()
        {
            return Subscription.CLASSID;
        }

        /// <summary>
        /// The write order here is the read order in loadFields. Version-gated fields sit at the
        /// end, so a new field has to go after the last block, with the same version check in both
        /// methods.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_Sid, w);
            Streaming.writeNum(_OwnerUid, w);
            Streaming.writeNum(_Pid, w);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_Address1, w);
            Streaming.writeString(_Address2, w);
            Streaming.writeString(_City, w);
            Streaming.writeString(_ZipCode, w);
            Streaming.writeString(_State, w);
            w.write(_Flags);
            Streaming.writeString(_Phone, w);
            Streaming.writeString(_ContactPerson, w);
            Streaming.writeString(_ContactEmail, w);
            Streaming.writeString(_LegalIdent, w);
            w.write((byte)_Currency);
            w.write((byte)_Country);
            Streaming.writeMoney(_DiscountPct, w);
            w.write(_Package);
            Streaming.writeNum(_Modules, w);
            Streaming.writeNum(_Users, w);
            Streaming.writeNum(_Companies, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Comment, w);
            Streaming.writeString(_UserName, w);
            Streaming.writeSmallDate(_Created, w);
            Streaming.writeSmallDate(_Start, w);
            Streaming.writeSmallDate(_Ended, w);
            Streaming.writeString(_InvoiceEmail, w);
            Streaming.writeNum(_UnivisorOwner, w);
            Streaming.writeNum(_InvoiceCompany, w);
            if (SaveVersion >= 6)
                Streaming.writeNum(_CreatedBy, w);
            if (SaveVersion >= 7)
            {
                StreamingManager.writeNum(_TransCount, w);
                Streaming.writeSmallDate(_LastInvoice, w);
                StreamingManager.writeNum(_UpdatedBy, w);
                StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            }
            if (SaveVersion >= 8)
            {
                w.write(AttachmentFlags);
            }
            if (SaveVersion >= 9)
            {
                // Layout 9 writes a marker byte: 1 followed by both GUIDs when either of them has
                // a value, otherwise a single zero byte, which loadFields reads as a boolean.
                if (Streaming.HasValue(_ADClientId) || Streaming.HasValue(_ADTenantId))
                {
                    w.writeByte(1);
                    StreamingManager.write(_ADClientId, w);
                    StreamingManager.write(_ADTenantId, w);
                }
                else
                    w.writeByte0();
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only layouts 5 through 9 are readable; any other value goes to
            // VersionException.Exit.
            if (SavedWithVersion < 5 || SavedWithVersion > 9)
                VersionException.Exit(this, SavedWithVersion);

            _Sid = (int)r.readNum();
            // Looks up an already cached Subscription with this _Sid. That copy, or this object
            // when none is found, supplies the reference value passed to each string read below.
            var cachedObj = Company.GetRecordFromCache(_CompanyId, typeof(Subscription), _Sid) as Subscription;
            var clientParm = cachedObj ?? this;

            _OwnerUid = Streaming.readNum32Null(r);
            _Pid = Streaming.readNum32Null(r);
            _Name = Streaming.readString(r, clientParm._Name, 30);
            _Address1 = Streaming.readString(r, clientParm._Address1, 40);
            _Address2 = Streaming.readString(r, clientParm._Address2, 40);
            _City = Streaming.readString(r, clientParm._City, 30);
            _ZipCode = Streaming.readString(r, clientParm._ZipCode, 12);
            _State = Streaming.readString(r, clientParm._State, 30);
            _Flags = r.readByte();
            _Phone = Streaming.readString(r, clientParm._Phone, 20);
            _ContactPerson = Streaming.readString(r, clientParm._ContactPerson,30);
            _ContactEmail = Streaming.readString(r, clientParm._ContactEmail, 100);
            _LegalIdent = Streaming.readString(r, clientParm._LegalIdent, 12);
            // The company id comes from the reader, not from the stream.
            _CompanyId = r.CompanyId;
            _Currency = (Currencies)r.readByte();
            _Country = (CountryCode)r.readByte();
            _DiscountPct = Streaming.readMoney(r);
            _Package = r.readByte();
            _Modules = Streaming.readNum16Null(r);
            _Users = Streaming.readNum16Null(r);
            _Companies = Streaming.readNum16Null(r); 
            _Account = Streaming.readString(r, clientParm._Account, 20);
            _Comment = Streaming.readString(r, clientParm._Comment, 50);
            _UserName = Streaming.readString(r, clientParm._UserName, 100);
            _Created = Streaming.readSmallDate(r);
            _Start = Streaming.readSmallDate(r);
            // _Ended is read with the nullable small-date reader, while _Created and _Start use
            // the plain one.
            _Ended = Streaming.readSmallDateNull(r);
            _InvoiceEmail = Streaming.readString(r, clientParm._InvoiceEmail, 100);
            _UnivisorOwner = Streaming.readNum32Null(r);
            _InvoiceCompany = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 6)
                _CreatedBy = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 7)
            {
                _TransCount = (int)r.readNum();
                _LastInvoice = Streaming.readSmallDate(r);
                _UpdatedBy = (int)r.readNum();
                _UpdatedAt = StreamingManager.readSmallDateTime(r);
            }
            // saveFields writes this byte only from version 8.
            if (SavedWithVersion >= 8)
                AttachmentFlags = r.readByte();
            // When the layout 9 marker is false, the two AD ids are not assigned and keep their
            // current values.
            if (SavedWithVersion >= 9 && r.readBoolean())
            {
                _ADClientId = r.GetGuid();
                _ADTenantId = r.GetGuid();
            }
        }
        #endregion

        /// <summary>
        /// CompanyId can be set only while it is still 0; any later assignment is ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int Sid { get { return _Sid; } }
        public int Pid { get { return _Pid; } }
        public DateTime UpdatedAt { get { return _UpdatedAt; } set { _UpdatedAt = value; } }
    }
}
