/*
 * Wraps one inventory transaction row for client display and binding. It adds change notification
 * to the base record's fields and derives invoice-facing quantities, amounts, margins and
 * discounts from them. It also resolves codes to names and related records through ClientHelper
 * lookups. Most item-derived data (name, units, EAN, groups, decimals, standard variant) comes
 * from the single item record cached in itm, read directly when it is the concrete InvItem type
 * and otherwise through property reflection. Setters write the underlying fields and raise
 * PropertyChanged, and computed values are recalculated on every read.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// The declared table permissions allow updating existing rows only, with no insert or delete,
    /// and many of the properties below expose a getter alone.
    /// </summary>
    [ClientTable(LabelKey = "InvTransactions", CanDelete = false, CanUpdate = true, CanInsert = false)]
    public class InvTransClient : Torlatec.DataModel.InvTrans, IVariant, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Text override for the invoice unit set through UnitStr. While it is non-null it wins
        /// over the numeric _Unit in the UnitStr getter. Assigning null clears it and leaves _Unit
        /// as it was.
        /// </summary>
        public string _UnitStr;
        /// <summary>
        /// Backing cache for itm. Null means the item has not been looked up yet or has been reset.
        /// </summary>
        public Torlatec.Common.IdKey _itm;
        /// <summary>
        /// LineNumber and Date both carry the Key attribute, so together they identify the row.
        /// </summary>
        [Display(Name = "LineNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText)), Key]
        public int LineNumber
        {
            get { return _LineNumber; }
            // Raises a notification on every assignment, even when the value is unchanged. Only
            // the variant, WorkSpace and PrCategory setters skip equal values.
            set { _LineNumber = value; NotifyPropertyChanged("LineNumber"); }
        }
        [Display(Name = "Date", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText)), Key]
        public DateTime Date
        {
            get { return _Date; }
            set { _Date = value; NotifyPropertyChanged("Date"); }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvItem))]
        [Display(Name = "ItemNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string Item
        {
            // Reading returns _UserItemNumber whenever it is non-null, so after an assignment the
            // getter may still show a different number. The assignment changes only _Item, which
            // is also the key that every item lookup in this class uses.
            get { return _UserItemNumber ?? _Item; }
            set { _Item = value; _itm = null; NotifyPropertyChanged("Item"); }
        }
        [Display(Name = "ItemName", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string ItemName { get { return itm?.KeyName; } }

        [Display(Name = "Account", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public string DCAccount
        {
            get { return _DCAccount; }
            set { _DCAccount = value; NotifyPropertyChanged("DCAccount"); }
        }
        [Display(Name = "AccountName", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string AccountName
        {
            get
            {
                // Only debtor, creditor and debtor-posting movements carry a customer or supplier
                // account. Every other movement type gets no name.
                if (_MovementType != (byte)Torlatec.DataModel.InvMovementType.Debtor && _MovementType != (byte)Torlatec.DataModel.InvMovementType.Creditor && _MovementType != (byte)Torlatec.DataModel.InvMovementType.DebtorPosting)
                    return null;
                // Creditor movements are looked up in the creditor table. Both debtor kinds,
                // including DebtorPosting, resolve against the debtor table.
                return ClientHelper.GetName(CompanyId, _MovementType != (byte)Torlatec.DataModel.InvMovementType.Creditor ? typeof(Torlatec.DataModel.Debtor) : typeof(Torlatec.DataModel.Creditor), _DCAccount);
            }
        }

        [AppEnum(EnumName = "InvMovementType")]
        [Display(Name = "MovementType", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public string MovementType
        {
            get { return Torlatec.ClientTools.AppEnums.InvMovementType.ToString((int)_MovementType); }
            // A null value is ignored and raises no notification. Otherwise the text is mapped
            // back to its position in the enum list and stored as a byte, the reverse of the
            // getter's ToString.
            set { if (value == null) return; _MovementType = (byte)Torlatec.ClientTools.AppEnums.InvMovementType.IndexOf(value); NotifyPropertyChanged("MovementType"); }
        }
        [Display(Name = "Qty", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public double Qty
        {
            get { return _Qty; }
            set { _Qty = value; NotifyPropertyChanged("Qty"); }
        }
        [Display(Name = "InvoiceQty", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public double InvoiceQty { get { return _MovementType == (byte)Torlatec.DataModel.InvMovementType.Debtor ? -_Qty : _Qty; } }

        [Display(Name = "InvoiceTotal", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public double InvoiceTotal { get { return _Subtotal ? _AmountEntered != 0 ? _AmountEntered : _AmountEnteredCur : (_MovementType == (byte)Torlatec.DataModel.InvMovementType.Debtor ? (_Currency == 0d ? -_InvoiceAmount() : -_InvoiceAmountCur()) : (_Currency == 0d ? _Amount : _AmountCur)); } }

        [Display(Name = "InvoiceNetAmount", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public double InvoiceNetAmount { get { return _Subtotal ? 0 : (_MovementType == (byte)Torlatec.DataModel.InvMovementType.Debtor ? -_NetAmount() : _NetAmount()); } }

        [Display(Name = "NetAmount", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public double NetAmount { get { return _Subtotal ? 0d : _NetAmount(); } }

        [Display(Name = "GrossAmount", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public double GrossAmount { get { return _Subtotal ? 0d : _GrossAmount(); } }
        [Display(Name = "Total", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public double Total { get { return _Amount; } }
        [Display(Name = "Margin", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCInvoiceText))]
        [Torlatec.Common.NoSQL]
        public double Margin { get { return _MovementType != (byte)Torlatec.DataModel.InvMovementType.Debtor ? 0d : _CostValue - _AmountNet; } }

        [Display(Name = "MarginRatio", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCInvoiceText))]
        [Torlatec.Common.NoSQL]
        public double MarginRatio { get { var netAmount = _AmountNet; return netAmount == 0d || _MovementType != (byte)Torlatec.DataModel.InvMovementType.Debtor ? 0d : Math.Round((netAmount * 100 - _CostValueCent) / netAmount, 2); } }
        [Display(Name = "CostPrice", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public double CostPrice
        {
            get
            {
                // Unit cost from the cent value. _CostValueCent 1000 over _Qty 4 gives 1000 / 400
                // = 2.5, which GLVat.Round then rounds. A zero quantity returns 0 rather than
                // dividing by zero.
                return _Qty == 0d ? 0d : Torlatec.DataModel.GLVat.Round(_CostValueCent / (_Qty * 100));
            }
        }
        [Display(Name = "CostValue", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public double CostValue
        {
            // The getter turns cents into an amount, so 15000 reads as 150. The setter assigns
            // _CostValue, not the cent field the getter reads.
            get { return ((double)_CostValueCent) / 100; }
            set { _CostValue = value; NotifyPropertyChanged("CostValue"); }
        }
        [Display(Name = "QtyPrice", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText)), Price]
        public double SalesPrice { get { return _Price; } }
        [AppEnum(EnumName = "Currencies")]
        [Display(Name = "Currency", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCAccountText))]
        public string Currency { get { return Torlatec.ClientTools.AppEnums.Currencies.ToString((int)_Currency); } }
        [Display(Name = "QtyPriceCur", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText)), Price]
        public double SalesPriceCur { get { return _PriceCur; } }
        [Display(Name = "TotalCur", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public double TotalCur { get { return _AmountCur; } }

        [Display(Name = "DiscountPct", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public double? DiscountPct { get { return ClientHelper.DoubleTestNull(_DiscountPct); } }
        [Display(Name = "Discount", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public double? Discount { get { return _Discount == 0d ? null : (double?)(_PriceCur == 0d ? _Discount : Math.Round(_Discount * _Price / _PriceCur, 2)); } }
        [Display(Name = "DiscountCur", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public double? DiscountCur { get { return _Discount == 0d || _PriceCur == 0d ? null : (double?)_Discount; } }
        [Display(Name = "EndDiscountPct", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public double? EndDiscountPct { get { return ClientHelper.DoubleTestNull(_EndDiscountPct); } }

        [Display(Name = "OrderNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public int OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; NotifyPropertyChanged("OrderNumber"); }
        }
        [Display(Name = "InvoiceNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCInvoiceText))]
        public int InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; NotifyPropertyChanged("InvoiceNumber"); }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLVat))]
        [Display(Name = "Vat", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        public string Vat { get { return _Vat; } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvWarehouse))]
        [Display(Name = "Warehouse", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string Warehouse
        {
            get { return _Warehouse; }
            set { _Warehouse = value; NotifyPropertyChanged("Warehouse"); }
        }
        [Display(Name = "WarehouseName", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string WarehouseName { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvWarehouse), _Warehouse); } }
        [Display(Name = "Location", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string Location
        {
            get { return _Location; }
            set { _Location = value; NotifyPropertyChanged("Location"); }
        }
        [Display(Name = "Text", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public string Text
        {
            // An explicit _Text wins. Otherwise the item name is used, so setting Text to null
            // brings the item's name back.
            get { return _Text ?? itm?.KeyName; }
            set { _Text = value; NotifyPropertyChanged("Text"); }
        }
        [Display(Name = "StockUnit", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string Unit
        {
            get
            {
                // Reads itm once into a local so the lazy load and the cast work on one record.
                // Items that are not the concrete InvItem type have their Unit property read by
                // reflection and converted to a byte before the enum lookup.
                var tempitem = itm;
                if (tempitem != null)
                {
                    var inv = tempitem as Torlatec.DataModel.InvItem;
                    return inv != null ? Torlatec.ClientTools.AppEnums.ItemUnit.ToString((int)inv._Unit) :
                        Torlatec.ClientTools.AppEnums.ItemUnit.ToString(Convert.ToByte(ClientHelper.GetProperty(tempitem, "Unit")));
                }
                return null;
            }
        }
        [Display(Name = "InvoiceUnit", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public string UnitStr
        {
            // Precedence is the text override, then the line's own _Unit, then the item's stock
            // unit when _Unit is 0. With no override and _Unit 0 this shows the same as Unit.
            get { return _UnitStr ?? (_Unit == 0 ? Unit : Torlatec.ClientTools.AppEnums.ItemUnit.ToString((int)_Unit)); }
            set
            {
                // Null is stored to clear the override, but the setter returns before touching
                // _Unit or notifying. Listeners therefore see no change even though the getter now
                // falls back to _Unit or the stock unit.
                _UnitStr = value; if (value == null) return;
                _Unit = (Torlatec.DataModel.ItemUnit)Torlatec.ClientTools.AppEnums.ItemUnit.IndexOf(value);
                NotifyPropertyChanged("UnitStr");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant1))]
        [Display(Name = "Variant1", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        public string Variant1
        {
            get { return _Variant1; }
            set
            {
                // KeyEqual returns early for an unchanged code, so no notifications fire. A real
                // change also announces Variant1Name and the combined Variant, because both are
                // derived from this field.
                if (ClientHelper.KeyEqual(_Variant1, value))
                    return;
                _Variant1 = value; NotifyPropertyChanged("Variant1"); NotifyPropertyChanged("Variant1Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant2))]
        [Display(Name = "Variant2", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        public string Variant2
        {
            get { return _Variant2; }
            set
            {
                // Same guard and three notifications as Variant1, for the second variant slot; the
                // remaining slots follow the same pattern.
                if (ClientHelper.KeyEqual(_Variant2, value))
                    return;
                _Variant2 = value; NotifyPropertyChanged("Variant2"); NotifyPropertyChanged("Variant2Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant3))]
        [Display(Name = "Variant3", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        public string Variant3
        {
            get { return _Variant3; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant3, value))
                    return;
                _Variant3 = value; NotifyPropertyChanged("Variant3"); NotifyPropertyChanged("Variant3Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant4))]
        [Display(Name = "Variant4", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        public string Variant4
        {
            get { return _Variant4; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant4, value))
                    return;
                _Variant4 = value; NotifyPropertyChanged("Variant4"); NotifyPropertyChanged("Variant4Name"); NotifyPropertyChanged("Variant");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant5))]
        [Display(Name = "Variant5", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        public string Variant5
        {
            get { return _Variant5; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant5, value))
                    return;
                _Variant5 = value; NotifyPropertyChanged("Variant5"); NotifyPropertyChanged("Variant5Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Display(Name = "Variant", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant
        {
            // The combined string is built by VariantStr from the five variant fields of this row.
            // Assigning passes the whole string and this row to SetMultiVariant.
            get { return Torlatec.DataModel.InvVariant.VariantStr(this); }
            set { Torlatec.DataModel.InvVariant.SetMultiVariant(this, value); }
        }
        [Display(Name = "VariantNames", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string VariantName { get { return Torlatec.DataModel.InvVariant.VariantNameStr(this); } }
        [Display(Name = "Variant1Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant1Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant1), _Variant1); } }
        [Display(Name = "Variant2Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant2Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant2), _Variant2); } }
        [Display(Name = "Variant3Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant3Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant3), _Variant3); } }
        [Display(Name = "Variant4Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant4Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant4), _Variant4); } }
        [Display(Name = "Variant5Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant5Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.InvVariant5), _Variant5); } }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee))]
        [Display(Name = "Employee", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public string Employee
        {
            get { return _Employee; }
            set { _Employee = value; NotifyPropertyChanged("Employee"); }
        }
        [Display(Name = "EmployeeName", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [Torlatec.Common.NoSQL]
        public string EmployeeName { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); } }
        /// <summary>
        /// The dimension setters notify only their own property. Unlike the variant setters, they
        /// do not announce the matching DimensionName property.
        /// </summary>
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType1))]
        public string Dimension1 { get { return _Dim1; } set { _Dim1 = value; NotifyPropertyChanged("Dimension1"); } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType2))]
        public string Dimension2 { get { return _Dim2; } set { _Dim2 = value; NotifyPropertyChanged("Dimension2"); } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType3))]
        public string Dimension3 { get { return _Dim3; } set { _Dim3 = value; NotifyPropertyChanged("Dimension3"); } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType4))]
        public string Dimension4 { get { return _Dim4; } set { _Dim4 = value; NotifyPropertyChanged("Dimension4"); } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.GLDimType5))]
        public string Dimension5 { get { return _Dim5; } set { _Dim5 = value; NotifyPropertyChanged("Dimension5"); } }

        [Display(Name = "Dimension1Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string Dimension1Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.GLDimType1), _Dim1); } }
        [Display(Name = "Dimension2Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string Dimension2Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.GLDimType2), _Dim2); } }
        [Display(Name = "Dimension3Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string Dimension3Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.GLDimType3), _Dim3); } }
        [Display(Name = "Dimension4Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string Dimension4Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.GLDimType4), _Dim4); } }
        [Display(Name = "Dimension5Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        [Torlatec.Common.NoSQL]
        public string Dimension5Name { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.GLDimType5), _Dim5); } }

        [Display(Name = "Subtotal", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public bool SubTotal { get { return _Subtotal; } }
        [Display(Name = "CostRestated", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public bool CostRestated { get { return _CostRestated; } }

        /// <summary>
        /// Reads true only when neither _NoItemUpdate nor _Imported is set. Setting it to true
        /// clears _NoItemUpdate alone, so an imported row still reads false afterwards.
        /// </summary>
        [Display(Name = "StockUpdate", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCInvoiceText))]
        public bool StockUpdate { get { return !_NoItemUpdate && !_Imported; } set { _NoItemUpdate = !value; NotifyPropertyChanged("StockUpdate"); } }
        [Display(Name = "Imported", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCInvoiceText))]
        public bool Imported
        {
            get { return _Imported; }
            set { _Imported = value; NotifyPropertyChanged("Imported"); }
        }
        [Display(Name = "CostPosted", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public bool CostPosted { get { return _CostPosted; } }
        [Display(Name = "JournalPostedId", ResourceType = typeof(Torlatec.ClientTools.DataModel.GLDailyJournalText))]
        public int JournalPostedId { get { return _JournalPostedId; } }
        [Display(Name = "InvJournalPostedId", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public int InvJournalPostedId { get { return _InvJournalPostedId; } }
        [StringLength(20)]
        [Display(Name = "ReferenceNumber", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public string ReferenceNumber
        {
            get { return _ReferenceNumber; }
            set { _ReferenceNumber = value; NotifyPropertyChanged("ReferenceNumber"); }
        }
        [Display(Name = "PartOfBOM", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public bool PartOfBOM { get { return _PartOfBOM; } }
        [Display(Name = "Week", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderText))]
        public int Week
        {
            get { return _Week; }
            // The value is cast to byte. In the default unchecked context this keeps only the low
            // eight bits, so 256 would be stored as 0.
            set { _Week = (byte)value; NotifyPropertyChanged("Week"); }
        }
        [Display(Name = "DateOnOrder", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public DateTime? DateOnOrder
        {
            // Converts between the stored date and a nullable value through helpers in both
            // directions, so the grid sees a nullable date.
            get { return ClientHelper.DateTestNull(_DateOnOrder); }
            set { _DateOnOrder = Torlatec.Common.Utility.Util.Value(value); NotifyPropertyChanged("DateOnOrder"); }
        }
        [Display(Name = "HasSeriaBatch", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public bool HasSeriaBatch { get { return _HasSeriaBatch; } }
        [Display(Name = "EAN")]
        public string EAN
        {
            get
            {
                // Lookup order is the row's own _EAN, then the variant detail record for this
                // row's variant combination when any variant is set, then the item's EAN. A
                // variant detail without an EAN falls through to the item.
                if (_EAN != null)
                    return _EAN;
                if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                {
                    var rec = ClientHelper.GetRecord(_CompanyId, typeof(Torlatec.DataModel.InvVariantDetail), Torlatec.DataModel.InvVariantDetail.CreateKey(this));
                    if (rec != null)
                    {
                        var et = rec as Torlatec.DataModel.InvVariantDetail;
                        // Concrete InvVariantDetail records are read directly, and other record
                        // forms through reflection on their EAN property.
                        var eanVariant = et != null ? et._EAN : (string)ClientHelper.GetProperty(rec, "EAN");
                        if (eanVariant != null)
                            return eanVariant;
                    }
                }
                var inv = itm;
                if (inv != null)
                {
                    var it = inv as Torlatec.DataModel.InvItem;
                    return it != null ? it._EAN : (string)ClientHelper.GetProperty(inv, "EAN");
                }
                return null;
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvGroup))]
        [Display(Name = "Group", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string Group
        {
            get
            {
                // Group, BrandGroup and CategoryGroup all read from the cached item. Concrete
                // InvItem fields are used directly, and other record types are read by reflection
                // and passed through Convert.ToString.
                var inv = itm;
                if (inv != null)
                {
                    var it = inv as Torlatec.DataModel.InvItem;
                    return it != null ? it._Group : Convert.ToString(ClientHelper.GetProperty(inv, "Group"));
                }
                return null;
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.DebtorGroup))]
        [Display(Name = "DebtorGroup", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public string DebtorGroup
        {
            get 
            {
                // Only plain Debtor movements with an account qualify. DebtorPosting rows, which
                // AccountName and Debtor accept, return null here, as does a lookup result that is
                // not a Debtor.
                if (_DCAccount != null && _MovementType == (byte)Torlatec.DataModel.InvMovementType.Debtor)
                {
                    var rec = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount);
                    var it = rec as Torlatec.DataModel.Debtor;
                    return it?._Group;
                }
                return null;
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.CreditorGroup))]
        [Display(Name = "CreditorGroup", ResourceType = typeof(Torlatec.ClientTools.DataModel.InvTransText))]
        public string CreditorGroup
        {
            get
            {
                // Only Creditor movements with an account resolve a group. A lookup result that is
                // not a Creditor gives null.
                if (_DCAccount != null && _MovementType == (byte)Torlatec.DataModel.InvMovementType.Creditor)
                {
                    var rec = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.Creditor), _DCAccount);
                    var it = rec as Torlatec.DataModel.Creditor;
                    return it?._Group;
                }
                return null;
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvBrandGroup))]
        [Display(Name = "BrandGroup", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string BrandGroup
        {
            get
            {
                var inv = itm;
                if (inv != null)
                {
                    var it = inv as Torlatec.DataModel.InvItem;
                    return it != null ? it._BrandGroup : Convert.ToString(ClientHelper.GetProperty(inv, "BrandGroup"));
                }
                return null;
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvCategoryGroup))]
        [Display(Name = "CategoryGroup", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string CategoryGroup
        {
            get
            {
                var inv = itm;
                if (inv != null)
                {
                    var it = inv as Torlatec.DataModel.InvItem;
                    return it != null ? it._CategoryGroup : Convert.ToString(ClientHelper.GetProperty(inv, "CategoryGroup"));
                }
                return null;
            }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project))]
        [Display(Name = "Project", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public string Project { get { return _Project; } }
        [Display(Name = "ProjectName", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        [Torlatec.Common.NoSQL]
        public string ProjectName { get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.ProjectTask))]
        [Display(Name = "Task", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public string Task { get { return _Task; } }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrWorkSpace))]
        [Display(Name = "WorkSpace", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public string WorkSpace
        {
            get { return _WorkSpace; }
            set { if (ClientHelper.KeyEqual(_WorkSpace, value)) return; _WorkSpace = value; NotifyPropertyChanged("WorkSpace"); }
        }
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.PrCategory))]
        [Display(Name = "PrCategory", ResourceType = typeof(Torlatec.ClientTools.DataModel.ProjectTransClientText))]
        public string PrCategory
        {
            get { return _PrCategory; }
            set { if (ClientHelper.KeyEqual(_PrCategory, value)) return; _PrCategory = value; NotifyPropertyChanged("PrCategory"); }
        }

        /// <summary>
        /// Loaded on first use through GetRefForceLoad and kept in _itm. Every later read,
        /// including Unit, EAN, Group and Decimals, reuses that same record. The Item setter
        /// clears _itm so the next read loads the new item.
        /// </summary>
        protected internal Torlatec.Common.IdKey itm { get { return _itm ?? (_itm = ClientHelper.GetRefForceLoad(_CompanyId, typeof(Torlatec.DataModel.InvItem),_Item)); } }

        [Display(Name = "UrlLink", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string UrlLink { get { return _WWWGuid == Guid.Empty ? null : "https://web.vendor.example/document/ViewAttachment?" + _WWWGuid.ToString(); } }
        [Display(Name = "PhotoLink", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string PhotoLink { get { return _PhotoGuid == Guid.Empty ? null : "https://web.vendor.example/document/ViewAttachment?" + _PhotoGuid.ToString(); } }
        [Display(Name = "AttachmentLink", ResourceType = typeof(Torlatec.ClientTools.DataModel.InventoryText))]
        public string InvoiceLink { get { return _InvoiceGuid == Guid.Empty ? null : "https://web.vendor.example/document/ViewAttachment?" + _InvoiceGuid.ToString(); } }

        public int Decimals
        {
            get
            {
                var val = itm;
                // When no item record resolves, 2 decimals are assumed.
                if (val != null)
                {
                    var inv = val as Torlatec.DataModel.InvItem;
                    return inv != null ? inv._Decimals : Convert.ToByte(ClientHelper.GetProperty(val, "Decimals"));
                }
                return 2;
            }
        }
        [Reporting]
        public InvItemClient InvItem
        {
            // Unlike itm, this goes through GetRefClient on every read and is not cached on the
            // row.
            get { return ClientHelper.GetRefClient<InvItemClient>(_CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); }
        }
        [Reporting]
        public DebtorClient Debtor
        {
            // Resolved for Debtor or DebtorPosting movements, or when __DCType reports a debtor
            // journal account. Otherwise it is null even if _DCAccount holds a code.
            get { return _MovementType == (byte)Torlatec.DataModel.InvMovementType.Debtor || _MovementType == (byte)Torlatec.DataModel.InvMovementType.DebtorPosting || __DCType() == (int)Torlatec.DataModel.GLJournalAccountType.Debtor ? ClientHelper.GetRefClient<DebtorClient>(_CompanyId, typeof(Torlatec.DataModel.Debtor), _DCAccount) : null; }
        }
        [Reporting]
        public CreditorClient Creditor
        {
            // Resolved for Creditor movements, or when __DCType reports a creditor journal
            // account. Otherwise it is null.
            get { return _MovementType == (byte)Torlatec.DataModel.InvMovementType.Creditor || __DCType() == (int)Torlatec.DataModel.GLJournalAccountType.Creditor ? ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Torlatec.DataModel.Creditor), _DCAccount) : null; }
        }
        [Reporting]
        public GLVatClient VatCode { get { return ClientHelper.GetRefClient<GLVatClient>(_CompanyId, typeof(Torlatec.DataModel.GLVat), _Vat); } }
        [Reporting]
        public EmployeeClient RefEmployee { get { return ClientHelper.GetRefClient<EmployeeClient>(_CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); } }
        [Reporting]
        public InvVariantDetailClient VariantDetail
        {
            get
            {
                // With no variant field set there is no detail key. The row then gets an empty
                // detail row when ClientHelper.ReturnEmptyRecord is on, or null otherwise.
                if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                    return ClientHelper.GetRecordClient<InvVariantDetailClient>(_CompanyId, typeof(Torlatec.DataModel.InvVariantDetail), Torlatec.DataModel.InvVariantDetail.CreateKey(this));
                else if (ClientHelper.ReturnEmptyRecord)
                    return ClientHelper.GetEmptyRow<InvVariantDetailClient>(_CompanyId, typeof(Torlatec.DataModel.InvVariantDetail));
                return null;
            }
        }
        [Reporting]
        public InvStandardVariantClient StandardVariant
        {
            get
            {
                var inv = itm;
                if (inv != null)
                {
                    var it = inv as Torlatec.DataModel.InvItem;
                    if (it != null)
                        return ClientHelper.GetRefClient<InvStandardVariantClient>(_CompanyId, typeof(Torlatec.DataModel.InvStandardVariant), it._StandardVariant);
                    // On the reflection path the item's StandardVariant value is converted to a
                    // 16-bit integer before it is used as the lookup key.
                    var sv = Convert.ToInt16(ClientHelper.GetProperty(inv, "StandardVariant"));
                    return ClientHelper.GetRefClient<InvStandardVariantClient>(_CompanyId, typeof(Torlatec.DataModel.InvStandardVariant), sv);
                }
                return null;
            }
        }
        [Reporting]
        public InvWarehouseClient WarehouseRef { get { return ClientHelper.GetRefClient<InvWarehouseClient>(_CompanyId, typeof(Torlatec.DataModel.InvWarehouse), _Warehouse); } }
        [Reporting]
        public InvLocationClient LocationRef { get { return InvLocationClient.Lookup(_CompanyId, _Warehouse, _Location); } }
        [Reporting]
        public ProjectClient RefProject { get { return ClientHelper.GetRefClient<ProjectClient>(_CompanyId, typeof(Torlatec.DataModel.Project), _Project); } }
        [Reporting]
        public ProjectTaskClient ProjectTaskRef
        {
            get
            {
                // The task is found through its project. A loaded Project searches with FindTask,
                // other record forms go through GetServerRef, and if no project resolves the
                // result is null.
                var proj = ClientHelper.GetRef(_CompanyId, typeof(Torlatec.DataModel.Project), _Project);
                if (proj != null)
                {
                    var pr = proj as Torlatec.DataModel.Project;
                    return pr != null ? pr.FindTask(_Task) : ClientHelper.GetServerRef<ProjectTaskClient>(proj, typeof(Torlatec.DataModel.ProjectTask), _Task);
                }
                return null;
            }
        }
        [Reporting]
        public PrWorkSpaceClient WorkSpaceRef { get { return ClientHelper.GetRefClient<PrWorkSpaceClient>(_CompanyId, typeof(Torlatec.DataModel.PrWorkSpace), _WorkSpace); } }
        [Reporting]
        public PrCategoryClient PrCategoryRef { get { return ClientHelper.GetRefClient<PrCategoryClient>(_CompanyId, typeof(Torlatec.DataModel.PrCategory), _PrCategory); } }
        public System.Collections.Generic.IEnumerable<InvSerieBatchClient> SerieBatches { get { return null; } }
        [Reporting]
        public GLDimType1Client RefDimension1 { get { return ClientHelper.GetRefClient<GLDimType1Client>(CompanyId, typeof(Torlatec.DataModel.GLDimType1), _Dim1); } }
        [Reporting]
        public GLDimType2Client RefDimension2 { get { return ClientHelper.GetRefClient<GLDimType2Client>(CompanyId, typeof(Torlatec.DataModel.GLDimType2), _Dim2); } }
        [Reporting]
        public GLDimType3Client RefDimension3 { get { return ClientHelper.GetRefClient<GLDimType3Client>(CompanyId, typeof(Torlatec.DataModel.GLDimType3), _Dim3); } }
        [Reporting]
        public GLDimType4Client RefDimension4 { get { return ClientHelper.GetRefClient<GLDimType4Client>(CompanyId, typeof(Torlatec.DataModel.GLDimType4), _Dim4); } }
        [Reporting]
        public GLDimType5Client RefDimension5 { get { return ClientHelper.GetRefClient<GLDimType5Client>(CompanyId, typeof(Torlatec.DataModel.GLDimType5), _Dim5); } }
        /// <summary>
        /// Declared with new, so it hides the base member. Because the class lists
        /// INotifyPropertyChanged again, the interface event maps to this one, and every setter in
        /// this class raises it.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        public new void NotifyPropertyChanged(String propertyName)
        {
            // Raises the event only when at least one handler is attached, passing the given
            // property name unchanged.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns the row itself, so consumers reach the computed properties on this same object.
        /// </summary>
        public new object CalculatedFields { get { return this; } }
        [Reporting]
        public Torlatec.ClientTools.DataModel.CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
