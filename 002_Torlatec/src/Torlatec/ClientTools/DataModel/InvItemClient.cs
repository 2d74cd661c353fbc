/*
 * Client-side view of an inventory item. It adds display, validation and lookup attributes to the
 * fields inherited from InvItem, and raises PropertyChanged when they change. Most setters write
 * the inherited backing field and then call NotifyPropertyChanged. Enum-like properties convert
 * between stored numeric codes and text through AppEnums tables (ToString on read, IndexOf on
 * write). Reference properties resolve stored keys through ClientHelper lookups scoped by
 * CompanyId, and Available and AvailableForReservation are computed from the stock, reserved and
 * ordered quantities. GetReorderQty combines those quantities with pack size, purchase minimum and
 * stock levels to suggest how much to reorder for an order line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// Item
    [ClientTable(LabelKey = "InventoryItems")]
    public class InvItemClient : InvItem, System.ComponentModel.INotifyPropertyChanged
    {
        /// _Item
        [StringLength(40), Display(Name = "Item", ResourceType = typeof(InventoryText)), Key()] public override string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); } }
        /// _Name
        [Display(Name = "Name", ResourceType = typeof(InventoryText)), StringLength(150)] public override string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        /// _ItemType
        [Display(Name = "ItemType", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "ItemType"), Required] public override string ItemType { get { return AppEnums.ItemType.ToString((int)_ItemType); } set { if (value == null) return; _ItemType = (byte)AppEnums.ItemType.IndexOf(value); NotifyPropertyChanged("ItemType"); } }
        /// _EAN
        [Display(Name = "EANnumber", ResourceType = typeof(InventoryText)), StringLength(20)] public override string EAN { get { return _EAN; } set { _EAN = value; NotifyPropertyChanged("EAN"); } }
        /// _StockPosition
        [Display(Name = "ItemLocation", ResourceType = typeof(InventoryText)), StringLength(30)] public override string StockPosition { get { return _StockPosition; } set { _StockPosition = value; NotifyPropertyChanged("StockPosition"); } }
        /// _CostModel
        [Display(Name = "CostModel", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "InventCostModel"), Required] public override string CostModel { get { return AppEnums.InventCostModel.ToString((int)_CostModel); } set { if (value == null) return; _CostModel = (CostType)AppEnums.InventCostModel.IndexOf(value); NotifyPropertyChanged("CostModel"); } }
        /// _PurchasePrice
        [Display(Name = "PurchasePrice", ResourceType = typeof(InventoryText)), PriceAttribute] public override double PurchasePrice { get { return _PurchasePrice; } set { _PurchasePrice = value; NotifyPropertyChanged("PurchasePrice"); } }
        /// _CostPrice
        [Display(Name = "CostPrice", ResourceType = typeof(InventoryText)), PriceAttribute] public override double CostPrice { get { return _CostPrice; } set { _CostPrice = value; NotifyPropertyChanged("CostPrice"); } }
        /// _SalesPrice1
        [Display(Name = "SalesPrice1", ResourceType = typeof(InventoryText)), PriceAttribute] public override double SalesPrice1 { get { return _SalesPrice1; } set { _SalesPrice1 = value; NotifyPropertyChanged("SalesPrice1"); } }
        /// _SalesPrice2
        [Display(Name = "SalesPrice2", ResourceType = typeof(InventoryText)), PriceAttribute] public override double SalesPrice2 { get { return _SalesPrice2; } set { _SalesPrice2 = value; NotifyPropertyChanged("SalesPrice2"); } }
        /// _SalesPrice3
        [Display(Name = "SalesPrice3", ResourceType = typeof(InventoryText)), PriceAttribute] public override double SalesPrice3 { get { return _SalesPrice3; } set { _SalesPrice3 = value; NotifyPropertyChanged("SalesPrice3"); } }
        /// _Cartons
        [Display(Name = "Cartons", ResourceType = typeof(InventoryText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)] public override double Cartons { get { return _Cartons; } set { _Cartons = value; NotifyPropertyChanged("Cartons"); } }
        /// _Decimals
        [Display(Name = "Decimals", ResourceType = typeof(InventoryText))] public override int Decimals { get { return _Decimals; } set { _Decimals = (byte)value; NotifyPropertyChanged("Decimals"); } }
        /// _Blocked
        [Display(Name = "Blocked", ResourceType = typeof(InventoryText))] public override bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged("Blocked"); } }
        /// _PurchaseCurrency
        [Display(Name = "PurchaseCurrency", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "Currencies")] public override string PurchaseCurrency { get { return AppEnums.Currencies.ToString((int)_PurchaseCurrency); } set { if (value == null) return; _PurchaseCurrency = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("PurchaseCurrency"); } }
        /// _Currency1
        [Display(Name = "Currency1", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "Currencies")] public override string Currency1 { get { return AppEnums.Currencies.ToString((int)_Currency1); } set { if (value == null) return; _Currency1 = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("Currency1"); } }
        /// _Currency2
        [Display(Name = "Currency2", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "Currencies")] public override string Currency2 { get { return AppEnums.Currencies.ToString((int)_Currency2); } set { if (value == null) return; _Currency2 = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("Currency2"); } }
        /// _Currency3
        [Display(Name = "Currency3", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "Currencies")] public override string Currency3 { get { return AppEnums.Currencies.ToString((int)_Currency3); } set { if (value == null) return; _Currency3 = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("Currency3"); } }
        /// _Unit
        [Display(Name = "Unit", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "ItemUnit")] public override string Unit { get { return AppEnums.ItemUnit.ToString((int)_Unit); } set { _Unit = (ItemUnit)(string.IsNullOrEmpty(value) ? 0 : AppEnums.ItemUnit.IndexOf(value)); NotifyPropertyChanged("Unit"); } }
        /// Qty
        [Display(Name = "InStockFin", ResourceType = typeof(InventoryText))] public override double Qty { get { return _Qty; } }
        /// CostValue
        [Display(Name = "CostValue", ResourceType = typeof(InventoryText))] public override double CostValue { get { return _CostValue; } }
        /// AverageCost
        [Display(Name = "AverageCost", ResourceType = typeof(InventoryText))] public override double AverageCost { get { return _AverageCost; } }
        /// _UseStorage
        [Display(Name = "UseStorage", ResourceType = typeof(InventoryText))] public override bool UseStorage { get { return _UseStorage; } set { _UseStorage = value; NotifyPropertyChanged("UseStorage"); } }
        /// _HideInSales
        [Display(Name = "HideInSales", ResourceType = typeof(InventoryText))] public override bool HideInSales { get { return _HideInSales; } set { _HideInSales = value; NotifyPropertyChanged("HideInSales"); } }
        /// _HideInPurchase
        [Display(Name = "HideInPurchase", ResourceType = typeof(InventoryText))] public override bool HideInPurchase { get { return _HideInPurchase; } set { _HideInPurchase = value; NotifyPropertyChanged("HideInPurchase"); } }
        /// _Group
        [Display(Name = "Group", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvGroup))] public override string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }
        /// _Dim1
        [Common.ForeignKey(ForeignKeyTable = typeof(GLDimType1))] public override string Dimension1 { get { return _Dim1; } set { _Dim1 = value; NotifyPropertyChanged("Dimension1"); } }
        /// _Dim2
        [Common.ForeignKey(ForeignKeyTable = typeof(GLDimType2))] public override string Dimension2 { get { return _Dim2; } set { _Dim2 = value; NotifyPropertyChanged("Dimension2"); } }
        /// _Dim3
        [Common.ForeignKey(ForeignKeyTable = typeof(GLDimType3))] public override string Dimension3 { get { return _Dim3; } set { _Dim3 = value; NotifyPropertyChanged("Dimension3"); } }
        /// _Dim4
        [Common.ForeignKey(ForeignKeyTable = typeof(GLDimType4))] public override string Dimension4 { get { return _Dim4; } set { _Dim4 = value; NotifyPropertyChanged("Dimension4"); } }
        /// _Dim5
        [Common.ForeignKey(ForeignKeyTable = typeof(GLDimType5))] public override string Dimension5 { get { return _Dim5; } set { _Dim5 = value; NotifyPropertyChanged("Dimension5"); } }
        /// _Photo
        [Display(Name = "Photo", ResourceType = typeof(InventoryText))] public override int Photo { get { return _Photo; } set { _Photo = value; NotifyPropertyChanged("Photo"); } }
        /// <summary>
        /// One cached photo object shared by Image and ImageReport. Either getter returns the
        /// cached instance while its _photo equals _Photo, whichever getter built it, so the second
        /// constructor argument is whatever the first builder passed.
        /// </summary>
        TorlatecPhoto _img;
        /// <summary>
        /// Builds the item's photo wrapper on first read and rebuilds it when the Photo id no
        /// longer matches the cached instance.
        /// </summary>
        [Display(Name = "Image", ResourceType = typeof(InventoryText)), NoSQL] public TorlatecPhoto Image
        {
            // Read path: returns null when there is no photo, otherwise the cached wrapper or a
            // newly built one.
            get
            {
                // A Photo id of 0 means the item has no photo; this returns null and leaves any
                // cached instance in place.
                if (_Photo == 0)
                    return null;
                // The cached wrapper is reused only if it was built for the current id. If Photo
                // changes from 5 to 7, the cached _photo of 5 no longer matches, so a new wrapper
                // is built.
                if (this._img != null && this._img._photo == _Photo)
                    return this._img;
                // Builds the wrapper with false as its second argument and stores it in the shared
                // cache in one expression.
                return (this._img = new TorlatecPhoto(this, false));
            }
            // Lets callers replace the cached wrapper directly. Assigning null clears the cache,
            // so the next read rebuilds it if _Photo is nonzero.
            set
            {
                // The reference comparison skips reassignment and notification when the same
                // instance is assigned again.
                if (this._img == value)
                    return;
                // This replaces the same field that ImageReport reads, so a wrapper assigned here
                // is also what ImageReport returns while the ids match.
                this._img = value;
                // Only "Image" is raised here, even though ImageReport reads the same field.
                NotifyPropertyChanged("Image");
            }
        }
        /// <summary>
        /// Same caching as Image, but a wrapper built here passes true as the constructor's second
        /// argument.
        /// </summary>
        [Display(Name = "ImageReport", ResourceType = typeof(InventoryText)), NoSQL] public TorlatecPhoto ImageReport
        {
            // Read path mirrors Image: null for no photo, the cached wrapper if its id matches,
            // otherwise a new wrapper.
            get
            {
                // A Photo id of 0 yields null without touching the cache.
                if (_Photo == 0)
                    return null;

                // The instance returned may have been built by Image with false, because only the
                // photo id is compared.
                if (this._img != null && this._img._photo == _Photo)
                    return this._img;

                // Builds with true and overwrites the shared cache, so a later Image read with the
                // same id returns this instance.
                return (this._img = new TorlatecPhoto(this, true));
            }
            // Replaces the shared cached wrapper, which affects what Image returns as well.
            set
            {
                // Assigning the instance already cached does nothing and raises no event.
                if (this._img == value)
                    return;
                // The value is stored without checking that its _photo matches _Photo. A mismatch
                // only makes the next getter call rebuild the wrapper.
                this._img = value;
                // Raises "ImageReport" only, not "Image".
                NotifyPropertyChanged("ImageReport");
            }
        }
        /// _URL
        [Display(Name = "Url", ResourceType = typeof(InventoryText))] public override int URL { get { return _URL; } set { _URL = (short)value; NotifyPropertyChanged("URL"); } }
        /// _InvoiceAttachment
        [Display(Name = "Attachment", ResourceType = typeof(InventoryText))] public override int InvoiceAttachment { get { return _InvoiceAttachment; } set { _InvoiceAttachment = (short)value; NotifyPropertyChanged("InvoiceAttachment"); } }
        /// <summary>
        /// Backing store for the eleven child-collection properties below. Each property owns one
        /// fixed index from 0 to 10, and the array stays null until the first collection is
        /// assigned.
        /// </summary>
        object[] refs;
        /// <summary>
        /// Sets the reference.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="pos">The position.</param>
        void setRef(object obj, int pos)
        {
            // Allocated lazily, so items that never get child collections carry no array. The size
            // 11 must grow if a property with a new index is added; otherwise setRef throws
            // IndexOutOfRangeException.
            if (refs == null)
                refs = new object[11];
            // Stores the object as-is, null included, overwriting whatever the slot held.
            refs[pos] = obj;
        }
        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <param name="pos">The position.</param>
        /// <returns></returns>
        object getRef(int pos)
        {
            // Before any set the array is null, so every collection property reads as null without
            // allocating the array.
            if (refs != null)
                return refs[pos];
            else
                return null;
        }
        /// <summary>
        /// Each collection property casts its slot back to its own element type. Because only the
        /// matching setter writes each slot, the cast succeeds; an unset slot gives null. Slot 0
        /// holds the transactions.
        /// </summary>
        public IEnumerable<InvTransClient> InventoryTransactions { get { return (IEnumerable<InvTransClient>)getRef(0); } set { setRef(value, 0); } }
        /// <summary>
        /// Slot 1 holds the bill-of-materials lines.
        /// </summary>
        public IEnumerable<InvBOMClient> BOMs { get { return (IEnumerable<InvBOMClient>)getRef(1); } set { setRef(value, 1); } }
        /// <summary>
        /// Slot 2 holds the item text entries.
        /// </summary>
        public IEnumerable<InvItemTextClient> ItemNames { get { return (IEnumerable<InvItemTextClient>)getRef(2); } set { setRef(value, 2); } }
        /// <summary>
        /// Slot 3 holds the price list lines.
        /// </summary>
        public IEnumerable<InvPriceListLineClient> ItemPrices { get { return (IEnumerable<InvPriceListLineClient>)getRef(3); } set { setRef(value, 3); } }
        /// <summary>
        /// Slot 4 holds the variant combinations.
        /// </summary>
        public IEnumerable<InvVariantCombiClient> ItemVariants { get { return (IEnumerable<InvVariantCombiClient>)getRef(4); } set { setRef(value, 4); } }
        /// <summary>
        /// Slot 5 holds the storage records.
        /// </summary>
        public IEnumerable<InvItemStorageClient> ItemStorages { get { return (IEnumerable<InvItemStorageClient>)getRef(5); } set { setRef(value, 5); } }
        /// <summary>
        /// Slot 6 holds the serial or batch records.
        /// </summary>
        public IEnumerable<InvSerieBatchClient> ItemSeriaBatches { get { return (IEnumerable<InvSerieBatchClient>)getRef(6); } set { setRef(value, 6); } }
        /// <summary>
        /// Slot 7 holds the attached documents.
        /// </summary>
        public IEnumerable<UserDocsClient> Attachments { get { return (IEnumerable<UserDocsClient>)getRef(7); } set { setRef(value, 7); } }
        /// <summary>
        /// Slot 8 holds the notes.
        /// </summary>
        public IEnumerable<UserNotesClient> Notes { get { return (IEnumerable<UserNotesClient>)getRef(8); } set { setRef(value, 8); } }
        /// <summary>
        /// Slot 9 holds the reservations.
        /// </summary>
        public IEnumerable<InvReservationClient> Reservations { get { return (IEnumerable<InvReservationClient>)getRef(9); } set { setRef(value, 9); } }
        /// <summary>
        /// Slot 10, the last index the 11-slot array allows, holds the purchase accounts.
        /// </summary>
        public IEnumerable<InvPurchaseAccountClient> PurchaseAccounts { get { return (IEnumerable<InvPurchaseAccountClient>)getRef(10); } set { setRef(value, 10); } }

        /// _StandardVariant
        [Display(Name = "StandardVariant", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvStandardVariant))] public override string StandardVariant { get { return _StandardVariant; } set { _StandardVariant = value; NotifyPropertyChanged("StandardVariant"); } }
        /// _UseVariants
        [Display(Name = "UseVariants", ResourceType = typeof(InventoryText))] public override bool UseVariants { get { return _UseVariants; } set { _UseVariants = value; NotifyPropertyChanged("UseVariants"); } }
        /// _MandatoryVariant
        [Display(Name = "MandatoryVariant", ResourceType = typeof(InventoryText))] public override bool MandatoryVariant { get { return _MandatoryVariant; } set { _MandatoryVariant = value; NotifyPropertyChanged("MandatoryVariant"); } }
        /// _SerialOrBatch
        [Display(Name = "UseSerialBatch", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "SerieBatch")] public override string SerialOrBatch { get { return AppEnums.SerieBatch.ToString(_SerialOrBatch); } set { _SerialOrBatch = AppEnums.SerieBatch.IndexOf(value); NotifyPropertyChanged("SerialBatch"); } }
        /// _MandatorySerialBatch
        [Display(Name = "MandatorySeriaBatch", ResourceType = typeof(InventoryText))] public override bool MandatorySerialBatch { get { return _MandatorySerialBatch; } set { _MandatorySerialBatch = value; NotifyPropertyChanged("MandatorySerialBatch"); } }
        /// _MandatorySerialBatchMarking
        [Display(Name = "MandatoryMarking", ResourceType = typeof(InventoryText))] public override bool MandatorySerialBatchMarking { get { return _MandatorySerialBatchMarking; } set { _MandatorySerialBatchMarking = value; NotifyPropertyChanged("MandatorySerialBatchMarking"); } }
        /// _Weight
        [Display(Name = "Weight", ResourceType = typeof(InventoryText)), DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)] public override double Weight { get { return _Weight; } set { _Weight = value; NotifyPropertyChanged("Weight"); } }
        /// _Volume
        [Display(Name = "Volume", ResourceType = typeof(InventoryText))] public override double Volume { get { return _Volume; } set { _Volume = value; NotifyPropertyChanged("Volume"); } }
        /// _MinStockLevel
        [Display(Name = "MinStockLevel", ResourceType = typeof(InventoryText))] public override double MinStockLevel { get { return _MinStockLevel; } set { _MinStockLevel = value; NotifyPropertyChanged("MinStockLevel"); } }
        /// _MaxStockLevel
        [Display(Name = "MaxStockLevel", ResourceType = typeof(InventoryText))] public override double MaxStockLevel { get { return _MaxStockLevel; } set { _MaxStockLevel = value; NotifyPropertyChanged("MaxStockLevel"); } }
        /// _PurchaseQty
        [Display(Name = "PurchaseQty", ResourceType = typeof(InventoryText))] public override double PurchaseQty { get { return _PurchaseQty; } set { _PurchaseQty = value; NotifyPropertyChanged("PurchaseQty"); } }
        /// _SalesQty
        [Display(Name = "SalesQty", ResourceType = typeof(InventoryText))] public override double SalesQty { get { return _SalesQty; } set { _SalesQty = value; NotifyPropertyChanged("SalesQty"); } }
        /// _PurchaseAccount
        [Display(Name = "PurchaseAccount", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(Creditor))] public override string PurchaseAccount { get { return _PurchaseAccount; } set { _PurchaseAccount = value; NotifyPropertyChanged("PurchaseAccount"); NotifyPropertyChanged("PurchaseName"); } }
        /// _PrCategory
        [Display(Name = "ProjectCategory", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(PrCategory))] public override string PrCategory { get { return _PrCategory; } set { _PrCategory = value; NotifyPropertyChanged("PrCategory"); } }
        /// _PayrollCategory
        [Display(Name = "PayrollCategory", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(EmpPayrollCategory))] public override string PayrollCategory { get { return _PayrollCategory; } set { _PayrollCategory = value; NotifyPropertyChanged("PayrollCategory"); } }
        /// _TariffNumber
        [Display(Name = "TariffNumber", ResourceType = typeof(InventoryText)), StringLength(12)] public override string TariffNumber { get { return _TariffNumber; } set { _TariffNumber = value; NotifyPropertyChanged("TariffNumber"); } }
        /// _CountryOfOrigin
        [Display(Name = "CountryOfOrigin", ResourceType = typeof(InventoryText))] public override CountryCode? CountryOfOrigin { get { return (_CountryOfOrigin == CountryCode.Unknown) ? (Common.CountryCode?)null : _CountryOfOrigin; } set { _CountryOfOrigin = value.HasValue ? value.Value : CountryCode.Unknown; NotifyPropertyChanged("CountryOfOrigin"); } }
        /// <summary>
        /// Gets or sets the warehouse.
        /// </summary>
        /// <value>The warehouse.</value>
        [Display(Name = "Warehouse", ResourceType = typeof(DCOrderText)), Common.ForeignKey(ForeignKeyTable = typeof(InvWarehouse))]
        public override string Warehouse 
        { 
            // Returns the raw stored key. WarehouseRef and LocationRef resolve it into objects.
            get { return _Warehouse; } 
            // Unlike most setters in this class, this one skips the write and the notification
            // when the key is unchanged.
            set 
            {
                // Equality is decided by ClientHelper.KeyEqual rather than ==, so values it treats
                // as the same key raise no PropertyChanged.
                if (ClientHelper.KeyEqual(_Warehouse, value))
                    return;
                // LocationRef reads this field together with _Location, so changing the warehouse
                // changes which location it resolves to.
                _Warehouse = value;
                // Only "Warehouse" is raised. Bindings to WarehouseRef or LocationRef get no event
                // from this setter.
                NotifyPropertyChanged("Warehouse"); 
            }
        }
        /// <summary>
        /// Location key that LocationRef looks up together with the warehouse key.
        /// </summary>
        [Display(Name = "Location", ResourceType = typeof(DCOrderText)), Common.ForeignKey(ForeignKeyTable = typeof(InvLocation))]
        public override string Location
        {
            // Returns the stored key without resolving it.
            get { return _Location; }
            // Follows the same unchanged-key guard as Warehouse.
            set
            {
                // A value that KeyEqual treats as the current key returns before any write or
                // event.
                if (ClientHelper.KeyEqual(_Location, value))
                    return;
                // The location is not checked against the current warehouse here.
                _Location = value;
                // Raises "Location" only, not "LocationRef".
                NotifyPropertyChanged("Location");
            }
        }
        /// _IncludeInDiscount
        [Display(Name = "GiveEndDiscount", ResourceType = typeof(InventoryText))] public override bool IncludeInDiscount { get { return _IncludeInDiscount; } set { _IncludeInDiscount = value; NotifyPropertyChanged("IncludeInDiscount"); } }
        /// _BOMCostOfLines
        [Display(Name = "BOMCostOfLines", ResourceType = typeof(InventoryText))] public override bool BOMCostOfLines { get { return _BOMCostOfLines; } set { _BOMCostOfLines = value; NotifyPropertyChanged("BOMCostOfLines"); } }
        /// _ItemIncludedInBOM
        [Display(Name = "ItemIncludedInBOM", ResourceType = typeof(InventoryText))] public override bool ItemIncludedInBOM { get { return _ItemIncludedInBOM; } set { _ItemIncludedInBOM = value; NotifyPropertyChanged("ItemIncludedInBOM"); } }
        /// _AlternativeItem
        [Display(Name = "AlternativeItem", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvItem))] public override string AlternativeItem { get { return _AlternativeItem; } set { _AlternativeItem = value; NotifyPropertyChanged("AlternativeItem"); } }
        /// _UseAlternative
        [Display(Name = "UseAlternative", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "UseAlternative")] public override string UseAlternative { get { return AppEnums.UseAlternative.ToString((int)_UseAlternative); } set { if (value == null) return; _UseAlternative = (UseAlternativeItem)AppEnums.UseAlternative.IndexOf(value); NotifyPropertyChanged("UseAlternative"); } }
        /// PurchaseName
        [Display(Name = "CreditorName", ResourceType = typeof(InventoryText)), NoSQL] public string PurchaseName { get { return ClientHelper.GetName(CompanyId, typeof(Creditor), _PurchaseAccount); } }
        /// QtyOnStock
        [Display(Name = "InStockFys", ResourceType = typeof(InventoryText))] public override double QtyOnStock { get { return _qtyOnStock; } }
        /// QtyReserved
        [Display(Name = "Reserved", ResourceType = typeof(InventoryText))] public override double QtyReserved { get { return _qtyReserved; } }
        /// QtyOrdered
        [Display(Name = "Ordered", ResourceType = typeof(InventoryText))] public override double QtyOrdered { get { return _qtyOrdered; } }
        /// Available
        [Display(Name = "Available", ResourceType = typeof(InventoryText))] public double Available { get { return _qtyOnStock - _qtyReserved; } }
        /// AvailableForReservation
        [Display(Name = "AvailableForReservation", ResourceType = typeof(InventoryText))] public double AvailableForReservation { get { return _qtyOnStock - _qtyReserved + _qtyOrdered; } }
        /// _DiscountGroup
        [Display(Name = "DiscountGroup", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvDiscountGroup))] public override string DiscountGroup { get { return _DiscountGroup; } set { _DiscountGroup = value; NotifyPropertyChanged("DiscountGroup"); } }
        /// _BrandGroup
        [Display(Name = "BrandGroup", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvBrandGroup))] public override string BrandGroup { get { return _BrandGroup; } set { _BrandGroup = value; NotifyPropertyChanged("BrandGroup"); } }
        /// _CategoryGroup
        [Display(Name = "CategoryGroup", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvCategoryGroup))] public override string CategoryGroup { get { return _CategoryGroup; } set { _CategoryGroup = value; NotifyPropertyChanged("CategoryGroup"); } }
        /// _UnitGroup
        [Display(Name = "UnitConversion", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvUnitGroup))] public override string UnitGroup { get { return _UnitGroup; } set { _UnitGroup = value; NotifyPropertyChanged("UnitGroup"); } }
        /// _SalesUnit
        [Display(Name = "SalesUnit", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "ItemUnit")] public override string SalesUnit { get { return AppEnums.ItemUnit.ToString((int)_SalesUnit); } set { _SalesUnit = (ItemUnit)(string.IsNullOrEmpty(value) ? 0 : AppEnums.ItemUnit.IndexOf(value)); NotifyPropertyChanged("SalesUnit"); } }
        /// _PurchaseUnit
        [Display(Name = "PurchaseUnit", ResourceType = typeof(InventoryText)), AppEnum(EnumName = "ItemUnit")] public override string PurchaseUnit { get { return AppEnums.ItemUnit.ToString((int)_PurchaseUnit); } set { _PurchaseUnit = (ItemUnit)(string.IsNullOrEmpty(value) ? 0 : AppEnums.ItemUnit.IndexOf(value)); NotifyPropertyChanged("PurchaseUnit"); } }
        /// _DutyGroup
        [Display(Name = "DutyGroup", ResourceType = typeof(InventoryText)), Common.ForeignKey(ForeignKeyTable = typeof(InvDutyGroup))] public override string DutyGroup { get { return _DutyGroup; } set { _DutyGroup = value; NotifyPropertyChanged("DutyGroup"); } }
        /// <summary>
        /// Read-only flag that passes through HasNotes from the base type, and so has no setter or
        /// change event.
        /// </summary>
        [Display(Name = "UserNote", ResourceType = typeof(UserNotesClientText))] 
        public bool UserNote { get { return HasNotes; } }
        /// <summary>
        /// Read-only flag that passes through HasDocs from the base type.
        /// </summary>
        [Display(Name = "Attachment", ResourceType = typeof(UserDocsClientText))] 
        public bool UserAttachment { get { return HasDocs; } }
        
        /// _PurchaseMin
        [Display(Name = "PurchaseMin", ResourceType = typeof(InventoryText))] public override double PurchaseMin { get { return _PurchaseMin; } set { _PurchaseMin = value; NotifyPropertyChanged("PurchaseMin"); } }
        /// _DeliveryTime
        [Display(Name = "DeliveryTime", ResourceType = typeof(InventoryText))] public override int DeliveryTime { get { return _DeliveryTime; } set { _DeliveryTime = value; NotifyPropertyChanged("DeliveryTime"); } }
        /// <summary>
        /// Plain stored integer with a change notification and no conversion.
        /// </summary>
        [Display(Name = "IntraUnit", ResourceType = typeof(InventoryText))]
        public override int IntraUnit { get { return _IntraUnit; } set { _IntraUnit = value; NotifyPropertyChanged("IntraUnit"); } }

        /* Reference Fields */
        /// InventoryGroup : reference to InvGroup
        [Reporting]
        public InvGroupClient InventoryGroup { get { return ClientHelper.GetRefClient<InvGroupClient>(CompanyId, typeof(InvGroup), _Group); } }
        /// Creditor : reference to Creditor
        [Reporting]
        public CreditorClient Creditor { get { return ClientHelper.GetRefClient<CreditorClient>(CompanyId, typeof(Creditor), _PurchaseAccount); } }

        /// PayrollCategoryRef : reference to EmpPayrollCategory
        [Reporting]
        public EmpPayrollCategoryClient PayrollCategoryRef { get { return ClientHelper.GetRefClient<EmpPayrollCategoryClient>(CompanyId, typeof(EmpPayrollCategory), _PayrollCategory); } }
        /// PrCategoryRef : reference to PrCategory
        [Reporting]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(CompanyId, typeof(PrCategory), _PrCategory); } }
        /// WarehouseRef : reference to InvWarehouse
        [Reporting]
        public InvWarehouseClient WarehouseRef
        {
            // Resolved on every read; nothing is cached in this class.
            get
            {
                // Looks up the warehouse object for the stored key within this item's company.
                return ClientHelper.GetRefClient<InvWarehouseClient>(CompanyId, typeof(InvWarehouse), _Warehouse);
            }
        }
        /// <summary>
        /// Resolves the location through both stored keys instead of the single-key ClientHelper
        /// lookup.
        /// </summary>
        [Reporting]
        public InvLocationClient LocationRef
        {
            // Recomputed on every read, so it follows later changes to either key.
            get
            {
                // The lookup receives the warehouse key as well as the location key, so the same
                // location key under two warehouses can resolve to different locations.
                return InvLocationClient.Lookup(CompanyId, _Warehouse, _Location);
            }
        }
        /// AlternativeItemRef : reference to InvItem
        [Reporting]
        public InvItemClient AlternativeItemRef { get { return ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(InvItem), _AlternativeItem); } }
        /// StandardVariantRef : reference to InvStandardVariant
        [Reporting]
        public InvStandardVariantClient StandardVariantRef { get { return ClientHelper.GetRefClient<InvStandardVariantClient>(CompanyId, typeof(InvStandardVariant), _StandardVariant); } }
        /// DutyGroupRef : reference to InvDutyGroup
        [Reporting]
        public InvDutyGroupClient DutyGroupRef { get { return ClientHelper.GetRefClient<InvDutyGroupClient>(CompanyId, typeof(InvDutyGroup), _DutyGroup); } }
        /// BrandGroupRef : reference to InvBrandGroup
        [Reporting]
        public InvBrandGroupClient BrandGroupRef { get { return ClientHelper.GetRefClient<InvBrandGroupClient>(CompanyId, typeof(InvBrandGroup), _BrandGroup); } }
        /// CategoryGroupRef : reference to InvCategoryGroup
        [Reporting]
        public InvCategoryGroupClient CategoryGroupRef { get { return ClientHelper.GetRefClient<InvCategoryGroupClient>(CompanyId, typeof(InvCategoryGroup), _CategoryGroup); } }
        /// DiscountGroupRef : reference to InvDiscountGroup
        [Reporting]
        public InvDiscountGroupClient DiscountGroupRef { get { return ClientHelper.GetRefClient<InvDiscountGroupClient>(CompanyId, typeof(InvDiscountGroup), _DiscountGroup); } }

        /// <summary>
        /// Raised by NotifyPropertyChanged with the name each setter passes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call makes raising the event a no-op when nothing is subscribed.
        /// Handlers run synchronously on the calling thread.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }

        /// CalculatedFields
        public object CalculatedFields { get { return this; } }
        /// reference
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
        /// <summary>
        /// Public field that is never set in this class. The LocationSource property only exposes
        /// whatever outside code assigns here.
        /// </summary>
        public object locationSource;
        /// <summary>
        /// Read-only pass-through of locationSource, with no change notification.
        /// </summary>
        public object LocationSource { get { return locationSource; } }
        /// <summary>
        /// Gives a new item FIFO as its cost model instead of the field's default value.
        /// </summary>
        public InvItemClient()
        {
            // Written straight to the field, so no PropertyChanged is raised during construction.
            // The CostModel getter then returns the InventCostModel text for this code.
            this._CostModel = CostType.FIFO;
        }
        /// <summary>
        /// Returns a suggested purchase quantity for an order line, or 0 when the available
        /// quantity already covers the line. With a pack size other than 0 or 1, the result is
        /// built up in whole packs; otherwise it tops up to MaxStockLevel. RoundToMax adds packs up
        /// toward MaxStockLevel. Example: stock 10, reserved 4, ordered 0, line qty 20, _Storage 0,
        /// pack 12, PurchaseMin 0, MinStockLevel 30, MaxStockLevel 60 gives Available -14, then 12,
        /// 36, 48; with RoundToMax, 60 and 72.
        /// </summary>
        public double GetReorderQty (DCOrderLine orderLine, bool RoundToMax)
        {
            // This local hides the Available property and, unlike it, adds ordered quantity,
            // matching AvailableForReservation. For stock 10, reserved 4 and ordered 0 it is 6.
            double Available = _qtyOnStock - _qtyReserved + _qtyOrdered;
            // When the line's _Storage is 0, the line's own quantity is taken out first. With 6
            // available and a line of 20 this gives -14, which can be negative.
            if (orderLine._Storage == 0)
                Available -= orderLine._Qty;

            // Stays 0 when the following check finds enough available, so nothing is suggested.
            double QtyToOrder = 0;
            // The comparison is against the line quantity, so with 30 available and a line of 20
            // the method returns 0.
            if (Available < orderLine._Qty)
            {
                // Copied to a local so the branch below divides by a value it has already checked
                // to be above 0.
                double purchaseQty = _PurchaseQty;
                // A pack size of 0 (unset) or 1 (single units) goes to the else branch; only other
                // positive sizes are rounded to whole packs.
                if (purchaseQty > 0 && purchaseQty != 1)
                {
                    // Starts with one pack, or PurchaseMin if that is larger. With pack 12 and
                    // PurchaseMin 0 this is 12.
                    QtyToOrder = Math.Max(purchaseQty, _PurchaseMin);
                    // Shortfall left after the first pack. In the example, 20 - (12 + -14) = 22.
                    double diff = orderLine._Qty - (QtyToOrder + Available);
                    // When the first pack or PurchaseMin already covers the line, no more packs
                    // are added here.
                    if (diff > 0d)
                    {
                        // Math.Round uses banker's rounding by default, so 2.5 packs becomes 2 and
                        // 3.5 becomes 4, and the result can fall half a pack short. In the
                        // example, 22 / 12 = 1.83 rounds to 2, so 24 is added and QtyToOrder
                        // becomes 36.
                        QtyToOrder += Math.Round((diff / purchaseQty)) * purchaseQty;
                        // Checked only after a shortfall was rounded. In the example, 36 + -14 =
                        // 22 is below MinStockLevel 30, so one more pack makes 48.
                        if ((QtyToOrder + Available) < _MinStockLevel)
                            QtyToOrder += purchaseQty;
                    }
                    // Optional second pass that adds packs toward MaxStockLevel.
                    if (RoundToMax)
                    {
                        // The extra purchaseQty in the sum reserves one pack of headroom. In the
                        // example, 60 - (48 + 12 - 14) = 14.
                        diff = _MaxStockLevel - (QtyToOrder + purchaseQty + Available);
                        // When the target is already reached or passed, nothing more is added.
                        if (diff > 0d)
                        {
                            // Adds the rounded number of packs. In the example, 14 / 12 rounds to
                            // 1, so 12 is added and QtyToOrder becomes 60.
                            QtyToOrder += Math.Round((diff / purchaseQty)) * purchaseQty;
                            // Adds one pack when the headroom-adjusted total is still below
                            // MaxStockLevel. In the example, 60 + 12 - 14 = 58 < 60, so the result
                            // becomes 72.
                            if ((QtyToOrder + purchaseQty + Available) < _MaxStockLevel)
                                QtyToOrder += purchaseQty;
                        }
                    }
                }
                else
                    QtyToOrder = Math.Max(_PurchaseMin, _MaxStockLevel - Available);
            }
            // Not rounded in the else branch. With Available -14, MaxStockLevel 60 and PurchaseMin
            // 5 that branch returns max(5, 74) = 74; with MaxStockLevel 0 it returns max(5, 14) =
            // 14.
            return QtyToOrder;
        }
    }
}
