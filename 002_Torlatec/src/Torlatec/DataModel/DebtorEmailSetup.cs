/*
 * Holds the e-mail sending settings for debtor documents and streams them with saveFields and
 * loadFields, which mirror each other field by field. The company id is not streamed but taken
 * from the reader. The certificate is in the stream only when _Ssl is set, so the flag must come
 * before the certificate and keep the same position in both methods.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// The e-mail setup used when sending a debtor document: SMTP server and login, sender, subject
    /// and body. InvoiceAPI.GetEmailSetup fills it and TestSMTP sends its fields.
    /// </summary>
    public class DebtorEmailSetup : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5014;

        int _CompanyId;
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public string _host;
        public int _port;
        public string _smtpUser;
        public string _smtpPassword;
        public string _EmailSubject;
        public string _Body;
        public string _EmailSendFrom;
        public string _NameInEmail;
        public byte[] _certificate;
        public SenderProvidor _Providor;
        public bool _Html, _Ssl, _AllowDifferentSender, _RemoveSpecialSign;
        /// <summary>Send through the company's own SMTP setup.</summary>
        public bool _companySMTP;

        public Type BaseEntityType() { return typeof(DebtorEmailSetup); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_host, w);
            w.writeNum(_port);
            Streaming.writeString(_smtpUser, w);
            Streaming.writeString(_smtpPassword, w);
            Streaming.writeString(_EmailSubject, w);
            Streaming.writeString(_Body, w);
            Streaming.writeString(_EmailSendFrom, w);
            Streaming.writeString(_NameInEmail, w);
            w.write(_Html);
            w.write(_Ssl);
            // Certificate bytes are written only for SSL setups; without SSL nothing is written
            // for them, and loadFields then sets the field to null.
            if (_Ssl)
                Streaming.writeBytes(_certificate, w);
            w.write(_AllowDifferentSender);
            w.write(_RemoveSpecialSign);
            // The provider goes out as one byte; loadFields casts that byte back to
            // SenderProvidor.
            w.writeByte((byte)_Providor);
            w.write(_companySMTP);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Version 1 is the only stream layout; any other saved version goes to
            // VersionException.Exit before a field is read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _host = Streaming.readString(r, 100);
            _port = (int)r.readNum();
            _smtpUser = Streaming.readString(r, 100);
            // Password and body are read without the size argument that the other strings pass.
            _smtpPassword = Streaming.readString(r);
            _EmailSubject = Streaming.readString(r, 120);
            _Body = Streaming.readString(r);
            _EmailSendFrom = Streaming.readString(r, 60);
            _NameInEmail = Streaming.readString(r, 60);
            _Html = r.readBoolean();
            _Ssl = r.readBoolean();
            _certificate = _Ssl ? Streaming.readBytes(r) : null;
            _AllowDifferentSender = r.readBoolean();
            _RemoveSpecialSign = r.readBoolean();
            _Providor = (SenderProvidor)r.readByte();
            _companySMTP = r.readBoolean();
        }
    }
}
