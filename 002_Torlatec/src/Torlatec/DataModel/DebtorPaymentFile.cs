/*
 * Holds one debtor payment file: its raw bytes, name, status text, timestamps and a flag byte,
 * tied to a DebtorPaymentFormat as its master. SetMaster copies the company id and format key from
 * that master. MasterIsSet checks that a format key is present. saveFields and loadFields stream
 * the fields in one fixed order, and only stream version 1 is accepted.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// this class contains the output- or input file of payment/receipt for debtors
    /// </summary>
    public class DebtorPaymentFile : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public int _CompanyId;
        private int _RowId;
        public string _Format;
        public string _CredDirectDebitId;
        /// <summary>
        /// Name for the file
        /// </summary>
        public string _Filename;
        /// <summary>
        /// status message for the payment file
        /// </summary>
        public string _StatusInfo;
        public string _FileId;

        /// <summary>
        /// Packs bit 0x01 for ok, 0x02 for error and 0x04 for output; the properties below read and
        /// write single bits of this byte.
        /// </summary>
        private byte _Flags;
        /// <summary>
        /// Time and date when the file is created
        /// </summary>
        public DateTime _Created;
        /// <summary>
        /// Contains the last time the file was processed
        /// </summary>
        public DateTime _Processed;

        /// <summary>
        /// Content of the file output or input
        /// </summary>
        public byte[] _Data;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_Format);
        }

        public Type GetMaster()
        {
            return typeof(DebtorPaymentFormat);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as DebtorPaymentFormat;
            if (master != null)
            {
                _Format = master._Format;
                // The row id is reset only when the master is a DebtorPaymentFormat, but the
                // company id is copied from any master.
                _RowId = 0;
            }
        }

        public bool _IsOk { get { return (_Flags & 0x01) != 0; } set { _Flags = (byte)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }

        public bool _HasError { get { return (_Flags & 0x02) != 0; } set { _Flags = (byte)((_Flags & ~0x02) | (value ? 0x02 : 0)); } }

        /// <summary>
        /// Reads the two low bits shared with _IsOk and _HasError as one value, so ok set and error
        /// clear gives 1. The setter masks the value to two bits and keeps the output bit 0x04.
        /// </summary>
        public DebtorPaymentStatus _Status { get { return (DebtorPaymentStatus)(_Flags & 0x03); } set { _Flags = (byte)((_Flags & ~0x03) | ((int)value & 0x03)); } }

        /// <summary>
        /// true if the file is an output (to the bank) false input from the bank (bank statement)
        /// </summary>
        public bool _Output { get { return (_Flags & 0x04) != 0; } set { _Flags = (byte)((_Flags & ~0x04) | (value ? 0x04 : 0)); } }

        public Type BaseEntityType()
        {
            return typeof(DebtorPaymentFile);
        }

        /// <summary>
        /// If either row id is nonzero, only row ids are compared. Two rows that both have row id 0
        /// are equal only when they are the same instance, which matches GetHashCode returning the
        /// row id.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as DebtorPaymentFile;
            if (b != null)
            {
                if (b._RowId != 0 || _RowId != 0)
                {
                    return _RowId == b._RowId;
                }
            }
            return ReferenceEquals(this, b);
        }

        public override int GetHashCode()
        {
            return _RowId;
        }

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 217;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            // The flags follow the row id. loadFields reads the fields back in exactly this order,
            // so any change here must be mirrored there.
            w.write(_Flags);
            Streaming.writeString(_CredDirectDebitId, w);
            Streaming.writeString(_FileId, w);
            Streaming.writeString(_Filename, w);
            Streaming.writeString(_StatusInfo, w);
            Streaming.writeSmallDateTime(_Created, w);
            Streaming.writeSmallDateTime(_Processed, w);
            Streaming.writeString(_Format, w);
            Streaming.writeBytes(_Data, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Matches Version, which always returns 1; any other saved version is rejected.
            if (SavedWithVersion != 1)
            {
                VersionException.Exit(this, SavedWithVersion);
            }

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Flags = r.readByte();
            _CredDirectDebitId = r.readString(25);
            _FileId = r.readString(25);
            _Filename = r.readString(250);
            _StatusInfo = r.readString(1000);
            _Created = Streaming.readSmallDateTimeNull(r);
            _Processed = Streaming.readSmallDateTimeNull(r);
            _Format = Streaming.ReadKeyStr(r, typeof(DebtorPaymentFormat));
            _Data = Streaming.readBytes(r);
        }

        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                // A company id can be set only once, and later sets are ignored while it is
                // nonzero. loadFields and SetMaster assign the field directly and skip this check.
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }
    }
}
