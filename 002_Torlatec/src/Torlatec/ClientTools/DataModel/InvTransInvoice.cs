/*
 * Extends an inventory transaction row with the values an invoice line shows: cartons, weight and
 * volume, VAT, price including VAT, a formatted quantity, a photo, and read-only views of note,
 * dates and quantities. Cartons, weight and volume come from stored fields filled by SetValues
 * when an item record is at hand. Otherwise they are derived on read from the line's item and the
 * invoice quantity. SetValues also adds each line's totals into the invoice header, so it must run
 * exactly once per line for the header totals to be right.
 */
using System;
using Torlatec.DataModel;
using ZenmeTor.System;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.Collections.Generic;
using Torlatec.Common.User;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    public class InvTransInvoice : InvTransClient
    {
        /// <summary>
        /// VAT percentage as a whole percent, since VatAmount divides it by 100 (25 means 25%);
        /// zero makes VatAmount zero.
        /// </summary>
        public double _VatPct;
        /// <summary>
        /// Number of decimals used by FormattedInvoiceQty; the constructor sets 2, and SetValues
        /// replaces it with the item's value.
        /// </summary>
        public byte _Decimals;
        public byte _SerialOrBatch;
        /// <summary>
        /// Source of PhotoBuffer and PhotoUrl; when it is null both return null.
        /// </summary>
        public DocumentHelper _docHelper;
        /// <summary>
        /// Per-line totals set by SetValues; a nonzero stored value takes precedence over the value
        /// derived from the item on read.
        /// </summary>
        public double _Cartons, _Weight, _Volume;

        public override byte __DCType()
        {
            // Only movement types up to the creditor invoice value, plus production, are returned
            // as the document type; any other movement type maps to None.
            if (_MovementType <= (byte)DCType.CreditorInvoice || _MovementType == (byte)DCType.Production)
                return _MovementType;
            return (byte)DCType.None;
        }

        public InvTransInvoice()
        {
            _Decimals = 2;
        }

        [Display(Name = nameof(DCOrderText.Cartons), ResourceType = typeof(DCOrderText))]
        [DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)]
        public double Cartons
        {
            get
            {
                // A stored total wins; otherwise cartons are derived only for a nonzero quantity
                // and an available item, else zero.
                if (_Cartons != 0)
                    return _Cartons;
                if (_Qty != 0)
                {
                    var o = itm;
                    if (o != null)
                    {
                        // An InvItem gives its per-unit cartons directly. For any other item
                        // object the value is read by property name as an integer in thousandths,
                        // so 2500 with an invoice quantity of 4 gives 2.5 * 4 = 10.
                        var it = o as InvItem;
                        if (it != null)
                            return it._Cartons * InvoiceQty;
                        var val = ClientHelper.GetProperty(o, "Cartons");
                        if (val != null)
                            return (Convert.ToInt32(val) / 1000d) * InvoiceQty;
                    }
                }
                return 0d;
            }
        }

        [Display(Name = nameof(InventoryText.Weight), ResourceType = typeof(InventoryText))]
        [DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)]
        public double Weight
        {
            get
            {
                if (_Weight != 0)
                    return _Weight;
                if (_Qty != 0)
                {
                    var o = itm;
                    if (o != null)
                    {
                        var it = o as InvItem;
                        if (it != null)
                            return it._Weight * InvoiceQty;
                        // Same fallback as Cartons: a property value of 1500 thousandths with
                        // quantity 2 gives 1.5 * 2 = 3.
                        var val = ClientHelper.GetProperty(o, "Weight");
                        if (val != null)
                            return (Convert.ToInt32(val) / 1000d) * InvoiceQty;
                    }
                }
                return 0d;
            }
        }

        [Display(Name = nameof(InventoryText.Volume), ResourceType = typeof(InventoryText))]
        public double Volume
        {
            get
            {
                if (_Volume != 0)
                    return _Volume;
                if (_Qty != 0)
                {
                    var o = itm;
                    if (o != null)
                    {
                        var it = o as InvItem;
                        if (it != null)
                            return it._Volume * InvoiceQty;
                        var val = ClientHelper.GetProperty(o, "Volume");
                        // Volume read by name is scaled by 100, not 1000, so a value of 250 with
                        // quantity 2 gives 2.5 * 2 = 5.
                        if (val != null)
                            return (Convert.ToInt32(val) / 100d) * InvoiceQty;
                    }
                }
                return 0d;
            }
        }
        [Display(Name = nameof(DCInvoiceText.VatPct), ResourceType = typeof(DCInvoiceText))]
        public double VatPct { get { return _VatPct; } }

        [Display(Name = nameof(InventoryText.PhotoBuffer), ResourceType = typeof(InventoryText))]
        public byte[] PhotoBuffer
        {
            get
            {
                return _docHelper?.LoadDocument();
            }
        }

        [Display(Name = nameof(InventoryText.PhotoUrl), ResourceType = typeof(InventoryText))]
        public string PhotoUrl
        {
            get
            {
                return _docHelper?.WebUrl;
            }
        }

        [Price]
        [NoSQL]
        [Display(Name = nameof(InvTransText.InvoicePrice), ResourceType = typeof(InvTransText))]
        public double InvoicePrice
        {
            get
            {
                // A zero base price gives zero even when a currency price is set.
                if (_Price == 0)
                    return 0;
                // With no currency set the base price is used, otherwise the currency price; the
                // VAT part is added in both cases, e.g. 100 + 25 = 125.
                if (_Currency == 0)
                    return _Price + _PriceVatPart;
                else
                    return _PriceCur + _PriceVatPart;
            }
        }

        [NoSQL]
        [Display(Name = nameof(DCInvoiceText.VatAmount), ResourceType = typeof(DCInvoiceText))]
        public double VatAmount
        {
            get
            {
                if (_VatPct == 0d)
                    return 0d;
                // When the price carries a VAT part, VAT is taken as InvoiceTotal minus
                // InvoiceNetAmount instead of being computed from the percentage.
                if (_PriceVatPart != 0)
                    return InvoiceTotal - InvoiceNetAmount;
                // Otherwise VAT is computed from the total, so 200 at 25% gives 50 before
                // rounding; GLVat.Round is also told whether the DebitAsPositiveNumber flag is
                // set.
                return GLVat.Round(InvoiceTotal * _VatPct / 100, (_Flags & TranFlags.DebitAsPositiveNumber) != 0);
            }
        }
        [Display(Name = nameof(DCOrderText.Qty), ResourceType = typeof(DCOrderText))]
        [NoSQL]
        public string FormattedInvoiceQty
        {
            get
            {
                string format;
                // Each decimal count maps to a standard .NET numeric format; for example, 3 gives
                // "n3", so 12.5 shows as 12.500 with the current culture's separators. Counts
                // above 10 build the format string directly.
                switch (_Decimals)
                {
                    case 0: format = "n0"; break;
                    case 1: format = "n1"; break;
                    case 2: format = "n2"; break;
                    case 3: format = "n3"; break;
                    case 4: format = "n4"; break;
                    case 5: format = "n5"; break;
                    case 6: format = "n6"; break;
                    case 7: format = "n7"; break;
                    case 8: format = "n8"; break;
                    case 9: format = "n9"; break;
                    case 10: format = "n10"; break;
                    default: format = "n" + _Decimals.ToString(); break;
                }
                return InvoiceQty.ToString(format);
            }
        }

        [Display(Name = nameof(InventoryText.UseSerialBatch), ResourceType = typeof(InventoryText))]
        public string FormattedSerieBatchNumbers { get; set; }

        public bool HasNote
        {
            // The setter ignores its value and only raises a change notice, so bound views re-read
            // the getter.
            get { return !string.IsNullOrEmpty(_Note); }
            set { NotifyPropertyChanged("HasNote"); }
        }

        [StringLength(1000)]
        [Display(Name = nameof(DCOrderText.Note), ResourceType = typeof(DCOrderText))]
        public string Note { get { return _Note; } }

        [Display(Name = nameof(InvTransText.ExpectedDate), ResourceType = typeof(InvTransText))]
        public DateTime? ExpectedDate { get { return ClientHelper.DateTestNull(_ExpectedDate); } }

        [Display(Name = nameof(InvTransText.Remaining), ResourceType = typeof(InvTransText))]
        public double? Remaining { get { return ClientHelper.DoubleTestNull(_Remaining); } }

        [Display(Name = nameof(InvTransText.QtyOrdered), ResourceType = typeof(InvTransText))]
        public double? QtyOrdered { get { return ClientHelper.DoubleTestNull(_QtyOrdered); } }

        [Display(Name = nameof(InvTransText.QtyInvoiced), ResourceType = typeof(InvTransText))]
        public double? QtyInvoiced { get { return ClientHelper.DoubleTestNull(_QtyInvoiced); } }

        [NoSQL]
        [Display(Name = nameof(InvTransText.YourItemNumber), ResourceType = typeof(InvTransText))]
        public string YourItemNumber { get { return _UserItemNumber; } }

        [Display(Name = nameof(InvTransText.OurItemNumber), ResourceType = typeof(InvTransText))]
        public string OurItemNumber { get { return _Item; } }

        public void SetValues(InvItem rec, DCInvoiceClient InvHeader)
        {
            if (rec != null)
            {
                // Unit, text and item number are taken from the item only when they are unset on
                // the line, while decimals and the serial/batch kind are always copied.
                if (_Unit == 0)
                    _Unit = rec._Unit;
                _Decimals = rec._Decimals;
                // Invisible BOM lines add nothing to the header and keep their stored totals. For
                // all other lines, each total is the per-unit value times the invoice quantity
                // (weight 1.5 and quantity 4 gives 6), and it is added to the header, so calling
                // this twice for one line counts it twice.
                if (!_InvisibleBOM)
                {
                    var q = InvoiceQty;
                    _Cartons = rec._Cartons * q;
                    InvHeader._Cartons += _Cartons;
                    _Weight = rec._Weight * q;
                    InvHeader._Weight += _Weight;
                    _Volume = rec._Volume * q;
                    InvHeader._Volume += _Volume;
                }
                _SerialOrBatch = (byte)rec._SerialOrBatch;
                if (_Text == null)
                    _Text = rec._Name;
                if (Item == null)
                    _Item = rec._Item;
            }
        }
        public static string PrepareSerieBatchNumbers(List<string> serieBatchNumbers, Localization locOb, int serialOrBatch)
        {
            // An empty list gives null; the list itself must not be null because Count is read
            // first.
            if (serieBatchNumbers.Count == 0)
                return null;
            var SB = StringBuilderReuse.Create();
            // The label is the localized batch number text for the batch type and the serial
            // number text for any other type. It is followed by a colon and then each number on
            // its own line, e.g. label, colon, then A1 and A2 on two further lines.
            SB.Append(locOb.Lookup(serialOrBatch == (int)InvSerieBatchType.BatchNumber ? "BatchNumber" : "SerialNumber")).Append(": ");
            foreach (var m in serieBatchNumbers)
                SB.AppendLine().Append(m);
            return SB.ToStringAndRelease();
        }
    }
}
