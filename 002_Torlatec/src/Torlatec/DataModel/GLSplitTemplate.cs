using System;
using System.ServiceModel;
using Torlatec.Common;
#if !SILVERLIGHT
using Newtonsoft.Json;
#endif

namespace Torlatec.DataModel
{
  public class GLSplitTemplate : TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
  {
    private int _CompanyId;
    private int _RowId;
    public System.String _Name;
    private Byte _Flags;
    
    public string KeyStr { get { return _Name; } set { _Name = value; } }
    public string KeyName { get { return ""; } }
    public string PropertyOfKeyStr { get { return "Name"; } }
    public DateTime UpdatedAt { get; set; }
    public bool HasNotes { get { return false;} set { } }
    public bool HasDocs { get { return false; } set { } }
    public object Attachment { get; set; }
    public System.Type BaseEntityType() { return typeof(Torlatec.DataModel.GLSplitTemplate); }
    public override bool Equals(object obj) { Torlatec.DataModel.GLSplitTemplate tobj = obj as Torlatec.DataModel.GLSplitTemplate; if (tobj != null) { if (tobj._RowId != 0 || this._RowId != 0) return this._RowId == tobj._RowId; } return this == tobj; }
    public override int GetHashCode() { return _RowId; }
    public int Version(int ClientAPIVersion)
    {
      // return the current version number
      return 1;
    }
    public int ClassId()
    {
      return 83;
    }
    public void saveFields(Torlatec.Common.CustomWriter w, int SaveVersion)
    {
      // Version 1:
      Torlatec.Common.StreamingManager.writeNum(_RowId, w);
      Streaming.writeString(_Name, w);
      w.write(_Flags);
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
      _Name = r.readString(40);
      _Flags = r.readByte();
    }

    public GLSplitTemplate() {  }
    public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    public int RowId { get { return _RowId; } set { _RowId = value; } }
  }
}
