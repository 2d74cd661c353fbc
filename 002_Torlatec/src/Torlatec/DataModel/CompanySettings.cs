/*
 * Holds per-company settings and streams them in a versioned binary format. The stored values are
 * number series counters, voucher serie and record keys, GDPR and time-manager options, and a byte
 * of option bits. Version picks the format from the client API version. saveFields and loadFields
 * must then handle fields in the same order under the same version tests, so a new field needs a
 * new Version branch, a matching guarded write and read, and a higher upper bound in loadFields.
 * Identity comes from the company id, which is taken from the reader and is not part of the
 * stream. _OneVoucherForAllTM and _ProjectDimFromTrans read as true when their bit is clear, so a
 * zeroed flag byte switches both on.
 */
using Torlatec.Common;
namespace Torlatec.DataModel
{
    /// <summary>
    /// CompanySettings is database table, that holds setting for the specifik company.
    /// </summary>
    public class CompanySettings : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>NumberSerie for <b>SalesOrder</b></summary>
        public int _SalesOrder;
        /// <summary>NumberSerie for <b>PurchaseOrder</b></summary>
        public int _PurchaceOrder;
        /// <summary>NumberSerie for <b>Offer</b></summary>
        public int _SalesOffer;
        /// <summary>NumberSerie for <b>Invoice</b></summary>
        public int _SalesInvoice;
        /// <summary>NumberSerie for <b>Packnote</b></summary>
        public int _PackNote;

        /// <summary>NumberSerie for ProductionOrder</summary>
        public int _ProductionOrder;

        /// <summary>
        /// Not streamed. It is filled from the reader on load, by SetCompanyId, or by the CompanyId
        /// setter while it is still zero.
        /// </summary>
        int _CompanyId;

        /// <summary>VoucherSerie key for Debtor</summary>
        public string _DebtorVoucherSerie;

        /// <summary>VoucherSerie key for Creditor</summary>
        public string _CreditorVoucherSerie;
        /// <summary>VoucherSerie key for TimeManager TimeRecord postings</summary>
        public string _TMJournalVoucherSerie;
        /// <summary>VoucherSerie key for Projectorders</summary>
        public string _ProjectOrderVoucherSerie;
        /// <summary>Key for Item</summary>
        public string _ZeroInvoiceItem;
        /// <summary>Separate SMTP in the company used for approve documents</summary>
        public string _ApproveSMTP;

        /// <summary>
        /// Written as money only from save version 5, and read with readMoney32Null, so data from
        /// version 4 or earlier leaves it at 0.
        /// </summary>
        public double _EEInfAMinValue;
        public double _EEInfBMinValue;
        /// <summary>Maximum penny difference</summary>
        public double _MaxPennyDif;
        /// <summary>Debtor key used for GDPR</summary>
        public string _GDPRjoinDebtor;
        /// <summary>Creditor key used for GDPR</summary>
        public string _GDPRjoinCreditor;
        /// <summary>Organization Number</summary>
        public int _OrgNumber;

        /// <summary>
        /// Flags used for multiple options
        /// </summary>
        public byte _Flags;

        /// <summary>
        /// Setup to query back in global PostingJournals
        /// </summary>
        public byte _QueryBackGlobal;
        /// <summary>
        /// Setup to query back locally at PostingJournals-level
        /// </summary>
        public byte _QueryBackLocal;
        /// <summary>
        /// GDPR years
        /// </summary>
        public byte _GDPRYears;

        /// <summary>Timemanager rounding. Lower nibble: Start rounding; upper nibble stop round</summary>
        byte _TMRounding;

        /// <summary>
        /// Unlike the CompanyId setter, this overwrites an id that is already set.
        /// </summary>
        public void SetCompanyId(Company Comp) { _CompanyId = Comp.RowId; }

        /// <summary>
        /// Use voucher as invoice
        /// </summary>
        public bool _UseVoucherAsInvoice { get { return (_Flags & 0x1) != 0; } set { _Flags = (byte)((_Flags & ~0x1) | (value ? 1 : 0)); } }

        /// <summary>
        /// Cash based calculations
        /// </summary>
        public bool _EEIsCashBasedCalculations { get { return (_Flags & 0x2) != 0; } set { _Flags = (byte)((_Flags & ~0x2) | (value ? 2 : 0)); } }
        /// <summary>
        /// Setting the declaration type
        /// </summary>
        public bool _EEDeclarationType { get { return (_Flags & 0x4) != 0; } set { _Flags = (byte)((_Flags & ~0x4) | (value ? 4 : 0)); } }

        /// <summary>
        /// Block editing of serie batch
        /// </summary>
        public bool _BlockEditSerieBatch { get { return (_Flags & 0x8) != 0; } set { _Flags = (byte)((_Flags & ~0x8) | (value ? 8 : 0)); } }

        /// <summary>
        /// Create a voucher for all timerecords
        /// </summary>
        public bool _OneVoucherForAllTM { get { return (_Flags & 0x10) == 0; } set { _Flags = (byte)((_Flags & ~0x10) | (value ? 0 : 0x10)); } }
        /// <summary>
        /// Project dimensions from transaction
        /// </summary>
        public bool _ProjectDimFromTrans { get { return (_Flags & 0x20) == 0; } set { _Flags = (byte)((_Flags & ~0x20) | (value ? 0 : 0x20)); } }

        /// <summary>
        /// Automatic GDPR
        /// </summary>
        public bool _AutoGDPR { get { return (_Flags & 0x40) != 0; } set { _Flags = (byte)((_Flags & ~0x40) | (value ? 0x40 : 0)); } }

        #region Equals
        /// <summary>
        /// When the other record has a nonzero company id, the two compare by company id alone.
        /// Otherwise only the same reference is equal. For example, this id 0 against other id 7
        /// gives false, and 7 against 7 gives true.
        /// </summary>
        public override bool Equals(object obj)
        {
            var b = obj as CompanySettings;
            if ((b != null) && (b._CompanyId != 0))
                return (_CompanyId == b._CompanyId);

            return ((object)this == (object)b);
        }

        /// <summary>
        /// Kept in step with Equals, so records that are equal by company id hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _CompanyId;
        }
        #endregion

        public System.Type BaseEntityType() { return typeof(CompanySettings); }
        /// <summary>
        /// Checks run from the newest threshold down, and the first match gives the stream version.
        /// For example, API 85 fails 88 and 87 but passes 84, giving 10. Anything below 68 gets 2.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion >= 88)
                return 12;
            if (ClientAPIVersion >= 87)
                return 11;
            if (ClientAPIVersion >= 84)
                return 10;
            if (ClientAPIVersion >= 83)
                return 9;
            if (ClientAPIVersion >= 82)
                return 8;
            if (ClientAPIVersion >= 80)
                return 7;
            if (ClientAPIVersion >= 77)
                return 6;
            if (ClientAPIVersion >= 76)
                return 5;
            if (ClientAPIVersion >= 74)
                return 4;
            if (ClientAPIVersion >= 68)
                return 3;
            return 2;
        }

        public int ClassId() { return 9; }

        /// <summary>
        /// Every version gate here has a twin at the same position in loadFields, so the order of
        /// these writes is the wire format.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            if (SaveVersion >= 6)
                Streaming.writeMoney(_MaxPennyDif, w);
            Streaming.writeString(_DebtorVoucherSerie, w);
            Streaming.writeString(_CreditorVoucherSerie, w);
            if (SaveVersion >= 8)
                Streaming.writeString(_TMJournalVoucherSerie, w);
            // Version 12 adds the project-order voucher serie, both GDPR keys and the GDPR years
            // as one block, placed right after the TM serie.
            if (SaveVersion >= 12)
            {
                Streaming.writeString(_ProjectOrderVoucherSerie, w);
                w.write(_GDPRjoinDebtor);
                w.write(_GDPRjoinCreditor);
                w.writeByte(_GDPRYears);
            }
            if (SaveVersion >= 9)
                Streaming.writeString(_ZeroInvoiceItem, w);
            if (SaveVersion >= 10)
                Streaming.writeString(_ApproveSMTP, w);

            // The six counters are written on every version, after the key strings and in the same
            // order loadFields reads them.
            Streaming.writeMaxVal(_SalesOrder, int.MaxValue, w);
            Streaming.writeMaxVal(_PurchaceOrder, int.MaxValue, w);
            Streaming.writeMaxVal(_SalesOffer, int.MaxValue, w);
            Streaming.writeMaxVal(_SalesInvoice, int.MaxValue, w);
            Streaming.writeMaxVal(_PackNote, int.MaxValue, w);
            Streaming.writeMaxVal(_ProductionOrder, int.MaxValue, w);
            w.writeByte(_Flags);
            // Versions 4 and below carry no EE minimum values. Three zero bytes are written in
            // their place, and loadFields skips three strings at that position, so the fields keep
            // their defaults.
            if (SaveVersion <= 4)
            {
                w.writeByte0();
                w.writeByte0();
                w.writeByte0();
            }
            else
            {
                Streaming.writeMoney(_EEInfAMinValue, w);
                Streaming.writeMoney(_EEInfBMinValue, w);
            }
            // The organization number exists from version 4 and is read back with readNum32Null.
            if (SaveVersion >= 4)
                Streaming.writeNum(_OrgNumber, w);
            if (SaveVersion >= 7)
            {
                Streaming.writeNum(_QueryBackGlobal, w);
                Streaming.writeNum(_QueryBackLocal, w);
            }
            // From version 11 both rounding nibbles travel as one byte.
            if (SaveVersion >= 11)
                Streaming.writeNum(_TMRounding, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Out-of-range versions go to VersionException.Exit before anything is read.
            if (SavedWithVersion < 1 || SavedWithVersion > 12)
                VersionException.Exit(this, SavedWithVersion);
            // The id comes from the reader's context because saveFields never writes it.
            _CompanyId = r.CompanyId;
            if (SavedWithVersion >= 6)
                _MaxPennyDif = Streaming.readMoney(r);
            // Each key is read with the type of the table it refers to. For example, _ApproveSMTP
            // refers to CompanySMTP and _ZeroInvoiceItem refers to InvItem.
            _DebtorVoucherSerie = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.NumberSerie));
            _CreditorVoucherSerie = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.NumberSerie));
            if (SavedWithVersion >= 8)
                _TMJournalVoucherSerie = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.NumberSerie));
            if (SavedWithVersion >= 12)
            {
                _ProjectOrderVoucherSerie = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.NumberSerie));
                _GDPRjoinDebtor = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Debtor));
                _GDPRjoinCreditor = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.Creditor));
                _GDPRYears = Streaming.readByteNull(r);
            }
            if (SavedWithVersion >= 9)
                _ZeroInvoiceItem = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.InvItem));
            if (SavedWithVersion >= 10)
                _ApproveSMTP = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.CompanySMTP));
            // The counters come back as numbers cast to int, matching the writeMaxVal calls
            // bounded by int.MaxValue.
            _SalesOrder = (int)r.readNum();
            _PurchaceOrder = (int)r.readNum();
            _SalesOffer = (int)r.readNum();
            _SalesInvoice = (int)r.readNum();
            _PackNote = (int)r.readNum();
            _ProductionOrder = (int)r.readNum();
            _Flags = r.readByte();
            // Mirrors the three placeholders written for versions 4 and below.
            if (SavedWithVersion <= 4)
            {
                r.SkipString();
                r.SkipString();
                r.SkipString();
            }
            else
            {
                _EEInfAMinValue = Streaming.readMoney32Null(r);
                _EEInfBMinValue = Streaming.readMoney32Null(r);
            }
            if (SavedWithVersion >= 4)
                _OrgNumber = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 7)
            {
                _QueryBackGlobal = Streaming.readByteNull(r);
                _QueryBackLocal = Streaming.readByteNull(r);
            }
            if (SavedWithVersion >= 11)
                _TMRounding = Streaming.readByteNull(r);
        }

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
        /// The low nibble holds the start rounding and the high nibble holds the stop rounding. For
        /// example, _TMRounding 0x35 gives start 5 and stop 3. Values must be 0 to 15 to stay
        /// inside their nibble.
        /// </summary>
        public int _RoundingStart { get { return (_TMRounding & 0xF); } set { _TMRounding = (byte)((_TMRounding & 0xF0) | value); } }
        public int _RoundingStop { get { return (_TMRounding >> 4); } set { _TMRounding = (byte)((_TMRounding & 0x0F) | (value << 4)); } }
    }
}
