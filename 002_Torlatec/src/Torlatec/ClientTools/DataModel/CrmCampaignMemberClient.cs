/*
 * Presents one member of a CRM campaign list, whose party may be a debtor or creditor account, a
 * prospect or a contact. A caller may attach the linked record in dc, pros or cont; the display
 * properties then read from that record and fall back to the member's own stored copy only when
 * none is attached. Contact fields prefer cont, then pros, then dc, while address fields skip the
 * contact and prefer dc, then pros. The Reporting properties return typed client objects, either
 * from an attached record or by looking up _DCRowId. CrmCampaignMemberSort orders members by
 * resolved name.
 */
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.ClientTools;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.Util;
using TorlatecClient.Utilities;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class CrmCampaignMemberSort : System.Collections.Generic.IComparer<CrmCampaignMemberClient>
    {
        /// <summary>
        /// Compares the resolved Name, so a member linked to a contact sorts by the contact's name.
        /// The comparison uses the current culture and ignores case, so names that differ only in
        /// case compare equal.
        /// </summary>
        public int Compare(CrmCampaignMemberClient x, CrmCampaignMemberClient y)
        {
            return string.Compare(x.Name, y.Name, System.StringComparison.CurrentCultureIgnoreCase);            
        }
    }

    [ClientTable(LabelKey = "EmailList", CanDelete = false, CanUpdate = false) ]
    public class CrmCampaignMemberClient : CrmCampaignMember
    {
        /// <summary>
        /// Optional linked records. When set, they take precedence over the member's stored fields
        /// in the getters below, but the order in which they are checked differs between contact
        /// and address fields.
        /// </summary>
        public Torlatec.DataModel.DCAccount dc;
        public Torlatec.DataModel.CrmProspect pros;
        public Torlatec.DataModel.Contact cont;

        [NoSQL]
        [Display(Name = "Name", ResourceType   = typeof(ContactClientText))]
        public string Name 
        {
            // Checks cont, then pros, then dc, and returns the stored _Name only when none is
            // attached. For example, a member with both pros and dc set shows the prospect's name.
            get
            {
                if (this.cont != null)
                    return cont._Name;
                if (this.pros != null)
                    return pros._Name;
                if (this.dc != null)
                    return dc._Name;
                return _Name; 
            }    
        }

        [NoSQL]
        [Display(Name = "ContactEmail", ResourceType = typeof(DCAccountText))]
        public string ContactEmail 
        {
            get
            {
                if (this.cont != null)
                    return cont._Email;
                if (this.pros != null)
                    return pros._ContactEmail;
                if (this.dc != null)
                    return dc._ContactEmail;
                return _ContactEmail;
            }
        }

        [NoSQL]
        [Display(Name = "ContactPerson", ResourceType = typeof(DCAccountText))]
        public string ContactPerson
        {
            get
            {
                // A linked contact has no separate contact-person field, so the contact's own name
                // is returned.
                if (this.cont != null)
                    return cont._Name;
                if (this.pros != null)
                    return pros._ContactPerson;
                if (this.dc != null)
                    return dc._ContactPerson;
                return _ContactPerson;
            }
        }

        [NoSQL]
        [Display(Name = "Phone", ResourceType = typeof(DCAccountText))]
        public string Phone
        {
            get
            {
                // For a contact, the mobile number serves as the phone.
                if (this.cont != null)
                    return cont._Mobil;
                if (this.pros != null)
                    return pros._Phone;
                if (this.dc != null)
                    return dc._Phone;
                return _Phone;
            }
        }

        [NoSQL]
        [Display(Name = "Address1", ResourceType = typeof(DCAccountText))]
        public string Address1
        {
            get
            {
                // Address parts ignore cont and check dc before pros, the reverse of the contact
                // fields, then fall back to the stored value.
                if (this.dc != null)
                    return dc._Address1;
                if (this.pros != null)
                    return pros._Address1;
                return _Address1;
            }
        }

        [NoSQL]
        [Display(Name = "Address2", ResourceType = typeof(DCAccountText))]
        public string Address2
        {
            get
            {
                if (this.dc != null)
                    return dc._Address2;
                if (this.pros != null)
                    return pros._Address2;
                return _Address2;
            }
        }

        [NoSQL]
        [Display(Name = "Address3", ResourceType = typeof(DCAccountText))]
        public string Address3
        {
            get
            {
                if (this.dc != null)
                    return dc._Address3;
                if (this.pros != null)
                    return pros._Address3;
                return _Address3;
            }
        }

        [NoSQL]
        [Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public string City
        {
            get
            {
                if (this.dc != null)
                    return dc._City;
                if (this.pros != null)
                    return pros._City;
                return _City;
            }
        }

        [NoSQL]
        [Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public string ZipCode
        {
            get
            {
                if (this.dc != null)
                    return dc._ZipCode;
                if (this.pros != null)
                    return pros._ZipCode;
                return _ZipCode;
            }
        }

        [NoSQL]
        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public CountryCode Country
        {
            get
            {
                if (this.dc != null)
                    return dc._Country;
                if (this.pros != null)
                    return pros._Country;
                return _Country;
            }
        }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            // The getter reads the resolved Country, so while dc or pros is attached, a write here
            // changes _Country without changing what CountryName returns.
            get { return UtilFunctions.CountryName(Country); }
            set {  _Country = UtilFunctions.SetCountry(value, Country); }
        }

        [NoSQL]
        [Display(Name = "WWW")]
        public string Www
        {
            // Has no stored fallback: with neither dc nor pros attached, the result is null.
            get { return  dc != null ? dc._Www : pros?._Www; }
        }

        [Display(Name = "DAccount", ResourceType = typeof(GLTableText))]
        public string Account
        {
            // A contact member yields null. A prospect is identified by its RowId formatted as
            // text, so RowId 42 gives "42".
            get
            {
                if (cont != null)
                    return null;
                if(pros != null)
                    return NumberConvert.ToString(pros.RowId);
                if (this.dc != null)
                    return dc._Account;
                return _Account;
            }
        }

        [AppEnum(EnumName = "DebtorCreditorProspectContact")]
        [Display(Name = "AccountType", ResourceType = typeof(GLDailyJournalText))]
        public string DCType
        {
            // The stored enum is cast to byte before it is used as the index into the
            // DebtorCreditorProspectContact list.
            get { return AppEnums.DebtorCreditorProspectContact.ToString((int)(byte)_DCType); }
        }

        [Reporting]
        public DebtorClient Debtor
        {
            get
            {
                // An attached dc whose __DCType() is 1 is returned through an as cast, which
                // yields null if the object is not a DebtorClient. Otherwise a Debtor member is
                // looked up by _DCRowId, and any other member type gives null.
                if (dc != null && dc.__DCType() == 1)
                    return dc as DebtorClient;
                else if (_DCType == Torlatec.DataModel.CrmCampaignMemberType.Debtor)
                    return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Torlatec.DataModel.Debtor), _DCRowId);
                return null;
            }
        }
        
        [Reporting]
        public CreditorClient Creditor
        {
            get
            {
                // Follows the same pattern as Debtor, using __DCType() value 2 and the Creditor
                // member type.
                if (dc != null && dc.__DCType() == 2)
                    return dc as CreditorClient;
                else if (_DCType == Torlatec.DataModel.CrmCampaignMemberType.Creditor)
                    return ClientHelper.GetRefClient<CreditorClient>(CompanyId, typeof(Torlatec.DataModel.Creditor), _DCRowId);
                return null;
            }
        }

        [Reporting]
        public ContactClient ContactRef
        {
            get
            {
                // Uses cont only if it is already a ContactClient; otherwise a lookup by _DCRowId
                // is made, and only for Contact members.
                var contact = cont as ContactClient;
                if (contact == null)
                {
                    if (this._DCType != CrmCampaignMemberType.Contact)
                        return null;
                    contact = ClientHelper.GetRefClient<ContactClient>(CompanyId, typeof(Torlatec.DataModel.Contact), _DCRowId); 
                }
                return contact;
            }
        }

        [Reporting]
        public CrmProspectClient ProspectRef
        {
            get
            {
                // The local pros shadows the field of the same name. The attached prospect is used
                // when it is a CrmProspectClient; otherwise a Prospect member is looked up by
                // _DCRowId.
                var pros = this.pros as CrmProspectClient;
                if (pros == null)
                {
                    if (this._DCType != CrmCampaignMemberType.Prospect)
                        return null;
                    pros = ClientHelper.GetRefClient<CrmProspectClient>(CompanyId, typeof(Torlatec.DataModel.CrmProspect), _DCRowId);
                }
                return pros;
            }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(base.CompanyId); } }
    }
}
