/*
 * Binds a CRM prospect record to the client UI and to reports. Each public property wraps an
 * inherited field and raises PropertyChanged with its own name when set. Its DataAnnotations
 * attributes take Display captions from the named text classes and cap input length through
 * StringLength. Several properties are computed views rather than stored values: the Ref
 * properties and GroupName resolve keys through ClientHelper, CountryName reads the country enum
 * through UtilFunctions, the enum-backed strings convert through AppEnums, and Interests and
 * Products convert masks through CrmMember. All of these pass CompanyId, so their results depend
 * on the record's company.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// EmployeeRef, DebtorGroup and CrmGroupRef are resolved on each read by
    /// ClientHelper.GetRefClient from CompanyId, the table type and a stored key. DebtorGroup uses
    /// the _DebGroup key while CrmGroupRef uses _Group, so the two return different groups.
    /// </summary>
    [ClientTable(LabelKey = "CrmProspects")]
    public class CrmProspectClient : CrmProspect, INotifyPropertyChanged
    {
        #region Local references

        /// <summary>
        /// Get a reference to employee.
        /// </summary>
        [Reporting]
        public EmployeeClient EmployeeRef { get { return ClientHelper.GetRefClient<EmployeeClient>(CompanyId, typeof(Employee), _Employee); } }

        /// <summary>
        /// Get a reference to Group.
        /// </summary>
        [Reporting]
        public DebtorGroupClient DebtorGroup { get { return ClientHelper.GetRefClient<DebtorGroupClient>(CompanyId, typeof(DebtorGroup), _DebGroup); } }

        /// <summary>
        /// Get a reference to Groups
        /// </summary>
        [Reporting]
        public CrmGroupClient CrmGroupRef { get { return ClientHelper.GetRefClient<CrmGroupClient>(CompanyId, typeof(CrmGroup), _Group); } }

        #endregion

        #region Properties

        /// <summary>
        /// SeqNumber is the key and is stored in _RowId. Its caption comes from DCAccountText,
        /// which is shared with account fields.
        /// </summary>
        [Display(Name = "SeqNumber", ResourceType = typeof(DCAccountText))]
        [Key]
        public int SeqNumber { get { return _RowId; } set { _RowId = value; NotifyPropertyChanged("SeqNumber"); } }

        /// <summary>
        /// Gets or sets Group.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(CrmGroup))]
        [Display(Name = "Group", ResourceType = typeof(DCGroupText))]
        public string Group
        {
            get { return _Group; }
            // Stores the CrmGroup key. GroupName and CrmGroupRef have no fields of their own and
            // read this same _Group value on each access.
            set { _Group = value; NotifyPropertyChanged("Group"); }
        }

        /// <summary>
        /// Get name of Group.
        /// </summary>
        [NoSQL]
        [Display(Name = "GroupName", ResourceType = typeof(DCOrderGroupText))]
        public string GroupName => ClientHelper.GetName(CompanyId, typeof(CrmGroup), _Group);

        /// <summary>
        /// Gets or sets name.
        /// </summary>
        [StringLength(60)]
        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        /// <summary>
        /// Gets or sets Address1.
        /// </summary>
        [StringLength(60)]
        [Display(Name = "Address1", ResourceType = typeof(DCAccountText))]
        public string Address1
        {
            // Address1 to Address3 are each limited to 60 characters. City below carries no
            // StringLength, so these attributes do not check its length.
            get { return _Address1; }
            set { _Address1 = value; NotifyPropertyChanged("Address1"); }
        }

        /// <summary>
        /// Gets or sets Address2.
        /// </summary>
        [StringLength(60)]
        [Display(Name = "Address2", ResourceType = typeof(DCAccountText))]
        public string Address2
        {
            get { return _Address2; }
            set { _Address2 = value; NotifyPropertyChanged("Address2"); }
        }

        /// <summary>
        /// Gets or sets Address3.
        /// </summary>
        [StringLength(60)]
        [Display(Name = "Address3", ResourceType = typeof(DCAccountText))]
        public string Address3
        {
            get { return _Address3; }
            set { _Address3 = value; NotifyPropertyChanged("Address3"); }
        }

        /// <summary>
        /// Gets or sets city.
        /// </summary>
        [Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public string City
        {
            get { return _City; }
            set { _City = value; NotifyPropertyChanged("City"); }
        }

        /// <summary>
        /// Gets or sets zipcode.
        /// </summary>
        [StringLength(12)]
        [Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public string ZipCode
        {
            get { return _ZipCode; }
            // Unlike most setters here, an equal value returns early, so writing the same zip code
            // again raises no event.
            set { if (_ZipCode == value) return; _ZipCode = value; NotifyPropertyChanged("ZipCode"); }
        }

        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public CountryCode Country
        {
            get { return _Country; }
            // CountryName is computed from _Country, so both names are raised and bindings to
            // either one refresh.
            set { _Country = value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); }
        }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            get { return UtilFunctions.CountryName(_Country); }
            // Turns the typed name into a CountryCode through UtilFunctions.SetCountry, passing
            // the current code as the second argument; the result replaces _Country.
            set { _Country = UtilFunctions.SetCountry(value, _Country); NotifyPropertyChanged("CountryName"); }
        }

        /// <summary>
        /// Gets or sets CompanyRegNo.
        /// </summary>
        [StringLength(20)]
        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText))]
        public string CompanyRegNo
        {
            get { return _LegalIdent; }
            set { _LegalIdent = value; NotifyPropertyChanged("CompanyRegNo"); }
        }

        /// <summary>
        /// The AppEnum attribute names the same Currencies list that the getter and setter index
        /// into.
        /// </summary>
        [AppEnum(EnumName = "Currencies")]
        [Display(Name = "Currency", ResourceType = typeof(DCAccountText))]
        public string Currency
        {
            // Shows the enum as text by using its numeric value as an index into
            // AppEnums.Currencies.
            get { return AppEnums.Currencies.ToString((int)_Currency); }
            set
            {
                // A null assignment is ignored and leaves the currency unchanged.
                if (value == null)
                    return;
                // Maps the name back to its list index and casts that to the enum. The event fires
                // only when the resulting value differs from the stored one.
                var temp = (Currencies)AppEnums.Currencies.IndexOf(value);
                if (temp != _Currency)
                {
                    _Currency = temp;
                    NotifyPropertyChanged("Currency");
                }
            }
        }

        /// <summary>
        /// Gets or sets phone.
        /// </summary>
        [StringLength(20)]
        [Display(Name = "Phone", ResourceType = typeof(DCAccountText))]
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; NotifyPropertyChanged("Phone"); }
        }

        [AppEnum(EnumName = "VatZones")]
        [Display(Name = "VatZone", ResourceType = typeof(DCAccountText))]
        public string VatZone
        {
            get { return AppEnums.VatZones.ToString((int)_VatZone); }
            // Uses the same name-to-index mapping as Currency but has no change check: null is
            // ignored, and any other value raises VatZone.
            set { if (value == null) return; _VatZone = (VatZones)AppEnums.VatZones.IndexOf(value); NotifyPropertyChanged("VatZone"); }
        }

        /// <summary>
        /// As a byte, PriceGroup is limited by its type to 0 through 255.
        /// </summary>
        [Display(Name = "PriceGroup", ResourceType = typeof(DCAccountText))]
        public byte PriceGroup
        {
            get { return _PriceGroup; }
            set { _PriceGroup = value; NotifyPropertyChanged("PriceGroup"); }
        }

        /// <summary>
        /// Gets or sets price list.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(DebtorPriceList))]
        [Display(Name = "PriceList", ResourceType = typeof(InvPriceListClientText))]
        public string PriceList
        {
            get { return _PriceList; }
            set { _PriceList = value; NotifyPropertyChanged("PriceList"); }
        }

        /// <summary>
        /// Gets or sets ItemNameGroup.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvItemNameGroup))]
        [Display(Name = "ItemNameGroup", ResourceType = typeof(DCAccountText))]
        public string ItemNameGroup
        {
            get { return _ItemNameGroup; }
            set { _ItemNameGroup = value; NotifyPropertyChanged("ItemNameGroup"); }
        }

        /// <summary>
        /// Gets or sets LayoutGroup.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(DebtorLayoutGroup))]
        [Display(Name = "LayoutGroup", ResourceType = typeof(DCAccountText))]
        public string LayoutGroup
        {
            get { return _LayoutGroup; }
            set { _LayoutGroup = value; NotifyPropertyChanged("LayoutGroup"); }
        }

        [Display(Name = "Blocked", ResourceType = typeof(DCAccountText))]
        public bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; NotifyPropertyChanged("Blocked"); }
        }

        /// <summary>
        /// Gets or sets Dimension1.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1
        {
            // Dimension1 to Dimension5 each write the matching _Dim field and raise their own
            // name. Each ForeignKey ties the property to the matching GLDimType table.
            get { return _Dim1; }
            set { _Dim1 = value; NotifyPropertyChanged("Dimension1"); }
        }

        /// <summary>
        /// Gets or sets Dimension2.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2
        {
            get { return _Dim2; }
            set { _Dim2 = value; NotifyPropertyChanged("Dimension2"); }
        }

        /// <summary>
        /// Gets or sets Dimension3.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3
        {
            get { return _Dim3; }
            set { _Dim3 = value; NotifyPropertyChanged("Dimension3"); }
        }

        /// <summary>
        /// Gets or sets Dimension4.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4
        {
            get { return _Dim4; }
            set { _Dim4 = value; NotifyPropertyChanged("Dimension4"); }
        }

        /// <summary>
        /// Gets or sets Dimension5.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5
        {
            get { return _Dim5; }
            set { _Dim5 = value; NotifyPropertyChanged("Dimension5"); }
        }

        [AppEnum(EnumName = "Language")]
        [Display(Name = "Language", ResourceType = typeof(UserClientText))]
        public string UserLanguage
        {
            // The property name UserLanguage differs from its field _Language; the event uses the
            // property name. The text form is an index into AppEnums.Language.
            get { return AppEnums.Language.ToString((int)_Language); }
            // A null assignment is ignored; any other value raises UserLanguage.
            set { if (value == null) return; _Language = (Language)AppEnums.Language.IndexOf(value); NotifyPropertyChanged("UserLanguage"); }
        }

        [StringLength(60)]
        [Display(Name = "ContactEmail", ResourceType = typeof(DCAccountText))]
        public string ContactEmail
        {
            get { return _ContactEmail; }
            set { _ContactEmail = value; NotifyPropertyChanged("ContactEmail"); }
        }

        [StringLength(60)]
        [Display(Name = "InvoiceEmail", ResourceType = typeof(DCAccountText))]
        public string InvoiceEmail
        {
            get { return _InvoiceEmail; }
            set { _InvoiceEmail = value; NotifyPropertyChanged("InvoiceEmail"); }
        }

        [StringLength(30)]
        [Display(Name = "ContactPerson", ResourceType = typeof(DCAccountText))]
        public string ContactPerson
        {
            get { return _ContactPerson; }
            set { _ContactPerson = value; NotifyPropertyChanged("ContactPerson"); }
        }

        /// <summary>
        /// Holds the key that EmployeeRef resolves through ClientHelper.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Employee))]
        [Display(Name = "Employee", ResourceType = typeof(EmployeeText))]
        public string Employee
        {
            get { return _Employee; }
            set { _Employee = value; NotifyPropertyChanged("Employee"); }
        }

        [Display(Name = "EAN", ResourceType = typeof(DCAccountText))]
        public string EAN
        {
            get { return _EAN; }
            set { _EAN = value; NotifyPropertyChanged("EAN"); }
        }

        [Display(Name = "Interests", ResourceType = typeof(DCAccountText))]
        public string Interests
        {
             // On every read, CrmMember.GetMemberMask turns the stored _Interests value into its
             // text form, checked against the CrmInterest table of this company.
             get { return CrmMember.GetMemberMask(CompanyId, _Interests, typeof(CrmInterest)); }
             // The setter converts the text back through SetMemberMask, so the stored value is the
             // converted result, not the text that was assigned.
             set { _Interests = CrmMember.SetMemberMask(CompanyId, value, typeof(CrmInterest)); NotifyPropertyChanged("Interests"); }
        }

        [Display(Name = "Products", ResourceType = typeof(DCAccountText))]
        public string Products
        {
            // Same conversion as Interests, using the CrmProduct table and the _Products field.
            get { return CrmMember.GetMemberMask(CompanyId, _Products, typeof(CrmProduct)); }
            set { _Products = CrmMember.SetMemberMask(CompanyId, value, typeof(CrmProduct)); NotifyPropertyChanged("Products"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(DebtorGroup))]
        [Display(Name = "DebGroup", ResourceType = typeof(DCGroupText))]
        public string DebGroup
        {
            // Holds the debtor group key that DebtorGroup resolves. It is separate from Group,
            // which holds a CRM group key.
            get { return _DebGroup; }
            set { _DebGroup = value; NotifyPropertyChanged("DebGroup"); }
        }

        [StringLength(20)]
        [Display(Name = "MobilPhone", ResourceType = typeof(DCAccountText))]
        public string MobilPhone
        {
            get { return _MobilPhone; }
            set { _MobilPhone = value; NotifyPropertyChanged("MobilPhone"); }
        }

        /// <summary>
        /// Gets or sets the WWW path
        /// </summary>
        [StringLength(60)]
        [Display(Name = "WWW")]
        public string Www
        {
            // With no ResourceType, the Display name "WWW" is used as written rather than looked
            // up.
            get { return _Www; }
            set { _Www = value; NotifyPropertyChanged("Www"); }
        }
        #endregion

        /// <summary>
        /// Fields for documents.
        /// </summary>
        public IEnumerable<UserDocsClient> Attachments { get; set; }

        /// <summary>
        /// Fields for postit.
        /// </summary>
        public IEnumerable<UserNotesClient> Notes { get; set; }

        /// <summary>
        /// Fields for Contacts.
        /// </summary>
        public IEnumerable<ContactClient> Contacts { get; set; }

        /// <summary>
        /// Fields for activity/aftaler.
        /// </summary>
        public IEnumerable<CrmFollowUpClient> Activities { get; set; }
        /// <summary>
        /// Raised by every notifying setter. Attachments, Notes, Contacts and Activities are
        /// auto-properties and never raise it when replaced.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns this same instance, so reading through it reaches the live values, including
        /// computed ones such as GroupName and CountryName.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Resolves the owning company through Global.CompanyRef on each read, keyed by CompanyId.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
