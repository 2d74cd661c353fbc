using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using TorlatecClient.Models;
#if !SILVERLIGHT
#endif

namespace Torlatec.ClientTools.DataModel
{
    #region InventoryClient
    [ClientTable(LabelKey = "SalesPricesAndDiscounts")]
    public class InvPriceListLineClient : Torlatec.DataModel.InvPriceListLine, IVariant, INotifyPropertyChanged
    {
        [Display(Name = "PriceList", ResourceType = typeof(InvPriceListClientText))]
        [Key]
        [Required]
        public string PriceList { get { return _PriceList; } set { _PriceList = value; NotifyPropertyChanged("PriceList"); } }

        [Display(Name = "PriceListDebtor", ResourceType = typeof(InvPriceListClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.DebtorPriceList))]
        public string PriceListDebtor
        {
            get { return _DCType == 1 ? _PriceList : null; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _PriceList = value;
                    _DCType = 1;
                }
                else if (_DCType == 1)
                    _PriceList = null;
                NotifyPropertyChanged("PriceListDebtor");
                NotifyPropertyChanged("DCType");
            }
        }

        [Display(Name = "PriceListCreditor", ResourceType = typeof(InvPriceListClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.CreditorPriceList))]
        public string PriceListCreditor
        {
            get { return _DCType == 2 ? _PriceList : null; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _PriceList = value;
                    _DCType = 2;
                }
                else if (_DCType == 2)
                    _PriceList = null;
                NotifyPropertyChanged("PriceListCreditor");
                NotifyPropertyChanged("DCType");
            }
        }

        [Display(Name = "Item", ResourceType = typeof(InvPriceListClientText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvItem))]
        [Key]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); NotifyPropertyChanged("Name"); } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant1))]
        [Key]
        [Display(Name = "Variant1", ResourceType = typeof(InvVariantClientsText))]
        public string Variant1 { get { return _Variant1; } set { _Variant1 = value; NotifyPropertyChanged("Variant1"); NotifyPropertyChanged("Variant"); } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant2))]
        [Key]
        [Display(Name = "Variant2", ResourceType = typeof(InvVariantClientsText))]
        public string Variant2 { get { return _Variant2; } set { _Variant2 = value; NotifyPropertyChanged("Variant2"); NotifyPropertyChanged("Variant"); } }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant3))]
        [Key]
        [Display(Name = "Variant3", ResourceType = typeof(InvVariantClientsText))]
        public string Variant3
        {
            get { return _Variant3; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant3, value))
                    return;
                _Variant3 = value;
                NotifyPropertyChanged("Variant3");
                NotifyPropertyChanged("Variant");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant4))]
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

        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant5))]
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

        [Display(Name = "Variant", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        [Key]
        public string Variant { get { return Torlatec.DataModel.InvVariant.VariantStr(this); } set { Torlatec.DataModel.InvVariant.SetMultiVariant(this, value); } }

        [Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string VariantName { get { return Torlatec.DataModel.InvVariant.VariantNameStr(this); } }

        [Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant1Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvVariant1), _Variant1); } }

        [Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant2Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvVariant2), _Variant2); } }

        [Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant3Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvVariant3), _Variant3); } }

        [Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant4Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvVariant4), _Variant4); } }

        [Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant5Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvVariant5), _Variant5); } }


        [Price]
        [Display(Name = "Price", ResourceType = typeof(InvPriceListClientText))]
        public double Price
        {
            get
            {
                if (_FixedContributionRate)
                {
                    var inv = getInv();
                    if (inv != null && _Pct < 100d && _ContributionRate >= 0d && _ContributionRate < 100d)
                    {
                        var diff = inv._CostPrice * _ContributionRate / (100d - _ContributionRate);
                        _Price = Math.Round((diff + inv._CostPrice) * 100d / (100d - _Pct), 2);
                        var exchangeRate = ExchangeRate;
                        if (exchangeRate != 0)
                            _Price = Math.Round(_Price / exchangeRate, 2);
                    }
                }
                return _Price;
            }
            set
            {
                _Price = value;
                NotifyPropertyChanged("Price");
                NotifyPropertyChanged("Margin");
                NotifyPropertyChanged("MarginRatio");
            }
        }

        Torlatec.DataModel.InvItem getInv() { return ClientHelper.GetRefClient<Torlatec.DataModel.InvItem>(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); }

        [Display(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText))]
        public double MarginRatio
        {
            get
            {
                if (_FixedContributionRate)
                    return _ContributionRate;
                var inv = getInv();
                if (inv != null)
                {
                    var pl = getPlist();
                    var salesPriceWoDisc = _Price != 0 ? (_Price - _Discount) :
                        inv._Currency1 == (pl?._Currency ?? 0) ? inv._SalesPrice1 :
                        inv._Currency2 == (pl?._Currency ?? 0) ? inv._SalesPrice2 : inv._Currency3 == (pl?._Currency ?? 0) ? inv._SalesPrice3 : inv._SalesPrice1;
                    var unitPrice = salesPriceWoDisc * (100d - _Pct) / 100d;
                    if (unitPrice != 0)
                    {
                        var exchRate = pl?._ExchangeRate ?? 0d;
                        if (exchRate != 0)
                            unitPrice *= exchRate;
                        return Math.Round((unitPrice - inv._CostPrice) * 100d / unitPrice, 2);
                    }
                }
                return 0;
            }
            set
            {
                _ContributionRate = value;
                var inv = getInv();
                if (inv != null && _Pct < 100d && value >= 0d && value < 100d)
                {
                    var diff = inv._CostPrice * value / (100d - value);
                    _Price = Math.Round((diff + inv._CostPrice) * 100d / (100d - _Pct), 2);
                    var exchangeRate = ExchangeRate;
                    if (exchangeRate != 0)
                        _Price = Math.Round(_Price / exchangeRate, 2);
                    NotifyPropertyChanged("Price");
                    NotifyPropertyChanged("Margin");
                }
            }
        }

        [Display(Name = "Margin", ResourceType = typeof(DCInvoiceText))]
        public double Margin
        {
            get
            {
                var inv = getInv();
                if (inv != null)
                {
                    double salesPrice;
                    if (_Price != 0)
                    {
                        salesPrice = _Price - _Discount;
                        var exchRate = ExchangeRate;
                        if (exchRate != 0)
                            salesPrice *= exchRate;
                    }
                    else
                        salesPrice = inv._SalesPrice1;
                    return Math.Round(salesPrice * (100d - _Pct) / 100d - inv._CostPrice, 2);
                }
                return 0;
            }
            set
            {
                var inv = getInv();
                if (inv != null && _Pct < 100d)
                {
                    _Price = Math.Round((value + inv._CostPrice) / ((100d - _Pct) / 100d), 2);
                    var exchangeRate = ExchangeRate;
                    if (exchangeRate != 0)
                        _Price = Math.Round(_Price / exchangeRate, 2);
                    NotifyPropertyChanged("Price");
                    NotifyPropertyChanged("MarginRatio");
                }
            }
        }

        [Display(Name = "SalesCharge", ResourceType = typeof(InvPriceListClientText))]
        public double SalesCharge { get { return _SalesCharge; } set { _SalesCharge = value; NotifyPropertyChanged("SalesCharge"); } }
        [Display(Name = "Pct", ResourceType = typeof(InvPriceListClientText))]
        public double Pct { get { return _Pct; } set { _Pct = value; NotifyPropertyChanged("Pct"); NotifyPropertyChanged("Margin"); NotifyPropertyChanged("MarginRatio"); } }
        [Display(Name = "Qty", ResourceType = typeof(InvPriceListClientText))]
        [Key]
        public double Qty { get { return _Qty; } set { _Qty = value; NotifyPropertyChanged("Qty"); } }
        [Display(Name = "Discount", ResourceType = typeof(InvPriceListClientText))]
        [Price]
        public double Discount { get { return _Discount; } set { _Discount = value; NotifyPropertyChanged("Discount"); NotifyPropertyChanged("Margin"); NotifyPropertyChanged("MarginRatio"); } }

        [Display(Name = "Name", ResourceType = typeof(InventoryText))]
        [Torlatec.Common.NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); } }

        [AppEnum(EnumName = "DebtorCreditor")]
        [Display(Name = "AccountType", ResourceType = typeof(GLDailyJournalText))]
        public string DCType { get { return AppEnums.DebtorCreditor.ToString((int)_DCType); } set { var val = (byte)AppEnums.DebtorCreditor.IndexOf(value); if (_DCType != val) { _DCType = val; NotifyPropertyChanged("DCType"); NotifyPropertyChanged("PriceListDebtor"); NotifyPropertyChanged("PriceListCreditor"); } } }


        [Display(Name = "Group", ResourceType = typeof(InventoryText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvGroup))]
        [Key]
        public string ItemGroup { get { return _ItemGroup; } set { _ItemGroup = value; NotifyPropertyChanged("ItemGroup"); NotifyPropertyChanged("ItemGroupName"); } }

        [Display(Name = "ItemGroupName", ResourceType = typeof(InventoryText))]
        [Torlatec.Common.NoSQL]
        public string ItemGroupName { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvGroup), _ItemGroup); } }


        [Display(Name = "FixedContributionRate", ResourceType = typeof(InvPriceListClientText))]
        public bool FixedContributionRate { get { return _FixedContributionRate; } set { _FixedContributionRate = value; NotifyPropertyChanged("FixedContributionRate"); } }


        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvDiscountGroup))]
        [Key]
        [Display(Name = "DiscountGroup", ResourceType = typeof(InventoryText))]
        public string DiscountGroup { get { return _DiscountGroup; } set { _DiscountGroup = value; NotifyPropertyChanged("DiscountGroup"); } }


        [Display(Name = "ItemDiscountGroupName", ResourceType = typeof(InventoryText))]
        [Torlatec.Common.NoSQL]
        public string ItemDiscountGroupName { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvDiscountGroup), _DiscountGroup); } }

        [Display(Name = "ValidFrom", ResourceType = typeof(InvPriceListClientText))]
        public DateTime ValidFrom { get { return _ValidFrom; } set { _ValidFrom = value; NotifyPropertyChanged("ValidFrom"); } }
        [Display(Name = "ValidTo", ResourceType = typeof(InvPriceListClientText))]
        public DateTime ValidTo { get { return _ValidTo; } set { _ValidTo = value; NotifyPropertyChanged("ValidTo"); } }

        [Display(Name = "PriceUpdate", ResourceType = typeof(InvPriceListClientText))]
        public bool PriceUpdate { get { return _PriceUpdate; } set { _PriceUpdate = value; NotifyPropertyChanged("PriceUpdate"); } }

        [AppEnum(EnumName = "ItemUnit")]
        [Display(Name = "Unit", ResourceType = typeof(InventoryText))]
        public string Unit { get { return AppEnums.ItemUnit.ToString((int)_Unit); } set { _Unit = (Torlatec.DataModel.ItemUnit)(string.IsNullOrEmpty(value) ? 0 : (byte)AppEnums.ItemUnit.IndexOf(value)); NotifyPropertyChanged("Unit"); } }

        [Display(Name = "RowNumber", ResourceType = typeof(InvPriceListClientText))]
        [Key]
        public int RowNumber { get { return _RowId; } set { _RowId = value; NotifyPropertyChanged("RowNumber"); } }


        [Display(Name = "EANnumber", ResourceType = typeof(InventoryText))]
        [StringLength(20)]
        public string EAN { get { return _EAN; } set { _EAN = value; NotifyPropertyChanged("EAN"); } }

        Torlatec.DataModel.InvPriceList getPlist() { return (Torlatec.DataModel.InvPriceList)(object)ClientHelper.GetRef(CompanyId, _DCType == 1 ? typeof(Torlatec.DataModel.DebtorPriceList) : typeof(Torlatec.DataModel.CreditorPriceList), _PriceList); }

        [AppEnum(EnumName = "Currencies")]
        [Display(Name = "Currency", ResourceType = typeof(DCAccountText))]
        public string Currency { get { var plist = getPlist(); return plist == null || plist._Currency == 0 ? null : AppEnums.Currencies.ToString((int)plist._Currency); } }

        [Reporting]
        public InvItemClient InvItem { get { return ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); } }
        [Reporting]
        public InvGroupClient InvItemGroup { get { return ClientHelper.GetRefClient<InvGroupClient>(CompanyId, typeof(Torlatec.DataModel.InvGroup), _ItemGroup); } }
        [Reporting]
        public InvDiscountGroupClient InvItemDiscountGroup { get { return ClientHelper.GetRefClient<InvDiscountGroupClient>(CompanyId, typeof(Torlatec.DataModel.InvDiscountGroup), _DiscountGroup); } }
        [Reporting]
        public DebtorPriceListClient MasterDebtorPriceList
        {
            get { return _DCType == 1 ? ClientHelper.GetRefClient<DebtorPriceListClient>(CompanyId, typeof(Torlatec.DataModel.DebtorPriceList), _PriceList) : null; }
        }
        [Reporting]
        public CreditorPriceListClient MasterCreditorPriceList
        {
            get { return _DCType == 2 ? ClientHelper.GetRefClient<CreditorPriceListClient>(CompanyId, typeof(Torlatec.DataModel.CreditorPriceList), _PriceList) : null; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        public double ExchangeRate
        {
            get
            {
                var priceList = getPlist();
                return priceList == null ? 0 : priceList._ExchangeRate;
            }
        }

        [Reporting]
        public Torlatec.ClientTools.DataModel.CompanyClient CompanyRef { get { return Torlatec.ClientTools.DataModel.Global.CompanyRef(CompanyId); } }
    }

    public class InvPurchaseAccountSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (Torlatec.DataModel.InvPurchaseAccount)_x;
            var y = (Torlatec.DataModel.InvPurchaseAccount)_y;
            var res = string.Compare(x._Item, y._Item);
            if (res != 0)
                return res;
            return string.Compare(x._PurchaseAccount, y._PurchaseAccount);
        }
    }


    public class InvPurchaseAccountText
    {
        public static string Item { get { return Torlatec.ClientTools.Localization.lookup("ItemNumber"); } }
        public static string ItemName { get { return Torlatec.ClientTools.Localization.lookup("ItemName"); } }
        public static string AccountName { get { return Torlatec.ClientTools.Localization.lookup("AccountName"); } }
        public static string Number { get { return Torlatec.ClientTools.Localization.lookup("ClientItemNumber"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Description"); } }
        public static string ItemNameGroup { get { return Torlatec.ClientTools.Localization.lookup("ItemNameGroup"); } }
        public static string Language { get { return Torlatec.ClientTools.Localization.lookup("Language"); } }
    }
    [ClientTable(LabelKey = "PurchaseAccounts")]
    public class InvPurchaseAccountClient : Torlatec.DataModel.InvPurchaseAccount, INotifyPropertyChanged
    {
        [Display(Name = "PurchaseAccount", ResourceType = typeof(InventoryText))]
        [Key]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Creditor))]
        [Required]
        public string PurchaseAccount { get { return _PurchaseAccount; } set { _PurchaseAccount = value; NotifyPropertyChanged("PurchaseAccount"); NotifyPropertyChanged("Name"); } }

        [Display(Name = "Name", ResourceType = typeof(InvPurchaseAccountText))]
        [Torlatec.Common.NoSQL]
        public string Name { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Creditor), _PurchaseAccount); } }

        [Display(Name = "Item", ResourceType = typeof(InvItemAccountNameText))]
        [Key]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvItem))]
        [Required]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); NotifyPropertyChanged("ItemName"); } }

        [Display(Name = "ItemName", ResourceType = typeof(InvItemAccountNameText))]
        [Torlatec.Common.NoSQL]
        public string ItemName { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); } }
        [Display(Name = "EANnumber", ResourceType = typeof(InventoryText))]
        [StringLength(20)]
        public string EAN { get { return _EAN; } set { _EAN = value; NotifyPropertyChanged("EAN"); } }

        [Display(Name = "PurchaseQty", ResourceType = typeof(InventoryText))]
        public double PurchaseQty { get { return _PurchaseQty; } set { _PurchaseQty = value; NotifyPropertyChanged("PurchaseQty"); } }
        [Display(Name = "PurchasePrice", ResourceType = typeof(InventoryText))]
        [Price]
        public double PurchasePrice { get { return _PurchasePrice; } set { _PurchasePrice = value; NotifyPropertyChanged("PurchasePrice"); } }

        [Display(Name = "PurchaseCurrency", ResourceType = typeof(InventoryText))]
        [AppEnum(EnumName = "Currencies")]
        public string PurchaseCurrency { get { return AppEnums.Currencies.ToString((int)_PurchaseCurrency); } set { if (value == null) return; _PurchaseCurrency = (Currencies)(byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("PurchaseCurrency"); } }

        [Reporting]
        public InvItemClient InvItem { get { return ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(Torlatec.DataModel.InvItem), _Item); } }
        [Reporting]
        public CreditorClient Master { get { return ClientHelper.GetRefClient<CreditorClient>(CompanyId, typeof(Torlatec.DataModel.Creditor), _PurchaseAccount); } }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public Torlatec.ClientTools.DataModel.CompanyClient CompanyRef { get { return Torlatec.ClientTools.DataModel.Global.CompanyRef(CompanyId); } }
    }

    public class InvReservationSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            var x = (Torlatec.DataModel.DCOrderLineStorageRef)_x;
            var y = (Torlatec.DataModel.DCOrderLineStorageRef)_y;
            var res = string.Compare(x._Item, y._Item);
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
            res = string.Compare(x._Variant5, y._Variant5);
            if (res != 0)
                return res;
            res = string.Compare(x._Warehouse, y._Warehouse);
            if (res != 0)
                return res;
            res = string.Compare(x._Location, y._Location);
            if (res != 0)
                return res;
            res = x.OrderRowId - y.OrderRowId;
            if (res != 0)
                return res;
            return x.OrderLineRowId - y.OrderLineRowId;
        }
    }
    #endregion

}
