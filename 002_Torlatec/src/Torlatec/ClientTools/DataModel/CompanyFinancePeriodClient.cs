/*
 * Provides a bindable model of one finance period and a comparer for finance years.
 * CompanyFinancePeriodText exposes static properties that look up localized labels, and the period
 * model names it as the ResourceType of its Display attributes so editors show translated
 * captions. The period model raises PropertyChanged from its setters so bound views refresh. It
 * stores its state as an enum but exposes it as the display text of the GLFinancePeriodeState app
 * enum.
 */
using System;
using Torlatec.DataModel;
using Torlatec.ClientTools.Util;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Each property calls Localization.lookup on every read instead of caching, so labels follow
    /// the current language. The Display attributes below reach these properties by the name given
    /// in Name.
    /// </summary>
    public class CompanyFinancePeriodText
    {
        public static string FromDate { get { return Torlatec.ClientTools.Localization.lookup("FromDate"); } }
        public static string ToDate { get { return Torlatec.ClientTools.Localization.lookup("ToDate"); } }
        public static string Current { get { return Torlatec.ClientTools.Localization.lookup("Closed"); } }
        public static string PeriodState { get { return Torlatec.ClientTools.Localization.lookup("PeriodStatus"); } }
        /// <summary>
        /// Joins two looked-up labels with a comma and a space, giving "&lt;PeriodStatus text&gt;,
        /// &lt;Year text&gt;"; PeriodStateMonth below does the same with the MonthView text.
        /// </summary>
        public static string PeriodStateYear { get { return String.Format("{0}, {1}", Torlatec.ClientTools.Localization.lookup("PeriodStatus"), Torlatec.ClientTools.Localization.lookup("Year")); } }
        public static string PeriodStateMonth { get { return String.Format("{0}, {1}", Torlatec.ClientTools.Localization.lookup("PeriodStatus"), Torlatec.ClientTools.Localization.lookup("MonthView")); } }
        public static string Period { get { return Torlatec.ClientTools.Localization.lookup("Period"); } }
        public static string FiscalYearShown { get { return Torlatec.ClientTools.Localization.lookup("FiscalYearShown"); } }
        public static string BalanceName { get { return Torlatec.ClientTools.Localization.lookup("CurBalance"); } }
        public static string PLText { get { return Torlatec.ClientTools.Localization.lookup("TransferPL"); } }
        public static string Voucher { get { return Torlatec.ClientTools.Localization.lookup("LedgerVoucher"); } }
        public static string NumberserieText { get { return Torlatec.ClientTools.Localization.lookup("NumberSeries"); } }


    }

    public class CompanyFinancePeriodClient : INotifyPropertyChanged
    {
        #region
        public DateTime _ToDate;
        public DateTime _FromDate;
        public int _Period;
        public FinancePeriodeState _State;

        /// <summary>
        /// Has no setter, so binding can show the period number but not edit it; _Period is only
        /// assigned through the public field.
        /// </summary>
        [Display(Name = "Period", ResourceType = typeof(CompanyFinancePeriodText))]
        public int Period { get { return _Period; } }

        [Display(Name = "FromDate", ResourceType = typeof(CompanyFinancePeriodText), Prompt = "FromDate")]
        [Required]
        public DateTime FromDate
        {
            get { return _FromDate; }
            // Raises PropertyChanged on every assignment, even when the date is unchanged; ToDate
            // behaves the same way.
            set
            {
                _FromDate = value;
                NotifyPropertyChanged("FromDate");
            }
        }

        [Display(Name = "ToDate", ResourceType = typeof(CompanyFinancePeriodText), Prompt = "ToDate")]
        [Required]
        public DateTime ToDate
        {
            get { return _ToDate; }
            set
            {
                _ToDate = value;
                NotifyPropertyChanged("ToDate");
            }

        }


        [AppEnum(EnumName = "GLFinancePeriodeState")]
        [Display(Name = "PeriodStateMonth", ResourceType = typeof(CompanyFinancePeriodText))]
        public string PeriodState
        {
            // Casts the stored enum to its int index and returns the text at that position in the
            // GLFinancePeriodeState list.
            get { return AppEnums.GLFinancePeriodeState.ToString((int)_State); }
            set
            {
                // A null, for example from a cleared editor, leaves the state as it was and raises
                // no notification.
                if (value == null)
                    return;
                var fs = (FinancePeriodeState)AppEnums.GLFinancePeriodeState.IndexOf(value);
                // The state is stored and announced only when it changes, so choosing the same
                // text again raises nothing.
                if (fs != _State)
                {
                    _State = fs;
                    NotifyPropertyChanged("PeriodState");
                }
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Orders finance years by end date, newest first: when x has the later _ToDate the result is
    /// -1, so x sorts ahead, and equal end dates return 0. Both arguments are cast to
    /// CompanyFinanceYearClient, so any other type throws InvalidCastException, and a null throws
    /// when _ToDate is read.
    /// </summary>
    public class CompanyFinanceYearSort : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            DateTime d1, d2;
            d1 = (((CompanyFinanceYearClient)x)._ToDate);
            d2 = (((CompanyFinanceYearClient)y)._ToDate);
            if (d1 > d2)
                return -1;
            if (d1 < d2)
                return 1;

            return 0;
        }
    }
}
