/*
 * Holds a login account as a streamable record. saveFields writes the ids, text fields, bytes and
 * numbers in a fixed order, and loadFields reads them back in exactly that order, so the two must
 * be changed together. The eleven boolean settings are not streamed one by one: the private Flags
 * property packs them into a single number and unpacks it again. CompanyId is not on the wire;
 * loadFields takes it from the reader. Equality and hashing rest on Uid.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// A user (login account). The login reply carries one for the logged-in user; UserClient
    /// binds to it. CompanyId is the stream's company and is not on the wire.
    /// </summary>
    public class User : TorlatecBaseEntity, TorlatecStreamableEntity, IRowId
    {
        public const int CLASSID = 5000;

        int _CompanyId;
        /// <summary>
        /// The setter only takes effect while the field is still 0, so later assignments through
        /// the property are ignored; loadFields writes the field directly and is not limited by
        /// this.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        int _Uid, _Pid;
        /// <summary>User id, assigned by the server.</summary>
        public int Uid { get { return _Uid; } set { _Uid = value; } }
        /// <summary>Partner the user is registered under.</summary>
        public int Pid { get { return _Pid; } set { _Pid = value; } }
        /// <summary>
        /// Read-only here and mirrors _Uid, so the generic row id of a user is its user id.
        /// </summary>
        public int RowId { get { return _Uid; } }

        public string _LoginId;
        public string _Name;
        public string _Email;
        public string _CompanyName;
        public byte _Status;
        public byte _Role;
        public int _Belongs2Pid;
        public DateTime _Created;
        public int _CreatedBy;
        public CountryCode _Nationality;
        public short _CountryCode;
        public long _Phone;
        public byte _Language;
        public byte _Theme;
        public Torlatec.Common.UserType _UserType;
        public int _DefaultCompany;
        public int _DelayUser;
        public string _Printer;
        public string _StoragePath;
        public string _AppDocPath;
        /// <summary>
        /// These eleven booleans travel as one number through Flags, in the bit order given there.
        /// </summary>
        public bool _AutoDropDown, _ClosePageOnEsc, _AutoSave, _MultiplyLogin, _AllowMathExpression, _ColumnFilter,
            _Delay, _UnlimitedSpeed, _ShowGridLines, _ConfirmDelete, _UseDefaultBrowser;

        public Type BaseEntityType() { return typeof(User); }

        public override bool Equals(object obj)
        {
            var u = obj as User;
            // If either side has a non-zero Uid, the Uids decide (Uid 7 against Uid 0 is unequal);
            // if both are 0, only the same instance is equal.
            if (u != null && (u._Uid != 0 || _Uid != 0))
                return _Uid == u._Uid;
            return (object)this == u;
        }
        /// <summary>
        /// Agrees with Equals, because equal users share a Uid; every user with Uid 0 hashes to 0.
        /// </summary>
        public override int GetHashCode() { return _Uid; }

        /// <summary>
        /// Version 1 is returned for any client API version, and loadFields accepts no other
        /// version.
        /// </summary>
        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        /// <summary>
        /// The eleven settings go as one number, bit 0 AutoDropDown up to bit 10 UseDefaultBrowser.
        /// </summary>
        int Flags
        {
            get
            {
                // Example: with only AutoDropDown and AutoSave set, the result is 1 | 4 = 5.
                return (_AutoDropDown ? 1 : 0) | (_ClosePageOnEsc ? 2 : 0) | (_AutoSave ? 4 : 0) | (_MultiplyLogin ? 8 : 0)
                    | (_AllowMathExpression ? 16 : 0) | (_ColumnFilter ? 32 : 0) | (_Delay ? 64 : 0) | (_UnlimitedSpeed ? 128 : 0)
                    | (_ShowGridLines ? 256 : 0) | (_ConfirmDelete ? 512 : 0) | (_UseDefaultBrowser ? 1024 : 0);
            }
            set
            {
                // Bits above 1024 are ignored; a value of 5 sets AutoDropDown and AutoSave and
                // clears the other nine.
                _AutoDropDown = (value & 1) != 0; _ClosePageOnEsc = (value & 2) != 0; _AutoSave = (value & 4) != 0;
                _MultiplyLogin = (value & 8) != 0; _AllowMathExpression = (value & 16) != 0; _ColumnFilter = (value & 32) != 0;
                _Delay = (value & 64) != 0; _UnlimitedSpeed = (value & 128) != 0; _ShowGridLines = (value & 256) != 0;
                _ConfirmDelete = (value & 512) != 0; _UseDefaultBrowser = (value & 1024) != 0;
            }
        }

        /// <summary>
        /// The order of the writes is the record layout that loadFields expects. CompanyId is not
        /// written.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_Uid);
            w.writeNum(_Pid);
            Streaming.writeString(_LoginId, w);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_Email, w);
            Streaming.writeString(_CompanyName, w);
            w.writeByte(_Status);
            w.writeByte(_Role);
            w.writeNum(_Belongs2Pid);
            StreamingManager.writeSmallDateTime(_Created, w);
            w.writeNum(_CreatedBy);
            w.writeByte((byte)_Nationality);
            w.writeNum(_CountryCode);
            w.writeNum(_Phone);
            w.writeByte(_Language);
            w.writeByte(_Theme);
            w.writeByte((byte)_UserType);
            w.writeNum(_DefaultCompany);
            w.writeNum(_DelayUser);
            // Writes the packed booleans as a single number between DelayUser and the three path
            // strings.
            w.writeNum(Flags);
            Streaming.writeString(_Printer, w);
            Streaming.writeString(_StoragePath, w);
            Streaming.writeString(_AppDocPath, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Any version other than 1 goes to VersionException.Exit before any field is read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            // The company comes from the reader's context, not from the stream.
            _CompanyId = r.CompanyId;
            _Uid = (int)r.readNum();
            _Pid = (int)r.readNum();
            _LoginId = Streaming.readString(r, 50);
            _Name = Streaming.readString(r, 80);
            _Email = Streaming.readString(r, 100);
            _CompanyName = Streaming.readString(r, 80);
            _Status = r.readByte();
            _Role = r.readByte();
            _Belongs2Pid = (int)r.readNum();
            _Created = StreamingManager.readSmallDateTime(r);
            _CreatedBy = (int)r.readNum();
            // Nationality takes one byte on the wire, so its CountryCode value is cast to and from
            // a byte; _CountryCode is a separate short read with readNum.
            _Nationality = (CountryCode)r.readByte();
            _CountryCode = (short)r.readNum();
            _Phone = r.readNum();
            _Language = r.readByte();
            _Theme = r.readByte();
            _UserType = (Torlatec.Common.UserType)r.readByte();
            _DefaultCompany = (int)r.readNum();
            _DelayUser = (int)r.readNum();
            // Assigning Flags unpacks the number into the eleven booleans.
            Flags = (int)r.readNum();
            _Printer = Streaming.readString(r, 200);
            _StoragePath = Streaming.readString(r, 260);
            _AppDocPath = Streaming.readString(r, 260);
        }
    }
}
