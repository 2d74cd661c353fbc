using System;
using ZenmeTor.System;
using static Torlatec.Script.parser;
#if !SILVERLIGHT
using Torlatec.DataModel;
using Torlatec.Common;
using Newtonsoft.Json;
using Torlatec.Common.Utility;
#endif

namespace Torlatec.DataModel
{
    /// <summary>
    /// Table: CrmCampaignMember - Stores who are member of campaign.
    /// </summary>
    public class CrmCampaignMember : TorlatecChildEntity
    {
        public const int CLASS_ID = 187;
        public string _Account;
        public string _Name;
        public string _ContactEmail;
        public string _Phone;
        public string _Address1;
        public string _Address2;
        public string _Address3;
        public string _City;
        public string _ZipCode;
        public string _ContactPerson;
        int _CompanyId;
        public int _DCRowId;
        public int _Campaign;
        public CrmCampaignMemberType _DCType;
        public CountryCode _Country;

        public bool MasterIsSet()
        {
            return _Campaign != 0;
        }
        public Type GetMaster()
        {
            return typeof(CrmCampaign);
        }
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var m = MasterEntity as DCAccount;
            if (m != null)
            {
                _DCRowId = m.RowId;
                _DCType = (CrmCampaignMemberType)m.__DCType();
                return;
            }
            var p = MasterEntity as CrmProspect;
            if (p != null)
            {
                _DCRowId = p.RowId;
                _DCType = CrmCampaignMemberType.Prospect;
                return;
            }
            var c = MasterEntity as Contact;
            if (c != null)
            {
                _DCRowId = c.RowId;
                _DCType = CrmCampaignMemberType.Contact;
                return;
            }
            var cp = MasterEntity as CrmCampaign;
            if (cp != null)
                _Campaign = cp.RowId;
        }

        public override bool Equals(object obj)
        {
            var m = obj as CrmCampaignMember;
            if (m != null && (m._DCRowId != 0 || _DCRowId != 0))
                return _DCRowId == m._DCRowId && _DCType == m._DCType && _Campaign == m._Campaign;

            return (object)this == (object)m;
        }
        public override int GetHashCode()
        {
            return _DCRowId;
        }

        public Type BaseEntityType()
        {
            return typeof(CrmCampaignMember);
        }
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 72)
            {
                if (ClientAPIVersion < 50)
                    return 1;
                else
                    return 2;
            }
            return 3;
        }

        public int ClassId()
        {
            return CLASS_ID;
        }

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(_Campaign, w);
            StreamingManager.writeNum(_DCRowId, w);
            w.write((byte)_DCType);
            if (SaveVersion < 2)
                return;
            Streaming.writeString(_Account, w);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_ContactEmail, w);
            Streaming.writeString(_Phone, w);
            Streaming.writeString(_Address1, w);
            Streaming.writeString(_Address2, w);
            Streaming.writeString(_Address3, w);
            Streaming.writeString(_City, w);
            Streaming.writeString(_ZipCode, w);
            w.write((byte)_Country);
            if (SaveVersion >= 3)
                Streaming.writeString(_ContactPerson, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _Campaign = (int)r.readNum();
            _DCRowId = (int)r.readNum();
            _DCType = (CrmCampaignMemberType)r.readByte();
            if (SavedWithVersion >= 2)
            {
                _Account = r.readString();
                _Name = r.readString();
                _ContactEmail = r.readString();
                _Phone = r.readString();
                _Address1 = r.readString();
                _Address2 = r.readString();
                _Address3 = r.readString();
                _City = r.readString();
                _ZipCode = r.readString();
                _Country = (CountryCode)r.readByte();
                if (SavedWithVersion >= 3)
                    _ContactPerson = r.readString();
            }
        }
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
    }
}
