using System;
using Torlatec.DataModel;
using TorlatecClient.Models;
using System.ComponentModel;
using Torlatec.Common.Utility;
using Torlatec.Common;
#if !SILVERLIGHT
using TorlatecClient.Utilities;
#endif

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "FollowUpActivities")]
    public class CrmFollowUpClient : CrmFollowUp, INotifyPropertyChanged
    {
        public DCAccount dc;
        public CrmProspect pros;
        public Contact cont;
        public Project proj;

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "RowId", ResourceType = typeof(Torlatec.ClientTools.DataModel.VouchersClientText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute]
        public int PrimaryKeyId
        {
            get { return RowId; }
            set
            {
                _RowId = value;
                NotifyPropertyChanged(nameof(PrimaryKeyId));
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CreateDate", ResourceType = typeof(Torlatec.ClientTools.DataModel.UserNotesClientText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute]
        public DateTime Created
        {
            get
            {
                if (_Created == DateTime.MinValue)
                {
                    return DateTime.MinValue;
                }
                return _Created.ToLocalTime();
            }
            set
            {
                if (value != DateTime.MinValue)
                {
                    _Created = value.ToUniversalTime();
                }
                else
                {
                    _Created = DateTime.MinValue;
                }
                NotifyPropertyChanged("Created");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "UserName", ResourceType = typeof(Torlatec.ClientTools.DataModel.UserNotesClientText))]
        public string UserName
        {
            get { return _UserName; }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Uid")]
        public Int32 Uid
        {
            get { return _Uid; }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "FollowUpDate", ResourceType = typeof(Torlatec.ClientTools.DataModel.CrmFollowUpClientText))]
        public DateTime FollowUp
        {
            get { return _FollowUp; }
            set
            {
                _FollowUp = value;
                NotifyPropertyChanged("FollowUp");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "EndDate", ResourceType = typeof(Torlatec.ClientTools.DataModel.CrmFollowUpClientText))]
        public DateTime Ended
        {
            get { return _Ended; }
            set
            {
                _Ended = value;
                NotifyPropertyChanged("Ended");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Probability", ResourceType = typeof(Torlatec.ClientTools.DataModel.CrmFollowUpClientText))]
        public int Probability
        {
            get { return _Probability; }
            set
            {
                _Probability = (byte)value;
                NotifyPropertyChanged("Probability");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Amount", ResourceType = typeof(Torlatec.ClientTools.DataModel.CrmFollowUpClientText))]
        public double Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                NotifyPropertyChanged("Amount");
            }
        }
        [ForeignKey(ForeignKeyTable=typeof(CrmFollowUpGroup))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Group", ResourceType = typeof(Torlatec.ClientTools.DataModel.CrmFollowUpClientText))]
        public string Group
        {
            get { return _Group; }
            set
            {
                _Group = value;
                NotifyPropertyChanged("Group");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "GroupName", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderGroupText))]
        [NoSQL]
        public string GroupName
        {
            get { return ClientHelper.GetName(this.CompanyId, typeof(CrmFollowUpGroup), _Group); }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "UserNote", ResourceType = typeof(Torlatec.ClientTools.DataModel.UserNotesClientText))]
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(1000)]
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                NotifyPropertyChanged("Text");
            }
        }
        [ForeignKey(ForeignKeyTable=typeof(Torlatec.DataModel.Employee))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Employee", ResourceType = typeof(Torlatec.ClientTools.DataModel.EmployeeText))]
        public string Employee
        {
            get { return _Employee; }
            set
            {
                _Employee = value;
                NotifyPropertyChanged("Employee");
            }
        }

        [AppEnum(EnumName = "FollowUpAction", Enumtype = typeof(Torlatec.DataModel.FollowUpAction))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "FollowUpAction", ResourceType = typeof(Torlatec.ClientTools.DataModel.CrmFollowUpClientText))]
        public string FollowUpAction
        {
            get { return AppEnums.FollowUpAction.ToString((int)_Action); }
            set
            {
                if (value == null)
                    return;
                _Action = (Torlatec.DataModel.FollowUpAction)AppEnums.FollowUpAction.IndexOf(value);
                NotifyPropertyChanged("FollowUpAction");
            }
        }

        [AppEnum(EnumName = "DebtorCreditorProspectContact")]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "AccountType", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        public string DCType
        {
            get
            {
                if ((byte)_DCType == 0)
                    return null;
                return AppEnums.DebtorCreditorProspectContact.ToString((byte)_DCType);
            }
            set
            {
                if (value == null)
                    return;
                var newValue = (CrmCampaignMemberType)(byte)AppEnums.DebtorCreditorProspectContact.IndexOf(value);
                if (newValue == _DCType)
                    return;

                _DCType = newValue;
                NotifyPropertyChanged("DCType");
            }
        }

        [ForeignKey(ForeignKeyTable = null, IsValidate = false)]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Account", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        public string DCAccount
        {
            get { return _Account; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (StreamingManager.equal(_Account, value))
                    return;

                _Account = value;
                NotifyPropertyChanged("DCAccount");
                NotifyPropertyChanged("Name");

                dc = null;
                pros = null;
                cont = null;
                proj = null;
                loadContRef();

                NotifyPropertyChanged("ContactEmail");
                NotifyPropertyChanged("ContactPerson");
                NotifyPropertyChanged("Phone");
                NotifyPropertyChanged("Address1");
                NotifyPropertyChanged("Address2");
                NotifyPropertyChanged("Address3");
                NotifyPropertyChanged("City");
                NotifyPropertyChanged("ZipCode");
                NotifyPropertyChanged("Country");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLTableText))]
        [NoSQL]
        public string Name
        {
            get
            {
                load();
                if (cont != null)
                    return cont._Name;
                if (pros != null)
                    return pros._Name;
                if (proj != null)
                    return proj._Name;
                return dc?._Name;
            }
        }

        public object accntSource;

        void load()
        {
            switch (_DCType)
            {
                case CrmCampaignMemberType.Debtor:
                    if (dc == null)
                        dc = (Torlatec.DataModel.Debtor)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Debtor), _Account);
                    break;
                case CrmCampaignMemberType.Creditor:
                    if (dc == null)
                        dc = (Torlatec.DataModel.Creditor)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Creditor), _Account);
                    break;
                case CrmCampaignMemberType.Prospect:
                    if (pros == null)
                        pros = (CrmProspect)ClientHelper.GetRef(CompanyId, typeof(CrmProspect), _Account);
                    break;
                case CrmCampaignMemberType.Contact:
                    if (cont == null)
                        cont = (Torlatec.DataModel.Contact)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Contact), _Account);
                    break;
                case CrmCampaignMemberType.Project:
                    if (proj == null)
                        proj = (Torlatec.DataModel.Project)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Project), _Account);
                    break;
            }
        }

        void loadContRef()
        {
            load();
            if (cont == null)
                return;

            switch ((CrmCampaignMemberType)cont._DCType)
            {
                case Torlatec.DataModel.CrmCampaignMemberType.Creditor:
                    if (dc == null)
                        dc = (Torlatec.DataModel.Creditor)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Creditor), cont._DCAccount);
                    break;
                case Torlatec.DataModel.CrmCampaignMemberType.Debtor:
                    if (dc == null)
                        dc = (Torlatec.DataModel.Debtor)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Debtor), cont._DCAccount);
                    break;
                case Torlatec.DataModel.CrmCampaignMemberType.Project:
                    if (proj == null)
                        proj = (Torlatec.DataModel.Project)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.Project), cont._DCAccount);
                    break;
                case Torlatec.DataModel.CrmCampaignMemberType.Prospect:
                    if (pros == null)
                        pros = (CrmProspect)ClientHelper.GetRef(CompanyId, typeof(CrmProspect), cont._DCAccount);
                    break;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "UpdatedAt", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public DateTime UpdatedAt
        {
            get
            {
                if (_UpdatedAt == DateTime.MinValue)
                {
                    return DateTime.MinValue;
                }
                return _UpdatedAt.ToLocalTime();
            }
        }

        [ForeignKey(ForeignKeyTable=typeof(DebtorOffer))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "OfferNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string OfferNumber
        {
            get { return (_OfferNumber == 0) ? null : NumberConvert.ToString(_OfferNumber); }
            set
            {
                _OfferNumber = (int)NumberConvert.ToInt(value);
                NotifyPropertyChanged("OfferNumber");
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ContactEmail", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string ContactEmail
        {
            get
            {
                load();
                if (cont != null)
                    return cont._Email;
                if (pros != null)
                    return pros._ContactEmail;
                return dc?._ContactEmail;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ContactPerson", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string ContactPerson
        {
            get
            {
                load();
                if (cont != null)
                    return cont._Name;
                if (pros != null)
                    return pros._ContactPerson;
                return dc?._ContactPerson;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Phone", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string Phone
        {
            get
            {
                load();
                if (cont != null)
                    return cont._Mobil;
                if (pros != null)
                    return pros._Phone;
                return dc?._Phone;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Address1", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string Address1
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._Address1;
                return pros?._Address1;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Address2", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string Address2
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._Address2;
                return pros?._Address2;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Address3", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string Address3
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._Address3;
                return pros?._Address3;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "City", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string City
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._City;
                return pros?._City;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ZipCode", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public string ZipCode
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._ZipCode;
                return pros?._ZipCode;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "WWW")]
        [NoSQL]
        public string Www
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._Www;
                return pros?._Www;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Country", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        [NoSQL]
        public CountryCode Country
        {
            get
            {
                loadContRef();
                if (dc != null)
                    return dc._Country;
                if (pros != null)
                    return pros._Country;
                return CountryCode.Unknown;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CountryName", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        public string CountryName
        {
            get { return Torlatec.ClientTools.Util.UtilFunctions.CountryName(this.Country); }
        }

#if !SILVERLIGHT
        [Reporting]
        public CreditorClient Creditor
        {
            get { return (this._DCType == CrmCampaignMemberType.Creditor && this._Account != null) ? ClientHelper.GetRefClient<CreditorClient>(this.CompanyId, typeof(Torlatec.DataModel.Creditor), this._Account) : null; }
        }

        [Reporting]
        public DebtorClient Debtor
        {
            get { return (this._DCType == CrmCampaignMemberType.Debtor && this._Account != null) ? ClientHelper.GetRefClient<DebtorClient>(this.CompanyId, typeof(Torlatec.DataModel.Debtor), this._Account) : null; }
        }

        [Reporting]
        public CrmProspectClient Prospect
        {
            get { return (this._DCType == CrmCampaignMemberType.Prospect && this._Account != null) ? ClientHelper.GetRefClient<CrmProspectClient>(this.CompanyId, typeof(Torlatec.DataModel.CrmProspect), this._Account) : null; }
        }

        [Reporting]
        public ContactClient Contact
        {
            get { return (this._DCType == CrmCampaignMemberType.Contact && this._Account != null) ? ClientHelper.GetRefClient<ContactClient>(this.CompanyId, typeof(Torlatec.DataModel.Contact), this._Account) : null; }
        }

        [Reporting]
        public ProjectClient Project
        {
            get { return (this._DCType == CrmCampaignMemberType.Project && this._Account != null) ? ClientHelper.GetRefClient<ProjectClient>(this.CompanyId, typeof(Torlatec.DataModel.Project), this._Account) : null; }
        }

        [Reporting]
        public EmployeeClient EmployeeRef
        {
            get { return ClientHelper.GetRefClient<EmployeeClient>(this.CompanyId, typeof(Torlatec.DataModel.Employee), this._Employee); }
        }

        [Reporting]
        public DebtorOfferClient Offer
        {
            get { return (this._OfferNumber != 0) ? ClientHelper.GetRefClient<DebtorOfferClient>(this.CompanyId, typeof(Torlatec.DataModel.DebtorOffer), this.OfferNumber) : null; }
        }

        public System.Collections.Generic.IEnumerable<UserDocsClient> Attachments { get; set; }
        public System.Collections.Generic.IEnumerable<UserNotesClient> Notes { get; set; }
#endif
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


#if !SILVERLIGHT
        #region CalculatedFields
        public object CalculatedFields
        {
            get { return this; }
        }
        #endregion

        [Reporting]
        public CompanyClient CompanyRef { get { return Torlatec.ClientTools.DataModel.Global.CompanyRef(this.CompanyId); } }

        public object AccountSource { get { return accntSource; } }

        string dCAccountContact;
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Contact", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string DCAccountContact
        {
            get
            {
                return dCAccountContact = (_DCType == CrmCampaignMemberType.Contact) ? _Account : null;
            }
            set
            {
                dCAccountContact = value;
                NotifyPropertyChanged(nameof(DCAccountContact));
            }
        }

        public object contactSource;
        public object ContactSource { get { return contactSource; } }
#endif
    }
}
