/*
 * Holds one inventory item record and converts it to and from a compact binary stream. saveFields
 * first builds a 64-bit mask that marks which optional values follow, writes that mask, then
 * writes only those values. loadFields reads the same mask and fills each field from the stream,
 * from a zero or null default, or from the previously streamed record kept in the stream's
 * clientParm2. From save version 8 each record becomes the baseline for the next, so many fields
 * are sent only when they differ from the record before them. Many boolean settings are packed
 * into bits of _Flags and AttachmentFlags, and user-defined fields live either as packed bytes in
 * _CustomFields or as a lazily built TableFieldDataRow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torlatec.Common;
using Torlatec.Common.Utility;
using static Torlatec.Script.parser;

namespace Torlatec.DataModel
{
    public partial class InvItem : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, ITableFieldData, IdKeyName, ObjectWithUserDefinedFields
    {
        #region Properties
        /// <summary>
        /// Streamed only from save version 7, under mask bit 43; DateTime.MinValue means unset, and
        /// then no bytes are written for it.
        /// </summary>
        public DateTime _UpdatedAt;
        /// <summary>
        /// Bit 1 holds HasNotes and bit 2 holds HasDocs; saveFields streams the whole byte whenever
        /// it is nonzero.
        /// </summary>
        private byte AttachmentFlags;
        public object Attachment { get; set; }

        public bool HasNotes
        {
            get { return (AttachmentFlags & 1) != 0; }
            // Clears bit 1, then ORs it back in only when value is true, so the other bits are
            // kept; e.g. flags 3 with value false becomes 2.
            set { AttachmentFlags = (byte)((AttachmentFlags & ~1) | (value ? 1 : 0)); }
        }

        public bool HasDocs
        {
            get { return (AttachmentFlags & 2) != 0; }
            // Same pattern on bit 2; e.g. flags 1 with value true becomes 3.
            set { AttachmentFlags = (byte)((AttachmentFlags & ~2) | (value ? 2 : 0)); }
        }

        /// <summary>
        /// Returned by ClassId and UserFieldTableId, and used as the table id when user-field
        /// definitions and indexes are looked up.
        /// </summary>
        public const int CLASSID = 23;

        /// <summary>
        /// Decoded user-field row. It stays null until UserField or SetUserFields creates it; while
        /// it is null, _CustomFields is the only copy of the values.
        /// </summary>
        TableFieldDataRow userFields;
        private int _CompanyId;
        private int _RowId;
        public string _Item;
        public string _Name;
        public byte _ItemType;
        /// <summary>
        /// Packed settings read through the [Column] properties below: bits 0–1 cost model, 2
        /// blocked, 3 storage, 4 variants, 5 serial, 6 batch, 7 mandatory variant, 8, 9, 10 and 12
        /// stored inverted, 11 BOM cost of lines, 13–14 hide in sales or purchase, 16–17
        /// alternative-item mode.
        /// </summary>
        private int _Flags;
        public double _Qty;
        public double _CostValue;
        public double _PurchasePrice;
        public double _CostPrice;
        public double _SalesPrice1;
        public double _SalesPrice2;
        public double _SalesPrice3;
        public double _Cartons;
        public byte _Decimals;
        public ItemUnit _Unit;
        public ItemUnit _SalesUnit;
        public ItemUnit _PurchaseUnit;
        public int _IntraUnit;
        public CountryCode _CountryOfOrigin;
        public byte _PurchaseCurrency;
        public byte _Currency1;
        public byte _Currency2;
        public byte _Currency3;
        public double _Weight;
        public double _Volume;
        public double _MinStockLevel;
        public double _MaxStockLevel;
        public double _PurchaseQty;
        public double _PurchaseMin;
        public double _SalesQty;
        public DateTime _LastCounted;
        public int _DeliveryTime;
        public int _Photo;
        public int _ProdCatalogItem;
        public short _URL;
        public short _InvoiceAttachment;
        public string _PurchaseAccount;
        public string _PrCategory;
        public string _PayrollCategory;
        public string _StandardVariant;
        public string _Group;
        public string _Warehouse;
        public string _Location;
        public string _AlternativeItem;
        public string _DiscountGroup;
        public string _BrandGroup;
        public string _CategoryGroup;
        public string _UnitGroup;
        public string _DutyGroup;
        public string _EAN;
        public string _StockPosition;
        public string _TariffNumber;
        public string _Dim1;
        public string _Dim2;
        public string _Dim3;
        public string _Dim4;
        public string _Dim5;
        /// <summary>
        /// Packed user-field bytes as read from the stream; saveFields writes them back unchanged
        /// when no decoded row exists.
        /// </summary>
        private byte[] _CustomFields;
        /// <summary>
        /// These three quantities are streamed together from version 7 under bit 41, scaled by the
        /// same decimal factor as _Qty.
        /// </summary>
        public double _qtyOnStock;
        public double _qtyReserved;
        public double _qtyOrdered;
        #endregion

        #region SetMaster
        public bool MasterIsSet()
        {
            return true;
        }
        public Type GetMaster() => typeof(Company);
        /// <summary>
        /// Adopts the master's company and resets RowId to 0, so Equals and GetHashCode fall back
        /// to instance identity until a new RowId is assigned.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            _RowId = 0;
        }
        #endregion

        #region IdKey Members
        /*
        Implement IDKey so linking to the record is possible
        */
        [Key]
        [StringLength(40)]
        public string KeyStr
        {
            // The key is the item code in _Item. The attribute caps it at 40 characters, which
            // matches the 40-character limit loadFields passes when it reads the code.
            get
            {
                return _Item;
            }
            set
            {
                _Item = value;
            }
        }
        [Column]
        [StringLength(150)]
        public string KeyName { get { return _Name; } }
        /// <summary>
        /// Returns the fixed name "Item" for the value that KeyStr reads and writes.
        /// </summary>
        public string PropertyOfKeyStr { get { return "Item"; } }

        public DateTime UpdatedAt
        {
            get
            {
                return _UpdatedAt;
            }
            set
            {
                _UpdatedAt = value;
            }
        }

        #endregion

        /// <summary>
        /// The cost model uses the two low bits, so only values 0–3 survive; the setter masks with
        /// 3 before merging, e.g. value 5 is stored as 1.
        /// </summary>
        [Column]
        public CostType _CostModel { get { return (CostType)(byte)(_Flags & 3); } set { _Flags = (_Flags & ~3) | (byte)value & 3; } }
        [Column]
        public bool _Blocked { get { return (_Flags & 4) != 0; } set { _Flags = ((_Flags & ~4) | (value ? 4 : 0)); } }
        [Column]
        public bool _UseStorage { get { return (_Flags & 8) != 0; } set { _Flags = ((_Flags & ~8) | (value ? 8 : 0)); } }
        [Column]
        public bool _UseVariants { get { return (_Flags & 16) != 0; } set { _Flags = ((_Flags & ~16) | (value ? 16 : 0)); } }

        /// <summary>
        /// True when serial (32) or batch (64) is set. It has no setter, so change it through
        /// _SerialOrBatch, _UseSerial or _UseBatch.
        /// </summary>
        [Column]
        public bool _UseSerialBatch { get { return (_Flags & 96) != 0; } }
        /// <summary>
        /// Returns bits 5–6 as one number: 0 neither, 1 serial, 2 batch, 3 both. The setter keeps
        /// only the low two bits of value, e.g. 6 becomes 2 and sets batch only.
        /// </summary>
        [Column]
        public int _SerialOrBatch { get { return (_Flags >> 5) & 3; } set { _Flags = ((_Flags & ~96) | ((value & 0x3) << 5)); } }
        /// <summary>
        /// Assigning this clears both the serial and batch bits before setting bit 32. Turning
        /// serial on therefore turns batch off, and assigning false leaves neither bit set.
        /// </summary>
        [Column]
        public bool _UseSerial { get { return (_Flags & 32) != 0; } set { _Flags = ((_Flags & ~(32 + 64)) | (value ? 32 : 0)); } }
        /// <summary>
        /// Same exclusive behaviour on bit 64: setting batch clears serial.
        /// </summary>
        [Column]
        public bool _UseBatch { get { return (_Flags & 64) != 0; } set { _Flags = ((_Flags & ~(32 + 64)) | (value ? 64 : 0)); } }
        /// <summary>
        /// Reads true only when bit 128 and the variants bit 16 are both set, so it reports false
        /// while _UseVariants is off, even if bit 128 is stored.
        /// </summary>
        [Column]
        public bool _MandatoryVariant { get { return (_Flags & (128 + 16)) == (128 + 16); } set { _Flags = ((_Flags & ~128) | (value ? 128 : 0)); } }
        /// <summary>
        /// Stored inverted in bit 256, so a clear bit means mandatory. The getter also requires
        /// serial or batch tracking; e.g. flags 32 gives true and flags 0 gives false.
        /// </summary>
        [Column]
        public bool _MandatorySerialBatch { get { return ((_Flags & 256) == 0 && (_Flags & (32 + 64)) != 0); } set { _Flags = ((_Flags & ~256) | (value ? 0 : 256)); } }
        /// <summary>
        /// Same inverted scheme on bit 512, and it is likewise false unless serial or batch is in
        /// use.
        /// </summary>
        [Column]
        public bool _MandatorySerialBatchMarking { get { return ((_Flags & 512) == 0 && (_Flags & (32 + 64)) != 0); } set { _Flags = ((_Flags & ~512) | (value ? 0 : 512)); } }
        /// <summary>
        /// Inverted bit 1024: a clear bit means included, so a zeroed _Flags includes the item in
        /// discounts.
        /// </summary>
        [Column]
        public bool _IncludeInDiscount { get { return (_Flags & 1024) == 0; } set { _Flags = ((_Flags & ~1024) | (value ? 0 : 1024)); } }
        [Column]
        public bool _BOMCostOfLines { get { return (_Flags & 2048) != 0; } set { _Flags = ((_Flags & ~2048) | (value ? 2048 : 0)); } }
        /// <summary>
        /// True only for _ItemType 2 or higher with bit 4096 clear. The constructor sets bit 4096,
        /// so new items start excluded until this is assigned true.
        /// </summary>
        [Column]
        public bool _ItemIncludedInBOM { get { return _ItemType >= 2 && (_Flags & 4096) == 0; } set { _Flags = ((_Flags & ~4096) | (value ? 0 : 4096)); } }
        [Column]
        public bool _HideInSales { get { return (_Flags & 8192) != 0; } set { _Flags = ((_Flags & ~8192) | (value ? 8192 : 0)); } }
        [Column]
        public bool _HideInPurchase { get { return (_Flags & 16384) != 0; } set { _Flags = ((_Flags & ~16384) | (value ? 16384 : 0)); } }
        /// <summary>
        /// Two-bit mode in bits 16–17; e.g. value 2 is stored as 0x20000 and reads back as 2, and
        /// values above 3 keep only their low two bits.
        /// </summary>
        [Column]
        public UseAlternativeItem _UseAlternative { get { return (UseAlternativeItem)((_Flags >> 16) & 3); } set { _Flags = ((_Flags & ~(3 << 16)) | (((int)value & 3) << 16)); } }

#region Comparison
        /// <summary>
        /// Two items are equal exactly when their RowIds match, provided at least one RowId is
        /// nonzero. When both are 0, or obj is not an InvItem, only the same instance counts as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var entityB = obj as InvItem;
            if (entityB != null)
            {
                var rowIdB = entityB._RowId;
                if (rowIdB != 0 || _RowId != 0)
                    return _RowId == rowIdB;
            }
            return (object)this == (object)entityB;
        }

        /// <summary>
        /// Consistent with Equals because it uses only RowId; every item whose RowId is 0 hashes to
        /// 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _RowId;
        }
        #endregion

        #region ClassId & Version & Definition
        /// <summary>
        /// Maps a client API version to a save version: below 59 gives 5, 59–67 gives 6, 68–80
        /// gives 7, 81–83 gives 8, 84–86 gives 9, and 87 or above gives 10. For example, 82 yields
        /// 8, and loadFields accepts exactly this range of 5 to 10.
        /// </summary>
        public int Version(int ClientAPIVersion)
        {
            if (ClientAPIVersion < 87)
            {
                if (ClientAPIVersion < 84)
                {
                    if (ClientAPIVersion < 81)
                    {
                        if (ClientAPIVersion < 68)
                        {
                            if (ClientAPIVersion < 59)
                                return 5;
                            return 6;
                        }
                        return 7;
                    }
                    return 8;
                }
                return 9;
            }
            return 10;
        }
        public int ClassId() { return CLASSID; }
        /// <summary>
        /// Writes the row id, code and name unconditionally, then the item type and quantity in
        /// their older fixed positions, then the mask, then the optional values in the fixed order
        /// loadFields reads them. Payload order does not follow bit number, so any change must be
        /// made identically in both methods.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            w.write(_Item);
            w.write(_Name);
            // Before version 8 the item type is always written here as a raw byte; from version 8
            // it moves to optional mask bit 52.
            if (SaveVersion < 8)
                w.writeByte(_ItemType);
            w.writeNum(_Flags);
            // Before version 7 the quantity is written here as a plain double; from version 7 it
            // is written near the end as a scaled integer that depends on _Decimals.
            if (SaveVersion < 7)
                w.write(_Qty);

            // Each set bit announces one value that follows the mask, so an unset bit costs no
            // payload bytes.
            long fieldStreamSet = 0;
            if (_CostValue != 0d)
                fieldStreamSet |= (1L << 0);

            // The record previously written on this writer, if there is one, is the baseline for
            // the delta-encoded fields further down.
            var cachedEntity = w.clientParm2 as InvItem;
            // From version 6 each price sets one of two bits. The plain bit is used when
            // StreamingManager.HasDecimals is false; otherwise an alternate bit from 35–39 is set
            // and the payload is the price times 1000. For example, the cost price uses bit 1 or
            // bit 35.
            if (SaveVersion >= 6)
            {
                if (Streaming.HasValue(_CostPrice))
                {
                    if (StreamingManager.HasDecimals(_CostPrice))
                        fieldStreamSet |= (1L << 35);
                    else
                        fieldStreamSet |= (1L << 1);
                }
                if (Streaming.HasValue(_SalesPrice1))
                {
                    if (StreamingManager.HasDecimals(_SalesPrice1))
                        fieldStreamSet |= (1L << 36);
                    else
                        fieldStreamSet |= (1L << 2);
                }
                if (Streaming.HasValue(_SalesPrice2))
                {
                    if (StreamingManager.HasDecimals(_SalesPrice2))
                        fieldStreamSet |= (1L << 37);
                    else
                        fieldStreamSet |= (1L << 3);
                }
                if (Streaming.HasValue(_SalesPrice3))
                {
                    if (StreamingManager.HasDecimals(_SalesPrice3))
                        fieldStreamSet |= (1L << 38);
                    else
                        fieldStreamSet |= (1L << 4);
                }
                if (Streaming.HasValue(_PurchasePrice))
                {
                    if (StreamingManager.HasDecimals(_PurchasePrice))
                        fieldStreamSet |= (1L << 39);
                    else
                        fieldStreamSet |= (1L << 27);
                }
            }
            else
            {
                // Versions before 6 have only the plain price bits, so prices are written
                // unscaled.
                if (Streaming.HasValue(_CostPrice))
                    fieldStreamSet |= (1L << 1);
                if (Streaming.HasValue(_SalesPrice1))
                    fieldStreamSet |= (1L << 2);
                if (Streaming.HasValue(_SalesPrice2))
                    fieldStreamSet |= (1L << 3);
                if (Streaming.HasValue(_SalesPrice3))
                    fieldStreamSet |= (1L << 4);
                if (Streaming.HasValue(_PurchasePrice))
                    fieldStreamSet |= (1L << 27);
            }
            // These strings and values are tested only for presence and never against the
            // baseline, because the loader resets them to null or zero when their bit is clear.
            if (_TariffNumber != null)
                fieldStreamSet |= (1L << 30);
            if (_CountryOfOrigin != 0)
                fieldStreamSet |= (1L << 31);
            // Bit 33 is also used for the location string further down, and the loader reads both
            // the attachment byte and the location whenever the bit is set.
            if (AttachmentFlags != 0)
                fieldStreamSet |= (1L << 33);
            // Streaming.HasValue decides presence for numeric fields; the loader reads an
            // unflagged one of these as 0.
            if (Streaming.HasValue(_Weight))
                fieldStreamSet |= (1L << 11);
            if (Streaming.HasValue(_Volume))
                fieldStreamSet |= (1L << 12);
            if (Streaming.HasValue(_MinStockLevel))
                fieldStreamSet |= (1L << 13);
            if (Streaming.HasValue(_MaxStockLevel))
                fieldStreamSet |= (1L << 14);
            if (Streaming.HasValue(_PurchaseQty))
                fieldStreamSet |= (1L << 15);

            if (_EAN != null)
                fieldStreamSet |= (1L << 25);
            if (_StockPosition != null)
                fieldStreamSet |= (1L << 26);
            if (Streaming.HasValue(_SalesQty))
                fieldStreamSet |= (1L << 29);
            if (_AlternativeItem != null)
                fieldStreamSet |= (1L << 40);
            // With a baseline, a field is flagged only when it differs from the previous record,
            // using string != which compares contents. The loader fills unflagged fields from that
            // same record, so unchanged values add no bytes.
            if (cachedEntity != null)
            {
                if (_Currency1 != cachedEntity._Currency1) fieldStreamSet |= (1L << 5);
                if (_Currency2 != cachedEntity._Currency2) fieldStreamSet |= (1L << 6);
                if (_Currency3 != cachedEntity._Currency3) fieldStreamSet |= (1L << 7);
                if (_Dim1 != cachedEntity._Dim1) fieldStreamSet |= (1L << 16);
                if (_Dim2 != cachedEntity._Dim2) fieldStreamSet |= (1L << 17);
                if (_Dim3 != cachedEntity._Dim3) fieldStreamSet |= (1L << 18);
                if (_Dim4 != cachedEntity._Dim4) fieldStreamSet |= (1L << 19);
                if (_Dim5 != cachedEntity._Dim5) fieldStreamSet |= (1L << 20);
                if (_Group != cachedEntity._Group) fieldStreamSet |= (1L << 51);
                if (_Decimals != cachedEntity._Decimals) fieldStreamSet |= (1L << 10);
                if (_ItemType != cachedEntity._ItemType) fieldStreamSet |= (1L << 52);
                if (_Unit != cachedEntity._Unit) fieldStreamSet |= (1L << 9);
                if (_PurchaseCurrency != cachedEntity._PurchaseCurrency) fieldStreamSet |= (1L << 28);
                if (_StandardVariant != cachedEntity._StandardVariant) fieldStreamSet |= (1L << 21);
                if (_Cartons != cachedEntity._Cartons) fieldStreamSet |= (1L << 8);
                if (_DiscountGroup != cachedEntity._DiscountGroup) fieldStreamSet |= (1L << 42);
                if (_BrandGroup != cachedEntity._BrandGroup) fieldStreamSet |= (1L << 44);
                if (_CategoryGroup != cachedEntity._CategoryGroup) fieldStreamSet |= (1L << 45);
                if (_PurchaseAccount != cachedEntity._PurchaseAccount) fieldStreamSet |= (1L << 22);
                if (_PrCategory != cachedEntity._PrCategory) fieldStreamSet |= (1L << 23);
                if (_PayrollCategory != cachedEntity._PayrollCategory) fieldStreamSet |= (1L << 24);
                // A changed warehouse is always sent. Its location is sent too unless the new
                // warehouse is null or both the new and previous locations are null. With the
                // warehouse unchanged, a changed location is sent only under a non-null warehouse,
                // because the loader clears the location when the warehouse is null.
                if (_Warehouse != cachedEntity._Warehouse)
                {
                    if (_Warehouse == null || (_Location == null && _Location == cachedEntity._Location))
                        fieldStreamSet |= (1L << 32); // set the warehouse to null, no warehouse exists
                    else
                        fieldStreamSet |= (1L << 32) | (1L << 33);
                }
                else if (_Location != cachedEntity._Location && _Warehouse != null)
                    fieldStreamSet |= (1L << 33);
                if (_DutyGroup != cachedEntity._DutyGroup) fieldStreamSet |= (1L << 47);
            }
            else
            {
                // Without a baseline the loader compares against a fresh InvItem, so the code
                // flags values that are not default. _Group is flagged unconditionally, so a null
                // group is still written.
                fieldStreamSet |= (1L << 51); // _Group
                if (_Dim1 != null)
                    fieldStreamSet |= (1L << 16);
                if (_Dim2 != null)
                    fieldStreamSet |= (1L << 17);
                if (_Dim3 != null)
                    fieldStreamSet |= (1L << 18);
                if (_Dim4 != null)
                    fieldStreamSet |= (1L << 19);
                if (_Dim5 != null)
                    fieldStreamSet |= (1L << 20);
                if (Streaming.HasValue(_Decimals))
                    fieldStreamSet |= (1L << 10);
                if (_Unit != 0)
                    fieldStreamSet |= (1L << 9);
                // The location is sent only together with a non-empty warehouse, and an empty
                // warehouse string is handled here the same way as null.
                if (!string.IsNullOrEmpty(_Warehouse))
                {
                    fieldStreamSet |= (1L << 32);
                    if (!string.IsNullOrEmpty(_Location))
                        fieldStreamSet |= (1L << 33);
                }
                if (Streaming.HasValue(_Currency1))
                    fieldStreamSet |= (1L << 5);
                if (Streaming.HasValue(_Currency2))
                    fieldStreamSet |= (1L << 6);
                if (Streaming.HasValue(_Currency3))
                    fieldStreamSet |= (1L << 7);
                if (Streaming.HasValue(_PurchaseCurrency))
                    fieldStreamSet |= (1L << 28);
                // Item type joins the mask only from version 8, because older versions wrote it as
                // the fixed byte. Discount group joins only from version 7, because its payload is
                // written inside the version-7 block.
                if (_ItemType != 0 && SaveVersion >= 8)
                    fieldStreamSet |= (1L << 52);
                if (_StandardVariant != null)
                    fieldStreamSet |= (1L << 21);
                if (Streaming.HasValue(_Cartons))
                    fieldStreamSet |= (1L << 8);
                if (_DiscountGroup != null && SaveVersion >= 7)
                    fieldStreamSet |= (1L << 42);
                if (_BrandGroup != null)
                    fieldStreamSet |= (1L << 44);
                if (_CategoryGroup != null)
                    fieldStreamSet |= (1L << 45);
                if (_PurchaseAccount != null)
                    fieldStreamSet |= (1L << 22);
                if (_PrCategory != null)
                    fieldStreamSet |= (1L << 23);
                if (_PayrollCategory != null)
                    fieldStreamSet |= (1L << 24);
                if (_DutyGroup != null)
                    fieldStreamSet |= (1L << 47);
            }
            // Fields added in version 7 are flagged only from that version; _IntraUnit
            // additionally requires version 10.
            if (SaveVersion >= 7)
            {
                if (_qtyOnStock != 0d || _qtyOrdered != 0d || _qtyReserved != 0d)
                    fieldStreamSet |= (1L << 41);
                if (_UpdatedAt != DateTime.MinValue)
                    fieldStreamSet |= (1L << 43);
                if (_UnitGroup != null)
                    fieldStreamSet |= (1L << 46);
                if (Streaming.HasValue(_LastCounted))
                    fieldStreamSet |= (1L << 48);
                if (Streaming.HasValue(_PurchaseMin))
                    fieldStreamSet |= (1L << 49);
                if (Streaming.HasValue(_DeliveryTime))
                    fieldStreamSet |= (1L << 50);
                if (Streaming.HasValue(_Photo))
                    fieldStreamSet |= (1L << 53);
                if (Streaming.HasValue(_URL))
                    fieldStreamSet |= (1L << 54);
                if (Streaming.HasValue(_ProdCatalogItem))
                    fieldStreamSet |= (1L << 55);
                if (Streaming.HasValue(_IntraUnit) && SaveVersion >= 10)
                    fieldStreamSet |= (1L << 56);
                if (Streaming.HasValue(_InvoiceAttachment))
                    fieldStreamSet |= (1L << 57);
            }

            // The mask goes out before any optional payload so the loader knows which values
            // follow and in what combination.
            w.writeNum(fieldStreamSet);

            // From here on, the write order must match loadFields step for step, starting with
            // type, EAN, stock position, tariff, attachment byte and update time.
            if ((fieldStreamSet & (1L << 52)) != 0)
                w.writeByte(_ItemType);
            if ((fieldStreamSet & (1L << 25)) != 0)
                w.writeNotNullStr(_EAN);
            if ((fieldStreamSet & (1L << 26)) != 0)
                w.writeNotNullStr(_StockPosition);
            if ((fieldStreamSet & (1L << 30)) != 0)
                w.writeNotNullStr(_TariffNumber);
            if ((fieldStreamSet & (1L << 33)) != 0)
                w.writeByte(AttachmentFlags);
            if ((fieldStreamSet & (1L << 43)) != 0)
                StreamingManager.writeSmallDateTime(_UpdatedAt, w);
            if ((fieldStreamSet & (1L << 53)) != 0)
                w.writeNum(_Photo);
            if ((fieldStreamSet & (1L << 54)) != 0)
                w.writeNum(_URL);
            if ((fieldStreamSet & (1L << 55)) != 0)
                w.writeNum(_ProdCatalogItem);
            if ((fieldStreamSet & (1L << 56)) != 0)
                w.writeNum(_IntraUnit);
            if ((fieldStreamSet & (1L << 57)) != 0)
                w.writeNum(_InvoiceAttachment);

            // The cost value is written only when it is nonzero and always uses the plain money
            // encoding.
            if ((fieldStreamSet & (1L << 0)) != 0)
                Streaming.writeMoney(_CostValue, w);
            // The plain bit takes precedence. The alternate bit carries the price multiplied by
            // 1000, which the loader reverses by passing 1000 to readMoney.
            if ((fieldStreamSet & (1L << 1)) != 0)
                Streaming.writeMoney(_CostPrice, w);
            else if ((fieldStreamSet & (1L << 35)) != 0)
                Streaming.writeMoney(_CostPrice * 1000d, w);
            if ((fieldStreamSet & (1L << 2)) != 0)
                Streaming.writeMoney(_SalesPrice1, w);
            else if ((fieldStreamSet & (1L << 36)) != 0)
                Streaming.writeMoney(_SalesPrice1 * 1000d, w);
            if ((fieldStreamSet & (1L << 3)) != 0)
                Streaming.writeMoney(_SalesPrice2, w);
            else if ((fieldStreamSet & (1L << 37)) != 0)
                Streaming.writeMoney(_SalesPrice2 * 1000d, w);
            if ((fieldStreamSet & (1L << 4)) != 0)
                Streaming.writeMoney(_SalesPrice3, w);
            else if ((fieldStreamSet & (1L << 38)) != 0)
                Streaming.writeMoney(_SalesPrice3 * 1000d, w);
            // Currencies are written as numbers; the loader reads them back with readByteNull.
            if ((fieldStreamSet & (1L << 5)) != 0)
                Streaming.writeNum(_Currency1, w);
            if ((fieldStreamSet & (1L << 6)) != 0)
                Streaming.writeNum(_Currency2, w);
            if ((fieldStreamSet & (1L << 7)) != 0)
                Streaming.writeNum(_Currency3, w);
            if ((fieldStreamSet & (1L << 27)) != 0)
                Streaming.writeMoney(_PurchasePrice, w);
            else if ((fieldStreamSet & (1L << 39)) != 0)
                Streaming.writeMoney(_PurchasePrice * 1000d, w);
            if ((fieldStreamSet & (1L << 28)) != 0)
                Streaming.writeNum(_PurchaseCurrency, w);
            // The sales quantity uses writeMoneyNotNull, and the loader reads it with
            // readMoney32Null.
            if ((fieldStreamSet & (1L << 29)) != 0)
                Streaming.writeMoneyNotNull(_SalesQty, w);
            // Version 10 writes the weight times 1000 as a double. Older versions convert weight
            // times 1000 to a long, so only whole thousandths survive; e.g. 2.5 is sent as 2500.
            if ((fieldStreamSet & (1L << 11)) != 0)
            {
                if (SaveVersion >= 10)
                    StreamingManager.writeDouble(_Weight * 1000, w);
                else
                    w.writeNum(NumberConvert.ToLong(_Weight * 1000d));
            }
            // Version 10 writes the volume times 100 as a double, which is divided by 100 on load;
            // older versions use the unscaled money encoding.
            if ((fieldStreamSet & (1L << 12)) != 0)
            {
                if (SaveVersion >= 10)
                    StreamingManager.writeDouble(_Volume * 100, w);
                else
                    Streaming.writeMoney(_Volume, w);
            }
            if ((fieldStreamSet & (1L << 13)) != 0)
                Streaming.writeMoneyNotNull(_MinStockLevel, w);
            if ((fieldStreamSet & (1L << 14)) != 0)
                Streaming.writeMoneyNotNull(_MaxStockLevel, w);
            if ((fieldStreamSet & (1L << 15)) != 0)
                Streaming.writeMoneyNotNull(_PurchaseQty, w);
            if ((fieldStreamSet & (1L << 49)) != 0)
                Streaming.writeMoneyNotNull(_PurchaseMin, w);

            // Cartons follow the same scaling as weight: times 1000 as a double from version 10,
            // or as a long before that.
            if ((fieldStreamSet & (1L << 8)) != 0)
            {
                if (SaveVersion >= 10)
                    StreamingManager.writeDouble(_Cartons * 1000, w);
                else
                    w.writeNum(NumberConvert.ToLong(_Cartons * 1000d));
            }
            if ((fieldStreamSet & (1L << 48)) != 0)
                Streaming.writeSmallDate(_LastCounted, w);
            // The delivery time is narrowed to one byte here, which matches the single readByte in
            // loadFields.
            if ((fieldStreamSet & (1L << 50)) != 0)
                w.writeByte((byte)_DeliveryTime);
            // The unit and the decimals are single bytes. Decimals must come before the quantity
            // block, because the loader needs the value to unscale the quantities.
            if ((fieldStreamSet & (1L << 9)) != 0)
                w.writeByte((byte)_Unit);
            if ((fieldStreamSet & (1L << 10)) != 0)
                w.writeByte(_Decimals);
            if ((fieldStreamSet & (1L << 16)) != 0)
                Streaming.writeString(_Dim1, w);
            if ((fieldStreamSet & (1L << 17)) != 0)
                Streaming.writeString(_Dim2, w);
            if ((fieldStreamSet & (1L << 18)) != 0)
                Streaming.writeString(_Dim3, w);
            if ((fieldStreamSet & (1L << 19)) != 0)
                Streaming.writeString(_Dim4, w);
            if ((fieldStreamSet & (1L << 20)) != 0)
                Streaming.writeString(_Dim5, w);
            if ((fieldStreamSet & (1L << 21)) != 0)
                Streaming.writeString(_StandardVariant, w);
            if ((fieldStreamSet & (1L << 22)) != 0)
                Streaming.writeString(_PurchaseAccount, w);
            if ((fieldStreamSet & (1L << 23)) != 0)
                Streaming.writeString(_PrCategory, w);
            if ((fieldStreamSet & (1L << 24)) != 0)
                Streaming.writeString(_PayrollCategory, w);
            if ((fieldStreamSet & (1L << 31)) != 0)
                w.writeByte((byte)_CountryOfOrigin);
            // The warehouse is written as a key string and the location as a plain string. Both
            // depend on the bit choices made in the delta logic above.
            if ((fieldStreamSet & (1L << 32)) != 0)
                Streaming.writeString(_Warehouse, w);
            if ((fieldStreamSet & (1L << 33)) != 0)
                Streaming.writeString(_Location, w);
            if ((fieldStreamSet & (1L << 40)) != 0)
                Streaming.writeString(_AlternativeItem, w);

            if ((fieldStreamSet & (1L << 51)) != 0)
                Streaming.writeString(_Group, w);

            // _Decimals picks the scale, capped at 10 to stay inside DecimalFactor; e.g. _Decimals
            // 3 and _Qty 12.345 give 12345. The stock, ordered and reserved quantities reuse that
            // factor.
            if (SaveVersion >= 7)
            {
                var decimals = Math.Min(10, (int)_Decimals);
                long factor = DecimalFactor[decimals];
                w.writeNum(NumberConvert.ToLong(_Qty * factor));

                if ((fieldStreamSet & (1L << 41)) != 0)
                {
                    w.writeNum(NumberConvert.ToLong(_qtyOnStock * factor));
                    w.writeNum(NumberConvert.ToLong(_qtyOrdered * factor));
                    w.writeNum(NumberConvert.ToLong(_qtyReserved * factor));
                }
                if ((fieldStreamSet & (1L << 42)) != 0)
                    Streaming.writeString(_DiscountGroup, w);
                if ((fieldStreamSet & (1L << 44)) != 0)
                    Streaming.writeString(_BrandGroup, w);
                if ((fieldStreamSet & (1L << 45)) != 0)
                    Streaming.writeString(_CategoryGroup, w);
                // The unit group is always paired with the sales and purchase unit bytes, and the
                // loader resets all three when the bit is clear.
                if ((fieldStreamSet & (1L << 46)) != 0)
                {
                    Streaming.writeString(_UnitGroup, w);
                    w.writeByte((byte)_SalesUnit);
                    w.writeByte((byte)_PurchaseUnit);
                }
                if ((fieldStreamSet & (1L << 47)) != 0)
                    Streaming.writeString(_DutyGroup, w);
            }
            // From version 8 this record becomes the baseline that the next saveFields call on the
            // same writer compares against.
            if (SaveVersion >= 8)
                w.clientParm2 = this;

            // The writer's company replaces the item's company before the user-field definitions
            // are looked up, because that lookup is keyed on _CompanyId.
            _CompanyId = w.CompanyId;
            // A decoded row is repacked against the current definitions and its buffer is released
            // after writing. If packing yields null, one zero byte is written; without a row, the
            // raw bytes read earlier pass through.
            if (userFields != null)
            {
                StreamingManagerReuse mgr = userFields.PackFieldsInStreamingManager(UserFieldDef());
                if (mgr != null)
                {
                    w.writeBytes(mgr);
                    mgr.Release();
                }
                else
                    w.writeByte0();
            }
            else
                Streaming.writeBytes(_CustomFields, w);
        }

        /// <summary>
        /// Mirrors saveFields: it reads the fixed head, then the mask, then each optional value in
        /// the same order. Most fields are assigned explicitly from the stream, a default or the
        /// baseline, so values from an earlier load on a reused instance do not remain.
        /// </summary>
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 5 through 10 are understood; any other version is passed to
            // VersionException.Exit.
            if (SavedWithVersion < 5 || SavedWithVersion > 10)
                VersionException.Exit(this, SavedWithVersion);

            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();

            // Baseline for unflagged fields: the previous record read from this stream, or a fresh
            // InvItem whose constructor defaults apply.
            var def = r.clientParm2 as InvItem;
            if (def == null)
                def = new InvItem();
            // The company's cached copy of this row, or this instance when none is cached,
            // supplies the existing value handed to each string and byte reader.
            InvItem cachedEntity = (InvItem)Company.GetRecordFromCache(_CompanyId, typeof(InvItem), _RowId) ?? this;

            // The third argument is the maximum length passed to readString: 40 for the code and
            // 150 for the name, the same limits as the attributes on KeyStr and KeyName.
            _Item = Streaming.readString(r, cachedEntity._Item, 40);
            _Name = Streaming.readString(r, cachedEntity._Name, 150);
            if (SavedWithVersion < 8)
                _ItemType = r.readByte();

            _Flags = (int)r.readNum();
            if (SavedWithVersion < 7)
                _Qty = r.readDouble();
            var storedFields = r.readNum();

            // Before version 8 the fixed byte read above is kept. From version 8 an unflagged type
            // is taken from the baseline.
            if ((storedFields & (1L << 52)) != 0)
                _ItemType = r.readByte();
            else if (SavedWithVersion >= 8)
                _ItemType = def._ItemType;

            // These fields ignore the baseline, so a clear bit means null or zero, which matches
            // the writer testing them only for presence.
            if ((storedFields & (1L << 25)) != 0)
                _EAN = Streaming.readString(r, cachedEntity._EAN, 20);
            else
                _EAN = null;
            if ((storedFields & (1L << 26)) != 0)
                _StockPosition = Streaming.readString(r, cachedEntity._StockPosition, 30);
            else
                _StockPosition = null;
            if ((storedFields & (1L << 30)) != 0)
                _TariffNumber = Streaming.readString(r, cachedEntity._TariffNumber, 12);
            else
                _TariffNumber = null;

            // The writer emits both this attachment byte and a location string later whenever bit
            // 33 is set, and this loader reads both the same way.
            if ((storedFields & (1L << 33)) != 0)
                AttachmentFlags = r.readByte();
            else
                AttachmentFlags = 0;
            if ((storedFields & (1L << 43)) != 0)
                _UpdatedAt = StreamingManager.readSmallDateTime(r);
            else
                _UpdatedAt = DateTime.MinValue;
            if ((storedFields & (1L << 53)) != 0)
                _Photo = (int)r.readNum();
            else
                _Photo = 0;
            if ((storedFields & (1L << 54)) != 0)
                _URL = (short)r.readNum();
            else
                _URL = 0;
            if ((storedFields & (1L << 55)) != 0)
                _ProdCatalogItem = (int)r.readNum();
            else
                _ProdCatalogItem = 0;
            if ((storedFields & (1L << 56)) != 0)
                _IntraUnit = (int)r.readNum();
            else
                _IntraUnit = 0;
            if ((storedFields & (1L << 57)) != 0)
                _InvoiceAttachment = (short)r.readNum();
            else
                _InvoiceAttachment = 0;

            if ((storedFields & (1L << 0)) != 0)
                _CostValue = Streaming.readMoney(r);
            else
                _CostValue = 0d;
            // The plain bit wins. The alternate bit means the stored number was multiplied by
            // 1000, and passing 1000 to readMoney undoes that.
            if ((storedFields & (1L << 1)) != 0)
                _CostPrice = Streaming.readMoney(r);
            else if ((storedFields & (1L << 35)) != 0)
                _CostPrice = Streaming.readMoney(r, 1000);
            else
                _CostPrice = 0d;

            if ((storedFields & (1L << 2)) != 0)
                _SalesPrice1 = Streaming.readMoney(r);
            else if ((storedFields & (1L << 36)) != 0)
                _SalesPrice1 = Streaming.readMoney(r, 1000);
            else
                _SalesPrice1 = 0d;

            if ((storedFields & (1L << 3)) != 0)
                _SalesPrice2 = Streaming.readMoney(r);
            else if ((storedFields & (1L << 37)) != 0)
                _SalesPrice2 = Streaming.readMoney(r, 1000);
            else
                _SalesPrice2 = 0d;

            if ((storedFields & (1L << 4)) != 0)
                _SalesPrice3 = Streaming.readMoney(r);
            else if ((storedFields & (1L << 38)) != 0)
                _SalesPrice3 = Streaming.readMoney(r, 1000);
            else
                _SalesPrice3 = 0d;

            // Currencies fall back to the baseline, matching the writer's delta comparison.
            if ((storedFields & (1L << 5)) != 0)
                _Currency1 = Streaming.readByteNull(r);
            else
                _Currency1 = def._Currency1;
            if ((storedFields & (1L << 6)) != 0)
                _Currency2 = Streaming.readByteNull(r);
            else
                _Currency2 = def._Currency2;
            if ((storedFields & (1L << 7)) != 0)
                _Currency3 = Streaming.readByteNull(r);
            else
                _Currency3 = def._Currency3;

            if ((storedFields & (1L << 27)) != 0)
                _PurchasePrice = Streaming.readMoney(r);
            else if ((storedFields & (1L << 39)) != 0)
                _PurchasePrice = Streaming.readMoney(r, 1000);
            else
                _PurchasePrice = 0d;

            if ((storedFields & (1L << 28)) != 0)
                _PurchaseCurrency = Streaming.readByteNull(r);
            else
                _PurchaseCurrency = def._PurchaseCurrency;
            if ((storedFields & (1L << 29)) != 0)
                _SalesQty = Streaming.readMoney32Null(r);
            else
                _SalesQty = 0d;

            // Reverses the writer's scaling; e.g. a stored 2500 becomes 2.5 before version 10, and
            // from version 10 the double is divided by 1000.
            if ((storedFields & (1L << 11)) != 0)
            {
                if (SavedWithVersion >= 10)
                    _Weight = StreamingManager.readDouble(r) / 1000;
                else
                    _Weight = r.readNum() / 1000d;
            }
            else
                _Weight = 0d;
            // From version 10 the stored volume is divided by 100; before that it is read back
            // with the money reader, unscaled.
            if ((storedFields & (1L << 12)) != 0)
            {
                if (SavedWithVersion >= 10)
                    _Volume = StreamingManager.readDouble(r) / 100;
                else
                    _Volume = Streaming.readMoney(r);
            }
            else
                _Volume = 0d;

            if ((storedFields & (1L << 13)) != 0)
                _MinStockLevel = Streaming.readMoney(r);
            else
                _MinStockLevel = 0d;
            if ((storedFields & (1L << 14)) != 0)
                _MaxStockLevel = Streaming.readMoney(r);
            else
                _MaxStockLevel = 0d;
            if ((storedFields & (1L << 15)) != 0)
                _PurchaseQty = Streaming.readMoney(r);
            else
                _PurchaseQty = 0d;
            if ((storedFields & (1L << 49)) != 0)
                _PurchaseMin = Streaming.readMoney(r);
            else
                _PurchaseMin = 0d;

            // Unlike weight, unflagged cartons come from the baseline, because the writer
            // delta-encodes them.
            if ((storedFields & (1L << 8)) != 0)
            {
                if (SavedWithVersion >= 10)
                    _Cartons = StreamingManager.readDouble(r) / 1000;
                else
                    _Cartons = r.readNum() / 1000d;
            }
            else
                _Cartons = def._Cartons;

            if ((storedFields & (1L << 48)) != 0)
                _LastCounted = Streaming.readSmallDate(r);
            else
                _LastCounted = DateTime.MinValue;
            if ((storedFields & (1L << 50)) != 0)
                _DeliveryTime = r.readByte();
            else
                _DeliveryTime = 0;
            // Unit and decimals come from the baseline when unflagged. _Decimals must be settled
            // here before the quantity block below uses it.
            if ((storedFields & (1L << 9)) != 0)
                _Unit = (ItemUnit)r.readByte();
            else
                _Unit = def._Unit;
            if ((storedFields & (1L << 10)) != 0)
                _Decimals = r.readByte();
            else
                _Decimals = def._Decimals;

            // Each key field passes its related entity type to ReadKeyStr, and each falls back to
            // the baseline when its bit is clear.
            if ((storedFields & (1L << 16)) != 0)
                _Dim1 = Streaming.ReadKeyStr(r, typeof(GLDimType1));
            else
                _Dim1 = def._Dim1;
            if ((storedFields & (1L << 17)) != 0)
                _Dim2 = Streaming.ReadKeyStr(r, typeof(GLDimType2));
            else
                _Dim2 = def._Dim2;
            if ((storedFields & (1L << 18)) != 0)
                _Dim3 = Streaming.ReadKeyStr(r, typeof(GLDimType3));
            else
                _Dim3 = def._Dim3;
            if ((storedFields & (1L << 19)) != 0)
                _Dim4 = Streaming.ReadKeyStr(r, typeof(GLDimType4));
            else
                _Dim4 = def._Dim4;
            if ((storedFields & (1L << 20)) != 0)
                _Dim5 = Streaming.ReadKeyStr(r, typeof(GLDimType5));
            else
                _Dim5 = def._Dim5;
            if ((storedFields & (1L << 21)) != 0)
                _StandardVariant = Streaming.ReadKeyStr(r, typeof(InvStandardVariant));
            else
                _StandardVariant = def._StandardVariant;
            if ((storedFields & (1L << 22)) != 0)
                _PurchaseAccount = Streaming.ReadKeyStr(r, typeof(Creditor));
            else
                _PurchaseAccount = def._PurchaseAccount;
            if ((storedFields & (1L << 23)) != 0)
                _PrCategory = Streaming.ReadKeyStr(r, typeof(PrCategory));
            else
                _PrCategory = def._PrCategory;
            if ((storedFields & (1L << 24)) != 0)
                _PayrollCategory = Streaming.ReadKeyStr(r, typeof(EmpPayrollCategory));
            else
                _PayrollCategory = def._PayrollCategory;
            // A clear bit means no country, so the value is reset to Unknown rather than taken
            // from the baseline.
            if ((storedFields & (1L << 31)) != 0)
                _CountryOfOrigin = (CountryCode)r.readByte();
            else
                _CountryOfOrigin = CountryCode.Unknown;

            if ((storedFields & (1L << 32)) != 0)
                _Warehouse = Streaming.ReadKeyStr(r, typeof(InvWarehouse));
            else
                _Warehouse = def._Warehouse;
            // This depends on _Warehouse already being read. With no location bit, a non-null
            // warehouse inherits the baseline location, and a null warehouse forces the location
            // to null.
            if ((storedFields & (1L << 33)) != 0)
                _Location = Streaming.readString(r, cachedEntity._Location, 20);
            else if (_Warehouse != null)
                _Location = def._Location;
            else
                _Location = null;
            if ((storedFields & (1L << 40)) != 0)
                _AlternativeItem = Streaming.readString(r, cachedEntity._AlternativeItem, 40);
            else
                _AlternativeItem = null;
            if ((storedFields & (1L << 51)) != 0)
                _Group = Streaming.ReadKeyStr(r, typeof(InvGroup));
            else
                _Group = def._Group;

            // _Qty is always present in version 7 and later. The three stock quantities are zero
            // unless bit 41 is set, and all four are divided by the same factor; e.g. 12345 with 3
            // decimals gives 12.345.
            if (SavedWithVersion >= 7)
            {
                var decimals = Math.Min(10, (int)_Decimals);
                double factor = DecimalFactor[decimals];
                _Qty = r.readNum() / factor;
                if ((storedFields & (1L << 41)) != 0)
                {
                    _qtyOnStock = r.readNum() / factor;
                    _qtyOrdered = r.readNum() / factor;
                    _qtyReserved = r.readNum() / factor;
                }
                else
                {
                    _qtyOnStock = 0d;
                    _qtyOrdered = 0d;
                    _qtyReserved = 0d;
                }
                if ((storedFields & (1L << 42)) != 0)
                    _DiscountGroup = Streaming.ReadKeyStr(r, typeof(InvDiscountGroup));
                else
                    _DiscountGroup = def._DiscountGroup;
                if ((storedFields & (1L << 44)) != 0)
                    _BrandGroup = Streaming.ReadKeyStr(r, typeof(InvBrandGroup));
                else
                    _BrandGroup = def._BrandGroup;
                if ((storedFields & (1L << 45)) != 0)
                    _CategoryGroup = Streaming.ReadKeyStr(r, typeof(InvCategoryGroup));
                else
                    _CategoryGroup = def._CategoryGroup;
                // Without bit 46 the unit group is cleared and both units reset to None, instead
                // of being taken from the baseline.
                if ((storedFields & (1L << 46)) != 0)
                {
                    _UnitGroup = Streaming.ReadKeyStr(r, typeof(InvUnitGroup));
                    _SalesUnit = (ItemUnit)r.readByte();
                    _PurchaseUnit = (ItemUnit)r.readByte();
                }
                else
                {
                    _UnitGroup = null;
                    _SalesUnit = ItemUnit.None;
                    _PurchaseUnit = ItemUnit.None;
                }
                if ((storedFields & (1L << 47)) != 0)
                    _DutyGroup = Streaming.ReadKeyStr(r, typeof(InvDutyGroup));
                else
                    _DutyGroup = def._DutyGroup;
            }

            // readBytes compares the bytes with the cached record's bytes. When they are identical
            // and the reader is not InternalUse, the cached decoded row is reused; otherwise the
            // row is dropped and rebuilt later from _CustomFields.
            _CustomFields = Streaming.readBytes(cachedEntity._CustomFields, r, out bool same);
            if (!r.InternalUse & same)
                userFields = cachedEntity.userFields;
            else
                userFields = null;
            // From version 8 this record becomes the baseline for the next record read; older
            // streams keep using the same baseline.
            r.clientParm2 = (SavedWithVersion >= 8) ? this : def;
        }

        #endregion

        #region UserField
        /// <summary>
        /// Reads from the decoded row when there is one. With no row and no packed bytes it returns
        /// null without building a row; otherwise UserField decodes _CustomFields on first access.
        /// </summary>
        public object GetUserFieldIdx(int index)
        {
            return userFields == null ? _CustomFields == null ? null : UserField[index] : userFields[index];
        }
        public long GetUserFieldInt64(int index)
        {
            // Same three-way choice as GetUserFieldIdx. When nothing is stored, null is passed and
            // the TableFieldDataRow helper decides what to return.
            return TableFieldDataRow._getInt64(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }
        public DateTime GetUserFieldDateTime(int index)
        {
            return TableFieldDataRow._getDateTime(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }
        public DateTime? GetUserFieldDateTimeNull(int index)
        {
            return TableFieldDataRow._getDateTimeNull(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }
        public double GetUserFieldDouble(int index)
        {
            return TableFieldDataRow._getDouble(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }
        public float GetUserFieldSingle(int index)
        {
            return TableFieldDataRow._getSingle(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }
        public bool GetUserFieldBoolean(int index)
        {
            return TableFieldDataRow._getBoolean(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }
        public string GetUserFieldString(int index)
        {
            return TableFieldDataRow._getString(userFields == null ? _CustomFields == null ? null : UserField : userFields, index);
        }

        /// <summary>
        /// The name-based overloads resolve the index through GetUserFieldIndex for this company
        /// and CLASSID, then delegate to the index overloads.
        /// </summary>
        public long GetUserFieldInt64(string Name)
        {
            return GetUserFieldInt64(GetUserFieldIndex(Name));
        }
        public DateTime GetUserFieldDateTime(string Name)
        {
            return GetUserFieldDateTime(GetUserFieldIndex(Name));
        }
        public DateTime? GetUserFieldDateTimeNull(string Name)
        {
            return GetUserFieldDateTimeNull(GetUserFieldIndex(Name));
        }
        public double GetUserFieldDouble(string Name)
        {
            return GetUserFieldDouble(GetUserFieldIndex(Name));
        }
        public float GetUserFieldSingle(string Name)
        {
            return GetUserFieldSingle(GetUserFieldIndex(Name));
        }
        public bool GetUserFieldBoolean(string Name)
        {
            return GetUserFieldBoolean(GetUserFieldIndex(Name));
        }
        public string GetUserFieldString(string Name)
        {
            return GetUserFieldString(GetUserFieldIndex(Name));
        }

        /// <summary>
        /// Setters by name resolve the index the same way, so they depend on _CompanyId already
        /// being set.
        /// </summary>
        public void SetUserFieldInt64(string Name, long value)
        {
            SetUserFieldInt64(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTime(string Name, DateTime value)
        {
            SetUserFieldDateTime(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDateTimeNull(string Name, DateTime? value)
        {
            SetUserFieldDateTimeNull(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldDouble(string Name, double value)
        {
            SetUserFieldDouble(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldSingle(string Name, float value)
        {
            SetUserFieldSingle(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldBoolean(string Name, bool value)
        {
            SetUserFieldBoolean(GetUserFieldIndex(Name), value);
        }
        public void SetUserFieldString(string Name, string value)
        {
            SetUserFieldString(GetUserFieldIndex(Name), value);
        }

        public void SetUserFieldInt64(int index, long value)
        {
            // With no decoded row and no stored bytes, assigning 0 is skipped, which avoids
            // building a row only to hold a default; any other case goes through UserField, which
            // creates the row.
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0L || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTime(int index, DateTime value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != DateTime.MinValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDateTimeNull(int index, DateTime? value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value.HasValue || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldDouble(int index, double value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0d || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldSingle(int index, float value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value != 0f || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldBoolean(int index, bool value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (value || _CustomFields != null)
                UserField.setValue(index, value);
        }
        public void SetUserFieldString(int index, string value)
        {
            if (userFields != null)
                userFields.setValue(index, value);
            else if (!string.IsNullOrEmpty(value) || _CustomFields != null)
                UserField.setValue(index, value);
        }

        public int UserFieldTableId()
        {
            return CLASSID;
        }
        public TableField[] UserFieldDef()
        {
            // Definitions are looked up by company and CLASSID, so a zero _CompanyId looks them up
            // under company 0.
            return TableFieldDataRow.GetFieldDef(_CompanyId, CLASSID);
        }
        public int GetUserFieldIndex(string Name)
        {
            return TableField.GetUserFieldIndex(_CompanyId, CLASSID, Name);
        }
        public object GetUserField(string Name)
        {
            // Unlike the typed getters, this always builds the decoded row through UserField.
            return TableField.GetUserField(_CompanyId, CLASSID, UserField, Name);
        }
        public bool SetUserField(string Name, object value)
        {
            return TableField.SetUserField(_CompanyId, CLASSID, UserField, Name, value);
        }
        public void SetUserFieldIdx(int index, object value)
        {
            // Always creates the decoded row if it is missing, even for default values.
            UserField[index] = value;
        }

        /// <summary>
        /// Exposes the field definitions, not the stored values.
        /// </summary>
        public IEnumerable<Script.parser.UserDefinedField> UserFields { get { return UserFieldDef(); } }

        /// <summary>
        /// If you are going to use one of the Set methods multiple times, call this first, so the TableFieldDataRow is only created once
        /// Example:
        /// SetUserFields(new object[] { value1, value2, value3 });
        /// </summary>
        /// <param name="Values">All the values you want to set. The size of the array should be the same as the number of user definemd fields</param>
        public void SetUserFields(object[] Values)
        {
            // Replaces any decoded row with one built from Values, so saveFields repacks these
            // values instead of writing the old _CustomFields.
            userFields = new TableFieldDataRow(Values);
        }

        public TableFieldDataRow UserField
        {
            get
            {
                // On first access it decodes _CustomFields for this company and CLASSID and caches
                // the row. Later reads and writes then use the row, and saveFields repacks it.
                if (userFields == null)
                    return userFields = new TableFieldDataRow(_CustomFields, _CompanyId, CLASSID);
                else
                    return userFields;
            }
            set
            {
                userFields = value;
            }
        }
        #endregion

        #region Constructor & Company
        public Type BaseEntityType() { return typeof(InvItem); }
        public InvItem() : base()
        {
            // Sets bit 4096, so _ItemIncludedInBOM reads false by default. This instance also
            // serves as the loadFields baseline when no previous record exists.
            _Flags = (1 << 12);
        }
        public int CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                // Assignment takes effect only while _CompanyId is 0, and later values are
                // ignored; SetMaster, saveFields and loadFields write the field directly instead.
                if (_CompanyId == 0) _CompanyId = value;
            }
        }

        public int RowId
        {
            get
            {
                return _RowId;
            }
            set
            {
                _RowId = value;
            }
        }
        #endregion

        #region Calculations
        public double _AverageCost
        {
            get
            {
                // With zero quantity it returns 0 instead of dividing. Otherwise it rounds to two
                // places; e.g. cost value 1000 over quantity 3 gives 333.33.
                if (_Qty == 0)
                    return 0;
                return Math.Round(_CostValue / _Qty, 2);
            }
        }
        #endregion

        #region InvCore
        /// <summary>
        /// Powers of ten from 1 to 10^10 indexed by number of decimals, eleven entries in all,
        /// hence the Math.Min(10, ...) wherever the array is indexed. The array is public and
        /// static, so every caller shares it.
        /// </summary>
        public static long[] DecimalFactor = new long[] { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000, 10000000000 };
        #endregion
    }
}
