using Torlatec.Common;
using System;
using Torlatec.DataModel;
namespace Torlatec.DataModel
{
    /// <summary>
    /// Class serves as 'Table' for DCPreviousAddress<br/>
    /// Note: Accessing properties on this class can be slow - so for performance use it only for 'MASTER FILES'
    /// </summary>
    public class DCPreviousAddress : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public const int CLASSID = 255;

        /// <summary>
        /// Specifies whether the property has been set<br/>
        /// Is not applicable for tables with Master-records
        /// </summary>
        public bool MasterIsSet() { return true; }

        /// <summary>
        /// Specifies the master-type for accessing DCPreviousAddress<br/>
        /// used for LoadCache and LoadFromCache
        /// </summary>
        public Type GetMaster() { return typeof(Company); }
        /// <summary>
        /// Sets the M-key of type DCCompany
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // A null master leaves the record unchanged. Any other master sets CompanyId, and only
            // a DCAccount also sets account and type.
            if (MasterEntity == null) 
                return;
            this._CompanyId = MasterEntity.CompanyId;
            var dc = MasterEntity as DCAccount;
            if (dc != null)
            {
                _DCAccount = dc._Account;
                // Type 2 is read back as Creditor and any other type as Debtor, matching
                // CreditorTrans (2) and DebtorTrans (1).
                _DCType = dc.__DCType();
            }
        }

        public Type BaseEntityType() { return typeof(DCPreviousAddress); }

        public string _Name;
        public string _Address1;
        public string _Address2;
        public string _Address3;
        public string _City;
        public string _ZipCode;

        int _CompanyId;
        public string _DCAccount;
        public byte _DCType;
        /// <summary>
        /// Account plus change date form the key. With no account on either side, an address equals
        /// only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            var oDCPreviousAddress = obj as DCPreviousAddress;
            if (oDCPreviousAddress != null)
            {
                if (Streaming.HasValue(oDCPreviousAddress._DCAccount) || Streaming.HasValue(_DCAccount))
                    return _DCAccount == oDCPreviousAddress._DCAccount &&
                           _DateChange == oDCPreviousAddress._DateChange;
            }
            return (object) this == (object) oDCPreviousAddress;
        }
        public override int GetHashCode()
        {
            // Product of the two hashes, so records that are equal by account and date hash alike.
            return Torlatec.Common.Utility.Util.GetHashCode(_DCAccount) * Torlatec.Common.Utility.Util.GetHashCode(_DateChange);
        }
        public DateTime _DateChange;

        public int ClassId() { return CLASSID; }
        /// <summary>
        /// Returns Version Number for SaveFields function
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return 1;
        }

        /// <summary>
        /// The trailing zero byte is skipped by r.Skip(1) in the matching loadFields. Both must
        /// change together.
        /// </summary>
        void saveFields(CustomWriter w)
        {
            Streaming.writeString(_Name, w);
            Streaming.writeString(_Address1, w);
            Streaming.writeString(_Address2, w);
            Streaming.writeString(_Address3, w);
            Streaming.writeString(_City, w);
            Streaming.writeString(_ZipCode, w);
            w.writeByte0();
        }

        /// <summary>
        /// Each readString receives the account's current value, or null when the account was not
        /// found in the cache.
        /// </summary>
        public void loadFields(DCAccount Acc, Unistream r)
        {
            _Name = r.readString(Acc?._Name);
            _Address1 = r.readString(Acc?._Address1);
            _Address2 = r.readString(Acc?._Address2);
            _Address3 = r.readString(Acc?._Address3);
            _City = r.readString(Acc?._City);
            _ZipCode = r.readString(Acc?._ZipCode);
            r.Skip(1);
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
           // Order: date, type, account, then the address block. loadFields needs type and account
           // before the block to find the account.
           Streaming.writeSmallDate(_DateChange, w);
           w.write(_DCType);
           Streaming.writeString(_DCAccount, w);
           saveFields(w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _DateChange = Streaming.readSmallDate(r);
            var DCType = r.readByte();
            // Type 0 is read as debtor (1).
            if (DCType == 0)
                DCType = 1;
            _DCAccount = Streaming.ReadKeyStr(r, DCType == 2 ? typeof(Torlatec.DataModel.Creditor) : typeof(Torlatec.DataModel.Debtor));
            // The account is looked up before the address block is read, because the string reads
            // use its current values.
            var Acc = (DCAccount)Company.GetRecordFromCache(_CompanyId, DCType == 2 ? typeof(Torlatec.DataModel.Creditor) : typeof(Torlatec.DataModel.Debtor), _DCAccount);
            _DCType = DCType;
            loadFields(Acc, (Unistream)r);
        }
        /// <summary>
        /// Gets or Sets CompanyId  Needed in APIApp so that it can find the company that the document belongs to
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
