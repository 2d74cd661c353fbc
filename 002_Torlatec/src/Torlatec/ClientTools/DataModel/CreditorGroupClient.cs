/*
 * Wraps a creditor group record for editing. Each public property reads and writes one inherited
 * underscored field, and after assigning it raises PropertyChanged with the property's own name so
 * bound views refresh. Several properties are renamed views of fields, such as PurchaseAccount
 * over _RevenueAccount and PurchaseVat over _Vat, so notification names differ from the stored
 * field names. RevenueFollowDC is the one property that converts, translating between a text
 * choice and a stored bool. The attributes carry display labels, lengths, required flags and
 * foreign-key tables for callers that read them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The class adds only change notification and attribute metadata to CreditorGroup. No setter
    /// checks the incoming value or compares it with the old one, so assigning the same value again
    /// still raises an event.
    /// </summary>
    [ClientTable(LabelKey = "CreditorGroups")]
    public class CreditorGroupClient : CreditorGroup, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Group is both the key and required, and its StringLength attribute limits it to 10
        /// characters. The setter itself stores any string, so length and presence are left to
        /// whatever validates the attributes.
        /// </summary>
        [Key, StringLength(10)]
        [Display(Name = "Group", ResourceType = typeof(DCGroupText)), Required]
        public string Group
        { get { return _Group; } set { _Group = value; this.NotifyPropertyChanged("Group"); } }

        [StringLength(30), Display(Name = "Name", ResourceType = typeof(DCGroupText))]
        public string Name
        { get { return _Name; } set { _Name = value; this.NotifyPropertyChanged("Name"); } }

        /// <summary>
        /// The property is named IsDefault but stores into _Default. The notification uses the
        /// property name, so listeners must watch "IsDefault".
        /// </summary>
        [Display(Name = "IsDefault", ResourceType = typeof(DCGroupText))]
        public bool IsDefault
        { get { return _Default; } set { _Default = value; this.NotifyPropertyChanged("IsDefault"); } }
        
        [Display(Name = "PriceList", ResourceType = typeof(InvPriceListClientText))]
        [ForeignKey(ForeignKeyTable = typeof(CreditorPriceList))]
        public string PriceList
        { get { return _PriceList; } set { _PriceList = value; this.NotifyPropertyChanged("PriceList"); } }

        /// <summary>
        /// SummeryAccount is required and, like the other account properties, names GLAccount as
        /// its foreign-key table. The name is used as written in both the label key and the
        /// notification.
        /// </summary>
        [Display(Name = "SummeryAccount", ResourceType = typeof(DCGroupText)), Required]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string SummeryAccount
        { get { return _SummeryAccount; } set { _SummeryAccount = value; this.NotifyPropertyChanged("SummeryAccount"); } }

        [Display(Name = "UseFirstIfBlank", ResourceType = typeof(DCGroupText))]
        public bool UseFirstIfBlank
        { get { return _UseFirstIfBlank; } set { _UseFirstIfBlank = value; this.NotifyPropertyChanged("UseFirstIfBlank"); } }

        /// <summary>
        /// The getter turns the stored bool into its FollowItemCreditor text. The setter ignores
        /// null entirely, leaving the field unchanged and raising no event. Any other text is
        /// looked up in the enum list, and only a lookup result of 1 stores true; every other
        /// result stores false. Example: assigning the list's second entry gives IndexOf 1, so
        /// _RevenueFollowDC becomes true and "RevenueFollowDC" is raised.
        /// </summary>
        [AppEnum(EnumName = "FollowItemCreditor"), Display(Name = "PurchasePosting", Description = "ReceiptFollow", ResourceType = typeof(DCGroupText))]
        public string RevenueFollowDC
        { get { return AppEnums.FollowItemCreditor.ToString(_RevenueFollowDC); } set { if (value != null) { _RevenueFollowDC = (AppEnums.FollowItemCreditor.IndexOf(value) == 1); this.NotifyPropertyChanged("RevenueFollowDC");} } }

        /// <summary>
        /// The PurchaseAccount properties store into the _RevenueAccount fields, so code reading
        /// the base fields sees purchase accounts under revenue names. Only this unnumbered one
        /// carries Required.
        /// </summary>
        [Display(Name = "PurchaseAccount", ResourceType = typeof(InvGroupText)), Required]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string PurchaseAccount
        { get { return _RevenueAccount; } set { _RevenueAccount = value; this.NotifyPropertyChanged("PurchaseAccount"); } }
        /// <summary>
        /// PurchaseAccount1 to PurchaseAccount4 follow the same pattern. Each is paired with the
        /// _RevenueAccount field of the same number and notifies under its own name.
        /// </summary>
        [Display(Name = "PurchaseAccount1", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string PurchaseAccount1
        { get { return _RevenueAccount1; } set { _RevenueAccount1 = value; this.NotifyPropertyChanged("PurchaseAccount1"); } }
        [Display(Name = "PurchaseAccount2", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string PurchaseAccount2
        { get { return _RevenueAccount2; } set { _RevenueAccount2 = value; this.NotifyPropertyChanged("PurchaseAccount2"); } }
        [Display(Name = "PurchaseAccount3", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string PurchaseAccount3
        { get { return _RevenueAccount3; } set { _RevenueAccount3 = value; this.NotifyPropertyChanged("PurchaseAccount3"); } }
        [Display(Name = "PurchaseAccount4", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string PurchaseAccount4
        { get { return _RevenueAccount4; } set { _RevenueAccount4 = value; this.NotifyPropertyChanged("PurchaseAccount4"); } }

        [Display(Name = "EndDiscountAccount", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string EndDiscountAccount
        { get { return _EndDiscountAccount; } set { _EndDiscountAccount = value; this.NotifyPropertyChanged("EndDiscountAccount"); } }

        [Display(Name = "SettlementDiscountAccount", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string SettlementDiscountAccount
        { get { return _SettlementDiscountAccount; } set { _SettlementDiscountAccount = value; this.NotifyPropertyChanged("SettlementDiscountAccount"); } }

        /// <summary>
        /// PurchaseVat through PurchaseVat4 map to _Vat through _Vat4 and name GLVat as their
        /// foreign-key table. The PurchaseVatOpr set below names GLVatType instead.
        /// </summary>
        [Display(Name = "PurchaseVat", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string PurchaseVat
        { get { return _Vat; } set { _Vat = value; this.NotifyPropertyChanged("PurchaseVat"); } }
        [Display(Name = "PurchaseVat1", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string PurchaseVat1
        { get { return _Vat1; } set { _Vat1 = value; this.NotifyPropertyChanged("PurchaseVat1"); } }
        [Display(Name = "PurchaseVat2", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string PurchaseVat2
        { get { return _Vat2; } set { _Vat2 = value; this.NotifyPropertyChanged("PurchaseVat2"); } }
        [Display(Name = "PurchaseVat3", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string PurchaseVat3
        { get { return _Vat3; } set { _Vat3 = value; this.NotifyPropertyChanged("PurchaseVat3"); } }
        [Display(Name = "PurchaseVat4", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVat))]
        public string PurchaseVat4
        { get { return _Vat4; } set { _Vat4 = value; this.NotifyPropertyChanged("PurchaseVat4"); } }

        /// <summary>
        /// Each PurchaseVatOpr property pairs with the _VatOpr field of the same suffix, and none
        /// is marked Required.
        /// </summary>
        [Display(Name = "PurchaseVatOpr", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string PurchaseVatOpr
        { get { return _VatOpr; } set { _VatOpr = value; this.NotifyPropertyChanged("PurchaseVatOpr"); } }
        [Display(Name = "PurchaseVatOpr1", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string PurchaseVatOpr1
        { get { return _VatOpr1; } set { _VatOpr1 = value; this.NotifyPropertyChanged("PurchaseVatOpr1"); } }
        [Display(Name = "PurchaseVatOpr2", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string PurchaseVatOpr2
        { get { return _VatOpr2; } set { _VatOpr2 = value; this.NotifyPropertyChanged("PurchaseVatOpr2"); } }
        [Display(Name = "PurchaseVatOpr3", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string PurchaseVatOpr3
        { get { return _VatOpr3; } set { _VatOpr3 = value; this.NotifyPropertyChanged("PurchaseVatOpr3"); } }
        [Display(Name = "PurchaseVatOpr4", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLVatType))]
        public string PurchaseVatOpr4
        { get { return _VatOpr4; } set { _VatOpr4 = value; this.NotifyPropertyChanged("PurchaseVatOpr4"); } }

        [Display(Name = "AutoNumber", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        public string AutoNumber
        { get { return _AutoNumber; } set { _AutoNumber = value; this.NotifyPropertyChanged("AutoNumber"); } }

        [Display(Name = "CompressPosting", ResourceType = typeof(DCGroupText))]
        public bool CompressPosting
        { get { return _CompressPosting; } set { _CompressPosting = value; this.NotifyPropertyChanged("CompressPosting"); } }

        /// <summary>
        /// LayoutGroup and ItemNameGroup take their label text from DCAccountText, not DCGroupText.
        /// Their foreign-key tables are CreditorLayoutGroup and InvItemNameGroup.
        /// </summary>
        [Display(Name = "LayoutGroup", ResourceType = typeof(DCAccountText))]
        [ForeignKey(ForeignKeyTable = typeof(CreditorLayoutGroup))]
        public string LayoutGroup
        { get { return _LayoutGroup; } set { _LayoutGroup = value; this.NotifyPropertyChanged("LayoutGroup"); } }

        [Display(Name = "ItemNameGroup", ResourceType = typeof(DCAccountText))]
        [ForeignKey(ForeignKeyTable = typeof(InvItemNameGroup))]
        public string ItemNameGroup
        { get { return _ItemNameGroup; } set { _ItemNameGroup = value; this.NotifyPropertyChanged("ItemNameGroup"); } }

        [Display(Name = "CurrencyAdjustment", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string CurrencyAdjustment
        { get { return _CurrencyAdjustment; } set { _CurrencyAdjustment = value; this.NotifyPropertyChanged("CurrencyAdjustment"); } }

        /// <summary>
        /// PaymentFee is a plain double with no range attribute, so zero, negative and fractional
        /// values are stored as given.
        /// </summary>
        [Display(Name = "PaymentFee", ResourceType = typeof(DCGroupText))]
        public double PaymentFee
        { get { return _PaymentFee; } set { _PaymentFee = value; this.NotifyPropertyChanged("PaymentFee"); } }

        [Display(Name = "MandatoryItem", ResourceType = typeof(DCGroupText))]
        public bool MandatoryItem
        { get { return _MandatoryItem; } set { _MandatoryItem = value; this.NotifyPropertyChanged("MandatoryItem"); } }

        [Display(Name = "ExemptDuty", ResourceType = typeof(DCGroupText))]
        public bool ExemptDuty
        { get { return _ExemptDuty; } set { _ExemptDuty = value; this.NotifyPropertyChanged("ExemptDuty"); } }

        [Display(Name = "DiscountAccount", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string DiscountAccount
        { get { return _DiscountAccount; } set { _DiscountAccount = value; this.NotifyPropertyChanged("DiscountAccount"); } }

        [Display(Name = "DiscountAccountOffset", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string DiscountAccountOffset
        { get { return _DiscountAccountOffset; } set { _DiscountAccountOffset = value; this.NotifyPropertyChanged("DiscountAccountOffset"); } }

        /// <summary>
        /// GroupAccounting is an auto-property and raises no PropertyChanged, so replacing the
        /// collection does not notify bound views.
        /// </summary>
        public IEnumerable<DCGroupPostingClient> GroupAccounting { get; set; }

        /// <summary>
        /// The setters above raise this event, except GroupAccounting and a null RevenueFollowDC.
        /// It stays null until a listener subscribes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is public, so other code can raise a notification for any name. The
        /// null-conditional invoke makes the call a no-op when nobody has subscribed, and the
        /// sender is always this instance.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
    }
}
