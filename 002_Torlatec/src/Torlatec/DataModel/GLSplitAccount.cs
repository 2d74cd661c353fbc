using System;
using System.ServiceModel;
using Torlatec.Common;
#if !SILVERLIGHT
using Newtonsoft.Json;
#endif

namespace Torlatec.DataModel
{
  public class GLSplitAccount : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
  {
    private int _RowId;
    private int _CompanyId;
    public System.Byte _Periods;
    public System.Byte _EneryNthMonth;
    public System.Byte _Flags;
    public System.String _TransType;
    public System.String _Account;
    public System.String _AllocAccount;
    public System.String _OffsetAccount;
    public System.Double _Amount;
    public System.Double _Pct;
    public System.String _Dim1;
    public System.String _Dim2;
    public System.String _Dim3;
    public System.String _Dim4;
    public System.String _Dim5;
    public System.String _AllocDim1;
    public System.String _AllocDim2;
    public System.String _AllocDim3;
    public System.String _AllocDim4;
    public System.String _AllocDim5;
    
    public bool MasterIsSet() { return _Account != null; }
    public Type GetMaster() { return typeof(Torlatec.DataModel.GLAccount); }
    public void SetMaster(TorlatecBaseEntity MasterEntity) 
    {
      _CompanyId = MasterEntity.CompanyId;
      Torlatec.DataModel.GLAccount typed = MasterEntity as Torlatec.DataModel.GLAccount;
      if (typed != null)
      {
        _Account = typed._Account;
        _RowId = 0;
      }
    }
    public bool _Accrual { get { return (_Flags & 1) != 0 ; } set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)) ; } }
    public bool _FirstDayInMonth { get { return (_Flags & 2) != 0 ; } set { _Flags = (byte)((_Flags & ~2) | (value ? 2 : 0)) ; } }
    public System.Type BaseEntityType() { return typeof(Torlatec.DataModel.GLSplitAccount); }
    public override bool Equals(object obj) { Torlatec.DataModel.GLSplitAccount tobj = obj as Torlatec.DataModel.GLSplitAccount; if (tobj != null) { if (tobj._RowId != 0 || this._RowId != 0) return this._RowId == tobj._RowId; } return this == tobj; }
    public override int GetHashCode() { return _RowId; }
    public int Version(int ClientAPIVersion)
    {
      // return the current version number
      return 1;
    }
    public int ClassId()
    {
      return 11;
    }
    public void saveFields(Torlatec.Common.CustomWriter w, int SaveVersion)
    {
      // Version 1:
      w.writeNum(_RowId);
      w.writeByte(_Flags);
      Streaming.writeNum(_Periods, w);
      Streaming.writeNum(_EneryNthMonth, w);
      Streaming.writeMoney(_Amount, w);
      Streaming.writeMoney(_Pct, w);
      Streaming.writeString(_Account, w);
      Streaming.writeString(_AllocAccount, w);
      Streaming.writeString(_OffsetAccount, w);
      Streaming.writeString(_TransType, w);
      Streaming.writeString(_Dim1, w);
      Streaming.writeString(_Dim2, w);
      Streaming.writeString(_Dim3, w);
      Streaming.writeString(_Dim4, w);
      Streaming.writeString(_Dim5, w);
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
        Torlatec.Common.VersionException.Exit(this, SavedWithVersion);
      }
      // Version 1:
      _CompanyId = r.CompanyId;
      _RowId = (int) r.readNum();
      _Flags = r.readByte();
      _Periods = Streaming.readByteNull(r);
      _EneryNthMonth = Streaming.readByteNull(r);
      _Amount = Streaming.readMoneyNull(r);
      _Pct = Streaming.readMoney32Null(r);
      _Account = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
      _AllocAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
      _OffsetAccount = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLAccount));
      _TransType = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLTransType));
      _Dim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1));
      _Dim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2));
      _Dim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3));
      _Dim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4));
      _Dim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5));
      _AllocDim1 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType1));
      _AllocDim2 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType2));
      _AllocDim3 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType3));
      _AllocDim4 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType4));
      _AllocDim5 = Streaming.ReadKeyStr(r, typeof(Torlatec.DataModel.GLDimType5));
    }

    public GLSplitAccount() {  }
    public int RowId { get { return _RowId; } set { _RowId = value; } }
    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
  }
}
