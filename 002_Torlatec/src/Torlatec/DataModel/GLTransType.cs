/*
 * Holds a general-ledger transaction type keyed by a short row number, with a code and an optional
 * default account and offset account, and streams it in formats 1 to 3 chosen from the client API
 * version. Format 1 carries only row number and type text, format 2 adds the code, and format 3
 * prefixes a flag byte marking which of code, account group and offset account group follow.
 * loadFields rebuilds the same flag value for older formats, so one set of conditional reads
 * serves all three.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class GLTransType : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        int _CompanyId;
        short _RowNo;
        public string _TransType;
        public string _Code;
        public GLJournalAccountType _AccountType;
        public GLJournalAccountType _OffsetAccountType;
        public string _Account, _OffsetAccount;
        /// <summary>
        /// Row numbers are stored as short, so values outside its range are truncated by the
        /// setter.
        /// </summary>
        public int RowId { get { return (int)_RowNo; } set { _RowNo = (short)value; } }
        public string KeyStr { get { return _TransType; } set { _TransType = value; } }
        public string KeyName { get { return _Code; } }
        public string PropertyOfKeyStr { get { return "TransType"; } }
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        public Type BaseEntityType()
        {
            return typeof(GLTransType);
        }

        public override bool Equals(object obj)
        {
            var other = obj as GLTransType;
            if (other != null)
            {
                // Once either side has a row number, equality is by row number alone; two
                // unnumbered rows are equal only as the same instance.
                if (other._RowNo != 0 || _RowNo != 0)
                    return _RowNo == other._RowNo;
            }
            return (object)this == (object)other;
        }
        public override int GetHashCode()
        {
            return _RowNo;
        }

        public int Version(int ClientAPIVersion)
        {
            // Client versions below 50 get format 1, 50 to 54 format 2, and 55 or later format 3.
            return ClientAPIVersion < 55 ? (ClientAPIVersion < 50 ? 1 : 2) : 3;
        }
        public int ClassId()
        {
            return 7;
        }

        public void saveFields(global::Torlatec.Common.CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeShortId(_RowNo, w);
            w.write(_TransType);

            int saveFlags;
            if (SaveVersion >= 3)
            {
                saveFlags = 0;
                if (_Code != null)
                    saveFlags |= 0x1;
                // An account group is written when either the account or a nonzero account type is
                // set; type 0 with a null account leaves bit 0x2 clear.
                if (_Account != null || (byte)_AccountType > 0)
                    saveFlags |= 0x2;
                if (_OffsetAccount != null || (byte)_OffsetAccountType > 0)
                    saveFlags |= 0x4;
            }
            else if (SaveVersion >= 2)
                saveFlags = 0x1;
            else
                saveFlags = 0;
            // Only format 3 stores the flag byte; for format 2 the reader assumes 0x1 and for
            // format 1 zero.
            if (SaveVersion >= 3)
                w.writeByte((byte)saveFlags);

            if ((saveFlags & 0x1) != 0)
                w.write(_Code);
            if ((saveFlags & 0x2) != 0)
            {
                w.writeByte((byte)_AccountType);
                Streaming.writeString(_Account, w);
            }
            if ((saveFlags & 0x4) != 0)
            {
                w.writeByte((byte)_OffsetAccountType);
                Streaming.writeString(_OffsetAccount, w);
            }
        }

        public void loadFields(global::Torlatec.Common.CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowNo = StreamingManager.readShortId(r);

            // The cached record with this row number, or this object when none is cached, is
            // passed to the string reads below.
            var origin = (GLTransType)Company.GetRecordFromCache(_CompanyId, typeof(GLTransType), _RowNo) ?? this;

            _TransType = Streaming.readString(r, origin._TransType, 40);

            int saveFlags;
            if (SavedWithVersion >= 3)
                saveFlags = r.readByte();
            else if (SavedWithVersion >= 2)
                saveFlags = 0x1;
            else
                saveFlags = 0;

            if ((saveFlags & 0x1) != 0)
                this._Code = Streaming.readString(r, origin._Code, 10);
            else
                _Code = null;

            // Groups absent from the stream are reset to Finans and null rather than left as they
            // were, since a reused object may hold values from an earlier load.
            if ((saveFlags & 0x2) != 0)
            {
                _AccountType = (GLJournalAccountType)r.readByte();
                _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
            }
            else
            {
                _AccountType = GLJournalAccountType.Finans;
                _Account = null;
            }
            if ((saveFlags & 0x4) != 0)
            {
                _OffsetAccountType = (GLJournalAccountType)r.readByte();
                _OffsetAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            }
            else
            {
                _OffsetAccountType = GLJournalAccountType.Finans;
                _OffsetAccount = null;
            }
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
