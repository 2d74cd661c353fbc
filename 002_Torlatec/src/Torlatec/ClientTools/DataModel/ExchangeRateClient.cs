/*
 * Models exchange rates for the client: a table of published rates and an editable table of the
 * company's own rates, each with a comparer that sets its list order. Currencies are stored as
 * byte indexes into the Currencies app enum and shown as its text. Each row's key combines Date,
 * CCY1 and CCY2. The two comparers order rows differently: published rates sort by date first,
 * company rates by currency pair first.
 */
using System;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.DataModel;
using Torlatec.AppEnum;
using System.Collections;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Sorts the newest date first. Rows on the same date are ordered by the text of CCY1 and then
    /// CCY2 using String.Compare, so the order follows the currency names and not the stored
    /// indexes.
    /// </summary>
    public class ExchangeSort : IComparer
    {        
        public int Compare(Object _x, Object _y)
        {
            // These casts throw InvalidCastException if the list holds anything other than
            // ExchangeRate.
            var x = (ExchangeRate)_x;
            var y = (ExchangeRate)_y;

            if (x._Date > y._Date)
                return -1;
            if (x._Date < y._Date)
                return 1;

            var compareCCY = String.Compare(AppEnums.Currencies.ToString(x._CCY1), AppEnums.Currencies.ToString(y._CCY1));
            if (compareCCY != 0)
                return compareCCY;

            return String.Compare(AppEnums.Currencies.ToString(x._CCY2), AppEnums.Currencies.ToString(y._CCY2));
        }
    }
    public class ExchangeRateText
    {
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string Rate { get { return Torlatec.ClientTools.Localization.lookup("Rate"); } }
        public static string CCY1 { get { return Torlatec.ClientTools.Localization.lookup("CCY1"); } }
        public static string CCY2 { get { return Torlatec.ClientTools.Localization.lookup("CCY2"); } }
    }

    /// <summary>
    /// CanDelete, CanInsert and CanUpdate are all false and Backup is off, so the table allows no
    /// edits even though the setters below still store values and notify.
    /// </summary>
    [ClientTable(LabelKey = "ExchangeRatesActual", CanDelete = false, CanInsert = false, CanUpdate = false, Backup = false)]
    public class ExchangeRateClient : ExchangeRate, INotifyPropertyChanged
    {
        #region Properties

        [Display(Name = "Date", ResourceType = typeof(ExchangeRateText))]
        [Key]
        [Required]
        public DateTime Date { get { return this._Date; } set { this._Date = value; NotifyPropertyChanged("Date"); } }

        [AppEnum(EnumName = "Currencies")]
        [Key]
        [Display(Name = "CCY1", ResourceType = typeof(ExchangeRateText))]
        public string CCY1
        {
            get { return AppEnums.Currencies.ToString((int)_CCY1); }
            set
            {
                if (value == null)
                    return;
                // The IndexOf result is narrowed to byte to match how currencies are stored; null
                // input is ignored without a notification.
                this._CCY1 = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("CCY1");
            }
        }

        [AppEnum(EnumName = "Currencies")]
        [Key]
        [Display(Name = "CCY2", ResourceType = typeof(ExchangeRateText))]
        public string CCY2
        {
            get { return AppEnums.Currencies.ToString((int)_CCY2); }
            set
            {
                if (value == null)
                    return;

                this._CCY2 = (byte)AppEnums.Currencies.IndexOf(value);
                NotifyPropertyChanged("CCY2");
            }
        }

        /// <summary>
        /// A float rate shown with four decimals, for example 7.4563; edit mode uses the same
        /// format.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:N4}", ApplyFormatInEditMode = true)]
        [Display(Name = "Rate", ResourceType = typeof(ExchangeRateText))]
        [Required]
        public float Rate { get { return this._Rate; } set { this._Rate = value; NotifyPropertyChanged("Rate"); } }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// Groups rows by currency pair: first by CCY1 text, then by CCY2 text, and only within the
    /// same pair by newest date. For two rows of the same pair, the one with the later date returns
    /// -1 and comes first; the same pair and date give 0.
    /// </summary>
    public class ExchangeExchangeRateCompanySort : IComparer
    {
        public int Compare(Object _x, Object _y)
        {
            var x = (ExchangeRateCompany)_x;
            var y = (ExchangeRateCompany)_y;

            var compareCCY = String.Compare(AppEnums.Currencies.ToString(x._CCY1), AppEnums.Currencies.ToString(y._CCY1));
            if (compareCCY != 0)
                return compareCCY;

            compareCCY = String.Compare(AppEnums.Currencies.ToString(x._CCY2), AppEnums.Currencies.ToString(y._CCY2));
            if (compareCCY != 0)
                return compareCCY;

            if (x._Date > y._Date)
                return -1;
            if (x._Date < y._Date)
                return 1;

            return 0;
        }
    }

    /// <summary>
    /// Unlike the published rates, this table sets no CanInsert, CanUpdate or CanDelete flags, and
    /// it carries a company link.
    /// </summary>
    [ClientTable(LabelKey = "ExchangeRatesOwn")]
    public class ExchangeRateCompanyClient : ExchangeRateCompany, INotifyPropertyChanged
    {
        #region Properties
        [Display(Name = "Date", ResourceType = typeof(ExchangeRateText))]
        [Key]
        [Required]
        public DateTime Date { get { return this._Date; } set { this._Date = value; NotifyPropertyChanged("Date"); } }

        [AppEnum(EnumName = "Currencies")]
        [Key]
        [Display(Name = "CCY1", ResourceType = typeof(ExchangeRateText))]
        public string CCY1
        {
            get { return AppEnums.Currencies.ToString((int)_CCY1); }
            set
            {
                if (value == null)
                    return;
                this._CCY1 = (byte)AppEnums.Currencies.IndexOf(value); NotifyPropertyChanged("CCY1");
            }
        }

        [AppEnum(EnumName = "Currencies")]
        [Key]
        [Display(Name = "CCY2", ResourceType = typeof(ExchangeRateText))]
        public string CCY2
        {
            get { return AppEnums.Currencies.ToString((int)_CCY2); }
            set
            {
                if(value == null)
                    return;
                this._CCY2 = (byte)AppEnums.Currencies.IndexOf(value);
                NotifyPropertyChanged("CCY2");
            }
        }

        /// <summary>
        /// Stored as a double and shown with ten decimals, more precision than the four decimals of
        /// the published float rate.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:N10}", ApplyFormatInEditMode = true)]
        [Display(Name = "Rate", ResourceType = typeof(ExchangeRateText))]
        [Required]
        public double Rate { get { return this._Rate; } set { this._Rate = value; NotifyPropertyChanged("Rate"); } }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Custom Fields and Calculated Fields
        /// <summary>
        /// Returns the object itself, so calculated-field bindings resolve against this row.
        /// </summary>
        public object CalculatedFields { get { return this; } }
        #endregion

        #region Navigtional Properties
        /// <summary>
        /// Resolved through Global.CompanyRef from CompanyId each time it is read; nothing is
        /// cached here.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
        #endregion
    }
}
