/*
 * Defines two streamable records: an abstract partner with bindable properties, and a record that
 * carries a byte payload linked to a partner or to a row id. Each type picks a save-format version
 * from the client API version through Version, and then writes or reads its fields in one fixed
 * order in saveFields and loadFields. Newer formats only append fields, so an older format is a
 * prefix of a newer one. Partner packs three booleans into one flag byte that is streamed raw. Its
 * property setters write the public backing fields and raise PropertyChanged, which lets bound
 * views follow edits.
 */
using System;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.ClientTools.Util;
using Torlatec.ClientTools.DataModel;
using static Torlatec.ClientTools.AppEnums;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Equality and hashing are keyed on _Pid. The flag byte backs the Blocked, ShowOnWeb and
    /// SendInvoice properties, and the versioned save and load methods must stay in step with each
    /// other.
    /// </summary>
    public abstract class Partner : IRowId, INotifyPropertyChanged
    {
        /// <summary>
        /// __PType returns this value, and ClassId adds it to 303. A subclass that overrides
        /// __PType therefore gets its own class id; for example, a type of 2 gives 305.
        /// </summary>
        const byte _PType = 0;
#pragma warning disable 414
        /// <summary>
        /// Set from the reader in loadFields, and through the CompanyId setter only while it is
        /// still 0.
        /// </summary>
        int _CompanyId;
#pragma warning restore 414
        public int _Pid, _OwnerUid;
        public int _InvoiceCompanyId;
        public int _NextInvoice;
        public int _Belongs2Pid;
        public int _Group;
        public int _Belongs2Distributor;
        public int _MasterPid;
        public string _Name, _Address1, _Address2, _City;
        public CountryCode _CountryId;
        public string _ZipCode;
        public string _Phone;
        public string _Website;
        public string _LegalIdent;
        public double _DiscountPct;
        /// <summary>
        /// Bit 1 is Blocked, bit 2 is ShowOnWeb stored inverted, and bit 4 is SendInvoice. The
        /// whole byte is written and read as-is, so any other bits survive a save and load round
        /// trip.
        /// </summary>
        byte _Flags;
        public byte _Region, _Category;
        public string _ContactPerson, _ContactEmail, _Description;
        public string _DebitorAccountIfBlank;
        public string _InvoiceMessage;
        public string _Account, _PostToJournal;

        public int RowId { get { return _Pid; } }

        /// <summary>
        /// The getter formats _Pid through NumberConvert. The setter parses the string and narrows
        /// the result to int.
        /// </summary>
        public string KeyStr { get { return NumberConvert.ToStringNull(_Pid); } set { _Pid = (int)NumberConvert.ToInt(value); } }
        public string KeyName { get { return _Name; } }
        public string PropertyOfKeyStr { get { return "Pid"; } }

        /// <summary>
        /// When the other object is a Partner with a nonzero Pid, only the Pids are compared.
        /// Otherwise this is reference equality, so two unsaved records that both have Pid 0 are
        /// equal only if they are the same instance, and null is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var t = obj as Partner;
            if (t != null && t._Pid != 0)
                return (_Pid == t._Pid);
            return this == t;
        }
        /// <summary>
        /// This is consistent with Equals for nonzero Pids. Every record with Pid 0 hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _Pid;
        }

        public virtual byte __PType()
        {
            return _PType;
        }

        /// <summary>
        /// The setter clears bit 1 and then ORs in the new value. For example, flags 6 with Blocked
        /// set to true becomes 7.
        /// </summary>
        public bool _Blocked
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }

        /// <summary>
        /// The bit is inverted, so the default flag byte of 0 means the record is shown. Setting
        /// the property to false sets bit 2: flags 0 becomes 2, and reading it back gives false.
        /// </summary>
        public bool _ShowOnWeb
        {
            get { return (_Flags & 2) == 0; }
            set { _Flags = (byte)((_Flags & ~2) | (value ? 0 : 2)); }
        }

        /// <summary>
        /// The setter clears bit 4 and then sets it when true. For example, flags 1 with
        /// SendInvoice set to true becomes 5.
        /// </summary>
        public bool _SendInvoice
        {
            get { return (_Flags & 4) != 0; }
            set { _Flags = (byte)((_Flags & ~4) | (value ? 4 : 0)); }
        }

        /// <summary>
        /// Maps the client API version to the newest Partner format that client can handle. For
        /// example, 72 gives 7 (first test it passes is &lt; 74), 84 gives 10, anything from 85 up
        /// gives 11, and anything under 52 gives 4. The results 4 to 11 are exactly the range that
        /// loadFields accepts.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 52 ? 4 : ClientAPIVersion < 60 ? 5 : ClientAPIVersion < 70 ? 6 : ClientAPIVersion < 74 ? 7 : ClientAPIVersion < 76 ? 8 : ClientAPIVersion < 84 ? 9 : ClientAPIVersion < 85 ? 10 : 11;
        }

        public int ClassId()
        {
            return 303 + (int)__PType();
        }

        /// <summary>
        /// The order of writes is the wire format. loadFields reads the same fields in the same
        /// order under the same version gates, so a field added here must be added at the same
        /// position and gate there, or every later field is misread.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_Pid);
            w.writeNum(_OwnerUid);
            Streaming.writeString(_Name, w);
            Streaming.writeString(_Address1, w);
            Streaming.writeString(_Address2, w);
            Streaming.writeString(_City, w);
            Streaming.writeString(_ZipCode, w);
            w.writeNum((byte)_CountryId);
            w.write(_Flags);
            Streaming.writeString(_Phone, w);
            Streaming.writeString(_ContactPerson, w);
            Streaming.writeString(_ContactEmail, w);
            Streaming.writeString(_Description, w);
            Streaming.writeNum(_InvoiceCompanyId, w);
            Streaming.writeNum(_NextInvoice, w);
            Streaming.writeString(_DebitorAccountIfBlank, w);
            Streaming.writeString(_InvoiceMessage, w);
            Streaming.writeMoney(_DiscountPct, w);
            Streaming.writeNum(_Belongs2Pid, w);

            // Each newer version appends its fields after those of the version before, so an older
            // format stays a prefix of a newer one.
            if (SaveVersion >= 5)
            {
                Streaming.writeString(_Website, w);
                Streaming.writeNum(_Region, w);
            }

            if (SaveVersion >= 6)
                Streaming.writeString(_LegalIdent, w);
            if (SaveVersion >= 7)
                Streaming.writeNum(_Group, w);
            if (SaveVersion >= 8)
                Streaming.writeNum(_Belongs2Distributor, w);
            if (SaveVersion >= 9) { Streaming.writeString(_Account, w); Streaming.writeString(_PostToJournal, w); }
            if (SaveVersion >= 10)
                Streaming.writeNum(_Category, w);
            if (SaveVersion >= 11)
                Streaming.writeNum(_MasterPid, w);

        }

        /// <summary>
        /// Versions outside 4 to 11 go to VersionException.Exit. Fields that the saved version does
        /// not contain are not touched, so they keep whatever value this instance already held.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 4 || SavedWithVersion > 11)
                VersionException.Exit(this, SavedWithVersion);

            // Pid has to be read before anything else, because the cache lookup below is keyed by
            // it. That lookup uses _CompanyId as it stands before it is assigned from the reader
            // further down.
            _Pid = (int)r.readNum();
            // Uses the cached record with the same company, type and Pid, or this record itself if
            // none is cached. Its current string values are passed to each readString below. The
            // cast requires the concrete subclass to be a TorlatecBaseEntity, otherwise it throws
            // InvalidCastException.
            var P = (Partner)((object)Company.GetRecordFromCache(_CompanyId, ((TorlatecBaseEntity)this).BaseEntityType(), _Pid) ?? this);
            _OwnerUid = (int)r.readNum();
            // The length limits passed here match the StringLength attributes on the properties
            // (Name 40, City 30, ZipCode 12 and so on). Keep the two in step.
            _Name = Streaming.readString(r, P._Name, 40);
            _Address1 = Streaming.readString(r, P._Address1, 40);
            _Address2 = Streaming.readString(r, P._Address2, 40);
            _City = Streaming.readString(r, P._City, 30);
            _ZipCode = Streaming.readString(r, P._ZipCode, 12);
            _CompanyId = r.CompanyId;
            // Read as a number and narrowed through byte, which mirrors saveFields writing the
            // country as a byte.
            _CountryId = (CountryCode)(byte)r.readNum();
            // The flag byte is read raw, in the same position where saveFields writes it with
            // w.write.
            _Flags = r.readByte();
            _Phone = Streaming.readString(r, P._Phone, 20);
            _ContactPerson = Streaming.readString(r, P._ContactPerson, 30);
            _ContactEmail = Streaming.readString(r, P._ContactEmail, 40);
            _Description = Streaming.readString(r, P._Description, 500);
            _InvoiceCompanyId = Streaming.readNum32Null(r);
            _NextInvoice = Streaming.readNum32Null(r);
            _DebitorAccountIfBlank = Streaming.readString(r, P._DebitorAccountIfBlank, 20);
            _InvoiceMessage = Streaming.readString(r, P._InvoiceMessage, 30);
            _DiscountPct = Streaming.readMoney16Null(r);
            _Belongs2Pid = Streaming.readNum32Null(r);
            // These version gates mirror the ones in saveFields exactly.
            if (SavedWithVersion >= 5)
            {
                _Website = Streaming.readString(r, P._Website, 100);
                _Region = Streaming.readByteNull(r);
            }
            if (SavedWithVersion >= 6)
                _LegalIdent = Streaming.readString(r, P._LegalIdent, 20);
            if (SavedWithVersion >= 7)
                _Group = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 8)
                _Belongs2Distributor = Streaming.readNum32Null(r);
            if (SavedWithVersion >= 9) { _Account = Streaming.readString(r, P._Account, 20); _PostToJournal = Streaming.readString(r, P._PostToJournal, 10); }
            if (SavedWithVersion >= 10)
                _Category = Streaming.readByteNull(r);
            if (SavedWithVersion >= 11)
                _MasterPid = Streaming.readNum32Null(r);
        }

        /// <summary>
        /// None of these four members is streamed. HasNotes and HasDocs always report false and
        /// ignore assignments.
        /// </summary>
        public DateTime UpdatedAt { get; set; }
        public bool HasNotes { get { return false; } set { } }
        public bool HasDocs { get { return false; } set { } }
        public object Attachment { get; set; }

        /// <summary>
        /// Only the first nonzero assignment takes effect; later ones are ignored. loadFields
        /// bypasses this guard by writing the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        /// <summary>
        /// This is read-only. Id is the writable counterpart and raises a change notification.
        /// </summary>
        public int Pid { get { return _Pid; } }

        /// <summary>
        /// Gets or sets the Pid.
        /// </summary>
        /// <value>Pid.</value>
        [Display(Name = "UniqueId", ResourceType = typeof(DCAccountText)), Key]
        public int Id
        {
            get
            {
                return _Pid;
            }
            set
            {
                // Changing the Pid also changes what Equals and GetHashCode return, so the record
                // must not be re-keyed while it sits in a hashed collection.
                _Pid = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets the LegalIdent.
        /// </summary>
        /// <value>LegalIdent.</value>
        [StringLength(20)]
        [Display(Name = "CompanyRegNo", ResourceType = typeof(DCAccountText))]
        public string CompanyRegNo
        {
            get
            {
                return _LegalIdent;
            }
            set
            {
                _LegalIdent = value;
                NotifyPropertyChanged("CompanyRegNo");
            }
        }

        /// <summary>
        /// Gets or sets the Partner's name.
        /// </summary>
        /// <value>Name.</value>
        [StringLength(40)]
        [Display(Name = "Name", ResourceType = typeof(GLTableText)), Key, Required]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the Partner's address.
        /// </summary>
        /// <value>Address1.</value>
        [StringLength(40)]
        [Display(Name = "Address1", ResourceType = typeof(DCAccountText))]
        public string Address1
        {
            get
            {
                return _Address1;
            }
            set
            {
                _Address1 = value;
                NotifyPropertyChanged("Address1");
            }
        }

        /// <summary>
        /// Gets or sets the Partner's address.
        /// </summary>
        /// <value>Address2.</value>
        [StringLength(40)]
        [Display(Name = "Address2", ResourceType = typeof(DCAccountText))]
        public string Address2
        {
            get
            {
                return _Address2;
            }
            set
            {
                _Address2 = value;
                NotifyPropertyChanged("Address2");
            }
        }

        /// <summary>
        /// Gets or sets the Parner ZipCode.
        /// </summary>
        /// <value>ZipCode.</value>
        [StringLength(12)]
        [Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public string ZipCode
        {
            get
            {
                return _ZipCode;
            }
            set
            {
                // If the value is unchanged, the setter returns without raising an event. Most
                // other setters here raise PropertyChanged even when the value is the same.
                if (_ZipCode == value) return;
                _ZipCode = value;
                NotifyPropertyChanged("ZipCode");
            }
        }

        /// <summary>
        /// Gets or sets the Partner City.
        /// </summary>
        /// <value>City.</value>
        [StringLength(30)]
        [Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                _City = value;
                NotifyPropertyChanged("City");
            }
        }

        /// <summary>
        /// Gets or sets the CountryCode.
        /// </summary>
        /// <value>CountryId.</value>
        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public CountryCode Country
        {
            get
            {
                return _CountryId;
            }
            set
            {
                _CountryId = value;
                // CountryName is derived from the same field, so both names are raised to refresh
                // any bound views of either one.
                NotifyPropertyChanged("Country");
                NotifyPropertyChanged("CountryName");
            }
        }

        /// <summary>
        /// Gets or sets the Country Name.
        /// </summary>
        /// <value>CountryName.</value>
        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            get
            {
                // This is computed from the country code on each read; no name is stored.
                return UtilFunctions.CountryName(_CountryId);
            }
            set
            {
                // The current code is passed to SetCountry along with the name. Only CountryName
                // is raised here, not Country.
                _CountryId = UtilFunctions.SetCountry(value, _CountryId);
                NotifyPropertyChanged("CountryName");
            }
        }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        /// <value>Description.</value>
        [StringLength(500), Display(Name = "Description", ResourceType = typeof(UserClientText))]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the Phone.
        /// </summary>
        /// <value>Phone.</value>
        [StringLength(20)]
        [Display(Name = "Phone", ResourceType = typeof(DCAccountText))]
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                _Phone = value;
                NotifyPropertyChanged("Phone");
            }
        }

        /// <summary>
        /// Gets or sets the contact email.
        /// </summary>
        /// <value>ContactEmail.</value>
        [StringLength(40)]
        [Display(Name = "Email", ResourceType = typeof(UserClientText))]
        public string ContactEmail
        {
            get
            {
                return _ContactEmail;
            }
            set
            {
                _ContactEmail = value;
                NotifyPropertyChanged("ContactEmail");
            }
        }

        /// <summary>
        /// Gets or sets the contact person.
        /// </summary>
        /// <value>ContactPerson.</value>
        [StringLength(30)]
        [Display(Name = "Contact", ResourceType = typeof(UserClientText))]
        public string ContactPerson
        {
            get
            {
                return _ContactPerson;
            }
            set
            {
                _ContactPerson = value;
                NotifyPropertyChanged("ContactPerson");
            }
        }

        /// <summary>
        /// Gets or sets the DiscountPct.
        /// </summary>
        /// <value>DiscountPct.</value>
        [Display(Name = "DiscountPct", ResourceType = typeof(DCOrderText))]
        public double DiscountPct
        {
            get
            {
                return _DiscountPct;
            }
            set
            {
                // The comparison is exact on double, so only an identical value skips the change
                // event.
                if (_DiscountPct == value) return;
                _DiscountPct = value;
                NotifyPropertyChanged("DiscountPct");
            }
        }

        /// <summary>
        /// Gets or sets the Account (GLAccount).
        /// </summary>
        /// <value>Account.</value>
        [StringLength(20)]
        [Display(Name = "Account", ResourceType = typeof(GLTableText))]
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
                NotifyPropertyChanged("Account");
            }
        }

        /// <summary>
        /// Gets or sets the distributor Invoice CompanyId
        /// </summary>
        /// <value>Company Id.</value>
        [Display(Name = "InvoiceCompanyId", ResourceType = typeof(DCAccountText))]
        public int InvoiceCompanyId
        {
            get
            {
                return _InvoiceCompanyId;
            }
            set
            {
                _InvoiceCompanyId = value;
                NotifyPropertyChanged("InvoiceCompanyId");
            }
        }

        /// <summary>
        /// Gets or sets the Blocked (_Blocked).
        /// </summary>
        /// <value>Blocked.</value>
        [Display(Name = "Blocked", ResourceType = typeof(NumberSerieText))]
        public bool Blocked
        {
            get
            {
                return _Blocked;
            }
            set
            {
                // Writes through the flag bit, which means the change is persisted with the flag
                // byte.
                _Blocked = value;
                NotifyPropertyChanged("Blocked");
            }
        }

        /// <summary>
        /// Gets or sets the Next Invoice.
        /// </summary>
        /// <value>NextInvoice.</value>
        [Display(Name = "NextInvoice", ResourceType = typeof(DCAccountText))]
        public int NextInvoice
        {
            get
            {
                return _NextInvoice;
            }
            set
            {
                _NextInvoice = value;
                NotifyPropertyChanged("NextInvoice");
            }
        }

        /// <summary>
        /// Gets or sets the DebitorAccountIfBlank.
        /// </summary>
        /// <value>DebitorAccountIfBlank.</value>
        [Display(Name = "DebitorAccountIfBlank", ResourceType = typeof(DCAccountText))]
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        public string DebitorAccountIfBlank
        {
            get
            {
                return _DebitorAccountIfBlank;
            }
            set
            {
                _DebitorAccountIfBlank = value;
                NotifyPropertyChanged("DebitorAccountIfBlank");
            }
        }

        /// <summary>
        /// Gets or sets the InvoiceMessage.
        /// </summary>
        /// <value>InvoiceMessage.</value>
        [StringLength(30)]
        [Display(Name = "InvoiceMessage", ResourceType = typeof(DCAccountText))]
        public string InvoiceMessage
        {
            get
            {
                return _InvoiceMessage;
            }
            set
            {
                _InvoiceMessage = value;
                NotifyPropertyChanged("InvoiceMessage");
            }
        }


        /// <summary>
        /// Gets or sets the details show on web page.
        /// </summary>
        /// <value>ShowOnWeb.</value>
        [Display(Name = "ShowOnWeb", ResourceType = typeof(UserClientText))]
        public bool ShowOnWeb
        {
            get
            {
                return _ShowOnWeb;
            }
            set
            {
                // Goes through the inverted bit, so setting true clears bit 2.
                _ShowOnWeb = value;
                NotifyPropertyChanged("ShowOnWeb");
            }
        }


        /// <summary>
        /// Gets or sets the Website.
        /// </summary>
        /// <value>Website.</value>
        [StringLength(100)]
        [Display(Name = "Website")]
        public string Website
        {
            get
            {
                return _Website;
            }
            set
            {
                _Website = value;
                NotifyPropertyChanged("Website");
            }
        }

        /// <summary>
        /// Gets or sets the Region.
        /// </summary>
        /// <value>Region.</value>
        [Display(Name = "Region", ResourceType = typeof(SubscriptionClientText))]
        public PartnerRegion Region
        {
            get
            {
                // Stored as a byte. The setter narrows the enum value to byte, and it is streamed
                // as a byte.
                return (PartnerRegion)_Region;
            }
            set
            {
                _Region = (byte)value;
                NotifyPropertyChanged("Region");
            }
        }


        /// <summary>
        /// Gets or sets the Group.
        /// </summary>
        /// <value>Group.</value>
        [Display(Name = "Group", ResourceType = typeof(DCAccountText))]
        public int Group
        {
            get
            {
                return _Group;
            }
            set
            {
                _Group = value;
                NotifyPropertyChanged("Group");
            }
        }

        /// <summary>
        /// Gets or sets the PostToJournal.
        /// </summary>
        /// <value>PostToJournal.</value>
        [StringLength(10)]
        [Display(Name = "Journal", ResourceType = typeof(DCAccountText))]
        public string PostToJournal
        {
            get
            {
                return _PostToJournal;
            }
            set
            {
                _PostToJournal = value;
                NotifyPropertyChanged("PostToJournal");
            }
        }

        /// <summary>
        /// Gets or sets the Category.
        /// </summary>
        /// <value>Category.</value>
        [AppEnum(EnumName = "PartnerCat"), Display(Name = "Category", ResourceType = typeof(UserClientText))]
        public string Category
        {
            get
            {
                // _Category holds an index into PartnerCat, and the getter turns that index back
                // into its string.
                return PartnerCat.ToString(_Category);
            }
            set
            {
                // A null assignment is ignored and raises no event. Any other string is stored as
                // its PartnerCat index narrowed to a byte.
                if (value == null)
                    return;
                _Category = (byte)PartnerCat.IndexOf(value);
                NotifyPropertyChanged("Category");
            }
        }

        /// <summary>
        /// Gets or sets whether invoices are sent.
        /// </summary>
        /// <value>SendInvoice.</value>
        [Display(Name = "SendInvoice", ResourceType = typeof(UserClientText))]
        public bool SendInvoice
        {
            get
            {
                return _SendInvoice;
            }
            set
            {
                _SendInvoice = value;
                NotifyPropertyChanged("SendInvoice");
            }
        }

        /// <summary>
        /// Marks the event's backing field so that subscribed handlers are not serialized with the
        /// record.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers this does nothing. Otherwise each handler receives this record and
        /// the given property name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets or sets the Calculated Fields.
        /// </summary>
        public object CalculatedFields
        {
            // Returns the record itself, so calculated fields are looked up on the same instance.
            get { return this; }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }

        /// <summary>
        /// These three collections are not streamed and stay null unless a caller assigns them.
        /// </summary>
        public IEnumerable<SubscriptionClient> Subscriptions { get; set; }
        public IEnumerable<SubscriptionInvoiceClient> Invoices { get; set; }
        public IEnumerable<SubscriptionInvoiceLineClient> InvoiceLines { get; set; }
        
    }

    /// <summary>
    /// Carries a byte payload and its descriptive fields. The record links either to a Partner
    /// through _Pid or to a row id taken from a UserPlugin, and equality and hashing are keyed on
    /// _RowId.
    /// </summary>
    public class PartnerDLL : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public byte _LoadedDLL;
        public byte[] _Data;
        private int _CompanyId, _RowId;
        private int _Pid;
        public DateTime _Updated;
        public string _Name, _Comment;
        public byte _DLLType;
        public Int16 _VersionDLL1, _VersionDLL2;
        byte _Flags;

        /// <summary>
        /// A master counts as set when either link is nonzero.
        /// </summary>
        public bool MasterIsSet() { return _Pid != 0 || _RowId != 0; }
        public Type GetMaster() { return typeof(Partner); }

        /// <summary>
        /// A Partner master copies its Pid and returns. A UserPlugin master sets _RowId from
        /// PartnerDLLRowId via Util.Value. Any other type leaves both links unchanged. Setting
        /// _RowId also changes this record's equality key.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            var master = MasterEntity as Partner;
            if (master != null) { _Pid = master.Pid; return; }
            var userPlugin = MasterEntity as UserPlugin;
            if (userPlugin != null)
                _RowId = Util.Value(userPlugin.PartnerDLLRowId);
        }

        /// <summary>
        /// Bit 1 of _Flags, cleared and then set in the same way as in Partner.
        /// </summary>
        public bool _Disable
        {
            get { return (_Flags & 1) != 0; }
            set { _Flags = (byte)((_Flags & ~1) | (value ? 1 : 0)); }
        }

        public Type BaseEntityType() { return typeof(PartnerDLL); }

        /// <summary>
        /// When either side has a nonzero _RowId, the row ids decide; for example, 0 against 5
        /// gives false. When both are 0, only the same instance is equal, and null never is.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var dll = obj as PartnerDLL;
            if (dll != null)
            {
                if (dll._RowId != 0 || _RowId != 0)
                    return _RowId == dll._RowId;
            }
            return this == dll;
        }
        public override int GetHashCode() { return _RowId; }

        /// <summary>
        /// Client API versions below 64 get format 1, 64 to 80 get format 2, and 81 and above get
        /// format 3. loadFields accepts exactly 1 to 3.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            return ClientAPIVersion < 64 ? 1 : ClientAPIVersion < 81 ? 2 : 3;
        }

        public int ClassId()
        {
            return 153;
        }

        /// <summary>
        /// The payload bytes always come last, after any version-gated fields, and loadFields reads
        /// them last too. Format 2 writes a zero placeholder ahead of the comment.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.writeNum(_Pid);
            w.write(_Flags);
            w.write(_DLLType);
            StreamingManager.writeSmallDateTime(_Updated, w);
            Streaming.writeString(_Name, w);
            if (SaveVersion >= 2)
            {
                w.writeByte0();
                Streaming.writeString(_Comment, w);
            }
            if (SaveVersion >= 3)
            {
                w.write(_LoadedDLL);
                w.writeNum(_VersionDLL1);
                w.writeNum(_VersionDLL2);
            }
            StreamingManager.writeBytes(_Data, w);
        }

        /// <summary>
        /// Unlike Partner, there is no cache lookup here. Strings are read with fixed maximum
        /// lengths, and fields absent from older formats keep their previous values.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 3)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Pid = (int)r.readNum();
            _Flags = r.readByte();
            _DLLType = r.readByte();
            _Updated = StreamingManager.readSmallDateTime(r);
            _Name = r.readString(50);
            if (SavedWithVersion >= 2)
            {
                // Consumes the placeholder that saveFields writes ahead of the comment; its value
                // is not kept.
                r.readNum();
                _Comment = r.readString(200);
            }
            if (SavedWithVersion >= 3)
            {
                _LoadedDLL = r.readByte();
                _VersionDLL1 = (Int16)r.readNum();
                _VersionDLL2 = (Int16)r.readNum();
            }
            _Data = StreamingManager.readBytes(r);
        }


        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        /// <summary>
        /// The setter is unguarded, and it changes the key that Equals and GetHashCode use.
        /// </summary>
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public int Pid { get { return _Pid; } }
    }
}
