using System;
using Torlatec.Common;
namespace Torlatec.DataModel
{
    /// <summary>
    /// CompanySMTP is database table, that holds the SMTP setup for the specifik Company.
    /// </summary>
    public class CompanySMTP : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        /// <summary>
        /// Bit 0x01 is HasNotes and bit 0x02 is HasDocs. The byte is written only from version 2.
        /// </summary>
        byte AttachmentFlags;
        const int CLASSID = 237;
        int _CompanyId;

        /// <summary>the unique SMPT number in company</summary>
        public string _Number;
        /// <summary>The name of the Email-object</summary>
        public string _Name;
        /// <summary>Definition of the native language for Email</summary>
        public Language _Language;

        /// <summary>Which type of setup</summary>
        public byte _UserFor;

        #region Used For Mail
        /// <summary>Bcc of the mail </summary>
        public string _Bcc;
        /// <summary>CC of the mail </summary>
        public string _CC;
        /// <summary>Receiver of the mail</summary>
        public string _SendTo;
        /// <summary>Reply to address</summary>
        public string _ReplyTo;
        public string _Subject;
        public string _Body;
        /// <summary>Comment</summary>
        public string _Comment;
        public string _NameInEmail;
        /// <summary>Sender of the mail </summary>
        public string _SendFrom;
        /// <summary>Port to use to send mail</summary>
        public int _Port;
        /// <summary>SMTP server, the email object will use to send mail</summary>
        public string _Host;	
        /// <summary>User name for the account to send messages from. Used on SMTP services that require authentication</summary>
        public string _SmtpUser;	 
        /// <summary>Password for the SMTP user </summary>
        public string _SmtpPsw;
        #endregion

        short _Flags;

       
        /// <summary>Seqno number</summary>
        short _RowNo;

        /// <summary>
        /// RowId is held as a short. Values outside the short range are truncated by the cast.
        /// </summary>
        public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }

        /// <summary>
        /// The key is the SMTP number, which is unique within the company.
        /// </summary>
        public string KeyStr { get { return _Number; } set { _Number = value; } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Number"; } }

        public DateTime UpdatedAt { get; set; }
        [Torlatec.Common.Utility.DataNoField]
        public bool HasNotes
        {
            get { return (AttachmentFlags & 0x01) != 0; }
            set { this.AttachmentFlags = (byte)((AttachmentFlags & ~0x01) | (value ? 0x01 : 0)); }
        }
        [Torlatec.Common.Utility.DataNoField]
        public object Attachment { get; set; }

        #region Equals
        public System.Type BaseEntityType() { return typeof(CompanySMTP); }
        /// <summary>
        /// Records compare by row number when either side has one. Otherwise only the same instance
        /// is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as CompanySMTP;
            if ((b != null) && (b._RowNo != 0 || _RowNo != 0))
                return (_RowNo == b._RowNo);

            return ((object)this == (object)b);
        }

        public override int GetHashCode()
        {
            return _RowNo;
        }
        #endregion

        /// <summary>if true: the setup will be initial default, if several</summary>
        public bool _Default { get { return (_Flags & 0x01) != 0; } set { _Flags = (short)((_Flags & ~0x01) | (value ? 0x01 : 0)); } }
        /// <summary>if true: Message body is html</summary>
        public bool _Html { get { return (_Flags & 0x02) != 0; } set { _Flags = (short)((_Flags & ~0x02) | (value ? 0x02 : 0)); } }

        /// <summary>if true: use SSL</summary>
        public bool _Ssl { get { return (_Flags & 0x04) != 0; } set { _Flags = (short)((_Flags & ~0x04) | (value ? 0x04 : 0)); } }

        /// <summary>if true: add sender automatically to CC </summary>
        public bool _AddSenderToCC { get { return (_Flags & 0x08) == 0; } set { _Flags = (short)((_Flags & ~0x08) | (value ? 0 : 0x08)); } }

        /// <summary>if true: a different sender is allowed </summary>
        public bool _AllowDifferentSender { get { return (_Flags & 0x10) != 0; } set { _Flags = (short)((_Flags & ~0x10) | (value ? 0x10 : 0)); } }

        /// <summary>if true: mail is Unicode</summary>
        public bool _Unicode { get { return (_Flags & 0x20) != 0; } set { _Flags = (short)((_Flags & ~0x20) | (value ? 0x20 : 0)); } }

        /// <summary>if true: employee is sender </summary>
        public bool _EmployeeAsSender { get { return (_Flags & 0x40) != 0; } set { _Flags = (short)((_Flags & ~0x40) | (value ? 0x40 : 0)); } }

        /// <summary>if true: special signs are removed </summary>
        public bool _RemoveSpecialSign { get { return (_Flags & 0x80) != 0; } set { _Flags = (short)((_Flags & ~0x80) | (value ? 0x80 : 0)); } }
     
        /// <summary>
        /// Client API 87 and above gets version 2, which adds the attachment flags byte at the end.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion < 87) ? 1 : 2; }
        public int ClassId() {return CLASSID;}

        /// <summary>
        /// The field order here must match loadFields exactly, because the stream has no field
        /// tags.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Torlatec.Common.StreamingManager.writeShortId(_RowNo, w);
            w.write(_Number);
            w.write(_Name);
            w.writeNum(_Port);
            w.writeNum(_Flags);
            w.write(_UserFor);
            w.write(_Host);
            w.write(_SmtpUser);
            w.write(_ReplyTo);
            w.write(_SendFrom);
            w.write(_SendTo);
            w.write(_CC);
            w.write(_Bcc);
            w.write(_Subject);
            w.write(_Comment);
            w.write(_NameInEmail);
            w.write((byte)_Language);
            w.write(_Body);
            w.write(_SmtpPsw);
            if (SaveVersion >= 2)
                w.write(AttachmentFlags);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowNo = Torlatec.Common.StreamingManager.readShortId(r);
            // A cached record with the same row number, or this instance if there is none, is
            // handed to readString for each string. The row number must therefore be read before
            // any string.
            var reuse = (CompanySMTP)Company.GetRecordFromCache(_CompanyId, typeof(CompanySMTP), _RowNo) ?? this;
            // The numbers after each field are maximum lengths: 10 for number, 40 for name, 100
            // for host and user, and 1000 for recipient lists.
            _Number = Streaming.readString(r, reuse._Number, 10);
            _Name = Streaming.readString(r, reuse._Name, 40);
            _Port = (int)r.readNum();
            // The flags are read as a number and narrowed to short. Only the low eight bits have
            // named options.
            _Flags = (short)r.readNum();
            _UserFor = r.readByte();
            _Host = Streaming.readString(r, reuse._Host, 100);
            _SmtpUser = Streaming.readString(r, reuse._SmtpUser, 100);
            _ReplyTo = Streaming.readString(r, reuse._ReplyTo, 100);
            _SendFrom = Streaming.readString(r, reuse._SendFrom, 60);
            _SendTo = Streaming.readString(r, reuse._SendTo, 1000);
            _CC = Streaming.readString(r, reuse._CC, 1000);
            _Bcc = Streaming.readString(r, reuse._Bcc, 1000);
            _Subject = Streaming.readString(r, reuse._Subject, 120);
            _Comment = Streaming.readString(r, reuse._Comment, 300);
            _NameInEmail = Streaming.readString(r, reuse._NameInEmail, 60);
            _Language = (Language)r.readByte();
            // Body and password are read with no length limit.
            _Body = r.readString(reuse._Body);
            _SmtpPsw = r.readString(reuse._SmtpPsw);
            if (SavedWithVersion >= 2)
                AttachmentFlags = r.readByte();
        }

        #region Used For Docs
        /// <summary>
        /// The company can be assigned only while it is 0, and loadFields takes it from the reader.
        /// </summary>
        public int CompanyId
        {
            get { return _CompanyId; }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }

        /// <summary>
        /// Has documents attached
        /// </summary>
        public bool HasDocs { get { return (AttachmentFlags & 0x02) != 0; } set { AttachmentFlags = (byte)((AttachmentFlags & ~0x02) | (value ? 0x02 : 0)); } }
        #endregion 

    }
}
