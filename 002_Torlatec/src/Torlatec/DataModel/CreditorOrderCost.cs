/*
 * CreditorOrderCost is a named cost with a code key, a GL account, an amount, a currency and two
 * option bits. It is identified by a short row number. saveFields and loadFields stream these in
 * one fixed order, and Version picks layout 1 or 2.
 */
namespace Torlatec.DataModel
{
using System;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.Common.Utility;

public class CreditorOrderCost : TorlatecBaseEntity, IdKeyName
{
    public int _CompanyId;
    /// <summary>
    /// The RowId setter casts to short, so out-of-range values wrap; e.g. 70000 becomes 4464.
    /// </summary>
    short _RowNo;
        [Key]
    public string _Code;
    public string _Name;
    public string _Account;
    public double _Amount;
    byte _Flags;
    public Currencies _Currency;

        [Torlatec.Common.Attributes.Ignore]
        public System.DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set {} }
        public bool HasDocs { get { return false; } set {} }
        public object Attachment { get; set; }

    public int RowId { get { return _RowNo; } set { _RowNo = (short)value; } }
    public string KeyStr { get { return _Code; } set { _Code = value; } }
    public string KeyName { get { return _Name; } }
    public string PropertyOfKeyStr { get { return "Code"; } }

    public Type BaseEntityType() { return typeof(CreditorOrderCost); }

    /// <summary>
    /// If either row number is non-zero, the numbers decide equality; two rows numbered 0 are equal
    /// only when they are the same instance.
    /// </summary>
    public override bool Equals(object obj)
    {
        var c = obj as CreditorOrderCost;
        if (c != null)
        {
            if ((c._RowNo!=0) || (_RowNo != 0))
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
        // Client API 77 or higher gets layout 2; anything lower gets layout 1.
        if (ClientAPIVersion >= 77) return 2;
        return 1;
    }
    public int ClassId()
    {
        return 196;
    }

    /// <summary>
    /// Bit 0x01 backs _IsPct and bit 0x02 backs _PostOnCreditor; each setter clears its bit before
    /// setting it again.
    /// </summary>
    public bool _IsPct   { get { return (_Flags.Value() & 0x01)!=0; } set { _Flags = (byte)((_Flags.Value() & ~0x01) | (value ? 0x01 : 0x00)); } }
    public bool _PostOnCreditor { get { return (_Flags.Value() & 0x02) != 0; } set { _Flags = (byte)((_Flags.Value() & ~0x02) | (value ? 0x02 : 0x00)); } }

    public void saveFields(CustomWriter w, int SaveVersion)
    {
        StreamingManager.writeShortId(_RowNo, w);
        Streaming.writeString(_Code, w);
        Streaming.writeString(_Name, w);
        Streaming.writeString(_Account, w);
        Streaming.writeMoney(_Amount, w);
        w.write((byte)_Currency);
        w.write(_Flags);
    }
    public void loadFields(CustomReader r, int SavedWithVersion)
        {
        if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
        _CompanyId = r.CompanyId;
        _RowNo = StreamingManager.readShortId(r);

        // The cached record with the same row number, or this object, supplies the previous values
        // for the code and name readers.
        var or = Company.GetRecordFromCache(_CompanyId, typeof(CreditorOrderCost), (int)_RowNo) as CreditorOrderCost ?? this;

        _Code = Streaming.readString(r, or._Code, 10);
        _Name = Streaming.readString(r, or._Name, 50);
        _Account = Streaming.ReadKeyStr(r, typeof(GLAccount));
        // Layout 1 ends after the account, so the amount, currency and flags keep their current
        // values.
        if (SavedWithVersion >= 2)
        {
            _Amount = Streaming.readMoney(r);
            _Currency = (Currencies)r.readByte();
            _Flags = r.readByte();
        }
    }

    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
}
}
