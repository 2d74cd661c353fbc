/*
 * Declares the bindable client classes for a price list and its lines. The price list header is
 * keyed by country and also holds currency and VAT percentage. Each line is keyed by package and
 * product and holds price, text and unit size. Every setter writes the inherited field and then
 * raises PropertyChanged. Lines is a collection that callers attach, so it is null until assigned.
 */
using System;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.DataModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Pricelist", Backup = false)]
    public class SubscriptionPricelistClient : SubscriptionPricelist, INotifyPropertyChanged
    {
        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        [Key]
        public CountryCode Country
        {
            get { return _Country; }
            // Raises CountryName as well as Country, because CountryName is derived from the same
            // _Country field and bound views would otherwise show an outdated name.
            set { _Country = value; NotifyPropertyChanged("Country"); NotifyPropertyChanged("CountryName"); }
        }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            get { return _Country.CountryName(); }
            // The name is converted back into a CountryCode through SetCountry, which also
            // receives the current code.
            set { _Country = value.SetCountry(_Country); NotifyPropertyChanged("CountryName"); }
        }

        [AppEnum(EnumName="Currencies", Enumtype=typeof(Torlatec.Common.Currencies))]
        [Display(Name = "Currency", ResourceType = typeof(CompanyClientText))]
        public string Currency
        {
            // The currency is stored as the Currencies enum but shown as a string. The getter uses
            // the enum's integer value to find the name in AppEnums.Currencies. The setter finds
            // the name's index there and casts it back to the enum, so the list's order must match
            // the enum's numbering.
            get { return AppEnums.Currencies.ToString((int)_Currency); }
            set
            {
                // A null value is ignored: the field keeps its old currency and no change event is
                // raised.
                if (value == null)
                    return;
                _Currency = (Currencies)AppEnums.Currencies.IndexOf(value);
                NotifyPropertyChanged("Currency");
            }
        }

        [Display(Name = "VatPct", ResourceType = typeof(DCInvoiceText))]
        public double VatPct
        {
            get { return _VatPct; }
            set { _VatPct = value; NotifyPropertyChanged("VatPct"); }
        }

        /// <summary>
        /// Holds the price list's lines. It is assigned from outside, does not raise change events
        /// and is null until set.
        /// </summary>
        public IEnumerable<SubscriptionPricelistLineClient> Lines { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [ClientTable(LabelKey = "Lines", Backup = false)]
    public class SubscriptionPricelistLineClient : SubscriptionPricelistLine, INotifyPropertyChanged
    {
        /// <summary>
        /// Package and Product are both marked [Key], so there is one line per package and product
        /// pair. Their labels come from the subscription and invoice-line text classes.
        /// </summary>
        [Display(Name = "Package", ResourceType = typeof(SubscriptionClientText))]
        [Key]
        public SubscriptionPackage Package
        {
            get { return _Package; }
            set { _Package = value; NotifyPropertyChanged("Package"); }
        }

        [Display(Name = "Product", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        [Key]
        public SubscriptionProduct Product
        {
            get { return _Product; }
            set { _Product = value; NotifyPropertyChanged("Product"); }
        }

        [Display(Name = "Price", ResourceType = typeof(DCOrderText))]
        public double Price
        {
            get { return _Price; }
            set { _Price = value; NotifyPropertyChanged("Price"); }
        }

        /// <summary>
        /// Text is required by its attribute, but the setter does not check it. An empty value is
        /// only caught where the DataAnnotations attributes are validated.
        /// </summary>
        [Display(Name = "Text", ResourceType = typeof(GLDailyJournalText))]
        [Required]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; NotifyPropertyChanged("Text"); }
        }

        /// <summary>
        /// UnitSize takes its label from InvBOMClientText and is stored as given, without any range
        /// check.
        /// </summary>
        [Display(Name = "UnitSize", ResourceType = typeof(InvBOMClientText))]
        public int UnitSize
        {
            get { return _UnitSize; }
            set { _UnitSize = value; NotifyPropertyChanged("UnitSize"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
