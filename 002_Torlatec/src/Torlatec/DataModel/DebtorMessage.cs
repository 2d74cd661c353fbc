/*
 * Holds the message text for one debtor message type and language, and streams it as a type byte,
 * a language byte and the text, in that order. The company id is not streamed: loadFields takes it
 * from the reader. Only format version 1 is written and accepted.
 */
using System;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// The standard message text for one kind of debtor document in one language, as returned by
    /// InvoiceAPI.GetMessage.
    /// </summary>
    public class DebtorMessage : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 5015;

        int _CompanyId;
        /// <summary>
        /// Set-once: after the company id is non-zero, later assignments are ignored.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }

        public DebtorEmailType _MessageType;
        public Language _Language;
        public string _Text;

        public Type BaseEntityType() { return typeof(DebtorMessage); }

        public int Version(int ClientAPIVersion) { return 1; }
        public int ClassId() { return CLASSID; }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // Each enum goes out as one byte, matching the byte casts in loadFields.
            w.writeByte((byte)_MessageType);
            w.writeByte((byte)_Language);
            Streaming.writeString(_Text, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _MessageType = (DebtorEmailType)r.readByte();
            _Language = (Language)r.readByte();
            _Text = Streaming.readString(r);
        }
    }
}
