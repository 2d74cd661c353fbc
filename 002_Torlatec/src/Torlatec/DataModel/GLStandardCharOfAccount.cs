using System;
#if !SILVERLIGHT
using System.ServiceModel;
#endif
using Torlatec.Common;
#if !SILVERLIGHT
using Newtonsoft.Json;
#endif

namespace Torlatec.DataModel
{
  public class GLStandardCharOfAccount : TorlatecBaseEntity, TorlatecStreamableEntity, IdKeyName, IdKey, IRowId
  {
    private int _CompanyId;
    public System.Int32 _RowId;
    public CountryCode _Country;
    public int _Flags;
    public System.String _RefCode;
    public System.String _RefLookupCode;
    public System.String _Sorting;
    public System.String _RefNumber;
    public System.String _DescriptionShort;
    public System.String _Description;
    public System.Double _VersionNo;
    
    public string KeyStr { get { return _RefCode; } set { _RefCode = value; } }
    public string KeyName { get { return _DescriptionShort; } }
    public string PropertyOfKeyStr { get { return "RefCode"; } }
    public DateTime UpdatedAt { get; set; }
    public bool HasNotes { get { return false;} set { } }
    public bool HasDocs { get { return false; } set { } }
    public object Attachment { get; set; }
    public System.Type BaseEntityType() { return typeof(Torlatec.DataModel.GLStandardCharOfAccount); }
    public override bool Equals(object obj) { Torlatec.DataModel.GLStandardCharOfAccount tobj = obj as Torlatec.DataModel.GLStandardCharOfAccount; if (tobj != null) { if (tobj._RowId != 0 || this._RowId != 0) return this._RowId == tobj._RowId; } return this == tobj; }
    public override int GetHashCode() { return _RowId; }
    public int Version(int ClientAPIVersion)
    {
      if (ClientAPIVersion < 69)
        return 1;
      // return the current version number
      return 2;
    }
    public int ClassId()
    {
      return 194;
    }
    // <NIVO> : Nivo
    public int _Nivo { get { return (_Flags >> 16) & 0xF ; } set { _Flags = _Flags & ~0xF0000 | ((value & 0xF) << 16) ; } }
    // <UITB> : Is a Heading?
    public bool _Nwe { get { return (_Flags & 0x2) != 0 ; } set { _Flags = _Flags & ~0x2 | (value ? 0x2 : 0) ; } }
    // <ONGEW> : Other G&L Account for national presentation? (USA)
    public bool _Ongew { get { return (_Flags & 0x4) != 0 ; } set { _Flags = _Flags & ~0x4 | (value ? 0x4 : 0) ; } }
    // <AANGEP> : Adopted by the governmnent? (USA)
    public bool _Aangep { get { return (_Flags & 0x8) != 0 ; } set { _Flags = _Flags & ~0x8 | (value ? 0x8 : 0) ; } }
    // <CTRL> : Is a control account
    public bool _Ctrl { get { return (_Flags & 0x10) != 0 ; } set { _Flags = _Flags & ~0x10 | (value ? 0x10 : 0) ; } }
    // <BB> : Annual accounts
    public bool _BB { get { return (_Flags & 0x20) != 0 ; } set { _Flags = _Flags & ~0x20 | (value ? 0x20 : 0) ; } }
    // <ZZP> : Self-employed entrepreneur
    public bool _ZZP { get { return (_Flags & 0x40) != 0 ; } set { _Flags = _Flags & ~0x40 | (value ? 0x40 : 0) ; } }
    // <AGRO> : Agricultural
    public bool _Agro { get { return (_Flags & 0x80) != 0 ; } set { _Flags = _Flags & ~0x80 | (value ? 0x80 : 0) ; } }
    // <WKR> : Small schemes
    public bool _WKR { get { return (_Flags & 0x100) != 0 ; } set { _Flags = _Flags & ~0x100 | (value ? 0x100 : 0) ; } }
    // <EZVOF> : Sole Proprietorships and professional partnership
    public bool _EZVOF { get { return (_Flags & 0x200) != 0 ; } set { _Flags = _Flags & ~0x200 | (value ? 0x200 : 0) ; } }
    // <BV> : Limited liability Companies
    public bool _BV { get { return (_Flags & 0x400) != 0 ; } set { _Flags = _Flags & ~0x400 | (value ? 0x400 : 0) ; } }
    // <WOCO> : Housing Associations
    public bool _WoCo { get { return (_Flags & 0x800) != 0 ; } set { _Flags = _Flags & ~0x800 | (value ? 0x800 : 0) ; } }
    // <BANK> : Banks
    public bool _Bank { get { return (_Flags & 0x1000) != 0 ; } set { _Flags = _Flags & ~0x1000 | (value ? 0x1000 : 0) ; } }
    // <OZW> : Non-profit-making organizations
    public bool _OZW { get { return (_Flags & 0x2000) != 0 ; } set { _Flags = _Flags & ~0x2000 | (value ? 0x2000 : 0) ; } }
    // <NIVO5> : Nivo 5 Heading is control account
    public bool _Nivo5 { get { return (_Flags & 0x4000) != 0 ; } set { _Flags = _Flags & ~0x4000 | (value ? 0x4000 : 0) ; } }
    // <UITBR5> : Tonen in Uitbreide balans voor Nivo 5 Heading things
    public bool _Uitbr5 { get { return (_Flags & 0x8000) != 0 ; } set { _Flags = _Flags & ~0x8000 | (value ? 0x8000 : 0) ; } }
    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    public void saveFields(Torlatec.Common.CustomWriter w, int SaveVersion)
    {
      // Version 1:
      w.write((byte)_Country);
      StreamingManager.writeNum(_RowId, w);
      StreamingManager.writeNum(_Flags, w);
      Streaming.writeString(_RefCode, w);
      Streaming.writeString(_RefLookupCode, w);
      Streaming.writeString(_Sorting, w);
      Streaming.writeString(_RefNumber, w);
      Streaming.writeString(_DescriptionShort, w);
      Streaming.writeString(_Description, w);
      // Version 2:
      if (SaveVersion >= 2)
        Streaming.writeMoney(_VersionNo, w);
    }
    public void loadFields(Torlatec.Common.CustomReader r, int SavedWithVersion)
    {
      if (SavedWithVersion < 1 || SavedWithVersion > 2)
      {
        Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
      }
      // Version 1:
      _CompanyId = r.CompanyId;
      _Country = (CountryCode)r.readByte();
      _RowId = (int) r.readNum();
      _Flags = (int) r.readNum();
      _RefCode = r.readString(20);
      _RefLookupCode = r.readString(20);
      _Sorting = r.readString(10);
      _RefNumber = r.readString(10);
      _DescriptionShort = r.readString(100);
      _Description = r.readString(200);
      // Version 2:
      if (SavedWithVersion >= 2)
        _VersionNo = Streaming.readMoney16Null(r);
      if (_Country == CountryCode.Netherlands && _VersionNo == 0)
        _VersionNo = 3;
    }

    public GLStandardCharOfAccount() {  }
    public int RowId { get { return _RowId; } set { _RowId = value; } }
  }
}
