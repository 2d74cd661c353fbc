/*
 * Wraps a ProductionOrder record so a client can bind to it. Each settable property writes a
 * backing field from the base record and then raises change notifications. It notifies both itself
 * and any computed property that reads the same field, for example Remaining after a quantity
 * change and Name after an item change. Properties marked NoSQL are computed on every read, mostly
 * by looking up a display name through ClientHelper with CompanyId and the stored key. Properties
 * marked Reporting resolve whole referenced client objects the same way. Child collections are
 * kept in numbered reference slots of the base record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.Common.Utility;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
using Torlatec.ClientTools.DataModel;
using static Torlatec.ClientTools.Localization;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "ProductionOrders")]
    public class ProductionOrderClient : ProductionOrder, IVariant
    {
        /// <summary>
        /// The display key is the looked-up item name, not the production number.
        /// </summary>
        public override string KeyName { get { return Name; } }

        /// <summary>
        /// Names ProductionNumber as the property that carries the record's key.
        /// </summary>
        public override string PropertyOfKeyStr { get { return "ProductionNumber"; } }
        /// <summary>
        /// Exposes the base RowId and is marked NoSQL, so it is read from the record rather than
        /// stored as its own value.
        /// </summary>
        [NoSQL]
        [Key]
        public int PrimaryKeyId
        {
            get
            {
                return RowId;
            }
        }

        /// <summary>
        /// Reads and writes the base _OrderNumber field; the setter notifies without checking for
        /// an unchanged value.
        /// </summary>
        [Key]
        [Display(Name = "ProductionNumber", ResourceType = typeof(DCOrderText))]
        public int ProductionNumber
        {
            get
            {
                return _OrderNumber;
            }
            set
            {
                _OrderNumber = value;
                NotifyPropertyChanged("ProductionNumber");
            }
        }

        [Display(Name = "ProdItem", ResourceType = typeof(DCOrderText))]
        [Required]
        [ForeignKey(ForeignKeyTable = typeof(InvItem))]
        public string ProdItem
        {
            get
            {
                return _ProdItem;
            }
            // Name, Item and Decimals all derive from _ProdItem, so they are notified together
            // with ProdItem.
            set
            {
                _ProdItem = value;
                NotifyPropertyChanged("ProdItem");
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("Item");
                NotifyPropertyChanged("Decimals");
            }
        }
        [Display(Name = "ProdQty", ResourceType = typeof(DCOrderText))]
        public double ProdQty
        {
            get
            {
                return _ProdQty;
            }
            // Remaining is computed from _ProdQty, so it must be refreshed whenever the planned
            // quantity changes.
            set
            {
                _ProdQty = value;
                NotifyPropertyChanged("ProdQty");
                NotifyPropertyChanged("Remaining");
            }
        }
        [Display(Name = "Variant1", ResourceType = typeof(InvVariantClientsText))]
        [ForeignKey(ForeignKeyTable = typeof(InvVariant1))]
        public string Variant1
        {
            get { return _Variant1; }
            set
            {
                // When KeyEqual reports the key unchanged, the setter returns before assigning, so
                // no notifications fire. Otherwise it notifies the variant itself, its looked-up
                // name and the combined Variant string. The same pattern repeats for Variant2 to
                // Variant5.
                if (ClientHelper.KeyEqual(_Variant1, value))
                    return;
                _Variant1 = value;
                NotifyPropertyChanged("Variant1"); NotifyPropertyChanged("Variant1Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Display(Name = "Variant2", ResourceType = typeof(InvVariantClientsText))]
        [ForeignKey(ForeignKeyTable = typeof(InvVariant2))]
        public string Variant2
        {
            get { return _Variant2; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant2, value))
                    return;
                _Variant2 = value;
                NotifyPropertyChanged("Variant2");
                NotifyPropertyChanged("Variant2Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Display(Name = "Variant3", ResourceType = typeof(InvVariantClientsText))]
        [ForeignKey(ForeignKeyTable = typeof(InvVariant3))]
        public string Variant3
        {
            get { return _Variant3; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant3, value))
                    return;
                _Variant3 = value;
                NotifyPropertyChanged("Variant3"); NotifyPropertyChanged("Variant3Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Display(Name = "Variant4", ResourceType = typeof(InvVariantClientsText))]
        [ForeignKey(ForeignKeyTable = typeof(InvVariant4))]
        public string Variant4
        {
            get { return _Variant4; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant4, value))
                    return;
                _Variant4 = value;
                NotifyPropertyChanged("Variant4"); NotifyPropertyChanged("Variant4Name"); NotifyPropertyChanged("Variant");
            }
        }
        [Display(Name = "Variant5", ResourceType = typeof(InvVariantClientsText))]
        [ForeignKey(ForeignKeyTable = typeof(InvVariant5))]
        public string Variant5
        {
            get { return _Variant5; }
            set
            {
                if (ClientHelper.KeyEqual(_Variant5, value))
                    return;
                _Variant5 = value;
                NotifyPropertyChanged("Variant5"); NotifyPropertyChanged("Variant5Name"); NotifyPropertyChanged("Variant");
            }
        }
        /// <summary>
        /// Read-only alias of ProdItem. It has no setter and is notified from the ProdItem setter.
        /// </summary>
        public string Item
        {
            get
            {
                return _ProdItem;
            }
        }
        /// <summary>
        /// Looked up on every read from CompanyId, the variant table type and the stored variant
        /// key, so the result follows the current lookup data.
        /// </summary>
        [Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant1Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant1), _Variant1); } }
        [Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant2Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant2), _Variant2); } }
        [Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant3Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant3), _Variant3); } }
        [Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant4Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant4), _Variant4); } }
        [Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant5Name { get { return ClientHelper.GetName(CompanyId, typeof(InvVariant5), _Variant5); } }
        [Display(Name = "WarehouseName", ResourceType = typeof(InvTransText))]
        [NoSQL]
        public string WarehouseName { get { return ClientHelper.GetName(CompanyId, typeof(InvWarehouse), _Warehouse); } }
        [Display(Name = "Variant", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string Variant { get { return InvVariant.VariantStr(this); } set { InvVariant.SetMultiVariant(this, value); } }
        [Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string VariantName { get { return InvVariant.VariantNameStr(this); } }

        [ForeignKey(ForeignKeyTable = typeof(InvWarehouse))]
        [Display(Name = "Warehouse", ResourceType = typeof(DCOrderText))]
        public string Warehouse
        {
            get
            {
                return _Warehouse;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Warehouse, value))
                    return;
                _Warehouse = value;
                NotifyPropertyChanged("Warehouse");
            }
        }

        [ForeignKey(ForeignKeyTable = typeof(InvLocation))]
        [Display(Name = "Location", ResourceType = typeof(DCOrderText))]
        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Location, value))
                    return;
                _Location = value;
                NotifyPropertyChanged("Location");
            }
        }

        /// <summary>
        /// Public field, exposed read-only through LocationSource. Nothing in this class assigns
        /// it, so its value comes from outside code.
        /// </summary>
        public object locationSource;
        public object LocationSource { get { return locationSource; } }

        [Display(Name = "Name", ResourceType = typeof(InventoryText))]
        [NoSQL]
        public string Name
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(InvItem), _ProdItem);
            }
        }

        [Display(Name = "Group", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(ProductionOrderGroup))]
        public string Group
        {
            get
            {
                return _Group;
            }
            // There is no KeyEqual check here, so every assignment notifies both Group and
            // GroupName, even when the value is the same.
            set
            {
                _Group = value;
                NotifyPropertyChanged("Group");
                NotifyPropertyChanged("GroupName");
            }
        }

        [Display(Name = "GroupName", ResourceType = typeof(DCOrderGroupText))]
        [NoSQL]
        public string GroupName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(ProductionOrderGroup), _Group);
            }
        }

        [Display(Name = "DAccount", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(Debtor))]
        public string Account                                                             
        {
            get
            {
                return _DCAccount;
            }
            // Writes the base _DCAccount field and refreshes AccountName, which resolves the name
            // through the Debtor table.
            set
            {
                _DCAccount = value;
                NotifyPropertyChanged("Account");
                NotifyPropertyChanged("AccountName");
            }
        }

        [Display(Name = "AccountName", ResourceType = typeof(DCOrderText))]
        [NoSQL]
        public string AccountName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Debtor), _DCAccount);
            }
        }
        [Display(Name = "SalesOrder", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(DebtorOrder))]
        public string RelatedOrder
        {
            // An order number of 0 stands for no related order and reads back as null. The setter
            // parses the string with NumberConvert.ToInt and casts it to int. For example, "1234"
            // is stored as 1234 and reads back as "1234".
            get { return _RelatedOrder == 0 ? null : NumberConvert.ToString(_RelatedOrder); }
            set
            {
                _RelatedOrder = (int)NumberConvert.ToInt(value);
                NotifyPropertyChanged("RelatedOrder");
            }
        }

        [Display(Name = "BatchNumber", ResourceType = typeof(DCOrderText))]
        [StringLength(40)]
        public string BatchNumber
        {
            get { return _BatchNumber; }
            set
            {
                _BatchNumber = value;
                NotifyPropertyChanged("BatchNumber");
            }
        }

        /// <summary>
        /// Stored in the base _DueDate field, so Expire and that due date are one value.
        /// </summary>
        [Display(Name = "Expire", ResourceType = typeof(InvSerieBatchText))]
        public DateTime Expire
        {
            get { return _DueDate; }
            set
            {
                _DueDate = value;
                NotifyPropertyChanged("Expire");
            }
        }
        [Display(Name = "PutOnStock", ResourceType = typeof(DCOrderText))]
        public double ProducedQty
        {
            get
            {
                return _ProducedQty;
            }
            // Like ProdQty, this also refreshes Remaining, which subtracts it from the planned
            // quantity.
            set
            {
                _ProducedQty = value;
                NotifyPropertyChanged("ProducedQty");
                NotifyPropertyChanged("Remaining");
            }
        }

        [Display(Name = "Storage", ResourceType = typeof(DCOrderText))]
        [AppEnum(EnumName = "StorageRegisterPurchage")]
        public string Storage
        {
            // The getter turns the stored StorageRegister value into its text in the
            // StorageRegisterPurchage list by its int value. The setter finds the index of the
            // text in that list and casts it back. A null value is ignored, and the field changes
            // and notifies only when the parsed value differs.
            get
            {
                return AppEnums.StorageRegisterPurchage.ToString((int)_Storage);
            }
            set
            {
                if (value != null)
                {
                    var val = (StorageRegister)AppEnums.StorageRegisterPurchage.IndexOf(value);
                    if (val != _Storage)
                    {
                        _Storage = val;
                        NotifyPropertyChanged("Storage");
                    }
                }
            }
        }
        /// <summary>
        /// Planned minus produced quantity: ProdQty 10 and ProducedQty 4 give 6. The result goes
        /// negative when more has been produced than planned.
        /// </summary>
        [Display(Name = "Remaining", ResourceType = typeof(DCOrderText))]
        [NoSQL]
        public double Remaining { get { return _ProdQty - _ProducedQty; } }

        /// <summary>
        /// Falls back to 2 when no item is set or the lookup returns nothing. If the cached
        /// reference is an InvItem, its _Decimals field is used directly. Any other object has its
        /// "Decimals" property read by name and converted to byte.
        /// </summary>
        public int Decimals
        {
            get
            {
                if (_ProdItem != null)
                {
                    var item = ClientHelper.GetRef(CompanyId, typeof(InvItem), _ProdItem);
                    if (item != null)
                    {
                        var invClient = item as InvItem;
                        if (invClient != null) 
                            return invClient._Decimals;
                        else
                            return System.Convert.ToByte(ClientHelper.GetProperty(item, "Decimals"));
                    }
                }
                return 2;
            }
        }

        /// <summary>
        /// Lines and BOMs live in reference slots 4 and 5 of the base record. The getters cast
        /// whatever the slot holds to the collection type.
        /// </summary>
        public IEnumerable<ProductionOrderLineClient> Lines
        {
            get { return (IEnumerable<ProductionOrderLineClient>)this.getRef(4); }
            set { this.setRef(value, 4); }
        }
        public IEnumerable<InvBOMClient> BOMs
        {
            get { return (IEnumerable<InvBOMClient>)this.getRef(5); }
            set { this.setRef(value, 5); }
        }

        /// <summary>
        /// These Reporting properties resolve the full client object on every read, by company,
        /// table type and stored key.
        /// </summary>
        [Reporting]
        public InvItemClient ProdItemRef { get { return ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(InvItem), _ProdItem); } }

        [Reporting]
        public DebtorClient Debtor { get { return ClientHelper.GetRefClient<DebtorClient>(CompanyId, typeof(Debtor), _DCAccount); } }

        /// <summary>
        /// The int order number is turned into a string key with NumberConvert.ToStringNull before
        /// the lookup.
        /// </summary>
        [Reporting]
        public DebtorOrderClient RelatedOrderRef { get { return ClientHelper.GetRefClient<DebtorOrderClient>(CompanyId, typeof(DebtorOrder), NumberConvert.ToStringNull(_RelatedOrder)); } }
    }
}
