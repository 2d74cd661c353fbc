/*
 * Client-side binding models for partner records (resellers, accountants, prospects and prospect
 * follow-ups), plus comparers that order partners and follow-ups. Most client classes derive from
 * a data-model record and re-expose its backing fields through properties. Those properties carry
 * display, key and length attributes and raise change notifications, so a bound grid or form
 * refreshes when a value is set. Foreign keys held as ints are shown as strings. Names and
 * referenced records are looked up on every read through ClientHelper, keyed by CompanyId plus the
 * referenced table type and id. Several setters that change a key also raise the dependent name or
 * reference property, so a bound view re-reads that lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Orders partners ascending by _Pid by returning the difference of the two ids. For ids 5 and
    /// 9 the result is -4, so 5 sorts first, and equal ids give 0.
    /// </summary>
    public class PartnerSort : System.Collections.IComparer, IComparer<Partner>
    {
        /// <summary>
        /// Non-generic overload for untyped collections. Both arguments are cast to Partner, so any
        /// other type throws InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)
        { return ((Partner)x)._Pid - ((Partner)y)._Pid; }

        public int Compare(Partner x, Partner y) { return x._Pid - y._Pid; }
    }

    public class DistributorClient : Distributor
    { }

    public class ResellerClient : Reseller
    {
        /// <summary>
        /// Hides the base Belongs2Distributor with new, so the field can carry a display label and
        /// raise a change notification when set.
        /// </summary>
        [Display(Name = "Distributor", ResourceType = typeof(SubscriptionClientText))]
        public new int Belongs2Distributor
        {
            get { return _Belongs2Distributor; }
            set { _Belongs2Distributor = value; NotifyPropertyChanged("Belongs2Distributor"); }
        }

        /// <summary>
        /// Exposes the int _MasterPid as a string for foreign-key editing against the Reseller
        /// table. The setter parses the text back to an int and also raises MasterName, whose text
        /// comes from the same id.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Reseller))]
        [Display(Name = "Master", ResourceType = typeof(SubscriptionClientText))]
        public string MasterPid
        {
            get { return _MasterPid.ToStringNull(); }
            set
            {
                _MasterPid = (int)value.ToInt();
                NotifyPropertyChanged("MasterPid"); NotifyPropertyChanged("MasterName");
            }
        }

        /// <summary>
        /// Read-only, and resolved on every read through ClientHelper from CompanyId and
        /// _MasterPid, so it follows MasterPid without being stored in this object.
        /// </summary>
        [Display(Name = "MasterName", ResourceType = typeof(SubscriptionClientText))]
        public string MasterName
        {
            get { return ClientHelper.GetName(CompanyId, typeof(Reseller), _MasterPid); }
        }
        /// <summary>
        /// The master reseller record itself, looked up the same way as MasterName.
        /// </summary>
        [Reporting]
        public ResellerClient MasterRef
        {
            get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Reseller), _MasterPid); }
        }
    }

    public class AccountantClient : Accountant
    {
        /// <summary>
        /// Although named Belongs2Pid, this id is labelled Reseller, and ResellerRef resolves it
        /// against the Reseller table.
        /// </summary>
        [Display(Name = "Reseller", ResourceType = typeof(SubscriptionClientText))]
        public new int Belongs2Pid
        {
            get { return _Belongs2Pid; }
            set { _Belongs2Pid = value; NotifyPropertyChanged("Belongs2Pid"); }
        }

        /// <summary>
        /// Same string-over-int foreign key as ResellerClient.MasterPid, but pointing at the
        /// Accountant table. Setting it also raises MasterName.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Accountant))]
        [Display(Name = "Master", ResourceType = typeof(SubscriptionClientText))]
        public string MasterPid
        {
            get { return _MasterPid.ToStringNull(); }
            set
            {
                _MasterPid = (int)value.ToInt();
                NotifyPropertyChanged("MasterPid"); NotifyPropertyChanged("MasterName");
            }
        }

        [Display(Name = "MasterName", ResourceType = typeof(SubscriptionClientText))]
        public string MasterName
        {
            get { return ClientHelper.GetName(CompanyId, typeof(Accountant), _MasterPid); }
        }

        [Display(Name = "OwnerId", ResourceType = typeof(CompanyClientText))]
        public int OwnerUid
        {
            get { return _OwnerUid; }
            set { _OwnerUid = value; NotifyPropertyChanged("OwnerUid"); }
        }

        /// <summary>
        /// Resolved from _Belongs2Pid on each read, so it reflects the current id without holding a
        /// copy of the record here.
        /// </summary>
        [Reporting]
        public ResellerClient ResellerRef
        {
            get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Reseller), _Belongs2Pid); }
        }

        [Reporting]
        public AccountantClient MasterRef
        {
            get { return ClientHelper.GetRefClient<AccountantClient>(CompanyId, typeof(Accountant), _MasterPid); }
        }
    }

    #region PartnerProspect

    /// <summary>
    /// Prospect record for the partner CRM view. Unlike the reseller and accountant clients, it
    /// declares its own PropertyChanged event and NotifyPropertyChanged. Its setters write the
    /// inherited backing field and then announce the property's name.
    /// </summary>
    [ClientTable(LabelKey = "Torlatec Prospect")]
    public class PartnerProspectClient : PartnerProspect, INotifyPropertyChanged
    {
        /// <summary>
        /// Surfaces the row id under the name SeqNumber and marks it as a key. Sid below is also
        /// marked [Key], so the record has two key members.
        /// </summary>
        [Display(Name = "SeqNumber", ResourceType = typeof(DCAccountText))]
        [Key]
        public new int SeqNumber
        {
            get { return _RowId; }
            set { _RowId = value; NotifyPropertyChanged("SeqNumber"); }
        }

        [StringLength(60)]
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public new string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        [StringLength(60)]
        [Display(Name = "Address1", ResourceType = typeof(DCAccountText))]
        public new string Address1
        {
            get { return _Address1; }
            set { _Address1 = value; NotifyPropertyChanged("Address1"); }
        }

        [StringLength(60)]
        [Display(Name = "Address2", ResourceType = typeof(DCAccountText))]
        public new string Address2
        {
            get { return _Address2; }
            set { _Address2 = value; NotifyPropertyChanged("Address2"); }
        }

        [StringLength(60)]
        [Display(Name = "Address3", ResourceType = typeof(DCAccountText))]
        public new string Address3
        {
            get { return _Address3; }
            set { _Address3 = value; NotifyPropertyChanged("Address3"); }
        }

        [Display(Name = "Area", ResourceType = typeof(CrmFollowUpClientText))]
        public new string Area
        {
            get { return _Area; }
            set { _Area = value; NotifyPropertyChanged("Area"); }
        }

        [Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public new string City
        {
            get { return _City; }
            set { _City = value; NotifyPropertyChanged("City"); }
        }

        /// <summary>
        /// The only setter in this class that returns early when the value is unchanged, so
        /// assigning the same zip code raises no event.
        /// </summary>
        [StringLength(12)]
        [Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public new string ZipCode
        {
            get { return _ZipCode; }
            set { if (_ZipCode == value) return; _ZipCode = value; NotifyPropertyChanged("ZipCode"); }
        }

        /// <summary>
        /// Setting Country also raises CountryName, because that text is computed from _Country.
        /// </summary>
        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public new CountryCode Country
        {
            get { return _Country; }
            set { _Country = value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); }
        }

        /// <summary>
        /// Shows the country as a name through UtilFunctions. The setter converts a name back to a
        /// CountryCode, passing the current _Country into SetCountry.
        /// </summary>
        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            get { return UtilFunctions.CountryName(_Country); }
            set { _Country = UtilFunctions.SetCountry(value, _Country); NotifyPropertyChanged("CountryName"); }
        }

        /// <summary>
        /// Backed by _LegalIdent rather than a field named after the property.
        /// </summary>
        [StringLength(20)]
        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText))]
        public new string CompanyRegNo
        {
            get { return _LegalIdent; }
            set { _LegalIdent = value; NotifyPropertyChanged("CompanyRegNo"); }
        }

        [StringLength(20)]
        [Display(Name = "Phone", ResourceType = typeof(DCAccountText))]
        public new string Phone
        {
            get { return _Phone; }
            set { _Phone = value; NotifyPropertyChanged("Phone"); }
        }

        [Display(Name = "Blocked", ResourceType = typeof(DCAccountText))]
        public new bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; NotifyPropertyChanged("Blocked"); }
        }

        [Display(Name = "InActive", ResourceType = typeof(CrmFollowUpClientText))]
        public new bool InActive
        {
            get { return _InActive; }
            set { _InActive = value; NotifyPropertyChanged("InActive"); }
        }

        /// <summary>
        /// Exposes the _Language enum as its entry in the AppEnums.Language list. Reads map index
        /// to text, and writes map text back to an index. A null value is ignored and raises no
        /// event.
        /// </summary>
        [AppEnum(EnumName = "Language")]
        [Display(Name = "Language", ResourceType = typeof(UserClientText))]
        public new string UserLanguage
        {
            get { return AppEnums.Language.ToString((int)_Language); }
            set { if (value == null) return; _Language = (Language)AppEnums.Language.IndexOf(value); NotifyPropertyChanged("UserLanguage"); }
        }

        [StringLength(60)]
        [Display(Name = "ContactEmail", ResourceType = typeof(DCAccountText))]
        public new string ContactEmail
        {
            get { return _ContactEmail; }
            set { _ContactEmail = value; NotifyPropertyChanged("ContactEmail"); }
        }

        [StringLength(30)]
        [Display(Name = "ContactPerson", ResourceType = typeof(DCAccountText))]
        public new string ContactPerson
        {
            get { return _ContactPerson; }
            set { _ContactPerson = value; NotifyPropertyChanged("ContactPerson"); }
        }

        [StringLength(20)]
        [Display(Name = "MobilPhone", ResourceType = typeof(DCAccountText))]
        public new string MobilPhone
        {
            get { return _MobilPhone; }
            set { _MobilPhone = value; NotifyPropertyChanged("MobilPhone"); }
        }

        [StringLength(60)]
        [Display(Name = "WWW")]
        public new string Www
        {
            get { return _Www; }
            set { _Www = value; NotifyPropertyChanged("Www"); }
        }

        [Display(Name = "CurrentERP", ResourceType = typeof(CrmFollowUpClientText))]
        public new ERPSystem CurrentERP
        {
            get { return _CurrentERP; }
            set { _CurrentERP = value; NotifyPropertyChanged("CurrentERP"); }
        }

        [Display(Name = "CompanyType", ResourceType = typeof(CrmFollowUpClientText))]
        public new CompanyType CompanyType
        {
            get { return _CompanyType; }
            set { _CompanyType = value; NotifyPropertyChanged("CompanyType"); }
        }


        [Display(Name = "Reference", ResourceType = typeof(CrmFollowUpClientText))]
        public new ContactFrom CommingFrom
        {
            get { return _CommingFrom; }
            set { _CommingFrom = value; NotifyPropertyChanged("CommingFrom"); }
        }

        [Display(Name = "NumberOfUsers", ResourceType = typeof(CrmFollowUpClientText))]
        public new int NumberOfUsers
        {
            get { return _NumberOfUsers; }
            set { _NumberOfUsers = value; NotifyPropertyChanged("NumberOfUsers"); }
        }

        [Display(Name = "LinkedToUid", ResourceType = typeof(CrmFollowUpClientText))]
        public new int LinkedToUid
        {
            get { return _LinkedToUid; }
            set { _LinkedToUid = value; NotifyPropertyChanged("LinkedToUid"); }
        }

        /// <summary>
        /// Read-only with no setter, so this class never raises a change for it.
        /// </summary>
        [Display(Name = "LinkedToUserName", ResourceType = typeof(CrmFollowUpClientText))]
        public string LinkedToUserName
        {
            get { return _LinkedToUserName; }
        }

        /// <summary>
        /// Reseller id as a string for foreign-key editing. Setting it parses the text into _Pid
        /// and raises ResellerName, which is looked up from _Pid on each read.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Reseller))]
        [Display(Name = "Reseller", ResourceType = typeof(Torlatec.ClientTools.DataModel.SubscriptionClientText))]
        public new string Pid
        {
            get { return _Pid.ToStringNull(); }
            set { _Pid = (int)value.ToInt(); NotifyPropertyChanged("Pid"); NotifyPropertyChanged("ResellerName"); }
        }

        [Display(Name = "ResellerName", ResourceType = typeof(SubscriptionClientText))]
        public new string ResellerName
        {
            get { return ClientHelper.GetName(CompanyId, typeof(Reseller), _Pid); }
        }

        [Display(Name = "CreatedUid", ResourceType = typeof(CrmFollowUpClientText))]
        public new int CreatedUid
        {
            get { return _CreatedUid; }
            set { _CreatedUid = value; NotifyPropertyChanged("CreatedUid"); }
        }

        /// <summary>
        /// Read-only, like LinkedToUserName.
        /// </summary>
        [Display(Name = "UserName", ResourceType = typeof(CrmFollowUpClientText))]
        public new string UserName
        {
            get { return _UserName; }
        }

        /// <summary>
        /// Stored in UTC and shown in local time. DateTime.MinValue marks an unset date and passes
        /// through both ways unconverted, so it is never shifted by the time-zone offset. For
        /// example, 10:00 local in a UTC+2 zone is stored as 08:00 UTC and read back as 10:00.
        /// </summary>
        [Display(Name = "CreateDate", ResourceType = typeof(UserNotesClientText))]
        public new DateTime Created
        {
            get { return _Created != DateTime.MinValue ? _Created.ToLocalTime() : DateTime.MinValue; }
            set
            {
                if (value != DateTime.MinValue)
                    _Created = value.ToUniversalTime();
                else
                    _Created = DateTime.MinValue;
                NotifyPropertyChanged("Created");
            }
        }

        /// <summary>
        /// Same list-backed string mapping as UserLanguage, over AppEnums.FollowUpAction and
        /// _Action. Null assignments are dropped without an event.
        /// </summary>
        [AppEnum(EnumName = "FollowUpAction", Enumtype = typeof(FollowUpAction))]
        [Display(Name = "FollowUpAction", ResourceType = typeof(CrmFollowUpClientText))]
        public new string FollowUpAction
        {
            get { return AppEnums.FollowUpAction.ToString((int)_Action); }
            set
            {
                if (value != null)
                {
                    _Action = (FollowUpAction)AppEnums.FollowUpAction.IndexOf(value); NotifyPropertyChanged("FollowUpAction");
                }
            }
        }

        [Display(Name = "CloseReason", ResourceType = typeof(CrmFollowUpClientText))]
        public new CloseReasonType CloseReason
        {
            get { return _CloseReason; }
            set { _CloseReason = value; NotifyPropertyChanged("CloseReason"); }
        }

        /// <summary>
        /// Bound as an int but stored in a byte. In the default unchecked context, values outside
        /// 0–255 wrap: 300 becomes 44 and -1 becomes 255.
        /// </summary>
        [Display(Name = "Probability", ResourceType = typeof(CrmFollowUpClientText))]
        public new int Probability
        {
            get { return _Probability; }
            set { _Probability = (byte)value; NotifyPropertyChanged("Probability"); }
        }

        /// <summary>
        /// Subscription id. Setting it also raises SubscriptionRef, so a bound view re-resolves the
        /// referenced subscription.
        /// </summary>
        [Display(Name = "Subscriptionid", ResourceType = typeof(SubscriptionClientText))]
        [Key]
        public new int Sid
        {
            get { return _Sid; }
            set { _Sid = value; NotifyPropertyChanged("Sid"); NotifyPropertyChanged("SubscriptionRef"); }
        }

        /// <summary>
        /// Each module flag from Ledger to Mobil maps straight to a base bool field and raises its
        /// own change event.
        /// </summary>
        [Display(Name = "Ledger", ResourceType = typeof(CrmFollowUpClientText))]
        public new bool Ledger 
        { 
            get { return _Ledger; }
            set { _Ledger = value; NotifyPropertyChanged("Ledger"); } 
        }

        [Display(Name = "Logistic", ResourceType = typeof(CrmFollowUpClientText))]
        public new bool Logistic 
        { 
            get { return _Logistic; }
            set { _Logistic = value; NotifyPropertyChanged("Logistic"); } 
        }

        [Display(Name = "Production", ResourceType = typeof(SubscriptionClientText))]
        public new bool Production 
        { 
            get { return _Production; }
            set { _Production = value; NotifyPropertyChanged("Production"); } 
        }

        [Display(Name = "Project", ResourceType = typeof(PrStandardCategoryText))]
        public new bool Project 
        {
            get { return _Project; }
            set { _Project = value; NotifyPropertyChanged("Project"); } 
        }

        [Display(Name = "Time", ResourceType = typeof(CrmFollowUpClientText))]
        public new bool Time 
        {
            get { return _Time; }
            set { _Time = value; NotifyPropertyChanged("Time"); } 
        }

        [Display(Name = "Crm", ResourceType = typeof(SubscriptionClientText))]
        public new bool Crm
        {
            get { return _Crm; }
            set { _Crm = value; NotifyPropertyChanged("Crm"); }
        }

        [Display(Name = "Asset", ResourceType = typeof(FamText))]
        public new bool Asset
        {
            get { return _Asset; }
            set { _Asset = value; NotifyPropertyChanged("Asset"); }
        }

        [Display(Name = "Mobil", ResourceType = typeof(ContactClientText))]
        public new bool Mobil
        {
            get { return _Mobil; }
            set { _Mobil = value; NotifyPropertyChanged("Mobil"); }
        }

        /// <summary>
        /// Reference records are fetched through ClientHelper on every read, from CompanyId and the
        /// stored id, and carry the [Reporting] attribute.
        /// </summary>
        [Reporting]
        public ResellerClient ResellerRef
        {
            get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Reseller), _Pid); }
        }

        [Reporting]
        public SubscriptionClient SubscriptionRef
        {
            get { return ClientHelper.GetRefClient<SubscriptionClient>(CompanyId, typeof(Subscription), _Sid); }
        }

        /// <summary>
        /// Plain auto-properties, so assigning Attachments or Notes raises no change event.
        /// </summary>
        public IEnumerable<UserDocsClient> Attachments { get; set; }

        public IEnumerable<UserNotesClient> Notes { get; set; }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. With no subscribers the event is null and the
        /// call does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the instance itself, so a binding on CalculatedFields sees the same object and
        /// its computed properties.
        /// </summary>
        public object CalculatedFields { get { return this; } }
    }

    /// <summary>
    /// Orders follow-ups ascending by end date, then follow-up date, then creation date, using the
    /// raw stored fields. For example, two rows with the same _Ended compare by _FollowUp, and one
    /// due on the 1st sorts before one due on the 3rd. Both arguments must be
    /// PartnerProspectFollowUp, or the casts throw.
    /// </summary>
    public class PartnerProspectFollowUpSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (PartnerProspectFollowUp)_x;
            var y = (PartnerProspectFollowUp)_y;

            var comp = DateTime.Compare(x._Ended, y._Ended);
            if (comp != 0) return comp;

            comp = DateTime.Compare(x._FollowUp, y._FollowUp);
            if (comp != 0) return comp;

            return DateTime.Compare(x._Created, y._Created);
        }
    }

    /// <summary>
    /// Follow-up activity attached to a prospect through PPRowId. Name, ResellerName, Prospect and
    /// PartnerRef are all computed from that id on each read. ResellerName and PartnerRef first
    /// fetch the prospect record and then resolve its _Pid in the Reseller table.
    /// </summary>
    [ClientTable(LabelKey = "FollowUpActivities")]
    public class PartnerProspectFollowUpClient : PartnerProspectFollowUp, INotifyPropertyChanged
    {
        /// <summary>
        /// The getter reads the inherited RowId property, while the setter writes _RowId directly.
        /// </summary>
        [Display(Name = "RowId", ResourceType = typeof(VouchersClientText))]
        [Key]
        public new int PrimaryKeyId
        {
            get { return RowId; }
            set { _RowId = value; NotifyPropertyChanged("PrimaryKeyId"); }
        }

        /// <summary>
        /// Also marked [Key]. It follows the same rule as PartnerProspectClient.Created: stored in
        /// UTC, shown in local time, with MinValue left as unset.
        /// </summary>
        [Display(Name = "CreateDate", ResourceType = typeof(UserNotesClientText))]
        [Key]
        public new DateTime Created
        {
            get { return _Created != DateTime.MinValue ? _Created.ToLocalTime() : DateTime.MinValue; }
            set
            {
                if (value != DateTime.MinValue)
                    _Created = value.ToUniversalTime();
                else
                    _Created = DateTime.MinValue;
                NotifyPropertyChanged("Created");
            }
        }

        /// <summary>
        /// A [NoSQL] computed column holding the prospect's name, looked up from PPRowId.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string Name
        {
            get { return ClientHelper.GetName(CompanyId, typeof(PartnerProspect), PPRowId); }
        }

        /// <summary>
        /// Two-step lookup. It returns null when no prospect is found for PPRowId, and otherwise
        /// the reseller name for that prospect's _Pid.
        /// </summary>
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string ResellerName
        {
            get
            {
                var rec = (PartnerProspect)ClientHelper.GetRef(CompanyId, typeof(PartnerProspect), PPRowId);
                return rec != null ? ClientHelper.GetName(CompanyId, typeof(Reseller), rec._Pid) : null;
            }
        }

        /// <summary>
        /// Read-only, like UserName and UpdatedAt, so this class raises no change event for it.
        /// </summary>
        [Display(Name = "Uid")]
        public new int Uid
        {
            get { return _Uid; }
        }

        [Display(Name = "UserName", ResourceType = typeof(UserNotesClientText))]
        public new string UserName
        {
            get { return _UserName; }
        }

        [Display(Name = "FollowUpDate", ResourceType = typeof(CrmFollowUpClientText))]
        public new DateTime FollowUp
        {
            get { return _FollowUp; }
            set { _FollowUp = value; NotifyPropertyChanged("FollowUp"); }
        }

        [Display(Name = "EndDate", ResourceType = typeof(CrmFollowUpClientText))]
        public new DateTime Ended
        {
            get { return _Ended; }
            set { _Ended = value; NotifyPropertyChanged("Ended"); }
        }

        [Display(Name = "Probability", ResourceType = typeof(CrmFollowUpClientText))]
        public new int Probability
        {
            get { return _Probability; }
            // Same byte storage as the prospect's Probability, so values above 255 wrap.
            set { _Probability = (byte)value; NotifyPropertyChanged("Probability"); }
        }

        [Display(Name = "Amount", ResourceType = typeof(CrmFollowUpClientText))]
        public new double Amount
        {
            get { return _Amount; }
            set { _Amount = value; NotifyPropertyChanged("Amount"); }
        }

        [StringLength(1000)]
        [Display(Name = "UserNote", ResourceType = typeof(UserNotesClientText))]
        public new string Text
        {
            get { return _Text; }
            set { _Text = value; NotifyPropertyChanged("Text"); }
        }


        [AppEnum(EnumName = "FollowUpAction", Enumtype = typeof(FollowUpAction))]
        [Display(Name = "FollowUpAction", ResourceType = typeof(CrmFollowUpClientText))]
        public new string FollowUpAction
        {
            get { return AppEnums.FollowUpAction.ToString((int)_Action); }
            set { if (value != null) { _Action = (FollowUpAction)AppEnums.FollowUpAction.IndexOf(value); NotifyPropertyChanged("FollowUpAction"); } }
        }

        /// <summary>
        /// Converted to local time for display, with DateTime.MinValue passed through unchanged as
        /// unset.
        /// </summary>
        [Display(Name = "UpdatedAt", ResourceType = typeof(DCOrderText))]
        public new DateTime UpdatedAt
        {
            get { return _UpdatedAt != DateTime.MinValue ? _UpdatedAt.ToLocalTime() : DateTime.MinValue; }
        }

        [Reporting]
        public PartnerProspectClient Prospect
        {
            get { return ClientHelper.GetRefClient<PartnerProspectClient>(CompanyId, typeof(PartnerProspect), PPRowId); }
        }

        /// <summary>
        /// Same two-step path as ResellerName, but it returns the reseller record. It is null when
        /// the prospect cannot be resolved.
        /// </summary>
        [Reporting]
        public ResellerClient PartnerRef
        {
            get
            {
                var rec = (PartnerProspect)ClientHelper.GetRef(CompanyId, typeof(PartnerProspect), PPRowId);
                return rec != null ? ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Reseller), rec._Pid) : null;
            }
        }

        public IEnumerable<UserDocsClient> Attachments { get; set; }

        public IEnumerable<UserNotesClient> Notes { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same null-checked notification as in PartnerProspectClient.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }
    }
    #endregion
}
