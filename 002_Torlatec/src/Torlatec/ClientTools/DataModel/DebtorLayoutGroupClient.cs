/*
 * Wraps the DebtorLayoutGroup record for client-side editing and binding. Each property below
 * reads and writes an inherited underscore field, then raises PropertyChanged under its own name,
 * so a bound view refreshes after every assignment. The attributes carry the metadata that a grid
 * or form reads: display labels resolved through resource text classes, maximum lengths, a
 * required name, and foreign keys into the company document layout table. CompanyRef adds a
 * computed link from the group's CompanyId to its company for reports.
 */
using Torlatec.DataModel;
using Torlatec.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The properties are redeclared with new rather than overridden, so the notifying setters run
    /// only when the object is reached through this type. A direct write to an underscore field
    /// raises no event.
    /// </summary>
    [ClientTable(LabelKey = "DebtorLayoutGroups")]
    public class DebtorLayoutGroupClient : DebtorLayoutGroup, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// StringLength and Required are checked only when a DataAnnotations validator runs over
        /// the object. The setter itself stores any value, including null or a string longer than
        /// 30 characters, and still raises the event.
        /// </summary>
        [StringLengthAttribute(30)]
        [DisplayAttribute(Name = "Name", ResourceType = typeof(LayoutGroupClientText))]
        [Required]
        public new string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        /// <summary>
        /// The Rep properties carry no ForeignKey attribute, so nothing here ties their values to
        /// CompanyDocumentLayout rows, unlike Invoice through Offer below.
        /// </summary>
        [DisplayAttribute(Name = "StatementRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string StatementRep { get { return _StatementRep; } set { _StatementRep = value; NotifyPropertyChanged("StatementRep"); } }
        [DisplayAttribute(Name = "StatementCurRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string StatementCurRep { get { return _StatementCurRep; } set { _StatementCurRep = value; NotifyPropertyChanged("StatementCurRep"); } }
        [DisplayAttribute(Name = "CollectionRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string CollectionRep { get { return _CollectionRep; } set { _CollectionRep = value; NotifyPropertyChanged("CollectionRep"); } }
        [DisplayAttribute(Name = "CollectionCurRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string CollectionCurRep { get { return _CollectionCurRep; } set { _CollectionCurRep = value; NotifyPropertyChanged("CollectionCurRep"); } }
        [DisplayAttribute(Name = "InterestNoteRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string InterestNoteRep { get { return _InterestNoteRep; } set { _InterestNoteRep = value; NotifyPropertyChanged("InterestNoteRep"); } }
        [DisplayAttribute(Name = "InterestNoteCurRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string InterestNoteCurRep { get { return _InterestNoteCurRep; } set { _InterestNoteCurRep = value; NotifyPropertyChanged("InterestNoteCurRep"); } }
        [DisplayAttribute(Name = "InvoiceRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string InvoiceRep { get { return _InvoiceRep; } set { _InvoiceRep = value; NotifyPropertyChanged("InvoiceRep"); } }
        [DisplayAttribute(Name = "CreditnoteRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string CreditnoteRep { get { return _CreditnoteRep; } set { _CreditnoteRep = value; NotifyPropertyChanged("CreditnoteRep"); } }
        [DisplayAttribute(Name = "PacknoteRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string PacknoteRep { get { return _PacknoteRep; } set { _PacknoteRep = value; NotifyPropertyChanged("PacknoteRep"); } }
        [DisplayAttribute(Name = "OrderConfirmationRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string OrderConfirmationRep { get { return _OrderConfirmationRep; } set { _OrderConfirmationRep = value; NotifyPropertyChanged("OrderConfirmationRep"); } }
        [DisplayAttribute(Name = "OfferRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string OfferRep { get { return _OfferRep; } set { _OfferRep = value; NotifyPropertyChanged("OfferRep"); } }
        /// <summary>
        /// The display key SalesPickingListRep differs from the property name, so the label comes
        /// from that resource entry while the notification uses PickingListRep.
        /// </summary>
        [DisplayAttribute(Name = "SalesPickingListRep", ResourceType = typeof(LayoutGroupClientText))]
        public new string PickingListRep { get { return _PickingListRep; } set { _PickingListRep = value; NotifyPropertyChanged("PickingListRep"); } }

        /// <summary>
        /// Invoice, Creditnote, Packnote, OrderConfirmation and Offer are each marked as foreign
        /// keys into CompanyDocumentLayout. The setter itself does not check that a matching row
        /// exists.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(CompanyDocumentLayout))]
        [DisplayAttribute(Name = "Invoice", ResourceType = typeof(LayoutGroupClientText))]
        public new string Invoice { get { return _Invoice; } set { _Invoice = value; NotifyPropertyChanged("Invoice"); } }
        [ForeignKey(ForeignKeyTable = typeof(CompanyDocumentLayout))]
        [DisplayAttribute(Name = "Creditnote", ResourceType = typeof(LayoutGroupClientText))]
        public new string Creditnote { get { return _Creditnote; } set { _Creditnote = value; NotifyPropertyChanged("Creditnote"); } }
        [ForeignKey(ForeignKeyTable = typeof(CompanyDocumentLayout))]
        [DisplayAttribute(Name = "Packnote", ResourceType = typeof(LayoutGroupClientText))]
        public new string Packnote { get { return _Packnote; } set { _Packnote = value; NotifyPropertyChanged("Packnote"); } }
        [ForeignKey(ForeignKeyTable = typeof(CompanyDocumentLayout))]
        [DisplayAttribute(Name = "OrderConfirmation", ResourceType = typeof(LayoutGroupClientText))]
        public new string OrderConfirmation { get { return _OrderConfirmation; } set { _OrderConfirmation = value; NotifyPropertyChanged("OrderConfirmation"); } }
        [ForeignKey(ForeignKeyTable = typeof(CompanyDocumentLayout))]
        [DisplayAttribute(Name = "Offer", ResourceType = typeof(LayoutGroupClientText))]
        public new string Offer { get { return _Offer; } set { _Offer = value; NotifyPropertyChanged("Offer"); } }

        /// <summary>
        /// IBAN and SWIFT give no ResourceType, so their DisplayAttribute names are shown as
        /// literal labels instead of being looked up.
        /// </summary>
        [DisplayAttribute(Name = "IBAN")]
        [StringLengthAttribute(40)]
        public new string IBAN { get { return _IBAN; } set { _IBAN = value; NotifyPropertyChanged("IBAN"); } }
        /// <summary>
        /// The label comes from the BankAccount entry, while the property and its notification use
        /// NationalBank; FIK below is split the same way with the BankGiro entry.
        /// </summary>
        [StringLengthAttribute(30)]
        [DisplayAttribute(Name = "BankAccount", ResourceType = typeof(LayoutGroupClientText))]
        public new string NationalBank { get { return _NationalBank; } set { _NationalBank = value; NotifyPropertyChanged("NationalBank"); } }
        /// <summary>
        /// The label text for this field is kept in CompanyClientText, not LayoutGroupClientText.
        /// </summary>
        [StringLengthAttribute(50)]
        [DisplayAttribute(Name = "BankName", ResourceType = typeof(CompanyClientText))]
        public new string BankName { get { return _BankName; } set { _BankName = value; NotifyPropertyChanged("BankName"); } }
        [StringLengthAttribute(11)]
        [DisplayAttribute(Name = "SWIFT")]
        public new string SWIFT { get { return _SWIFT; } set { _SWIFT = value; NotifyPropertyChanged("SWIFT"); } }
        [StringLengthAttribute(10)]
        [DisplayAttribute(Name = "BankGiro", ResourceType = typeof(LayoutGroupClientText))]
        public new string FIK { get { return _FIK; } set { _FIK = value; NotifyPropertyChanged("FIK"); } }
        /// <summary>
        /// IsDefault is backed by _Default rather than an _IsDefault field and takes its label from
        /// DCGroupText; the event still carries the name IsDefault.
        /// </summary>
        [DisplayAttribute(Name = "IsDefault", ResourceType = typeof(DCGroupText))]
        public new bool IsDefault { get { return _Default; } set { _Default = value; NotifyPropertyChanged("IsDefault"); } }
        /// <summary>
        /// The Email properties have no length or format attribute, so any text is stored as given.
        /// </summary>
        [DisplayAttribute(Name = "InvoiceEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string InvoiceEmail { get { return _InvoiceEmail; } set { _InvoiceEmail = value; NotifyPropertyChanged("InvoiceEmail"); } }
        [DisplayAttribute(Name = "CreditnoteEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string CreditnoteEmail { get { return _CreditnoteEmail; } set { _CreditnoteEmail = value; NotifyPropertyChanged("CreditnoteEmail"); } }
        [DisplayAttribute(Name = "PacknoteEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string PacknoteEmail { get { return _PacknoteEmail; } set { _PacknoteEmail = value; NotifyPropertyChanged("PacknoteEmail"); } }
        [DisplayAttribute(Name = "OrderConfirmationEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string OrderConfirmationEmail { get { return _OrderConfirmationEmail; } set { _OrderConfirmationEmail = value; NotifyPropertyChanged("OrderConfirmationEmail"); } }
        [DisplayAttribute(Name = "OfferEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string OfferEmail { get { return _OfferEmail; } set { _OfferEmail = value; NotifyPropertyChanged("OfferEmail"); } }
        [DisplayAttribute(Name = "StatementEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string StatementEmail { get { return _StatementEmail; } set { _StatementEmail = value; NotifyPropertyChanged("StatementEmail"); } }
        [DisplayAttribute(Name = "StatementCurEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string StatementCurEmail { get { return _StatementCurEmail; } set { _StatementCurEmail = value; NotifyPropertyChanged("StatementCurEmail"); } }
        [DisplayAttribute(Name = "CollectionEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string CollectionEmail { get { return _CollectionEmail; } set { _CollectionEmail = value; NotifyPropertyChanged("CollectionEmail"); } }
        [DisplayAttribute(Name = "InterestNoteEmail", ResourceType = typeof(LayoutGroupClientText))]
        public new string InterestNoteEmail { get { return _InterestNoteEmail; } set { _InterestNoteEmail = value; NotifyPropertyChanged("InterestNoteEmail"); } }

        /// <summary>
        /// Raised by each setter after its field is written, so a handler that reads the property
        /// sees the new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the event is null and the call does nothing. Each assignment raises
        /// the event even when the new value equals the old one.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        /// <summary>
        /// Returns this same instance, so anything reading through CalculatedFields sees this
        /// object's live values.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef
        {
            get
            {
                // Not cached: each read calls Global.CompanyRef with the current CompanyId. No
                // PropertyChanged is raised for CompanyRef when CompanyId changes.
                return Global.CompanyRef(CompanyId);
            }
        }
    }
}
