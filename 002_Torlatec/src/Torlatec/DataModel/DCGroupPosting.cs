/*
 * Holds the revenue, cost and VAT accounts that apply when a debtor or creditor group is paired
 * with an inventory group. A record is keyed by the group, the inventory group and the type code.
 * SetMaster fills the side that matches the master it is given, and HasValues and MasterIsSet
 * report whether one or both keys are present. saveFields writes the type code first because
 * loadFields needs it to choose the debtor or creditor group table for the group key.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class DCGroupPosting : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public string _Group;
        public string _InvGroup;
        public byte _DCType; // 1 = debtor, 2 = creditor
        public string _RevenueAccount;
        public string _RevenueAccount1;
        public string _RevenueAccount2;
        public string _RevenueAccount3;
        public string _RevenueAccount4;
        public string _CostAccount;
        public string _CostAccount1;
        public string _CostAccount2;
        public string _CostAccount3;
        public string _CostAccount4;
        public string _Vat;
        public string _Vat1;
        public string _Vat2;
        public string _Vat3;
        public string _Vat4;

        /// <summary>
        /// Protected, so instances are created through derived classes.
        /// </summary>
        protected DCGroupPosting()
        {
        }

        public bool HasValues()
        {
            // True when either key is set, for example a row that holds only an inventory group.
            return Streaming.HasValue(_Group) || Streaming.HasValue(_InvGroup);
        }

        public bool MasterIsSet()
        {
            // True only when both keys are set.
            return Streaming.HasValue(_Group) && Streaming.HasValue(_InvGroup);
        }

        public System.Type GetMaster()
        {
            return typeof(InvGroup);
        }

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            // The company is copied from any master. A DCGroup master supplies the group key and
            // the type code, an InvGroup master supplies the inventory group key, and any other
            // type sets nothing more.
            _CompanyId = MasterEntity.CompanyId;
            var dcMaster = MasterEntity as DCGroup;
            if (dcMaster != null)
            {
                _Group = dcMaster._Group;
                _DCType = dcMaster.__DCType();
            }
            else
            {
                var invMaster = MasterEntity as InvGroup;
                if (invMaster != null)
                {
                    _InvGroup = invMaster._Group;
                }
            }
        }

        public System.Type BaseEntityType() { return typeof(DCGroupPosting); }

        /* row info */
        public override bool Equals(object obj)
        {
            var a = obj as DCGroupPosting;
            if (a != null)
                return _Group == a._Group && _InvGroup == a._InvGroup && _DCType == a._DCType;
            return object.ReferenceEquals(this, a);
        }

        public override int GetHashCode()
        {
            // The hash leaves out the type code, so such debtor and creditor pairs collide, but
            // Equals still tells them apart.
            return Util.GetHashCode(_Group) * Util.GetHashCode(_InvGroup);
        }

        public int Version(int ClientAPIVersion)
        {
            // Below 68 gives 1, otherwise 2. saveFields ignores the version and loadFields reads
            // one layout for both.
            if (ClientAPIVersion < 68)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        public int ClassId()
        {
            return 187; // DCGroupPostingClientId;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            // The type code goes first because loadFields reads it to choose the table for the
            // group key: 1 means DebtorGroup and any other value means CreditorGroup.
            w.write(_DCType);
            Streaming.writeString(_Group, w);
            Streaming.writeString(_InvGroup, w);
            Streaming.writeString(_RevenueAccount, w);
            Streaming.writeString(_RevenueAccount1, w);
            Streaming.writeString(_RevenueAccount2, w);
            Streaming.writeString(_RevenueAccount3, w);
            Streaming.writeString(_RevenueAccount4, w);
            Streaming.writeString(_CostAccount, w);
            Streaming.writeString(_CostAccount1, w);
            Streaming.writeString(_CostAccount2, w);
            Streaming.writeString(_CostAccount3, w);
            Streaming.writeString(_CostAccount4, w);
            Streaming.writeString(_Vat, w);
            Streaming.writeString(_Vat1, w);
            Streaming.writeString(_Vat2, w);
            Streaming.writeString(_Vat3, w);
            Streaming.writeString(_Vat4, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 1 and 2 are accepted; any other version goes to VersionException.Exit.
            if (SavedWithVersion < 1 | SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _DCType = r.readByte();
            _Group = Streaming.ReadKeyStr(r, _DCType == 1 ? typeof(DebtorGroup) : typeof(CreditorGroup));
            _InvGroup = Streaming.ReadKeyStr(r, typeof(InvGroup));
            _RevenueAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount1 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount2 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount3 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _RevenueAccount4 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _CostAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _CostAccount1 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _CostAccount2 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _CostAccount3 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _CostAccount4 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _Vat = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat1 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat2 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat3 = Streaming.ReadKeyStr(r, typeof(GLVat));
            _Vat4 = Streaming.ReadKeyStr(r, typeof(GLVat));
        }

        /// <summary>
        /// The setter takes effect only while the company is still 0.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
