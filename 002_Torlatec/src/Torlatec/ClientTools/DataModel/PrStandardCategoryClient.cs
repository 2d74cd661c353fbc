/*
 * Holds a bindable row that links a PrStandard to a PrCategory and shows the four charge figures
 * stored for that link. The key setters write the inherited fields and raise PropertyChanged. When
 * the category changes, the setter also names CategoryName and CatType. The category name, the
 * category type and the Ref properties are not stored. They are resolved by CompanyId and key
 * through ClientHelper or Global whenever they are read. The charge values have getters only, so
 * this class displays them but cannot edit them.
 */
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Category")]
    public class PrStandardCategoryClient : Torlatec.DataModel.PrStandardCategory, System.ComponentModel.INotifyPropertyChanged
    {
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrStandard))]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "PrStandard", ResourceType = typeof(PrStandardCategoryText))]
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
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "PrCategory", ResourceType = typeof(PrStandardCategoryText))]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        public string PrCategory
        {
            get
            {
                return _PrCategory;
            }
            set
            {
                // CategoryName and CatType both depend on _PrCategory, so all three names are
                // raised to keep bound columns in step with the new key.
                _PrCategory = value;
                NotifyPropertyChanged("PrCategory");
                NotifyPropertyChanged("CategoryName");
                NotifyPropertyChanged("CatType");
            }
        }
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CategoryName", ResourceType = typeof(PrCategoryText))]
        [Torlatec.Common.NoSQL()]
        public string CategoryName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory);
            }
        }
        [AppEnum(EnumName = "CategoryType")]
        [Torlatec.Common.NoSQL()]
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CatType", ResourceType = typeof(PrCategoryText))]
        public string CatType
        {
            get
            {
                // Fetches the category record itself rather than just its name, because the type
                // is read from that record's _CatType field.
                var PrCategory = (Torlatec.DataModel.PrCategory)ClientHelper.GetRef(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory);
                if (PrCategory != null)
                    return AppEnums.CategoryType.ToString((int)PrCategory._CatType);
                // Null when no category record resolves for the key, which leaves the column
                // blank.
                return null;
            }
        }
        /// <summary>
        /// This and the three charge properties below have getters only. A grid bound to them shows
        /// the values but has no way to write back to the backing fields.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CostPctCharge", ResourceType = typeof(PrStandardCategoryText))]
        public double CostPctCharge
        {
            get
            {
                return _CostPctCharge;
            }
        }
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "CostAmountCharge", ResourceType = typeof(PrStandardCategoryText))]
        public double CostAmountCharge
        {
            get
            {
                return _CostAmountCharge;
            }
        }

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "SalesPctCharge", ResourceType = typeof(PrStandardCategoryText))]
        public double SalesPctCharge
        {
            get
            {
                return _SalesPctCharge;
            }
        }
        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "SalesAmountCharge", ResourceType = typeof(PrStandardCategoryText))]
        public double SalesAmountCharge
        {
            get
            {
                return _SalesAmountCharge;
            }
        }
        /// <summary>
        /// Both Ref properties resolve on each read from CompanyId and the stored key. No reference
        /// is held on the row.
        /// </summary>
        [Reporting]
        public PrStandardClient PrStandardRef { get { return ClientHelper.GetRefClient<PrStandardClient>(CompanyId, typeof(Torlatec.DataModel.PrStandard), _PrStandard); } }
        [Reporting]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call reads the event once and raises it only when a handler is
            // attached.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
