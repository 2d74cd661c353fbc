/*
 * Exposes a company finance year's inherited fields as bindable properties: each setter writes the
 * backing field, then raises PropertyChanged with the property's name so bound views refresh.
 * Display and Required attributes supply resource-based labels and validation. Both state
 * properties convert between the enum and its text through the GLFinancePeriodeState list. Several
 * names differ from their fields; for example, Voucher stores _PrimoVoucher and NumberserieText
 * stores _PrimoSerie.
 */
using Torlatec.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class CompanyFinanceYearClient : CompanyFinanceYear, INotifyPropertyChanged
    {
        [Display(Name = "FromDate", ResourceType = typeof(CompanyFinancePeriodText))]
        [Required]
        public DateTime FromDate { get { return _FromDate; } set { _FromDate = value; NotifyPropertyChanged("FromDate"); } }

        [Display(Name = "ToDate", ResourceType = typeof(CompanyFinancePeriodText))]
        [Required]
        public DateTime ToDate { get { return _ToDate; } set { _ToDate = value; NotifyPropertyChanged("ToDate"); } }

        [Display(Name = "FiscalYearShown", ResourceType = typeof(CompanyFinancePeriodText))]
        public bool Current { get { return _Current; } set { _Current = value; NotifyPropertyChanged("Current"); } }

        [AppEnum(EnumName="GLFinancePeriodeState"), Display(Name = "PeriodStateYear", ResourceType = typeof(CompanyFinancePeriodText))]
        public string PeriodState
        {
            // The enum's integer value is the position in the list, so the getter reads entry
            // (int)_State and the setter casts the index returned by IndexOf back to the enum.
            get { return AppEnums.GLFinancePeriodeState.ToString((int)_State); }
            set
            {
                // A null assignment is ignored, and the event fires only when the state actually
                // changes.
                if (value != null)
                {
                    var s = (FinancePeriodeState)AppEnums.GLFinancePeriodeState.IndexOf(value);
                    if (s != this._State)
                    {
                        _State = s;
                        NotifyPropertyChanged("PeriodState");
                    }
                 }
             }
        }

        [AppEnum(EnumName = "GLFinancePeriodeState"), Display(Name = "PeriodStateMonth", ResourceType = typeof(CompanyFinancePeriodText))]
        public string PeriodStateMonth
        {
            get
            {
                // Reports the state of the last period. With 12 periods it reads index 11, and a
                // count of 0 or less is raised to 1 so that index 0 is read instead of -1.
                var n = NumberOfPeriods;
                if (n < 1) n = 1;
                return AppEnums.GLFinancePeriodeState.ToString((int)PeriodStateGet(n - 1));
            }
            set
            {
                if (value != null)
                {
                    var s = AppEnums.GLFinancePeriodeState.IndexOf(value);
                    // The chosen state is passed to SetAll, and the notification fires on every
                    // non-null assignment, even when nothing changed.
                    SetAll((FinancePeriodeState)s);
                    NotifyPropertyChanged("PeriodStateMonth");
                }
             }
        }


        [Display(Name = "BalanceName", ResourceType = typeof(CompanyFinancePeriodText))]
        public string BalanceName { get { return _BalanceText; } set { _BalanceText = value; NotifyPropertyChanged("BalanceName"); } }

        [Display(Name = "PLText", ResourceType = typeof(CompanyFinancePeriodText))]
        public string PLText { get { return _PLText; } set { _PLText = value; NotifyPropertyChanged("PLText"); } }

        [Display(Name = "Voucher", ResourceType = typeof(CompanyFinancePeriodText))]
        public int Voucher { get { return _PrimoVoucher; } set { _PrimoVoucher = value; NotifyPropertyChanged("Voucher");} }

        [Display(Name = "NumberserieText", ResourceType = typeof(CompanyFinancePeriodText))]
        [Torlatec.Common.ForeignKey(ForeignKeyTable = typeof(NumberSerie))]
        public string NumberserieText { get { return _PrimoSerie; } set { _PrimoSerie = value; NotifyPropertyChanged("NumberserieText");} }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // The event is raised only when a handler is attached; with none, the call does
            // nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        }
    }
