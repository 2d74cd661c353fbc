/*
 * Holds one bindable charge row that ties a PrStandard to a PrCategory with a value, a charge type
 * and a comment, along with a comparer that orders category rows and the static label lookups the
 * Display attributes point at. Each setter writes the inherited backing field and raises
 * PropertyChanged. A setter whose field feeds a derived property also raises that property's name,
 * so bound views re-read it. CategoryName and the Ref properties are not kept on the row. They are
 * resolved through ClientHelper or Global from CompanyId and the key field every time they are
 * read.
 */
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "CategoryCharge")]
    public class PrStandardCategoryChargeClient : Torlatec.DataModel.PrStandardCategoryCharge, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Exposes the row identifier under a Key-marked name. The getter reads RowId and the
        /// setter writes _RowId, then raises PrimaryKeyId.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "RowId", ResourceType = typeof(Torlatec.ClientTools.DataModel.VouchersClientText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int PrimaryKeyId
        {
            get
            {
                return RowId;
            }
            set
            {
                _RowId = value;
                NotifyPropertyChanged("PrimaryKeyId");
            }
        }
        /// <summary>
        /// Marked Key and Required together with PrCategory and PrimaryKeyId. The ForeignKey
        /// attribute ties its value to a PrStandard record.
        /// </summary>
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrStandard))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "PrStandard", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardCategoryText))]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        public string PrStandard
        {
            get
            {
                return _PrStandard;
            }
            set
            {
                _PrStandard = value;
                NotifyPropertyChanged("PrStandard");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrCategory))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "PrCategory", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardCategoryText))]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        public string PrCategory
        {
            get
            {
                return _PrCategory;
            }
            // CategoryName is computed from _PrCategory, so its change is raised here as well.
            // Without this, a bound view would keep showing the previous category's name after the
            // key changes.
            set
            {
                _PrCategory = value;
                NotifyPropertyChanged("PrCategory");
                NotifyPropertyChanged("CategoryName");
            }
        }
        /// <summary>
        /// Marked NoSQL and has no field of its own. On every read it resolves the name of the
        /// PrCategory whose key is _PrCategory within the row's company.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CategoryName", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrCategoryText))]
        [Torlatec.Common.NoSQL()]
        public string CategoryName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory);
            }
        }
        /// <summary>
        /// The value lives in _Name but is labelled with the Comment text, because the Display name
        /// points at PrStandardCategoryText.Comment.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Comment", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardCategoryText))]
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
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Value", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardCategoryText))]
        public double Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
        /// <summary>
        /// Exposed as a string so the view can bind it to the PctChargeType list in AppEnums. The
        /// stored field is the PrCategoryChargeType enum, and the two are converted through the
        /// integer position in that list.
        /// </summary>
        [AppEnum(EnumName = "PctChargeType")]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ChargeType", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardCategoryText))]
        public string ChargeType
        {
            get
            {
                return AppEnums.PctChargeType.ToString((int)_ChargeType);
            }
            set
            {
                // A null from the view is ignored and keeps the current type. Any other text
                // becomes the enum value through its index in PctChargeType, so that list's order
                // has to line up with the enum's numbering for the getter to return the same text.
                if (value == null)
                    return;
                _ChargeType = (Torlatec.DataModel.PrCategoryChargeType)AppEnums.PctChargeType.IndexOf(value);
                RefreshChartType();
            }
        }
        /// <summary>
        /// Public, so code that changes the charge type by other means can make bound views re-read
        /// ChargeType.
        /// </summary>
        public void RefreshChartType()
        {
            NotifyPropertyChanged("ChargeType");
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The name passed must match a
        /// property name for a binding to refresh.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns the row itself, so calculated values are reached through the same object.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
        /// <summary>
        /// Looked up on every read from CompanyId and _PrCategory. No reference is cached on the
        /// row.
        /// </summary>
        [Reporting]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }
    }
    /// <summary>
    /// Orders rows by category key with string.Compare, which is culture-sensitive and sorts a null
    /// key before any text. Both arguments are cast to PrStandardCategory, so only that type or a
    /// subclass such as PrStandardCategoryClient can be sorted with it.
    /// </summary>
    public class PrStandardCategorySort : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(((Torlatec.DataModel.PrStandardCategory)x)._PrCategory, ((Torlatec.DataModel.PrStandardCategory)y)._PrCategory);
        }
    }

    /// <summary>
    /// The Display attributes above name these static properties, and each one returns the
    /// localized text for its key at the moment it is read. PrStandard shows the MarkupGroup text.
    /// </summary>
    public class PrStandardCategoryText
    {
        public static string Project { get { return Torlatec.ClientTools.Localization.lookup("Project"); } }
        public static string PrStandard { get { return Torlatec.ClientTools.Localization.lookup("MarkupGroup"); } }
        public static string PrCategory { get { return Torlatec.ClientTools.Localization.lookup("Category"); } }
        public static string Value { get { return Torlatec.ClientTools.Localization.lookup("Value"); } }
        public static string ChargeType { get { return Torlatec.ClientTools.Localization.lookup("ChargeType"); } }
        public static string CostPctCharge { get { return Torlatec.ClientTools.Localization.lookup("PctOnCost"); } }
        public static string CostAmountCharge { get { return Torlatec.ClientTools.Localization.lookup("AmountOnCost"); } }
        public static string SalesPctCharge { get { return Torlatec.ClientTools.Localization.lookup("PctOnSales"); } }
        public static string SalesAmountCharge { get { return Torlatec.ClientTools.Localization.lookup("AmountOnSales"); } }
        public static string Comment { get { return Torlatec.ClientTools.Localization.lookup("Comment"); } }
    }
}
