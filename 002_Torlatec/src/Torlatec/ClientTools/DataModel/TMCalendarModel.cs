/*
 * Client-side wrappers for work calendars and their dated lines. Each property writes an inherited
 * field and raises PropertyChanged, with attributes giving labels and key columns.
 * TMEmpCalendarClient is keyed by Calendar alone. TMEmpCalendarLineClient is keyed by Calendar
 * plus Date and adds WeekMonday and FirstDayOfMonth, read-only values derived only from Date. That
 * is why the Date setter raises events for both.
 */
using Torlatec.Common.Attributes;
using Torlatec.DataModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

#nullable enable
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Calendars")]
    public class TMEmpCalendarClient : TMEmpCalendar, INotifyPropertyChanged
    {
        [Display(Name = nameof(EmployeeText.Calendar), ResourceType = typeof(EmployeeText))]
        [Key]
        [Required]
        public string Calendar { get { return _Calendar; } set { _Calendar = value; NotifyPropertyChanged("Calendar"); } }
        [Display(Name = nameof(EmployeeText.Name), ResourceType = typeof(EmployeeText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        /// <summary>
        /// IsDefault is backed by the inherited _Default field and raises under "IsDefault".
        /// </summary>
        [Display(Name = nameof(DCGroupText.IsDefault), ResourceType = typeof(DCGroupText))]
        public bool IsDefault { get { return _Default; } set { _Default = value; NotifyPropertyChanged("IsDefault"); } }
        [Display(Name = nameof(GLDailyJournalText.Blocked), ResourceType = typeof(GLDailyJournalText))]
        public bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; NotifyPropertyChanged("Blocked"); }
        }

        #region methods
        #region ipropertyvhanged
        public event PropertyChangedEventHandler? PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #endregion

        public object CalculatedFields { get { return this; } }
        [Reporting]
        public CompanyClient? CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

    [ClientTable(LabelKey = "Lines")]
    public class TMEmpCalendarLineClient : TMEmpCalendarLine, INotifyPropertyChanged
    {
        [Display(Name = nameof(EmployeeText.Calendar), ResourceType = typeof(EmployeeText))]
        [Key]
        [Required]
        public string Calendar { get { return _Calendar; } set { _Calendar = value; NotifyPropertyChanged("Calendar"); } }
        [Display(Name = nameof(EmployeeText.Description), ResourceType = typeof(EmployeeText))]
        public string Description { get { return _Description; } set { _Description = value; NotifyPropertyChanged("Description"); } }
        [Display(Name = nameof(EmployeeText.Date), ResourceType = typeof(EmployeeText))]
        [Key]
        public DateTime Date { get { return _Date; } set { _Date = value; NotifyPropertyChanged("Date"); NotifyPropertyChanged("WeekMonday"); NotifyPropertyChanged("FirstDayOfMonth"); } }
        [Display(Name = nameof(EmployeeText.Hours), ResourceType = typeof(EmployeeText))]
        public double Hours { get { return _Hours; } set { _Hours = value; NotifyPropertyChanged("Hours"); } }
        
        public DateTime WeekMonday
        {
            get {
                // DayOfWeek counts Sunday as 0 through Saturday as 6; adding 6 and taking modulo 7
                // turns that into days since Monday. Wednesday (3) gives 9 % 7 = 2, stepping back
                // two days. Sunday (0) gives 6, so a Sunday maps to the Monday six days earlier.
                // AddDays keeps the time of day.
                var dayOfWeek = (7 + ((int)_Date.DayOfWeek - 1)) % 7;
                return _Date.AddDays(-1 * dayOfWeek);
            }
        }
        public DateTime FirstDayOfMonth {
            get {
                // Keeps year and month and resets to the 1st at midnight; a line dated the 17th at
                // 14:30 gives the 1st at 00:00. The new value has DateTimeKind.Unspecified.
                return new DateTime(_Date.Year, _Date.Month, 1);
            }
        }
        
        #region Ref
        /// <summary>
        /// Resolves the owning calendar through GetRefClient from CompanyId and _Calendar on each
        /// read.
        /// </summary>
        [Reporting]
        public TMEmpCalendarClient? CalendarRef { get { return ClientHelper.GetRefClient<TMEmpCalendarClient>(CompanyId, typeof(TMEmpCalendar), _Calendar); } }
        #endregion
        [Reporting]
        public CompanyClient? CompanyRef
        {
            get
            {
                return Global.CompanyRef(CompanyId);
            }
        }
        #region methods
        #region ipropertyvhanged
        public event PropertyChangedEventHandler? PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #endregion

        /// <summary>
        /// Hands back the object itself, so a consumer of CalculatedFields sees the same properties
        /// as the line.
        /// </summary>
        public object CalculatedFields { get { return this; } }
    }
}
#nullable disable
