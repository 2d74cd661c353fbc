using System;
using System.ServiceModel;
using Torlatec.Common;
#if !SILVERLIGHT
using Newtonsoft.Json;
#endif

namespace Torlatec.DataModel
{
  public class GLSplitLine : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
  {
    private int _SplitRowId;
    private int _RowId;
    private int _CompanyId;
    public System.Byte _Periods;
    public System.Byte _EneryNthMonth;
    public System.Byte _Flags;
    public System.String _TransType;
    public System.String _AllocAccount;
    public System.String _OffsetAccount;
    public System.Double _Amount;
    public System.Double _Pct;
    public System.String _AllocDim1;
    public System.String _AllocDim2;
    public System.String _AllocDim3;
    public System.String _AllocDim4;
    public System.String _AllocDim5;
    
    public bool HasValues() { return (_OffsetAccount != null || _AllocAccount != null || Streaming.HasValue(_Amount) || Streaming.HasValue(_Pct)); }
    public bool MasterIsSet() { return _SplitRowId != 0; }
    public Type GetMaster() { return typeof(Torlatec.DataModel.GLSplitTemplate); }
    public void SetMaster(TorlatecBaseEntity MasterEntity) 
    {
      _CompanyId = MasterEntity.CompanyId;
      Torlatec.DataModel.GLSplitTemplate typed = MasterEntity as Torlatec.DataModel.GLSplitTemplate;
      if (typed != null)
      {
        _SplitRowId = typed.RowId;
        _RowId = 0;
      }
    }
    public bool _Accrual { get { return (_Flags & 1) != 0 ; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)) ; } }
    public bool _FirstDayInMonth { get { return (_Flags & 2) != 0 ; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)) ; } }
    public System.Type BaseEntityType() { return typeof(Torlatec.DataModel.GLSplitLine); }
    public override bool Equals(object obj) { Torlatec.DataModel.GLSplitLine tobj = obj as Torlatec.DataModel.GLSplitLine; if (tobj != null) { if (tobj._RowId != 0 || this._RowId != 0) return this._RowId == tobj._RowId; } return this == tobj; }
    public override int GetHashCode() { return _RowId; }
    public int Version(int ClientAPIVersion)
    {
      // return the current version number
      return 1;
    }
    public int ClassId()
    {
      return 84;
    }
    public void saveFields(Torlatec.Common.CustomWriter w, int SaveVersion)
    {
      // Version 1:
      Torlatec.Common.StreamingManager.writeNum(_RowId, w);
      Torlatec.Common.StreamingManager.writeNum(_SplitRowId, w);
      w.write(_Flags);
      Streaming.writeNum(_Periods, w);
      Streaming.writeNum(_EneryNthMonth, w);
      Streaming.writeMoney(_Amount, w);
      if (_Pct == 100d && _Accrual)
        w.writeByte0();
      else
        Streaming.writeMoney(_Pct, w);
      Streaming.writeString(_AllocAccount, w);
      Streaming.writeString(_OffsetAccount, w);
      Streaming.writeString(_TransType, w);
      Streaming.writeString(_AllocDim1, w);
      Streaming.writeString(_AllocDim2, w);
      Streaming.writeString(_AllocDim3, w);
      Streaming.writeString(_AllocDim4, w);
      Streaming.writeString(_AllocDim5, w);
    }
    public void loadFields(Torlatec.Common.CustomReader r, int SavedWithVersion)
    {
      if (SavedWithVersion != 1)
      {
        throw new VersionException(this, SavedWithVersion);
      }
      // Version 1:
      _CompanyId = r.CompanyId;
      _RowId = (int) r.readNum();
      _SplitRowId = (int) r.readNum();
      _Flags = r.readByte();
      _Periods = Streaming.readByteNull(r);
      _EneryNthMonth = Streaming.readByteNull(r);
      _Amount = Streaming.readMoneyNull(r);
      _Pct = StreamingManager.readMoney(r);
      if (_Pct == 0 && _Accrual) _Pct = 100;
      _AllocAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
      _OffsetAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
      _TransType = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLTransType));
      _AllocDim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1));
      _AllocDim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2));
      _AllocDim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3));
      _AllocDim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4));
      _AllocDim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5));
    }

    public GLSplitLine() {  }
    public int SplitRowId { get { return _SplitRowId; } set { _SplitRowId = value; } }
    public int RowId { get { return _RowId; } set { _RowId = value; } }
    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
  }
}
