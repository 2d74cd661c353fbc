/*
 * Defines client-side, bindable views of the company settings and of the company's SMTP e-mail
 * setups. Each class derives from a base data record and wraps its backing fields in properties
 * whose setters store the value and then raise PropertyChanged, which lets bound editors refresh.
 * Attributes carry the metadata the client reads: Display gives the localized caption through a
 * static text class, Key marks identity, ForeignKey names the table a value refers to,
 * StringLength and Required limit input, and AppEnum ties a string property to a named list of
 * choices. Enum-like values are stored as indexes and exposed as the list's display text.
 */
using System;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.DataModel;
using Torlatec.AppEnum;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Apart from PrimaryKeyId, each property is a pass-through to a field inherited from
    /// CompanySettings. The names do not always match: PurchaseOrder is backed by _PurchaceOrder,
    /// so a rename on either side must keep the pair together. The voucher-series properties refer
    /// to NumberSerie, ZeroInvoiceItem to InvItem, ApproveSMTP to CompanySMTP, and the two GDPR
    /// join properties to Debtor and Creditor. OneVoucherForAllTM takes its caption from
    /// GLDailyJournalText, not from CompanySettingsClientText.
    /// </summary>
    public class CompanySettingsClient : CompanySettings, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Exposes the inherited CompanyId under the Key attribute, so the settings row is
        /// identified by its company. It has no setter, so it cannot be edited through binding.
        /// </summary>
        [Display(Name = "CompanyId", ResourceType = typeof(CompanyClientText))]
        [Key]
        public int PrimaryKeyId { get { return CompanyId; } }

        /// <summary>
        /// Get / Set the DebtorVoucherSerie
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        [Display(Name = "VoucherSerie", ResourceType = typeof(CompanySettingsClientText))]
        public string DebtorVoucherSerie { get { return _DebtorVoucherSerie; } set { _DebtorVoucherSerie = value; NotifyPropertyChanged("DebtorVoucherSerie"); } }

        /// <summary>
        /// Get / Set the CreditorVoucherSerie
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        [Display(Name = "VoucherSerie", ResourceType = typeof(CompanySettingsClientText))]
        public string CreditorVoucherSerie { get { return _CreditorVoucherSerie; } set { _CreditorVoucherSerie = value; NotifyPropertyChanged("CreditorVoucherSerie"); } }

        /// <summary>
        /// Get / Set the UseVoucherAsInvoice
        /// </summary>
        [Display(Name = "UseVoucherAsInvoice", ResourceType = typeof(CompanySettingsClientText))]
        public bool UseVoucherAsInvoice { get { return _UseVoucherAsInvoice; } set { _UseVoucherAsInvoice = value; NotifyPropertyChanged("UseVoucherAsInvoice"); } }

        /// <summary>
        /// Get / Set the SalesOrder
        /// </summary>
        [Display(Name = "SalesOrder", ResourceType = typeof(CompanySettingsClientText))]
        public int SalesOrder { get { return _SalesOrder; } set { _SalesOrder = value; NotifyPropertyChanged("SalesOrder"); } }


        /// <summary>
        /// Get / Set the PurchaceOrder
        /// </summary>
        [Display(Name = "PurchaseOrder", ResourceType = typeof(CompanySettingsClientText))]
        public int PurchaseOrder { get { return _PurchaceOrder; } set { _PurchaceOrder = value; NotifyPropertyChanged("PurchaseOrder"); } }

        /// <summary>
        /// Get / Set the SalesOffer
        /// </summary>
        [Display(Name = "SalesOffer", ResourceType = typeof(CompanySettingsClientText))]
        public int SalesOffer { get { return _SalesOffer; } set { _SalesOffer = value; NotifyPropertyChanged("SalesOffer"); } }

        /// <summary>
        /// Get / Set the SalesInvoice
        /// </summary>
        [Display(Name = "SalesInvoice", ResourceType = typeof(CompanySettingsClientText))]
        public int SalesInvoice { get { return _SalesInvoice; } set { _SalesInvoice = value; NotifyPropertyChanged("SalesInvoice"); } }

        /// <summary>
        /// Get / Set the PackNote
        /// </summary>
        [Display(Name = "PackNote", ResourceType = typeof(CompanySettingsClientText))]
        public int PackNote { get { return _PackNote; } set { _PackNote = value; NotifyPropertyChanged("PackNote"); } }

        /// <summary>
        /// Get / Set the ProductionOrder
        /// </summary>
        [Display(Name = "ProductionOrder", ResourceType = typeof(CompanySettingsClientText))]
        public int ProductionOrder { get { return _ProductionOrder; } set { _ProductionOrder = value; NotifyPropertyChanged("ProductionOrder"); } }

        /// <summary>
        /// Get / Set the OrgNumber
        /// </summary>
        [Display(Name = "OrgNumber", ResourceType = typeof(CompanySettingsClientText))]
        public int OrgNumber { get { return _OrgNumber; } set { _OrgNumber = value; NotifyPropertyChanged("OrgNumber"); } }

        /// <summary>
        /// Get / Set the MaxPennyDif
        /// </summary>
        [Display(Name = "MaxPennyDif", ResourceType = typeof(CompanySettingsClientText))]
        public double MaxPennyDif { get { return _MaxPennyDif; } set { _MaxPennyDif = value; NotifyPropertyChanged("MaxPennyDif"); } }

        /// <summary>
        /// Get / Set the TMJournalVoucherSerie
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        [Display(Name = "TMJournalVoucherSerie", ResourceType = typeof(CompanySettingsClientText))]
        public string TMJournalVoucherSerie { get { return _TMJournalVoucherSerie; } set { _TMJournalVoucherSerie = value; NotifyPropertyChanged("TMJournalVoucherSerie"); } }

        /// <summary>
        /// Get / Set the ProjectOrderVoucherSerie
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        [Display(Name = "ProjectOrderVoucherSerie", ResourceType = typeof(CompanySettingsClientText))]
        public string ProjectOrderVoucherSerie { get { return _ProjectOrderVoucherSerie; } set { _ProjectOrderVoucherSerie = value; NotifyPropertyChanged("ProjectOrderVoucherSerie"); } }

        /// <summary>
        /// Get / Set the ProjectDimFromTrans
        /// </summary>
        [Display(Name = "ProjectDimFromTrans", ResourceType = typeof(CompanySettingsClientText))]
        public bool ProjectDimFromTrans { get { return _ProjectDimFromTrans; } set { _ProjectDimFromTrans = value; NotifyPropertyChanged("ProjectDimFromTrans"); } }

        /// <summary>
        /// Get / Set the OneVoucherForAllTM
        /// </summary>
        [Display(Name = "OneVoucherForAll", ResourceType = typeof(GLDailyJournalText))]
        public bool OneVoucherForAllTM { get { return _OneVoucherForAllTM; } set { _OneVoucherForAllTM = value; NotifyPropertyChanged("OneVoucherForAllTM"); } }

        /// <summary>
        /// Get / Set the ZeroInvoiceItem
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(InvItem))]
        [Display(Name = "ZeroInvoiceItem", ResourceType = typeof(CompanySettingsClientText))]
        public string ZeroInvoiceItem { get { return _ZeroInvoiceItem; } set { _ZeroInvoiceItem = value; NotifyPropertyChanged("ZeroInvoiceItem"); } }

        /// <summary>
        /// Get / Set the ApproveSMTP
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(CompanySMTP))]
        [Display(Name = "ApproveSMTP", ResourceType = typeof(CompanySettingsClientText))]
        public string ApproveSMTP { get { return _ApproveSMTP; } set { _ApproveSMTP = value; NotifyPropertyChanged("ApproveSMTP"); } }

        /// <summary>
        /// Get / Set the RoundingStart
        /// </summary>
        [AppEnum(EnumName = "TMRounding")]
        [Display(Name = "RoundingStart", ResourceType = typeof(CompanySettingsClientText))]
        public string RoundingStart { get { return (AppEnums.TMRounding.ToString(_RoundingStart)); } set { if (value != null) _RoundingStart = AppEnums.TMRounding.IndexOf(value); NotifyPropertyChanged("RoundingStart"); } }

        /// <summary>
        /// Get / Set the RoundingStop
        /// </summary>
        [AppEnum(EnumName = "TMRounding")]
        [Display(Name = "RoundingStop", ResourceType = typeof(CompanySettingsClientText))]
        public string RoundingStop { get { return (AppEnums.TMRounding.ToString(_RoundingStop)); } set { if (value != null) _RoundingStop = AppEnums.TMRounding.IndexOf(value); NotifyPropertyChanged("RoundingStop"); } }

        /// <summary>
        /// Get / Set the GDPRjoinDebtor
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        [Display(Name = "GDPRjoinDebtor", ResourceType = typeof(CompanySettingsClientText))]
        public string GDPRjoinDebtor { get { return _GDPRjoinDebtor; } set { _GDPRjoinDebtor = value; NotifyPropertyChanged("GDPRjoinDebtor"); } }

        /// <summary>
        /// Get / Set the GDPRjoinCreditor
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(Creditor))]
        [Display(Name = "GDPRjoinCreditor", ResourceType = typeof(CompanySettingsClientText))]
        public string GDPRjoinCreditor { get { return _GDPRjoinCreditor; } set { _GDPRjoinCreditor = value; NotifyPropertyChanged("GDPRjoinCreditor"); } }

        /// <summary>
        /// Get / Set the GDPRYears
        /// </summary>
        [Display(Name = "GDPRYears", ResourceType = typeof(CompanySettingsClientText))]
        public int GDPRYears { get { return _GDPRYears; } set { _GDPRYears = (byte)value; NotifyPropertyChanged("GDPRYears"); } }

        /// <summary>
        /// Get / Set the AutoGDPR
        /// </summary>
        [Display(Name = "AutoGDPR", ResourceType = typeof(CompanySettingsClientText))]
        public bool AutoGDPR { get { return _AutoGDPR; } set { _AutoGDPR = value; NotifyPropertyChanged("AutoGDPR"); } }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Each property setter in this class raises this event with its own property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so code outside the class can also force a refresh of a named property.
        /// RoundingStart and RoundingStop call this even when a null value left the stored index
        /// unchanged. GDPRYears narrows its int to byte before storing, so only 0 to 255 survive
        /// unchanged; in an unchecked context 256 becomes 0.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }


    /// <summary>
    /// Edit model for one SMTP e-mail setup, labelled through the EmailSetup key; its captions come
    /// from DebtorEmailSetupClientText. Its setters notify on every assignment, including when the
    /// new value equals the old one.
    /// </summary>
    [ClientTable(LabelKey = "EmailSetup")]
    public class CompanySMTPClient : CompanySMTP, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// The setup number is the key, is required and is limited to 10 characters. The setter
        /// stores any length it is given; these limits act only where the attributes are validated.
        /// </summary>
        [StringLength(10)]
        [Display(Name = "Number", ResourceType = typeof(DebtorEmailSetupClientText))]
        [Required]
        [Key]
        public string Number { get { return this._Number; } set { this._Number = value; NotifyPropertyChanged("Number"); } }

        /// <summary>
        /// The display name is limited to 40 characters.
        /// </summary>
        [StringLength(40)]
        [Display(Name = "Name", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string Name { get { return this._Name; } set { this._Name = value; NotifyPropertyChanged("Name"); } }

        /// <summary>
        /// Stored as a Language enum but edited as the display text of the Language app enum.
        /// </summary>
        [Display(Name = "Language", ResourceType = typeof(DebtorEmailSetupClientText))]
        [AppEnum(EnumName = "Language")]
        public string Language
        {
            get { return AppEnums.Language.ToString((int)_Language); }
            set
            {
                // Null leaves the language unchanged and raises nothing. Any other text is
                // converted through its index in the list, and the change is announced even when
                // the language stays the same.
                if (value == null)
                    return;

                this._Language = (Language)AppEnums.Language.IndexOf(value);
                NotifyPropertyChanged("Language");
            }
        }

        /// <summary>
        /// The property is named Default, but its caption comes from the IsDefault label.
        /// </summary>
        [Display(Name = "IsDefault", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool Default { get { return this._Default; } set { this._Default = value; NotifyPropertyChanged("Default"); } }

        /// <summary>
        /// Host and Port are both required before the setup validates.
        /// </summary>
        [Display(Name = "Host", ResourceType = typeof(DebtorEmailSetupClientText))]
        [Required]
        public string Host { get { return this._Host; } set { this._Host = value; NotifyPropertyChanged("Host"); } }

        [Display(Name = "Port", ResourceType = typeof(DebtorEmailSetupClientText))]
        [Required]
        public int Port { get { return this._Port; } set { this._Port = value; NotifyPropertyChanged("Port"); } }

        [Display(Name = "SmtpUser", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string SmtpUser { get { return this._SmtpUser; } set { this._SmtpUser = value; NotifyPropertyChanged("SmtpUser"); } }

        /// <summary>
        /// The public name UseSSL is backed by the inherited _Ssl field.
        /// </summary>
        [Display(Name = "UseSSL", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool UseSSL { get { return this._Ssl; } set { this._Ssl = value; NotifyPropertyChanged("UseSSL"); } }


        /// <summary>
        /// Backed by _SendFrom; because the public name differs, bindings must use EmailSendFrom.
        /// </summary>
        [Display(Name = "EmailSendFrom", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string EmailSendFrom { get { return this._SendFrom; } set { this._SendFrom = value; NotifyPropertyChanged("EmailSendFrom"); } }

        /// <summary>
        /// The sender's display name is limited to 60 characters.
        /// </summary>
        [StringLength(60)]
        [Display(Name = "NameInEmail", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string NameInEmail { get { return this._NameInEmail; } set { this._NameInEmail = value; NotifyPropertyChanged("NameInEmail"); } }

        /// <summary>
        /// Bcc, CC and SendTo each allow up to 1000 characters, while ReplyTo below allows 100.
        /// </summary>
        [StringLength(1000)]
        [Display(Name = "Bcc", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string Bcc { get { return this._Bcc; } set { this._Bcc = value; NotifyPropertyChanged("Bcc"); } }

        [StringLength(1000)]
        [Display(Name = "CC", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string CC { get { return this._CC; } set { this._CC = value; NotifyPropertyChanged("CC"); } }

        [StringLength(1000)]
        [Display(Name = "SendTo", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string SendTo { get { return this._SendTo; } set { this._SendTo = value; NotifyPropertyChanged("SendTo"); } }

        [StringLength(100)]
        [Display(Name = "ReplyTo", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string ReplyTo { get { return this._ReplyTo; } set { this._ReplyTo = value; NotifyPropertyChanged("ReplyTo"); } }

        [StringLength(300)]
        [Display(Name = "Comment", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string Comment { get { return this._Comment; } set { this._Comment = value; NotifyPropertyChanged("Comment"); } }

        /// <summary>
        /// Subject is limited to 120 characters, while Body has no length limit.
        /// </summary>
        [StringLength(120)]
        [Display(Name = "EmailSubject", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string Subject { get { return this._Subject; } set { this._Subject = value; NotifyPropertyChanged("Subject"); } }

        [Display(Name = "Body", ResourceType = typeof(DebtorEmailSetupClientText))]
        public string Body { get { return this._Body; } set { this._Body = value; NotifyPropertyChanged("Body"); } }

        [Display(Name = "AddSenderToCC", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool AddSenderToCC { get { return this._AddSenderToCC; } set { this._AddSenderToCC = value; NotifyPropertyChanged("AddSenderToCC"); } }


        [Display(Name = "AllowDifferentSender", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool AllowDifferentSender { get { return this._AllowDifferentSender; } set { this._AllowDifferentSender = value; NotifyPropertyChanged("AllowDifferentSender"); } }

        [Display(Name = "RemoveSpecialSign", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool RemoveSpecialSign { get { return this._RemoveSpecialSign; } set { this._RemoveSpecialSign = value; NotifyPropertyChanged("RemoveSpecialSign"); } }

        /// <summary>
        /// No ResourceType is set, so the caption is the literal Name "Unicode" and not a localized
        /// text.
        /// </summary>
        [Display(Name = "Unicode")]
        public bool Unicode { get { return this._Unicode; } set { this._Unicode = value; NotifyPropertyChanged("Unicode"); } }


        [Display(Name = "EmployeeAsSender", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool EmployeeAsSender { get { return this._EmployeeAsSender; } set { this._EmployeeAsSender = value; NotifyPropertyChanged("EmployeeAsSender"); } }

        [Display(Name = "Html", ResourceType = typeof(DebtorEmailSetupClientText))]
        public bool Html { get { return this._Html; } set { this._Html = value; NotifyPropertyChanged("Html"); } }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected, unlike CompanySettingsClient's public version, so only this class and its
        /// subclasses can raise the event.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Custom Fields and Calculated Fields
        /// <summary>
        /// Returns the object itself, so a binding path through CalculatedFields reaches the same
        /// properties as the object.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        #endregion

        #region Navigtional Properties
        /// <summary>
        /// Looked up through Global.CompanyRef on every read; nothing is cached here.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
        #endregion
    }
}
