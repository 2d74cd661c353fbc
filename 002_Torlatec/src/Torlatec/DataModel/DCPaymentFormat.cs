/*
 * DCPaymentFormat is the shared base for debtor and creditor payment formats, keyed by _Format and
 * identified by a one-byte row number. Subclasses supply __DCType, which decides the class id and
 * the cache type used when loading, and __SetupType, which decides the setup byte that is saved.
 * _Flags packs four option bits and two two-bit choices. saveFields and loadFields stream the
 * values in one order, and Version picks layout 1 to 5.
 */
namespace Torlatec.DataModel
{
using System;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Attributes;

public abstract class DCPaymentFormat
{
    const byte _DCType = 0;
    protected internal byte _SetupType;
    public int _CompanyId;
    /// <summary>
    /// The RowId setter casts to byte, so out-of-range values wrap; e.g. 300 becomes 44.
    /// </summary>
    byte _RowNo;
    [Key]
    public string _Format;
    public string _Name;
    public string _Message;
    public string _CredDirectDebitId;
    public string _OurMessage;
    public byte _ExportFormat;
    public byte _Flags;
    public string _BankAccount;
    public string _Journal;

    /// <summary>
    /// Opaque trailing bytes, streamed last.
    /// </summary>
    protected internal byte[] _Data;

    public int RowId { get { return _RowNo; } set { _RowNo = (byte)value; } }
    public string KeyStr { get { return _Format; } set { _Format = value; } }
    public string KeyName { get { return _Name; } }
    public string PropertyOfKeyStr { get { return "Format"; } }

    [Torlatec.Common.Attributes.Ignore]
    public System.DateTime UpdatedAt { get; set; }
    public bool HasNotes { get { return false; } set { } }
    public bool HasDocs { get { return false; } set { } }
    public object Attachment { get; set; }


    public bool _Default { get { return (_Flags & 0x01) != 0; } set { _Flags = (byte)(_Flags & ~0x01 | (value ? 0x01 : 0x00)); } }
    public bool _AutoPosting { get { return (_Flags & 0x02) != 0; } set { _Flags = (byte)(_Flags & ~0x02 | (value ? 0x02 : 0x00)); } }
    /// <summary>
    /// Inverted bit: a clear 0x04 means true, so a fresh format with _Flags 0 has extended text on.
    /// </summary>
    public bool _ExtendedText { get { return (_Flags & 0x04) == 0; } set { _Flags = (byte)(_Flags & ~0x04 | (value ? 0x00 : 0x04)); } }
    public bool _UseDebtorAccAsMandate { get { return (_Flags & 0x08) != 0; } set { _Flags = (byte)(_Flags & ~0x08 | (value ? 0x08 : 0x00)); } }  // Set true for export, Debtor Account as Mandate-ID, instead of DirectDebitId.
    /// <summary>
    /// Bits 4 and 5 of _Flags. The value is shifted left by 4 without a mask, so only 0 to 3 fit;
    /// e.g. 2 stores 0x20.
    /// </summary>
    public PaymentGroupingType _PaymentGrouping { get { return (PaymentGroupingType)((_Flags & 0x30) >> 4); } set { _Flags = (byte)(_Flags & ~0x30 | ((int)value) << 4); } }
    /// <summary>
    /// Bits 6 and 7 of _Flags; e.g. value 1 stores 0x40, and the getter shifts right by 6.
    /// </summary>
    public NoneBankDayAction _PaymentAction { get { return (NoneBankDayAction)((_Flags & 0xC0) >> 6); } set { _Flags = (byte)(_Flags & ~0xC0 | ((int)value) << 6); } }


    public virtual byte __DCType() { return 0; }

    public override bool Equals(object obj)
    {
        var c = obj as DCPaymentFormat;
        if (c != null)
        {
            // Once either row number is non-zero, the numbers decide equality; two formats
            // numbered 0 are equal only when they are the same instance.
            if ((c._RowNo != 0) || (_RowNo != 0))
                return _RowNo == c._RowNo;
        }
        return (object)this == c;
    }
    public override int GetHashCode()
    {
        return _RowNo;
    }
    public int Version(int ClientAPIVersion)
    {
        // E.g. client API 70 is below 73 but at least 68, so it gets layout 3.
        if (ClientAPIVersion >= 74) return 5;
        if (ClientAPIVersion >= 73) return 4;
        if (ClientAPIVersion >= 68) return 3;
        if (ClientAPIVersion >= 53) return 2;
        return 1;
    }
    public int ClassId()
    {
        // Type 1 gives 158; every other type, including the base's 0, gives 159.
        return (__DCType() == 1) ? DebtorPaymentFormat.CLASSID : CreditorPaymentFormat.CLASSID;
    }
    public virtual void saveFields(CustomWriter w, int SaveVersion)
    {
        w.write(_RowNo);
        Streaming.writeString(_Format, w);
        Streaming.writeString(_Name, w);
        if (SaveVersion >= 3)
            Streaming.writeString(_Message, w);
        if (SaveVersion >= 5)
            Streaming.writeString(_OurMessage, w);

        w.write(_Flags);
        w.write(_ExportFormat);
        // The setup byte comes from the possibly overridden __SetupType, not straight from
        // _SetupType.
        w.write(__SetupType());
        Streaming.writeString(_BankAccount, w);

        if (SaveVersion >= 2)
            Streaming.writeString(_Journal, w);
        if (SaveVersion >= 4)
        {
            // Layout 4 has an extra string in this position, before the direct debit id.
            if (SaveVersion == 4)
                Streaming.writeString(string.Empty, w);
            Streaming.writeString(_CredDirectDebitId, w);
        }

        Streaming.writeBytes(_Data, w);
    }
    public virtual void loadFields(CustomReader r, int SavedWithVersion)
    {
        if (SavedWithVersion < 1 || SavedWithVersion > 5)
            VersionException.Exit(this, SavedWithVersion);
        _CompanyId = r.CompanyId;
        _RowNo = r.readByte();

        // Looks up the cache under the concrete subclass type chosen by __DCType, using this
        // company and row number.
        var or = Company.GetRecordFromCache(_CompanyId, __DCType() == 1 ? typeof(DebtorPaymentFormat) : typeof(CreditorPaymentFormat), (int)_RowNo) as DCPaymentFormat ?? this;

        _Format = Streaming.readString(r, or._Format, 10);
        _Name = Streaming.readString(r, or._Name, 30);
        if (SavedWithVersion >= 3)
            _Message = Streaming.readString(r, or._Message, 40);
        if (SavedWithVersion >= 5)
            _OurMessage = Streaming.readString(r, or._OurMessage, 40);

        _Flags = r.readByte();
        _ExportFormat = r.readByte();
        _SetupType = r.readByte();
        _BankAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
        if (SavedWithVersion >= 2)
            _Journal = Streaming.ReadKeyStr(r, typeof(GLDailyJournal));
        if (SavedWithVersion >= 4)
        {
            if (SavedWithVersion == 4)
                r.SkipString();
            _CredDirectDebitId = Streaming.readString(r, or._CredDirectDebitId, 25);
        }

        // An internal reader reads the bytes without the cached previous value; any other reader
        // passes the cached record's bytes along.
        if (r.InternalUse)
            _Data = Streaming.readBytes(r);
        else
            _Data = Streaming.readBytes(or._Data, r);
    }

    public virtual byte __SetupType() { return _SetupType; }
    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
}
}
