using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class InvPurchaseAccount : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public string _Item;
        public string _PurchaseAccount;
        public string _EAN;
        public Currencies _PurchaseCurrency;
        private byte _Flags;
        public double _PurchasePrice;
        public double _PurchaseQty;

        public bool MasterIsSet()
        {
            return Streaming.HasValue(_PurchaseAccount) && Streaming.HasValue(_Item);
        }

        public Type GetMaster()
        {
            return typeof(InvPurchaseAccount);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            if (MasterEntity is InvItem invItem)
            {
                _Item = invItem._Item;
                return;
            }
            if (MasterEntity is Creditor cred)
            {
                _PurchaseAccount = cred._Account;
                return;
            }
        }

        #region IList reference properties
#if !WASM
        public Type BaseEntityType()
        {
            return typeof(InvPurchaseAccount);
        }

        public override bool Equals(object obj)
        {
            var other = obj as InvPurchaseAccount;
            if (other != null)
                if (Streaming.HasValue(other._PurchaseAccount) || Streaming.HasValue(_Item)) // because you cannot add more than one new without a rowId, this looks like the best way to keep compatibility
                    return (_Item == other._Item && _PurchaseAccount == other._PurchaseAccount);
            return (object)this == other;
        }

        public override int GetHashCode()
        {
            return Util.GetHashCode(_PurchaseAccount) * Util.GetHashCode(_Item);
        }
#endif
        #endregion

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        public int ClassId()
        {
            return 244;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeString(_PurchaseAccount, w);
            Streaming.writeString(_Item, w);
            w.write((byte)_PurchaseCurrency);
            Streaming.writeNum(_Flags, w);
            Streaming.writeString(_EAN, w);
            Streaming.writeMoney(_PurchaseQty, w);
            StreamingManager.writeDouble(_PurchasePrice, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _PurchaseAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            _Item = Streaming.ReadKeyStr(r, typeof(InvItem));
            _PurchaseCurrency = (Currencies)r.readByte();
            _Flags = Streaming.readByteNull(r);
            _EAN = Streaming.readStringClientOrg(r, _EAN, 20);
            _PurchaseQty = Streaming.readMoney32Null(r);
            _PurchasePrice = Streaming.readDoubleNull(r);
        }

        public InvPurchaseAccount()
        {
        }

        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId == 0)
                    _CompanyId = value;
            }
        }
    }
}
