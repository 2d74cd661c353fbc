/*
 * Exposes InvItem's backing fields as virtual properties. Most pass straight through. The
 * enum-backed ones convert between a stored index and display text through the matching AppEnums
 * list, using ToString to read and IndexOf to write. Several setters narrow the incoming value to
 * the field's smaller type. The stock figures (Qty, CostValue, AverageCost and the three stock
 * quantities) have getters only. Because each property is virtual, a subclass can override it
 * while the backing fields stay the same.
 */
using Torlatec.ClientTools;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Plain properties over the backing fields. InvItemClient overrides them to add change
    /// notification; the enum-backed ones show the AppEnums text like the client does.
    /// </summary>
    public partial class InvItem
    {
        /// <summary>
        /// Plain pass-through properties such as this one store the value as given, null included.
        /// </summary>
        public virtual string Item { get { return _Item; } set { _Item = value; } }
        public virtual string Name { get { return _Name; } set { _Name = value; } }
        /// <summary>
        /// The getter turns the stored byte into its AppEnums.ItemType text. The setter ignores
        /// null, leaving the old value, and otherwise stores IndexOf's result cast to a byte.
        /// </summary>
        public virtual string ItemType { get { return AppEnums.ItemType.ToString((int)_ItemType); } set { if (value == null) return; _ItemType = (byte)AppEnums.ItemType.IndexOf(value); } }
        public virtual string EAN { get { return _EAN; } set { _EAN = value; } }
        public virtual string StockPosition { get { return _StockPosition; } set { _StockPosition = value; } }
        /// <summary>
        /// Uses the same text mapping as ItemType, but the index is cast to CostType rather than to
        /// a byte.
        /// </summary>
        public virtual string CostModel { get { return AppEnums.InventCostModel.ToString((int)_CostModel); } set { if (value == null) return; _CostModel = (CostType)AppEnums.InventCostModel.IndexOf(value); } }
        /// <summary>
        /// Prices are plain doubles, with no rounding or range check in these properties.
        /// </summary>
        public virtual double PurchasePrice { get { return _PurchasePrice; } set { _PurchasePrice = value; } }
        public virtual double CostPrice { get { return _CostPrice; } set { _CostPrice = value; } }
        public virtual double SalesPrice1 { get { return _SalesPrice1; } set { _SalesPrice1 = value; } }
        public virtual double SalesPrice2 { get { return _SalesPrice2; } set { _SalesPrice2 = value; } }
        public virtual double SalesPrice3 { get { return _SalesPrice3; } set { _SalesPrice3 = value; } }
        public virtual double Cartons { get { return _Cartons; } set { _Cartons = value; } }
        /// <summary>
        /// The int is narrowed to a byte, so only 0 to 255 round-trip. In an unchecked context, 300
        /// would be stored as 44.
        /// </summary>
        public virtual int Decimals { get { return _Decimals; } set { _Decimals = (byte)value; } }
        public virtual bool Blocked { get { return _Blocked; } set { _Blocked = value; } }
        /// <summary>
        /// This property and the three currency properties after it share one pattern and the
        /// AppEnums.Currencies list: null is ignored and the index is stored as a byte.
        /// </summary>
        public virtual string PurchaseCurrency { get { return AppEnums.Currencies.ToString((int)_PurchaseCurrency); } set { if (value == null) return; _PurchaseCurrency = (byte)AppEnums.Currencies.IndexOf(value); } }
        public virtual string Currency1 { get { return AppEnums.Currencies.ToString((int)_Currency1); } set { if (value == null) return; _Currency1 = (byte)AppEnums.Currencies.IndexOf(value); } }
        public virtual string Currency2 { get { return AppEnums.Currencies.ToString((int)_Currency2); } set { if (value == null) return; _Currency2 = (byte)AppEnums.Currencies.IndexOf(value); } }
        public virtual string Currency3 { get { return AppEnums.Currencies.ToString((int)_Currency3); } set { if (value == null) return; _Currency3 = (byte)AppEnums.Currencies.IndexOf(value); } }
        /// <summary>
        /// Unlike ItemType, null or empty text is not ignored here: it resets the unit to index 0.
        /// </summary>
        public virtual string Unit { get { return AppEnums.ItemUnit.ToString((int)_Unit); } set { _Unit = (ItemUnit)(string.IsNullOrEmpty(value) ? 0 : AppEnums.ItemUnit.IndexOf(value)); } }
        /// <summary>
        /// Qty, CostValue and AverageCost have no setter here, so they change only through their
        /// backing fields.
        /// </summary>
        public virtual double Qty { get { return _Qty; } }
        public virtual double CostValue { get { return _CostValue; } }
        public virtual double AverageCost { get { return _AverageCost; } }
        public virtual bool UseStorage { get { return _UseStorage; } set { _UseStorage = value; } }
        public virtual bool HideInSales { get { return _HideInSales; } set { _HideInSales = value; } }
        public virtual bool HideInPurchase { get { return _HideInPurchase; } set { _HideInPurchase = value; } }
        public virtual string Group { get { return _Group; } set { _Group = value; } }
        /// <summary>
        /// Dimension1 to Dimension5 map onto the fields _Dim1 to _Dim5.
        /// </summary>
        public virtual string Dimension1 { get { return _Dim1; } set { _Dim1 = value; } }
        public virtual string Dimension2 { get { return _Dim2; } set { _Dim2 = value; } }
        public virtual string Dimension3 { get { return _Dim3; } set { _Dim3 = value; } }
        public virtual string Dimension4 { get { return _Dim4; } set { _Dim4 = value; } }
        public virtual string Dimension5 { get { return _Dim5; } set { _Dim5 = value; } }
        /// <summary>
        /// Photo keeps a full int. URL and InvoiceAttachment below are narrowed to short, so values
        /// outside -32768 to 32767 do not round-trip.
        /// </summary>
        public virtual int Photo { get { return _Photo; } set { _Photo = value; } }
        public virtual int URL { get { return _URL; } set { _URL = (short)value; } }
        public virtual int InvoiceAttachment { get { return _InvoiceAttachment; } set { _InvoiceAttachment = (short)value; } }
        public virtual string StandardVariant { get { return _StandardVariant; } set { _StandardVariant = value; } }
        public virtual bool UseVariants { get { return _UseVariants; } set { _UseVariants = value; } }
        public virtual bool MandatoryVariant { get { return _MandatoryVariant; } set { _MandatoryVariant = value; } }
        /// <summary>
        /// This setter has no null guard and no cast: the text goes straight to IndexOf and the
        /// result is stored as returned.
        /// </summary>
        public virtual string SerialOrBatch { get { return AppEnums.SerieBatch.ToString(_SerialOrBatch); } set { _SerialOrBatch = AppEnums.SerieBatch.IndexOf(value); } }
        public virtual bool MandatorySerialBatch { get { return _MandatorySerialBatch; } set { _MandatorySerialBatch = value; } }
        public virtual bool MandatorySerialBatchMarking { get { return _MandatorySerialBatchMarking; } set { _MandatorySerialBatchMarking = value; } }
        public virtual double Weight { get { return _Weight; } set { _Weight = value; } }
        public virtual double Volume { get { return _Volume; } set { _Volume = value; } }
        public virtual double MinStockLevel { get { return _MinStockLevel; } set { _MinStockLevel = value; } }
        public virtual double MaxStockLevel { get { return _MaxStockLevel; } set { _MaxStockLevel = value; } }
        public virtual double PurchaseQty { get { return _PurchaseQty; } set { _PurchaseQty = value; } }
        public virtual double SalesQty { get { return _SalesQty; } set { _SalesQty = value; } }
        public virtual string PurchaseAccount { get { return _PurchaseAccount; } set { _PurchaseAccount = value; } }
        public virtual string PrCategory { get { return _PrCategory; } set { _PrCategory = value; } }
        public virtual string PayrollCategory { get { return _PayrollCategory; } set { _PayrollCategory = value; } }
        public virtual string TariffNumber { get { return _TariffNumber; } set { _TariffNumber = value; } }
        /// <summary>
        /// CountryCode.Unknown and null stand for each other: an Unknown field reads as null, and
        /// setting null stores Unknown.
        /// </summary>
        public virtual CountryCode? CountryOfOrigin { get { return (_CountryOfOrigin == CountryCode.Unknown) ? (Common.CountryCode?)null : _CountryOfOrigin; } set { _CountryOfOrigin = value.HasValue ? value.Value : CountryCode.Unknown; } }
        public virtual bool IncludeInDiscount { get { return _IncludeInDiscount; } set { _IncludeInDiscount = value; } }
        public virtual bool BOMCostOfLines { get { return _BOMCostOfLines; } set { _BOMCostOfLines = value; } }
        public virtual bool ItemIncludedInBOM { get { return _ItemIncludedInBOM; } set { _ItemIncludedInBOM = value; } }
        public virtual string AlternativeItem { get { return _AlternativeItem; } set { _AlternativeItem = value; } }
        /// <summary>
        /// Follows the ItemType pattern: null is ignored and the index is cast to
        /// UseAlternativeItem.
        /// </summary>
        public virtual string UseAlternative { get { return AppEnums.UseAlternative.ToString((int)_UseAlternative); } set { if (value == null) return; _UseAlternative = (UseAlternativeItem)AppEnums.UseAlternative.IndexOf(value); } }
        /// <summary>
        /// The on-stock, reserved and ordered quantities have getters only.
        /// </summary>
        public virtual double QtyOnStock { get { return _qtyOnStock; } }
        public virtual double QtyReserved { get { return _qtyReserved; } }
        public virtual double QtyOrdered { get { return _qtyOrdered; } }
        public virtual string DiscountGroup { get { return _DiscountGroup; } set { _DiscountGroup = value; } }
        public virtual string BrandGroup { get { return _BrandGroup; } set { _BrandGroup = value; } }
        public virtual string CategoryGroup { get { return _CategoryGroup; } set { _CategoryGroup = value; } }
        public virtual string UnitGroup { get { return _UnitGroup; } set { _UnitGroup = value; } }
        /// <summary>
        /// SalesUnit and PurchaseUnit behave like Unit: null or empty text maps to index 0 instead
        /// of being ignored.
        /// </summary>
        public virtual string SalesUnit { get { return AppEnums.ItemUnit.ToString((int)_SalesUnit); } set { _SalesUnit = (ItemUnit)(string.IsNullOrEmpty(value) ? 0 : AppEnums.ItemUnit.IndexOf(value)); } }
        public virtual string PurchaseUnit { get { return AppEnums.ItemUnit.ToString((int)_PurchaseUnit); } set { _PurchaseUnit = (ItemUnit)(string.IsNullOrEmpty(value) ? 0 : AppEnums.ItemUnit.IndexOf(value)); } }
        public virtual string DutyGroup { get { return _DutyGroup; } set { _DutyGroup = value; } }
        public virtual double PurchaseMin { get { return _PurchaseMin; } set { _PurchaseMin = value; } }
        /// <summary>
        /// DeliveryTime and IntraUnit pass the int through unchanged, unlike the narrowed Decimals,
        /// URL and InvoiceAttachment.
        /// </summary>
        public virtual int DeliveryTime { get { return _DeliveryTime; } set { _DeliveryTime = value; } }
        public virtual int IntraUnit { get { return _IntraUnit; } set { _IntraUnit = value; } }
        public virtual string Warehouse { get { return _Warehouse; } set { _Warehouse = value; } }
        /// <summary>
        /// Warehouse and Location are set independently; nothing here ties a location to the
        /// warehouse.
        /// </summary>
        public virtual string Location { get { return _Location; } set { _Location = value; } }
    }
}
