using System;
using Torlatec.ClientTools;
using Torlatec.Common;
using Torlatec.Common.Utility;
#if !SILVERLIGHT
using Torlatec.Common.XML;
using ZenmeTor.Service;

#if !XAMARIN
using Torlatec.ServiceProxy;
#endif

#endif

namespace Torlatec.DataModel
{
    public class InvDutyGroupLine : TorlatecChildEntity, TorlatecStreamableEntity
    {
        int _CompanyId;
        public int _RowId;
        public string _DutyGroup; // Foreign key : InvDutyGroup
        public string _Account; // Foreign key : GLAccount
        public string _OffsetAccount; // Foreign key : GLAccount
        public string _Item; // Foreign key : InvItem
        public double _Amount;
        
        byte _Flags;
        public bool MasterIsSet() {
            return Streaming.HasValue(_DutyGroup);
        }

        public Type GetMaster()
        {
            return typeof(InvDutyGroup);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as InvDutyGroup;
            if (master != null) {
                _DutyGroup = master._DutyGroup;
            }
        }

        public DutyCalculateType _DutyCalculation
        {
            get { return (DutyCalculateType)(_Flags & 7); }
            set { _Flags = (byte)((_Flags & ~7) | ((int)value & 7)); }
        }

        public DutyShowOnInvoice _DutyShow
        {
            get { return (DutyShowOnInvoice)((_Flags & 48) >> 4); }
            set { _Flags = (byte)((_Flags & ~48) | ((int)value << 4)); }
        }

        public bool _DeliveryDate
        {
            get { return (_Flags & 8) != 0; }
            set { _Flags = (byte)((_Flags & ~8) | (value ? 8 : 0)); }
        }

        public bool _Sales
        {
            get { return (_Flags & 64) != 0; }
            set { _Flags = (byte)((_Flags & ~64) | (value ? 64 : 0)); }
        }

        public bool _Purchase
        {
            get { return (_Flags & 128) != 0; }
            set { _Flags = (byte)((_Flags & ~128) | (value ? 128 : 0)); }
        }


        public DateTime _ValidFrom;
        public DateTime _ValidTo;
        public Type BaseEntityType() {
            return typeof(InvDutyGroupLine);
        }

        public override bool Equals(object obj)
        {
            var objRef = obj as InvDutyGroupLine;
            if (objRef != null)
            {
                if (Streaming.HasValue(_DutyGroup))
                    return (this._DutyGroup == objRef._DutyGroup &&
                            this._RowId == objRef._RowId);
            }
            return ReferenceEquals(this,objRef);
        }
        public override int GetHashCode()
        {
            return _RowId * Util.GetHashCode(_DutyGroup);
        }
        public int Version(int ClientAPIVersion)
        {

            if (ClientAPIVersion < 87)
            {
                //Added  ValidFrom, ValidTo
                return 1;
            }

            return 2;
        }
        public int ClassId()
        {
            return 248;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_RowId, w);
            Streaming.writeString(_DutyGroup, w);
            Streaming.writeString(_Account, w);
            Streaming.writeString(_OffsetAccount, w);
            Streaming.writeString(_Item, w);
            StreamingManager.writeDouble(_Amount*100, w);
            w.writeByte(_Flags);
            if (SaveVersion >= 2)
            {
                Streaming.writeSmallDate(_ValidFrom, w);
                Streaming.writeSmallDate(_ValidTo, w);
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2 )
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _DutyGroup = Streaming.ReadKeyStr(r,typeof(InvDutyGroup));
            _Account = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _OffsetAccount = Streaming.ReadKeyStr(r,typeof(GLAccount));
            _Item = Streaming.ReadKeyStr(r,typeof(InvItem));
            _Amount = StreamingManager.readDouble(r) / 100;
            _Flags = r.readByte();
            if (SavedWithVersion >= 2)
            {
                _ValidFrom = Streaming.readSmallDateNull(r);
                _ValidTo = Streaming.readSmallDateNull(r);
            }
                
        }
        public int CompanyId
        {
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
            get
            {
                return _CompanyId;
            }
        }

        public int RowId
        {
            get { return _RowId; }
            set { _RowId = value; }
        }
    }
}
