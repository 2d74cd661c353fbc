/*
 * Streams company log entries as a delta sequence. Each save compares against the previous entry
 * left in the writer's clientParm and writes only the account, mail server, recipient and user
 * fields that changed. Each load fills the skipped fields from the previous entry in the reader's
 * clientParm. Entries must therefore be read in the same order, and on the same stream, in which
 * they were written.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class CompanyLog : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public int _Uid;
        public byte _LogType;
        public DateTime _Time;
        public string _UserName;
        public string _MailServer;
        public string _SendTo;
        public string _Account;
        public string _Message;
        public long _Invoice;
        /// <summary>
        /// Entries with a set time match on log type and time together.
        /// </summary>
        public override bool Equals(object obj)
        {
            CompanyLog r = obj as CompanyLog;
            if (r != null && r._Time != DateTime.MinValue)
                return this._LogType == r._LogType && this._Time == r._Time;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Adding 1 keeps log type 0 from making every hash zero.
            return (_LogType + 1) * Util.GetHashCode(_Time);
        }

        public Type BaseEntityType()
        {
            return typeof(CompanyLog);
        }
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 219;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Mask bits: 0x01 is account, 0x02 is user id and name, 0x04 is mail server, 0x08 is
            // recipient, and 0x10 is invoice. With no previous entry all four change bits are set
            // (0xF). For example, a different recipient and user plus a set invoice give 0x08 |
            // 0x02 | 0x10 = 0x1A.
            int mask;
            CompanyLog diff = w.clientParm as CompanyLog;
            if (diff != null)
            {
                mask = 0;
                if (_Account != diff._Account)
                    mask |= 0x01;
                if (_Uid != diff._Uid)
                    mask |= 0x02;
                if (_MailServer != diff._MailServer)
                    mask |= 0x04;
                if (_SendTo != diff._SendTo)
                    mask |= 0x08;
            }
            else
                mask = 0xF;
            if (Streaming.HasValue(_Invoice))
                mask |= 0x10;
            w.write((byte)(mask));
            w.write(_LogType);
            StreamingManager.writeSmallDateTime(_Time, w);
            Streaming.writeString(_Message, w);
            if ((mask & 0x10) != 0)
                Streaming.writeNum(_Invoice, w);
            if ((mask & 0x01) != 0)
                Streaming.writeString(_Account, w);
            if ((mask & 0x04) != 0)
                Streaming.writeString(_MailServer, w);
            if ((mask & 0x08) != 0)
                Streaming.writeString(_SendTo, w);
            if ((mask & 0x02) != 0)
            {
                StreamingManager.writeNum(_Uid, w);
                Streaming.writeString(_UserName, w);
            }
            // This entry becomes the baseline that the next saveFields call on this writer
            // compares against.
            w.clientParm = this;
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            // Each cleared change bit copies that field from this previous entry, so one must be
            // present unless the mask sets all four bits, as the first written entry's mask does.
            CompanyLog diff = r.clientParm as CompanyLog;
            int mask = r.readByte();
            _LogType = r.readByte();
            _Time = StreamingManager.readSmallDateTime(r);
            _Message = r.readString();
            _Invoice = (mask & 0x10) != 0 ? Streaming.readNum64Null(r) : 0;
            _Account = (mask & 0x01) != 0 ? r.readString() : diff._Account;
            _MailServer = (mask & 0x04) != 0 ? r.readString() : diff._MailServer;
            _SendTo = (mask & 0x08) != 0 ? r.readString() : diff._SendTo;
            if ((mask & 0x02) != 0)
            {
                _Uid = (int)r.readNum();
                // A null name keeps this object's current name, unless the user id is 0, in which
                // case the name is cleared.
                var UserName = r.readString();
                if (UserName != null)
                    _UserName = UserName;
                else if (_Uid == 0)
                    _UserName = null;
            }
            else
            {
                _Uid = diff._Uid;
                _UserName = diff._UserName;
            }
            r.clientParm = this;
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) this._CompanyId = value; } }
        public int Uid { get { return _Uid; } }
        public byte LogType { get { return _LogType; } }
        public DateTime Time { get { return _Time; } }
    }
}
