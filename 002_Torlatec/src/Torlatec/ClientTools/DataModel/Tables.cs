/*
 * Client-side wrappers for inventory groups, item name groups and per-item texts, built on
 * data-model records whose backing fields they read and write. Each wrapper property stores into
 * an inherited underscore field and then raises PropertyChanged, so bound views refresh.
 * Attributes on the properties give the display label (through a resource type), key and required
 * markers, length limits and the foreign-key table used for lookups. Properties marked NoSQL are
 * computed: they resolve names or referenced records through ClientHelper from CompanyId and a
 * stored key. InvItemTextSort orders item texts by their key fields, and InvItemAccountNameText
 * supplies localized labels.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using UnitUP = Torlatec.DataModel;
using Torlatec.ClientTools;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;

namespace Torlatec.ClientTools.DataModel
{
    #region InventoryGroup

    /// <summary>
    /// Client view of an inventory group: posting accounts, VAT codes and defaults keyed by Group.
    /// Some labels come from DCGroupText rather than InvGroupText, so changing a label may mean
    /// editing a different resource class.
    /// </summary>
    [ClientTable(LabelKey = "InventoryGroups")]
	public class InvGroupClient : Torlatec.DataModel.InvGroup, INotifyPropertyChanged
	{        
        /// <summary>
        /// Group is the key of the table and required, with at most 20 characters; the display
        /// label comes from InvGroupText.
        /// </summary>
        [StringLengthAttribute(20)]
        [Display(Name = "Group", ResourceType = typeof(InvGroupText))]
        [Key, Required]
        public string Group
        {
            get { return _Group; }
            set { _Group = value; NotifyPropertyChanged("Group"); }
        }
        [StringLengthAttribute(30)]
        [Display(Name = "Name", ResourceType = typeof(InvGroupText))]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }        

		/// <summary>
		/// The property name differs from its backing field _Default; the notification uses
		/// "IsDefault" because bindings listen for the property name, not the field name.
		/// </summary>
		[Display(Name = "IsDefault", ResourceType = typeof(DCGroupText))]
		public bool IsDefault
		{
			get { return _Default; }
			set { _Default = value; NotifyPropertyChanged("IsDefault"); }
		}

		[Display(Name = "UseFirstIfBlank", ResourceType = typeof(DCGroupText))]
		public bool UseFirstIfBlank
		{
			get { return _UseFirstIfBlank; }
			set { _UseFirstIfBlank = value; NotifyPropertyChanged("UseFirstIfBlank"); }
		}

		/// <summary>
		/// The base revenue account and its numbered siblings 1 to 4 follow the same pattern, each
		/// a foreign key into GLAccount; the purchase accounts below repeat that layout.
		/// </summary>
		[Display(Name = "RevenueAccount", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string RevenueAccount
		{
			get { return _RevenueAccount; }
			set { _RevenueAccount = value; NotifyPropertyChanged("RevenueAccount"); }
		}

		[Display(Name = "RevenueAccount1", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string RevenueAccount1
		{
			get { return _RevenueAccount1; }
			set { _RevenueAccount1 = value; NotifyPropertyChanged("RevenueAccount1"); }
		}

		[Display(Name = "RevenueAccount2", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string RevenueAccount2
		{
			get { return _RevenueAccount2; }
			set { _RevenueAccount2 = value; NotifyPropertyChanged("RevenueAccount2"); }
		}

		[Display(Name = "RevenueAccount3", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string RevenueAccount3
		{
			get { return _RevenueAccount3; }
			set { _RevenueAccount3 = value; NotifyPropertyChanged("RevenueAccount3"); }
		}

		[Display(Name = "RevenueAccount4", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string RevenueAccount4
		{
			get { return _RevenueAccount4; }
			set { _RevenueAccount4 = value; NotifyPropertyChanged("RevenueAccount4"); }
		}

		[Display(Name = "PurchaseAccount", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string PurchaseAccount
		{
			get { return _PurchaseAccount; }
			set { _PurchaseAccount = value; NotifyPropertyChanged("PurchaseAccount"); }
		}

		[Display(Name = "PurchaseAccount1", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string PurchaseAccount1
		{
			get { return _PurchaseAccount1; }
			set { _PurchaseAccount1 = value; NotifyPropertyChanged("PurchaseAccount1"); }
		}

		[Display(Name = "PurchaseAccount2", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string PurchaseAccount2
		{
			get { return _PurchaseAccount2; }
			set { _PurchaseAccount2 = value; NotifyPropertyChanged("PurchaseAccount2"); }
		}

		[Display(Name = "PurchaseAccount3", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string PurchaseAccount3
		{
			get { return _PurchaseAccount3; }
			set { _PurchaseAccount3 = value; NotifyPropertyChanged("PurchaseAccount3"); }
		}

		[Display(Name = "PurchaseAccount4", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string PurchaseAccount4
		{
			get { return _PurchaseAccount4; }
			set { _PurchaseAccount4 = value; NotifyPropertyChanged("PurchaseAccount4"); }
		}

		[Display(Name = "CostAccount", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string CostAccount
		{
			get { return _CostAccount; }
			set { _CostAccount = value; NotifyPropertyChanged("CostAccount"); }
		}

        [Display(Name = "InvAccount", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string InvAccount
		{
			get { return _InvAccount; }
			set { _InvAccount = value; NotifyPropertyChanged("InvAccount"); }
		}


		[Display(Name = "InvReceipt", ResourceType = typeof(InvGroupText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
		public string InvReceipt
		{
			get { return _InvReceipt; }
			set { _InvReceipt = value; NotifyPropertyChanged("InvReceipt"); }
		}

        /// <summary>
        /// The sales VAT codes and the purchase VAT codes reference GLVat, not GLAccount, so their
        /// lookups list VAT codes rather than ledger accounts.
        /// </summary>
        [Display(Name = "SalesVat", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string SalesVat
        {
            get { return _SalesVat; }
            set { _SalesVat = value; NotifyPropertyChanged("SalesVat"); }
        }

        [Display(Name = "SalesVat1", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string SalesVat1
        {
            get { return _SalesVat1; }
            set { _SalesVat1 = value; NotifyPropertyChanged("SalesVat1"); }
        }

        [Display(Name = "SalesVat2", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string SalesVat2
        {
            get { return _SalesVat2; }
            set { _SalesVat2 = value; NotifyPropertyChanged("SalesVat2"); }
        }

        [Display(Name = "SalesVat3", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string SalesVat3
        {
            get { return _SalesVat3; }
            set { _SalesVat3 = value; NotifyPropertyChanged("SalesVat3"); }
        }

        [Display(Name = "SalesVat4", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string SalesVat4
        {
            get { return _SalesVat4; }
            set { _SalesVat4 = value; NotifyPropertyChanged("SalesVat4"); }
        }

        [Display(Name = "PurchaseVat", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string PurchaseVat
        {
            get { return _PurchaseVat; }
            set { _PurchaseVat = value; NotifyPropertyChanged("PurchaseVat"); }
        }

        [Display(Name = "PurchaseVat1", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string PurchaseVat1
        {
            get { return _PurchaseVat1; }
            set { _PurchaseVat1 = value; NotifyPropertyChanged("PurchaseVat1"); }
        }

        [Display(Name = "PurchaseVat2", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string PurchaseVat2
        {
            get { return _PurchaseVat2; }
            set { _PurchaseVat2 = value; NotifyPropertyChanged("PurchaseVat2"); }
        }

        [Display(Name = "PurchaseVat3", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string PurchaseVat3
        {
            get { return _PurchaseVat3; }
            set { _PurchaseVat3 = value; NotifyPropertyChanged("PurchaseVat3"); }
        }

        [Display(Name = "PurchaseVat4", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLVat))]
        public string PurchaseVat4
        {
            get { return _PurchaseVat4; }
            set { _PurchaseVat4 = value; NotifyPropertyChanged("PurchaseVat4"); }
        }

        [Display(Name = "BomIssue", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string BomIssue
        {
            get { return _BomIssue; }
            set { _BomIssue = value; NotifyPropertyChanged("BomIssue"); }
        }

        [Display(Name = "BomReceipt", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string BomReceipt
        {
            get { return _BomReceipt; }
            set { _BomReceipt = value; NotifyPropertyChanged("BomReceipt"); }
        }

        [Display(Name = "BomIncreaseValue", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string BomIncreaseValue
        {
            get { return _BomIncreaseValue; }
            set { _BomIncreaseValue = value; NotifyPropertyChanged("BomIncreaseValue"); }
        }

        [Display(Name = "JournalOffset", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string JournalOffset
        {
            get { return _JournalOffset; }
            set { _JournalOffset = value; NotifyPropertyChanged("JournalOffset"); }
        }

        [Display(Name = "LossProfit", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string LossProfit
        {
            get { return _LossProfit; }
            set { _LossProfit = value; NotifyPropertyChanged("LossProfit"); }
        }

        [Display(Name = "Revaluation", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string Revaluation
        {
            get { return _Revaluation; }
            set { _Revaluation = value; NotifyPropertyChanged("Revaluation"); }
        }

        [Display(Name = "ProfitLossPurchase", ResourceType = typeof(InvGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.GLAccount))]
        public string ProfitLossPurchase
        {
            get { return _ProfitLossPurchase; }
            set { _ProfitLossPurchase = value; NotifyPropertyChanged("ProfitLossPurchase"); }
        }

        /// <summary>
        /// The tariff number is limited to 12 characters and takes its label from InventoryText, as
        /// CountryOfOrigin, DutyGroup and PrCategory do.
        /// </summary>
        [StringLengthAttribute(12)]
        [Display(Name = "TariffNumber", ResourceType = typeof(InventoryText))]
        public string TariffNumber
        {
            get { return _TariffNumber; }
            set { _TariffNumber = value; NotifyPropertyChanged("TariffNumber"); }
        }

		/// <summary>
		/// Exposes the stored enum as nullable so a bound control can show "no country". Reading
		/// maps a zero value to null, and writing null stores CountryCode.Unknown.
		/// </summary>
		[Display(Name = "CountryOfOrigin", ResourceType = typeof(InventoryText))]
		public CountryCode? CountryOfOrigin
		{
			get
			{
				// The enum is cast to byte only so its underlying value can be compared with zero.
				byte val = (byte)_CountryOfOrigin;
				if (val == 0)
					return (CountryCode?)null;
				else
					return _CountryOfOrigin;
			}
			set
			{
				// A null from the UI is never stored as such; the non-nullable backing field
				// receives CountryCode.Unknown instead.
				_CountryOfOrigin = value.HasValue ? value.Value : CountryCode.Unknown;
				NotifyPropertyChanged("CountryOfOrigin");
			}
		}

        /// <summary>
        /// The auto-number series is a foreign key into NumberSerie, labelled from DCGroupText.
        /// </summary>
        [Display(Name = "AutoNumber", ResourceType = typeof(DCGroupText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.NumberSerie))]
        public string AutoNumber
        {
            get { return _AutoNumber; }
            set { _AutoNumber = value; NotifyPropertyChanged("AutoNumber"); }
        }

		[Display(Name = "PostCostOfGoodSoldOnService", ResourceType = typeof(InvGroupText))]
		public bool PostCostOfGoodSoldOnService
		{
			get { return _PostCostOfGoodSoldOnService; }
			set { _PostCostOfGoodSoldOnService = value; NotifyPropertyChanged("PostCostOfGoodSoldOnService"); }
		}

		[Display(Name = "DutyGroup", ResourceType = typeof(InventoryText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.InvDutyGroup))]
		public string DutyGroup
		{
			get { return _DutyGroup; }
			set { _DutyGroup = value; NotifyPropertyChanged("DutyGroup"); }
		}

		[Display(Name = "ProjectCategory", ResourceType = typeof(InventoryText))]
		[ForeignKey(ForeignKeyTable = typeof(UnitUP.PrCategory))]
		public string PrCategory
		{
			get { return _PrCategory; }
			set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); }
		}

		/// <summary>
		/// A plain auto-property that raises no change notification; replacing the collection will
		/// not refresh bindings through PropertyChanged.
		/// </summary>
		public IEnumerable<DCGroupPostingClient> GroupAccounting { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Copies the handler into a local first, so a subscriber removed between the null check
		/// and the call cannot cause a NullReferenceException.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// Returns the instance itself, so anything that reads computed values through
		/// CalculatedFields sees this object's own properties.
		/// </summary>
		public object CalculatedFields
		{
			get { return this; }
		}
		[Reporting]
		public CompanyClient CompanyRef
		{
			// Resolved through Global on every read from the current CompanyId; nothing is cached
			// on this object.
			get { return Global.CompanyRef(this.CompanyId); }
		} 
	}

	#endregion

    #region InvItemText

    /// <summary>
    /// Non-generic comparer that orders item texts by name group, then item, then variants 1 to 5.
    /// Each step returns at the first field that differs. For example, two texts with the same
    /// group and item "A100", one with Variant1 null and one with "RED", sort with the null first,
    /// because string.Compare ranks null below any string.
    /// </summary>
    public class InvItemTextSort : System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            // Both arguments are cast directly, so passing any other type throws
            // InvalidCastException.
            var x = (InvItemTextClient)_x;
            var y = (InvItemTextClient)_y;

            // string.Compare with two strings uses the current culture, so the order can change
            // with the UI culture; two nulls compare equal.
            int res = string.Compare(x._ItemNameGroup, y._ItemNameGroup);
            if (res != 0)
                return res;

            res = string.Compare(x._Item, y._Item);
            if (res != 0)
                return res;

            res = string.Compare(x._Variant1, y._Variant1);
            if (res != 0)
                return res;

            res = string.Compare(x._Variant2, y._Variant2);
            if (res != 0)
                return res;

            res = string.Compare(x._Variant3, y._Variant3);
            if (res != 0)
                return res;

            res = string.Compare(x._Variant4, y._Variant4);
            if (res != 0)
                return res;

            // The last key field decides the result outright; equal texts return 0.
            return string.Compare(x._Variant5, y._Variant5);
        }
    }

    /// <summary>
    /// Static labels used as the ResourceType of Display attributes in this file. Each getter calls
    /// Localization.lookup on every read, so a change of language shows without a restart. Number
    /// uses the key "ClientItemNumber", not "Number".
    /// </summary>
    public class InvItemAccountNameText
    {
        public static string Item { get { return Torlatec.ClientTools.Localization.lookup("ItemNumber"); } }
        public static string ItemName { get { return Torlatec.ClientTools.Localization.lookup("ItemName"); } }
        public static string AccountName { get { return Torlatec.ClientTools.Localization.lookup("AccountName"); } }
        public static string Number { get { return Torlatec.ClientTools.Localization.lookup("ClientItemNumber"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Description"); } }
        public static string Note { get { return Torlatec.ClientTools.Localization.lookup("Note"); } }
        public static string ItemNameGroup { get { return Torlatec.ClientTools.Localization.lookup("ItemNameGroup"); } }
        public static string Language { get { return Torlatec.ClientTools.Localization.lookup("Language"); } }
    }

    /// <summary>
    /// Client view of an item name group: a named set of item texts tied to one language, keyed and
    /// required by Name.
    /// </summary>
    [ClientTable(LabelKey = "ItemNameGroup")]
    public class InvItemNameGroupClient : Torlatec.DataModel.InvItemNameGroup, INotifyPropertyChanged
    {
        [Display(Name = "Name", ResourceType = typeof(InvPriceListClientText))]
        [Key,Required]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        [Display(Name = "Language", ResourceType = typeof(InvItemAccountNameText))]
        [AppEnum(EnumName = "Language")]
        public string Language
        {
            // The stored enum is turned into an int and used as a position in AppEnums.Language to
            // get the display string.
            get { return AppEnums.Language.ToString((int)this._Language); }
            set
            {
                // A null assignment is ignored entirely; the previous language stays and no
                // notification is raised.
                if (value == null)
                    return;
                // The string's position in AppEnums.Language is cast straight to the Language
                // enum, so the list order must match the enum's numbering for the read and write
                // to round-trip.
                this._Language = (Torlatec.Common.Language)AppEnums.Language.IndexOf(value);
                NotifyPropertyChanged("Language");
            }
        }

        /// <summary>
        /// Plain auto-property holding the group's item texts; it raises no notification.
        /// </summary>
        public IEnumerable<InvItemTextClient> ItemNames { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Client view of an item text: a number, description, note and EAN for one item, optionally
    /// one variant combination, within an item name group. Its key is the group, item and five
    /// variants. It implements IVariant so InvVariant helpers can build and split the combined
    /// variant string.
    /// </summary>
    [ClientTable(LabelKey = "ItemName")]
    public class InvItemTextClient : Torlatec.DataModel.InvItemText, INotifyPropertyChanged, IVariant
    {
        [Display(Name = "ItemNameGroup", ResourceType = typeof(InvItemAccountNameText))]
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.InvItemNameGroup))]
        [Key]
        public string ItemNameGroup
        {
            get { return _ItemNameGroup; }
            set { _ItemNameGroup = value; NotifyPropertyChanged("ItemNameGroup"); }
        }

        [Display(Name = "Item", ResourceType = typeof(InvItemAccountNameText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvItem))]
        [Key, Required]
        public string Item
        {
            get { return _Item; }
            // ItemName is derived from _Item, so it is notified too; otherwise a bound name would
            // keep showing the previous item's name.
            set { _Item = value; NotifyPropertyChanged("Item"); NotifyPropertyChanged("ItemName"); }
        }

        [StringLengthAttribute(40)]
        [Display(Name = "Number", ResourceType = typeof(InvItemAccountNameText))]
        public string Number
        {
            get { return _Number; }
            set { _Number = value; NotifyPropertyChanged("Number"); }
        }

        [StringLengthAttribute(1000)]
        [Display(Name = "Text", ResourceType = typeof(InvItemAccountNameText))]
        public string Text
        {
            // Falls back to the item's name when no text is stored. Only null triggers the
            // fallback: an empty string is shown as empty.
            get { return _Text ?? ItemName; }
            set { _Text = value; NotifyPropertyChanged("Text"); }
        }

        [StringLengthAttribute(4000)]
        [Display(Name = "Note", ResourceType = typeof(InvItemAccountNameText))]
        public string Note
        {
            get { return _Note; }
            set { _Note = value; NotifyPropertyChanged("Note"); }
        }

        [Display(Name = "EANnumber", ResourceType = typeof(InventoryText))]
        [StringLengthAttribute(20)]
        public string EAN
        {
            get { return _EAN; }
            set { _EAN = value; NotifyPropertyChanged("EAN"); }
        }

        [NoSQL]
        [Display(Name = "ItemName", ResourceType = typeof(InvItemAccountNameText))]
        public string ItemName { get { return ClientHelper.GetName(this.CompanyId, typeof(UnitUP.InvItem), this._Item); } }

        [ForeignKey(ForeignKeyTable = typeof(UnitUP.InvVariant1))]
        [Key]
        [Display(Name = "Variant1", ResourceType = typeof(InvVariantClientsText))]
        public string Variant1
        {
            get { return _Variant1; }
            // Variant1 and Variant2 notify even when the value is unchanged, and both also notify
            // Variant because the combined string depends on them.
            set { _Variant1 = value; NotifyPropertyChanged("Variant1"); NotifyPropertyChanged("Variant"); }
        }
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.InvVariant2))]
        [Key]
        [Display(Name = "Variant2", ResourceType = typeof(InvVariantClientsText))]
        public string Variant2
        {
            get { return _Variant2; }
            set { _Variant2 = value; NotifyPropertyChanged("Variant2"); NotifyPropertyChanged("Variant"); }
        }
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.InvVariant3))]
        [Key]
        [Display(Name = "Variant3", ResourceType = typeof(InvVariantClientsText))]
        public string Variant3
        {
            get { return _Variant3; }
            set
            {
                // Variants 3 to 5 return early when ClientHelper.KeyEqual reports the old and new
                // keys equal, so unchanged assignments raise no notifications.
                if (ClientHelper.KeyEqual(_Variant3, value))
                    return;
                _Variant3 = value;
                NotifyPropertyChanged("Variant3");
                NotifyPropertyChanged("Variant");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.InvVariant4))]
        [Key]
        [Display(Name = "Variant4", ResourceType = typeof(InvVariantClientsText))]
        public string Variant4
        {
            get { return _Variant4; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant4, value))
                    return;
                _Variant4 = value;
                NotifyPropertyChanged("Variant4");
                NotifyPropertyChanged("Variant");
            }
        }
        [ForeignKey(ForeignKeyTable = typeof(UnitUP.InvVariant5))]
        [Key]
        [Display(Name = "Variant5", ResourceType = typeof(InvVariantClientsText))]
        public string Variant5
        {
            get { return _Variant5; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant5, value))
                    return;
                _Variant5 = value;
                NotifyPropertyChanged("Variant5");
                NotifyPropertyChanged("Variant");
            }
        }

        [NoSQL]
        [Display(Name = "Variant", ResourceType = typeof(InvVariantClientsText))]
        public string Variant
        {
            // Reading builds the combined string from this object's variant fields through
            // InvVariant.VariantStr. Writing hands the string to InvVariant.SetMultiVariant with
            // this object; this setter raises no notification of its own.
            get { return UnitUP.InvVariant.VariantStr(this); }
            set { UnitUP.InvVariant.SetMultiVariant(this, value); }
        }

        [NoSQL]
        [Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText))]
        public string VariantName
        {
            // Read-only; the names are produced by InvVariant.VariantNameStr from this object.
            get { return UnitUP.InvVariant.VariantNameStr(this); }
        }

        [NoSQL]
        [Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText))]
        public string Variant1Name { get { return ClientHelper.GetName(this.CompanyId, typeof(UnitUP.InvVariant1), this._Variant1); } }
        [NoSQL]
        [Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText))]
        public string Variant2Name { get { return ClientHelper.GetName(this.CompanyId, typeof(UnitUP.InvVariant2), this._Variant2); } }
        [NoSQL]
        [Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText))]
        public string Variant3Name { get { return ClientHelper.GetName(this.CompanyId, typeof(UnitUP.InvVariant3), this._Variant3); } }
        [NoSQL]
        [Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText))]
        public string Variant4Name { get { return ClientHelper.GetName(this.CompanyId, typeof(UnitUP.InvVariant4), this._Variant4); } }
        [NoSQL]
        [Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText))]
        public string Variant5Name { get { return ClientHelper.GetName(this.CompanyId, typeof(UnitUP.InvVariant5), this._Variant5); } }

        [Reporting]
        public InvItemClient InvItem { get { return ClientHelper.GetRefClient<InvItemClient>(this.CompanyId, typeof(UnitUP.InvItem), this._Item); } }
        
        [Reporting]
        public InvItemNameGroupClient Master { get { return ClientHelper.GetRefClient<InvItemNameGroupClient>(this.CompanyId, typeof(UnitUP.InvItemNameGroup), this._ItemNameGroup); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Reads the event field twice, unlike the copy-to-local form in InvGroupClient and
            // InvItemNameGroupClient.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public object CalculatedFields
        {
            // Returns the instance itself, matching CalculatedFields on InvGroupClient.
            get { return this; }
        }
        [Reporting]
        public CompanyClient CompanyRef
        {
            // The company is looked up through Global from CompanyId on every read.
            get { return Global.CompanyRef(this.CompanyId); }
        } 
    }

    #endregion
}
