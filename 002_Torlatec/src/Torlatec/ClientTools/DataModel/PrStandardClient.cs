/*
 * Holds the bindable markup-group row (PrStandard) and its label lookups. Name is the required key
 * of at most 30 characters, and Comment holds up to 100 characters. Both setters raise
 * PropertyChanged. ItemPriceCalculation is shown as text from the ItemPriceCalcMethods list and
 * stored as the matching enum value by list position.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static labels read by the Display attributes below. Each one is looked up on every read, and
    /// ItemPriceCalculation uses the MaterialSalesPrice text.
    /// </summary>
    public class PrStandardText
    {
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Comment { get { return Torlatec.ClientTools.Localization.lookup("Comment"); } }
        public static string ItemPriceCalculation { get { return Torlatec.ClientTools.Localization.lookup("MaterialSalesPrice"); } }
    }
    [ClientTable(LabelKey = "MarkupGroups")]
    public class PrStandardClient : Torlatec.DataModel.PrStandard, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The only Key on the row, so the name identifies the markup group.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(30)]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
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
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(100)]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Comment", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardText))]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                _Comment = value;
                NotifyPropertyChanged("Comment");
            }
        }
        [AppEnum(EnumName = "ItemPriceCalcMethods")]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "ItemPriceCalculation", ResourceType = typeof(Torlatec.ClientTools.DataModel.PrStandardText))]
        public string ItemPriceCalculation
        {
            get
            {
                return AppEnums.ItemPriceCalcMethods.ToString((int)_ItemPriceCalculation);
            }
            set
            {
                // Null input leaves the stored method unchanged. Any other text is mapped to its
                // index in AppEnums.ItemPriceCalcMethods, and that index is cast straight to the
                // enum. This setter raises no PropertyChanged.
                if (value == null)
                    return;
                _ItemPriceCalculation = (Torlatec.DataModel.ItemPriceCalcMethods)AppEnums.ItemPriceCalcMethods.IndexOf(value);
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
