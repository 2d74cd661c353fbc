/*
 * Holds a debtor's direct-debit mandate as a child record keyed by the debtor account, and writes
 * or reads its fields in a fixed binary order for the streaming layer. SetMaster links it to a
 * Debtor by copying the company id and account. Equals and GetHashCode use that account, so two
 * mandates with the same account compare equal. Version picks the stream format from the client
 * API version, and loadFields must read fields in exactly the order saveFields writes them.
 */
using System;
using System.Runtime.Serialization;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class DebtorPaymentMandate : TorlatecChildEntity, IdKey, IRowId
    {
        int _CompanyId, _RowId;
        /// <summary>
        /// Packs the direct-debit scheme into its low two bits (see _Scheme); the upper six bits
        /// are kept as stored and written back whole.
        /// </summary>
        byte _Flags;
        public string _DCAccount, _AgreementId, _StatusInfo, _AltMandateId;
        public MandateStatus _Status;
        public DateTime _CancellationDate, _ActivationDate;

        [DataIgnore,IgnoreDataMember]
        public string PropertyOfKeyStr { get { return "Account"; } }
        [DataIgnore]
        public DateTime UpdatedAt { get; set; }
        [DataIgnore]
        public bool HasNotes { get { return false; } set {; } }
        [DataIgnore]
        public bool HasDocs { get { return false; } set { ; } }
        [DataIgnore]
        public object Attachment { get; set; }
        public bool MasterIsSet()
        {
            return Streaming.HasValue(_DCAccount);
        }
        public Type GetMaster()
        {
            return typeof(Debtor);
        }
        /// <summary>
        /// The company id is copied from any master, but the account is copied only from a Debtor;
        /// any other master leaves _DCAccount at its previous value.
        /// </summary>
        public void SetMaster(Torlatec.Common.TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Debtor;
            if (master != null)
                _DCAccount = master._Account;
        }

        /// <summary>
        /// Only bits 0–1 are used, so only values 0–3 round-trip: setting a value of 5 stores 5
        /// &amp; 3 = 1. The setter clears the low two bits before OR-ing, which leaves the upper
        /// flag bits intact.
        /// </summary>
        public DirectDebitScheme _Scheme { get { return (DirectDebitScheme)(_Flags & 3); } set { _Flags = (byte)((_Flags & ~3) | ((int)value & 3)); } }

        public Type BaseEntityType() { return typeof(DebtorPaymentMandate); }
        /// <summary>
        /// When either side has an account, equality is decided by account alone. When neither has
        /// one, only the same instance is equal. A null or non-mandate obj makes y null, so the
        /// result is false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var y = obj as DebtorPaymentMandate;
            if (y != null && (Streaming.HasValue(y._DCAccount) || Streaming.HasValue(_DCAccount)))
                return _DCAccount == y._DCAccount;
            return ReferenceEquals(this, y);
        }
        public override int GetHashCode()
        {
            return Util.GetHashCode(_DCAccount);
        }

        /// <summary>
        /// Client API 76 gives format 1, 77–81 gives format 2, and 82 and up gives format 3.
        /// saveFields tests only for 3 and higher, so formats 1 and 2 produce the same bytes.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion >= 77 ? (ClientAPIVersion >= 82 ? 3 : 2) : 1); }
        public int ClassId() { return 220; }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_AgreementId, w);
            Streaming.writeString(_StatusInfo, w);
            Streaming.writeSmallDate(_ActivationDate, w);
            Streaming.writeSmallDate(_CancellationDate, w);
            Streaming.writeString(_DCAccount, w);
            w.write((byte)_Status);
            // Format 3 appends the flags byte and the alternate mandate id. A stream written at 1
            // or 2 ends after the status byte, and loadFields makes the same test.
            if (SaveVersion >= 3)
            {
                w.write(_Flags);
                w.write(_AltMandateId);
            }
          }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Formats outside 1–3 are rejected before any byte is consumed.
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            var RowId = (int)r.readNum();
            _AgreementId = r.readString(20);
            _StatusInfo = r.readString(1000);
            _ActivationDate = Streaming.readSmallDateNull(r);
            _CancellationDate = Streaming.readSmallDateNull(r);
            _RowId = RowId;
            _DCAccount = Streaming.ReadKeyStr(r, typeof(Debtor));
            _Status = (MandateStatus)r.readByte();
            // For formats 1 and 2, _Flags and _AltMandateId are not assigned, so they keep what
            // the instance already held; on a new instance that is scheme 0 and null.
            if (SavedWithVersion >= 3)
            {
                _Flags = r.readByte();
                _AltMandateId = r.readString(35);
            }
        }
        [IgnoreDataMember, DataIgnore]
        public string KeyStr { get { return _DCAccount; } set { _DCAccount = value; } }
        [IgnoreDataMember, DataIgnore]
        public string KeyName { get { return _DCAccount; } }

        public DebtorPaymentMandate() : base() { }

        [IgnoreDataMember, DataIgnore]
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; }  }
        [IgnoreDataMember, DataIgnore]
        public int RowId { get { return _RowId; } set { _RowId = value; } }
    }
}
