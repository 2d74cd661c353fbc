/*
 * Client-side wrappers for debtor and creditor price lists re-declare the base record's fields as
 * properties that write the underlying field and then raise PropertyChanged with the property's
 * name. Attributes on each property supply display labels, the key, length and required rules, the
 * currency list and the foreign-key table for whatever reads them. The currency is shown as a name
 * and stored as a byte index. InheritPriceList and CompanyRef resolve the linked price list and
 * the owning company each time they are read. InvPristListLineSort orders price list lines by
 * type, item, variants and groups, then by priority and quantity in an order set by its FirstMatch
 * flag, and finally by row id.
 */
using System;
using System.Collections.Generic;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using Torlatec.ClientTools;
using Torlatec.ClientTools.ReportDesign;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Every property here is declared with new, so it hides the base member rather than overriding
    /// it. Code that holds the object as a DebtorPriceList reaches the base members and gets no
    /// notification from this class.
    /// </summary>
    [ClientTable(LabelKey = "CustomerPriceLists")]
    public class DebtorPriceListClient : DebtorPriceList, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The setter stores any string, including null or one longer than 40 characters. Length,
        /// key and required are only attributes, so nothing is checked unless code reading them
        /// does the check.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(40)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Name", ResourceType = typeof(InvPriceListClientText))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Required()]
        new public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
                // The notification fires on every assignment, even when the new value equals the
                // old one, so listeners can see changes that alter nothing.
                NotifyPropertyChanged("Name");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "ValidFrom", ResourceType = typeof(InvPriceListClientText))]
        new public System.DateTime ValidFrom
        {
            get
            {
                return this._ValidFrom;
            }
            set
            {
                this._ValidFrom = value;
                NotifyPropertyChanged("ValidFrom");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "ValidTo", ResourceType = typeof(InvPriceListClientText))]
        new public System.DateTime ValidTo
        {
            get
            {
                return this._ValidTo;
            }
            set
            {
                this._ValidTo = value;
                NotifyPropertyChanged("ValidTo");
            }
        }

        /// <summary>
        /// Holds the key of another debtor price list; the attribute names DebtorPriceList as the
        /// target table, and InheritPriceList below resolves this key into a client object.
        /// </summary>
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(DebtorPriceList))]
        [System.ComponentModel.DataAnnotations.Display(Name = "LinkToPricelist", ResourceType = typeof(InvPriceListClientText))]
        new public string LinkToPricelist
        {
            get
            {
                return this._LinkToPricelist;
            }
            set
            {
                this._LinkToPricelist = value;
                NotifyPropertyChanged("LinkToPricelist");
            }
        }

        /// <summary>
        /// The getter turns the stored byte into a currency name through
        /// AppEnums.Currencies.ToString. The setter goes the other way through IndexOf, so a name
        /// at position 3 of the list is stored as 3.
        /// </summary>
        [AppEnum(EnumName = "Currencies")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Currency", ResourceType = typeof(InvPriceListClientText))]
        new public string Currency
        {
            get
            {
                return AppEnums.Currencies.ToString(this._Currency);
            }
            set
            {
                // A null assignment returns at once, so it leaves the stored currency unchanged
                // and raises no notification.
                if (value == null)
                    return;
                this._Currency = (byte)AppEnums.Currencies.IndexOf(value);
                NotifyPropertyChanged("Currency");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Active", ResourceType = typeof(InvPriceListClientText))]
        new public bool Active
        {
            get
            {
                return this._Active;
            }
            set
            {
                this._Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "InclVat", ResourceType = typeof(InvPriceListClientText))]
        new public bool InclVat
        {
            get
            {
                return this._InclVat;
            }
            set
            {
                this._InclVat = value;
                NotifyPropertyChanged("InclVat");
            }
        }

        /// <summary>
        /// Unlike the other properties, this label is read from DCInvoiceText rather than
        /// InvPriceListClientText.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "MarginRatio", ResourceType = typeof(DCInvoiceText))]
        new public double MarginRatio
        {
            get
            {
                return this._MarginRatio;
            }
            set
            {
                this._MarginRatio = value;
                NotifyPropertyChanged("MarginRatio");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "RoundMargin", ResourceType = typeof(InvPriceListClientText))]
        new public bool RoundMargin
        {
            get
            {
                return this._RoundMargin;
            }
            set
            {
                this._RoundMargin = value;
                NotifyPropertyChanged("RoundMargin");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "SalesCharge", ResourceType = typeof(InvPriceListClientText))]
        new public double SalesCharge
        {
            get
            {
                return this._SalesCharge;
            }
            set
            {
                this._SalesCharge = value;
                NotifyPropertyChanged("SalesCharge");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "FirstMatch", ResourceType = typeof(InvPriceListClientText))]
        new public bool FirstMatch
        {
            get
            {
                return this._FirstMatch;
            }
            set
            {
                this._FirstMatch = value;
                NotifyPropertyChanged("FirstMatch");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "PriceUpdate", ResourceType = typeof(InvPriceListClientText))]
        new public bool PriceUpdate
        {
            get
            {
                return this._PriceUpdate;
            }
            set
            {
                this._PriceUpdate = value;
                NotifyPropertyChanged("PriceUpdate");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "UseDeliveryDate", ResourceType = typeof(InvPriceListClientText))]
        new public bool UseDeliveryDate
        {
            get
            {
                return this._UseDeliveryDate;
            }
            set
            {
                this._UseDeliveryDate = value;
                NotifyPropertyChanged("UseDeliveryDate");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "PriceAndDiscount", ResourceType = typeof(InvPriceListClientText))]
        new public bool PriceAndDiscount
        {
            get
            {
                return this._PriceAndDiscount;
            }
            set
            {
                this._PriceAndDiscount = value;
                NotifyPropertyChanged("PriceAndDiscount");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "DiscountGroupFirst", ResourceType = typeof(InvPriceListClientText))]
        new public bool DiscountGroupFirst
        {
            get
            {
                return this._DiscountGroupFirst;
            }
            set
            {
                this._DiscountGroupFirst = value;
                NotifyPropertyChanged("DiscountGroupFirst");
            }
        }

        /// <summary>
        /// This event hides any base event. NotifyPropertyChanged raises only this one, so handlers
        /// attached through a base-typed reference are not called by these setters.
        /// </summary>
        new public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        new public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and this check skips raising it.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Rebuilt on every read and never cached: it looks up a DebtorPriceListClient by this
        /// record's CompanyId, the DebtorPriceList table and the raw _LinkToPricelist key.
        /// </summary>
        [Reporting]
        public DebtorPriceListClient InheritPriceList { get { return ClientHelper.GetRefClient<DebtorPriceListClient>(this.CompanyId, typeof(DebtorPriceList), this._LinkToPricelist); } }

        /// <summary>
        /// Returns the instance itself, so its calculated members can be reached through this one
        /// property.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        /// <summary>
        /// Resolved through Global.CompanyRef from CompanyId on each access.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }

    /// <summary>
    /// Creditor counterpart of DebtorPriceListClient, following the same pattern. It has no
    /// MarginRatio, RoundMargin or SalesCharge properties, and its link points at
    /// CreditorPriceList.
    /// </summary>
    [ClientTable(LabelKey = "VendorPriceLists")]
    public class CreditorPriceListClient : CreditorPriceList, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// As on the debtor side, these attributes carry the rules but the setter enforces none of
        /// them.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(40)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Name", ResourceType = typeof(InvPriceListClientText))]
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Required()]
        new public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "ValidFrom", ResourceType = typeof(InvPriceListClientText))]
        new public System.DateTime ValidFrom
        {
            get
            {
                return this._ValidFrom;
            }
            set
            {
                this._ValidFrom = value;
                NotifyPropertyChanged("ValidFrom");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "ValidTo", ResourceType = typeof(InvPriceListClientText))]
        new public System.DateTime ValidTo
        {
            get
            {
                return this._ValidTo;
            }
            set
            {
                this._ValidTo = value;
                NotifyPropertyChanged("ValidTo");
            }
        }

        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(CreditorPriceList))]
        [System.ComponentModel.DataAnnotations.Display(Name = "LinkToPricelist", ResourceType = typeof(InvPriceListClientText))]
        new public string LinkToPricelist
        {
            get
            {
                return this._LinkToPricelist;
            }
            set
            {
                this._LinkToPricelist = value;
                NotifyPropertyChanged("LinkToPricelist");
            }
        }

        [AppEnum(EnumName = "Currencies")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Currency", ResourceType = typeof(InvPriceListClientText))]
        new public string Currency
        {
            get
            {
                return AppEnums.Currencies.ToString(this._Currency);
            }
            set
            {
                // A null assignment is ignored without notification. Any other name is stored as
                // its index in AppEnums.Currencies, cast to a byte.
                if (value == null)
                    return;
                this._Currency = (byte)AppEnums.Currencies.IndexOf(value);
                NotifyPropertyChanged("Currency");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Active", ResourceType = typeof(InvPriceListClientText))]
        new public bool Active
        {
            get
            {
                return this._Active;
            }
            set
            {
                this._Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "InclVat", ResourceType = typeof(InvPriceListClientText))]
        new public bool InclVat
        {
            get
            {
                return this._InclVat;
            }
            set
            {
                this._InclVat = value;
                NotifyPropertyChanged("InclVat");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "FirstMatch", ResourceType = typeof(InvPriceListClientText))]
        new public bool FirstMatch
        {
            get
            {
                return this._FirstMatch;
            }
            set
            {
                this._FirstMatch = value;
                NotifyPropertyChanged("FirstMatch");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "PriceUpdate", ResourceType = typeof(InvPriceListClientText))]
        new public bool PriceUpdate
        {
            get
            {
                return this._PriceUpdate;
            }
            set
            {
                this._PriceUpdate = value;
                NotifyPropertyChanged("PriceUpdate");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "UseDeliveryDate", ResourceType = typeof(InvPriceListClientText))]
        new public bool UseDeliveryDate
        {
            get
            {
                return this._UseDeliveryDate;
            }
            set
            {
                this._UseDeliveryDate = value;
                NotifyPropertyChanged("UseDeliveryDate");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "PriceAndDiscount", ResourceType = typeof(InvPriceListClientText))]
        new public bool PriceAndDiscount
        {
            get
            {
                return this._PriceAndDiscount;
            }
            set
            {
                this._PriceAndDiscount = value;
                NotifyPropertyChanged("PriceAndDiscount");
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "DiscountGroupFirst", ResourceType = typeof(InvPriceListClientText))]
        new public bool DiscountGroupFirst
        {
            get
            {
                return this._DiscountGroupFirst;
            }
            set
            {
                this._DiscountGroupFirst = value;
                NotifyPropertyChanged("DiscountGroupFirst");
            }
        }

        /// <summary>
        /// This event hides any base event, as on the debtor class, so only handlers attached
        /// through this type are notified.
        /// </summary>
        new public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        new public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Resolves _LinkToPricelist against the CreditorPriceList table for this CompanyId on each
        /// read.
        /// </summary>
        [Reporting]
        public CreditorPriceListClient InheritPriceList { get { return ClientHelper.GetRefClient<CreditorPriceListClient>(this.CompanyId, typeof(CreditorPriceList), this._LinkToPricelist); } }

        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }


    /// <summary>
    /// This class is used to sort the lines of a pricelist
    /// so the lines matching an item can be found
    /// </summary>
    public class InvPristListLineSort : System.Collections.Generic.IComparer<Torlatec.DataModel.InvPriceListLine>, System.Collections.IComparer
    {
        /// <summary>
        /// Chooses whether priority or quantity is compared first once all the key fields are
        /// equal.
        /// </summary>
        bool FirstMatch;
        /// <summary>
        /// Passing true puts priority before quantity; passing false gives the same order as the
        /// parameterless constructor.
        /// </summary>
        public InvPristListLineSort(bool FirstMatch) 
        {
            this.FirstMatch = FirstMatch;
        }

        /// <summary>
        /// Leaves FirstMatch false, so quantity is compared before priority.
        /// </summary>
        public InvPristListLineSort()
        {
        }

        #region IComparer<InvPriceListLine> Members

        /**
         * This method will sort the lines in a way following what we expect.
         * Structured on the next lines
         * sort on 
         * 1. DC   
         * 2. item
         * 3. variant
         * 4. group
         * 5. qty
         */
        public int Compare(InvPriceListLine _x, InvPriceListLine _y)
        {
            int result;
            // The DC type is compared by subtraction, so lines with the lower type value come
            // first.
            result = _x._DCType - _y._DCType;
            if (result != 0)
                return result;

            // string.Compare sorts null before any string and compares using the current culture,
            // so the order of item codes can depend on culture settings.
            result =  string.Compare(_x._Item, _y._Item);
            if (result != 0)
                return result;

            // The five variant fields are compared in sequence. A difference in Variant1 decides
            // the order before Variant2 is looked at, and so on.
            result = string.Compare(_x._Variant1, _y._Variant1);
            if (result != 0)
                return result;

            result = string.Compare(_x._Variant2, _y._Variant2);
            if (result != 0)
                return result;

            result = string.Compare(_x._Variant3, _y._Variant3);
            if (result != 0)
                return result;

            result = string.Compare(_x._Variant4, _y._Variant4);
            if (result != 0)
                return result;

            result = string.Compare(_x._Variant5, _y._Variant5);
            if (result != 0)
                return result;

            // The discount group is compared before the item group, so two lines differing in both
            // are ordered by discount group.
            result = string.Compare(_x._DiscountGroup, _y._DiscountGroup);
            if (result != 0)
                return result;

            result = string.Compare(_x._ItemGroup, _y._ItemGroup);
            if (result != 0)
                return result;

            // Example: line A has priority 1 and quantity 10, and line B has priority 2 and
            // quantity 5. With FirstMatch, A sorts first on priority; without it, B sorts first on
            // its smaller quantity.
            if (FirstMatch)
            {
                result = _x._prioritet - _y._prioritet;
                if (result != 0)
                    return result;

                // Quantities are compared with greater-than and less-than instead of subtraction.
                // Equal quantities fall through to the next rule.
                if (_x._Qty > _y._Qty) 
                    return 1;
                if (_x._Qty < _y._Qty) 
                    return -1;
            }
            else
            {
                if (_x._Qty > _y._Qty) 
                    return  1;
                if (_x._Qty < _y._Qty) 
                    return -1;
                
                // Priority is the tie-breaker after quantity only when FirstMatch is false.
                result = _x._prioritet - _y._prioritet;
                if (result != 0)
                    return result;
            }
            // The row id is the last tie-breaker, so two lines with identical sort fields still
            // get a fixed order. Zero is returned only when the row ids are also equal.
            return _x._RowId - _y._RowId;
        }

        #endregion

        #region IComparer End

        /// <summary>
        /// The non-generic overload casts both arguments to InvPriceListLine, so any other object
        /// type throws InvalidCastException before the comparison starts.
        /// </summary>
        public int Compare(object _x, object _y)
        {
            return this.Compare((Torlatec.DataModel.InvPriceListLine)_x, (Torlatec.DataModel.InvPriceListLine)_y);
        }

        #endregion
    }
}
