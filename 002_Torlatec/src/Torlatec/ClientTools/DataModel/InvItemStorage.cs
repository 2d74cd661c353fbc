/*
 * Two separate pieces of client code share this file: TorlatecPhoto fetches the picture attachment
 * of an item or variant row on demand, and InvItemStorageClient is a bindable on-hand row for an
 * item at one warehouse, location and variant combination. Reading TorlatecPhoto.Img triggers the
 * lookup through the company's attachment cache; on a miss with a global session, a second step
 * raises a change notification on the owning row. InvItemStorageClient raises PropertyChanged from
 * its setters, including for derived names such as ItemName and Variant, and resolves names,
 * references and decimals through ClientHelper keyed by CompanyId. InvItemStorageClientSort orders
 * rows by the same fields that InvItemStorageClient marks as keys.
 */
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Caches the picture of one item or variant row; item is set to null once a load attempt has
    /// settled, which makes later Load and LoadSync calls return at once.
    /// </summary>
    public class TorlatecPhoto
    {
        /// <summary>
        /// The row whose attachment is fetched; the loaders null it to mark that no further lookup
        /// is needed.
        /// </summary>
        private TorlatecBaseEntity item;

        /// <summary>
        /// Row id of the attachment record, copied from the lookup document after every cache
        /// query, whether it hit or missed.
        /// </summary>
        public int _photo;
        private object _img;
        
        /// <summary>
        /// Chooses in the Img getter between LoadSync, which returns the picture, and Load, which
        /// tells the owning row through its Image notification.
        /// </summary>
        bool _isSync;
        public object Img
        {
            // Returns the cached value when present; otherwise runs one load attempt, so the
            // result can still be null, and a later read tries again as long as item has not been
            // cleared.
            get
            {
                if (_img != null)
                    return _img;
                
                if (_isSync)
                    _img = LoadSync();
                else
                    Load();
                return _img;
            }
            set
            {
                // Setting null lets the next get try loading again, provided item is still set.
                _img = value;
            }
        }
        /// <summary>
        /// Same as the other constructor but typed for item rows; isSync picks LoadSync for Img
        /// reads.
        /// </summary>
        public TorlatecPhoto(InvItemClient item, bool isSync = false) { 
            this.item = item;
            _isSync = isSync;
        }
        public TorlatecPhoto(TorlatecBaseEntity item, bool isSync = false) {
            this.item = item;
            _isSync = isSync;
        }

        /// <summary>
        /// Builds a TableAddOnData with the row as master and asks the company cache; a hit takes
        /// the data or, when that is null, the URL. On a miss the second step runs only while
        /// Session.GlobalSession exists; without a session the method returns with item kept, so a
        /// later read can retry.
        /// </summary>
        public void Load()
        {
            if (item == null)
                return;

            var Comp = Company.Get(item.CompanyId);
            if (Comp == null)
                return;

            var Doc = new TableAddOnData();
            Doc.SetMaster(item);
            var LoadFromCache = Comp.AttachmentCacheGet(Doc);
            this._photo = Doc._RowId;
            if (LoadFromCache)
                _img = (object)Doc._Data ?? Doc._Url;

            else if (Session.GlobalSession != null)
                Load(Doc, Comp);
            else
                return;
            // A cache hit with neither data nor URL clears item, so this row is not looked up
            // again.
            if (_img == null)
                item = null;
        }
        /// <summary>
        /// Clears item before reading the document, so this step runs at most once per instance;
        /// when a picture is found, the owning item row or variant detail row raises Image so bound
        /// views read Img again.
        /// </summary>
        private void Load(TableAddOnData doc, Company comp)
        {
            var dRow = item;
            if (dRow == null)
                return;
            // Cleared before anything else so a second call finds item null and returns at once.
            item = null;
            _img = (object)doc._Data ?? doc._Url;

            if (_img != null)
            {
                var iRow = dRow as InvItemClient;
                if (iRow != null)
                    iRow.NotifyPropertyChanged(nameof(InvItemClient.Image));
                else
                    (dRow as InvVariantDetailClient)?.NotifyPropertyChanged(nameof(InvVariantDetailClient.Image));
            }
        }

        /// <summary>
        /// Same lookup as Load, but hands the picture back to the caller, and the Img getter stores
        /// it. On a miss with a session the result comes from the private overload; without a
        /// session it returns the existing _img, which is null when called from Img.
        /// </summary>
        public object LoadSync()
        {
            if (item == null)
                return null;

            var Comp = Company.Get(item.CompanyId);
            if (Comp == null)
                return null;

            var Doc = new TableAddOnData();
            Doc.SetMaster(item);
            var LoadFromCache = Comp.AttachmentCacheGet(Doc);
            this._photo = Doc._RowId;
            if (LoadFromCache)
                _img = (object)Doc._Data ?? Doc._Url;

            else if (Session.GlobalSession != null)
            {
                return LoadSync(Doc, Comp);
            }
            // On a cache hit this is the data-or-URL value just stored.
            return _img;
            
        }
        /// <summary>
        /// Mirrors the private Load step but raises ImageReport instead of Image and returns the
        /// picture as its result.
        /// </summary>
        private object LoadSync(TableAddOnData doc, Company comp)
        {
            var dRow = item;
            if (dRow == null)
                return null;
            item = null;

            _img = (object)doc._Data ?? doc._Url;
            if (_img != null)
            {
                var iRow = dRow as InvItemClient;
                if (iRow != null)
                    iRow.NotifyPropertyChanged(nameof(InvItemClient.ImageReport));
                else
                    (dRow as InvVariantDetailClient)?.NotifyPropertyChanged(nameof(InvVariantDetailClient.ImageReport));
            }
            return _img;
        }

    }

    /// <summary>
    /// Orders storage rows by item, the five variant codes, warehouse and location, moving to the
    /// next field only on a tie. String.Compare ranks null before any string, so for the same item
    /// a row with Variant1 null sorts ahead of one with "RED". The non-generic overload casts both
    /// arguments, so they must be InvItemStorage.
    /// </summary>
    public class InvItemStorageClientSort : IComparer, IComparer<InvItemStorage>
    {
        public int Compare(object _x, object _y) { return Compare((InvItemStorage)_x, (InvItemStorage)_y); }
        public int Compare(InvItemStorage x, InvItemStorage y)
        {
            int cmp = String.Compare(x._Item, y._Item);
            if (cmp != 0)
                return cmp;

            cmp = String.Compare(x._Variant1, y._Variant1);
            if (cmp != 0)
                return cmp;

            cmp = String.Compare(x._Variant2, y._Variant2);
            if (cmp != 0)
                return cmp;

            cmp = String.Compare(x._Variant3, y._Variant3);
            if (cmp != 0)
                return cmp;

            cmp = String.Compare(x._Variant4, y._Variant4);
            if (cmp != 0)
                return cmp;

            cmp = String.Compare(x._Variant5, y._Variant5);
            if (cmp != 0)
                return cmp;

            cmp = String.Compare(x._Warehouse, y._Warehouse);
            if (cmp != 0)
                return cmp;
            return String.Compare(x._Location, y._Location);
        }
    }

    /// <summary>
    /// Label source for the Display attributes on InvItemStorageClient; each property looks its key
    /// up again on every read, and some keys differ from the property name, such as Item using
    /// "ItemNumber", Qty using "InStock" and OrderDeliveryDate using "DeliveryDate".
    /// </summary>
    public class InvItemStorageClientText
    {
        public static string Item { get { return Torlatec.ClientTools.Localization.lookup("ItemNumber"); } }
        public static string Warehouse { get { return Torlatec.ClientTools.Localization.lookup("Warehouse"); } }
        public static string Location { get { return Torlatec.ClientTools.Localization.lookup("Location"); } }
        public static string Qty { get { return Torlatec.ClientTools.Localization.lookup("InStock"); } }
        public static string QtyReserved { get { return Torlatec.ClientTools.Localization.lookup("QtyReserved"); } }
        public static string QtyOrdered { get { return Torlatec.ClientTools.Localization.lookup("QtyOrdered"); } }
        public static string Available { get { return Torlatec.ClientTools.Localization.lookup("Available"); } }
        public static string Movement { get { return Torlatec.ClientTools.Localization.lookup("Movement"); } }
        public static string SupplierItemId { get { return Torlatec.ClientTools.Localization.lookup("SupplierItemId"); } }
        public static string Supplier { get { return Torlatec.ClientTools.Localization.lookup("Supplier"); } }
        public static string WeblinkId { get { return Torlatec.ClientTools.Localization.lookup("WeblinkId"); } }
        public static string WebArg { get { return Torlatec.ClientTools.Localization.lookup("WebArg"); } }
        public static string OrderDeliveryDate { get { return Torlatec.ClientTools.Localization.lookup("DeliveryDate"); } }
        public static string LineDate { get { return Torlatec.ClientTools.Localization.lookup("LineDate"); } }

    }
    /// <summary>
    /// Bindable storage row whose key attributes cover item, warehouse, location and the five
    /// variants, matching the sort order above. Setters write the inherited underscore fields and
    /// raise PropertyChanged; the read-only properties compute their values on each get.
    /// </summary>
    [ClientTable(LabelKey = "OnHand", CanDelete = false)]
    public class InvItemStorageClient : InvItemStorage, System.ComponentModel.INotifyPropertyChanged, IVariant
    {
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvItem))]
        [System.ComponentModel.DataAnnotations.Display(Name = "Item", ResourceType = typeof(InvItemStorageClientText))]
        [System.ComponentModel.DataAnnotations.Key]
        public string Item
        {
            get
            {
                return this._Item;
            }
            // ItemName is raised as well because it is looked up from _Item.
            set
            {
                if (this._Item == value)
                    return;
                this._Item = value;
                this.NotifyPropertyChanged("Item");
                this.NotifyPropertyChanged("ItemName");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Name", ResourceType = typeof(InventoryText))]
        [Torlatec.Common.NoSQL]
        public string ItemName { get { return ClientHelper.GetName(this.CompanyId, typeof(InvItem), _Item); }  }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvWarehouse))]
        [System.ComponentModel.DataAnnotations.Display(Name = "Warehouse", ResourceType = typeof(InvItemStorageClientText))]
        [System.ComponentModel.DataAnnotations.Key]
        public string Warehouse
        {
            get
            {
                return this._Warehouse;
            }
            set
            {
                // Skips the write and the notification when ClientHelper.KeyEqual treats the old
                // and new values as the same key.
                if (ClientHelper.KeyEqual(_Warehouse, value)) return;
                this._Warehouse = value;
                this.NotifyPropertyChanged("Warehouse");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvLocation))]
        [System.ComponentModel.DataAnnotations.Display(Name = "Location", ResourceType = typeof(InvItemStorageClientText))]
        [System.ComponentModel.DataAnnotations.Key]
        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Location, value)) return;
                _Location = value;
                NotifyPropertyChanged("Location");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Qty", ResourceType = typeof(InvItemStorageClientText))]
        public double Qty
        {
            get
            {
                return this._Qty;
            }
            // No equality check here, so every assignment raises Qty, even with an unchanged
            // value.
            set
            {
                this._Qty = value;
                this.NotifyPropertyChanged("Qty");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Available", ResourceType = typeof(InvItemStorageClientText))]
        [Torlatec.Common.NoSQL]
        public double Available { get { return this._Qty - this._QtyReserved; } }

        [System.ComponentModel.DataAnnotations.Display(Name = "QtyReserved", ResourceType = typeof(InvItemStorageClientText))]
        public double QtyReserved
        {
            get
            {
                return this._QtyReserved;
            }
            set
            {
                this._QtyReserved = value;
                this.NotifyPropertyChanged("QtyReserved");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "QtyOrdered", ResourceType = typeof(InvItemStorageClientText))]
        public double QtyOrdered
        {
            get
            {
                return this._QtyOrdered;
            }
            set
            {
                this._QtyOrdered = value;
                this.NotifyPropertyChanged("QtyOrdered");
            }
        }

        // Variant
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant1))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "Variant1", ResourceType = typeof(InvVariantClientsText))]
        public string Variant1
        {
            get
            {
                return _Variant1;
            }
            // Variant is raised too, since that combined string is built from the five variant
            // fields.
            set
            {
                if (ClientHelper.KeyEqual(_Variant1, value)) return;
                _Variant1 = value;
                NotifyPropertyChanged("Variant1");
                NotifyPropertyChanged("Variant");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant2))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "Variant2", ResourceType = typeof(InvVariantClientsText))]
        public string Variant2
        {
            get
            {
                return _Variant2;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Variant2, value)) return;
                _Variant2 = value;
                NotifyPropertyChanged("Variant2");
                NotifyPropertyChanged("Variant");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant3))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "Variant3", ResourceType = typeof(InvVariantClientsText))]
        public string Variant3
        {
            get
            {
                return _Variant3;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Variant3, value)) return;
                _Variant3 = value;
                NotifyPropertyChanged("Variant3");
                NotifyPropertyChanged("Variant");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant4))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "Variant4", ResourceType = typeof(InvVariantClientsText))]
        public string Variant4
        {
            get
            {
                return _Variant4;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Variant4, value)) return;
                _Variant4 = value;
                NotifyPropertyChanged("Variant4");
                NotifyPropertyChanged("Variant");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.InvVariant5))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "Variant5", ResourceType = typeof(InvVariantClientsText))]
        public string Variant5
        {
            get
            {
                return _Variant5;
            }
            set
            {
                if (ClientHelper.KeyEqual(_Variant5, value)) return;
                _Variant5 = value;
                NotifyPropertyChanged("Variant5");
                NotifyPropertyChanged("Variant");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "MinStockLevel", ResourceType = typeof(InventoryText))]
        public double MinStockLevel
        {
            get
            {
                return this._MinStockLevel;
            }
            set
            {
                this._MinStockLevel = value;
                this.NotifyPropertyChanged("MinStockLevel");
            }
        }
        
        [System.ComponentModel.DataAnnotations.Display(Name = "MaxStockLevel", ResourceType = typeof(InventoryText))]
        public double MaxStockLevel
        {
            get
            {
                return this._MaxStockLevel;
            }
            set
            {
                this._MaxStockLevel = value;
                this.NotifyPropertyChanged("MaxStockLevel");
            }
        }


        // Variant fields

        [System.ComponentModel.DataAnnotations.Display(Name = "Variant", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant
        {
            // Read from the five variant fields by InvVariant.VariantStr; a set passes the
            // combined string and this row to InvVariant.SetMultiVariant.
            get { return InvVariant.VariantStr(this); }
            set { InvVariant.SetMultiVariant(this, value); }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "VariantNames", ResourceType = typeof(InvVariantClientsText))]
        [NoSQL]
        public string VariantName { get { return InvVariant.VariantNameStr(this); } }

        [System.ComponentModel.DataAnnotations.Display(Name = "Variant1Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant1Name { get { return ClientHelper.GetName(this.CompanyId, typeof(InvVariant1), _Variant1); } }

        [System.ComponentModel.DataAnnotations.Display(Name = "Variant2Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant2Name { get { return ClientHelper.GetName(this.CompanyId, typeof(InvVariant2), _Variant2); } }

        [System.ComponentModel.DataAnnotations.Display(Name = "Variant3Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant3Name { get { return ClientHelper.GetName(this.CompanyId, typeof(InvVariant3), _Variant3); } }
        
        [System.ComponentModel.DataAnnotations.Display(Name = "Variant4Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant4Name { get { return ClientHelper.GetName(this.CompanyId, typeof(InvVariant4), _Variant4); } }

        [System.ComponentModel.DataAnnotations.Display(Name = "Variant5Name", ResourceType = typeof(InvVariantClientsText))]
        [Torlatec.Common.NoSQL]
        public string Variant5Name { get { return ClientHelper.GetName(this.CompanyId, typeof(InvVariant5), _Variant5); } }

        /// <summary>
        /// Copies the item's warehouse and location onto this row, raising each name only when the
        /// value changes; it compares with plain string inequality rather than the KeyEqual check
        /// used in the property setters, and leaves every other field untouched.
        /// </summary>
        public void SetItemValues(InvItem item, StorageRegister Storage = StorageRegister.None)
        {
            if (_Warehouse != item._Warehouse)
            {
                _Warehouse = item._Warehouse;
                NotifyPropertyChanged("Warehouse");
            }
            if (_Location != item._Location)
            {
                _Location = item._Location;
                NotifyPropertyChanged("Location");
            }
        }
        /// <summary>
        /// Decimal count from the referenced item: an InvItem gives _Decimals directly, any other
        /// reference object is read through its Decimals property and converted to a byte, and when
        /// no item is found the result is 2.
        /// </summary>
        public int Decimals
        {
            get
            {
                var item = ClientHelper.GetRef(CompanyId, typeof(InvItem), _Item);
                if (item != null)
                {
                    var i = item as InvItem;
                    if (i != null)
                        return i._Decimals;
                    return Convert.ToByte(ClientHelper.GetProperty(item, "Decimals"));
                }
                return 2;
            }
        }

        public IEnumerable<InvReservationClient> Reservations { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters call this with literal names, so renaming a property means updating those
        /// strings too.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [Reporting]
        public InvItemClient InvItem { get { return ClientHelper.GetRefClient<InvItemClient>(CompanyId, typeof(InvItem), _Item); } }

        [Reporting]
        public InvWarehouseClient InvWarehouse { get { return ClientHelper.GetRefClient<InvWarehouseClient>(CompanyId, typeof(InvWarehouse), _Warehouse); } }

        [Reporting]
        public InvVariantDetailClient VariantDetail
        {
            get
            {
                // Looks up a variant detail only when at least one variant is set, using the key
                // InvVariantDetail.CreateKey builds from this row's variants.
                if (_Variant1 != null || _Variant2 != null || _Variant3 != null || _Variant4 != null || _Variant5 != null)
                {
                    return ClientHelper.GetRecordClient<InvVariantDetailClient>(CompanyId, typeof(InvVariantDetail), InvVariantDetail.CreateKey((IVariant)this));
                }

                // With no variants, an empty placeholder row is returned when
                // ClientHelper.ReturnEmptyRecord is set, otherwise null.
                if (ClientHelper.ReturnEmptyRecord)
                    return ClientHelper.GetEmptyRow<InvVariantDetailClient>(CompanyId, typeof(InvVariantDetail));

                return null; 
            }
        }

        /// <summary>
        /// Returns the row itself.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef
        {
            // Company reference from Global for this row's CompanyId.
            get => Global.CompanyRef(this.CompanyId);
        }
    }
}
