/*
 * Supplies localized column labels for journal lines and two comparers for ordering TMJournalLine
 * rows. Each label property calls Localization.lookup on every read, so the text follows the
 * current language. Display attributes in other files name these properties. TMJournalLineSort
 * orders rows by line number, and TMJournalEmpDateSort orders them by employee and then date. Both
 * fall back to the row id, so rows with equal keys still get a fixed order.
 */
namespace Torlatec.ClientTools.DataModel
{
    public class TMJournalLineText
    {
        public static string Name { get { return Localization.lookup("Name"); } }
        /// <summary>
        /// Each day label is the DayView text with the day number appended. Day3, for instance,
        /// reads as the DayView text followed by 3, not as a weekday name.
        /// </summary>
        public static string Day1 { get { return Localization.lookup("DayView") + "1"; } }
        public static string Day2 { get { return Localization.lookup("DayView") + "2"; } }
        public static string Day3 { get { return Localization.lookup("DayView") + "3"; } }
        public static string Day4 { get { return Localization.lookup("DayView") + "4"; } }
        public static string Day5 { get { return Localization.lookup("DayView") + "5"; } }
        public static string Day6 { get { return Localization.lookup("DayView") + "6"; } }
        public static string Day7 { get { return Localization.lookup("DayView") + "7"; } }
        public static string RegistrationType { get { return Localization.lookup("RegistrationType"); } }
        public static string Period { get { return Localization.lookup("Period"); } }
        public static string Total { get { return Localization.lookup("Total"); } }
        public static string NormHours { get { return Localization.lookup("NormHours"); } }
        public static string Dif { get { return Localization.lookup("Dif"); } }
        public static string Status { get { return Localization.lookup("Status"); } }
        public static string Group { get { return Localization.lookup("Group"); } }
        public static string GroupName { get { return Localization.lookup("GroupName"); } }
        public static string ClosedBy { get { return Localization.lookup("ClosedBy"); } }
        public static string ApprovedBy { get { return Localization.lookup("ApprovedBy"); } }
        public static string RegisteredHours { get { return Localization.lookup("RegisteredHours"); } }
        /// <summary>
        /// Built from two lookups joined by a space, the From text and then the Address text.
        /// AddressTo uses To and then Address the same way.
        /// </summary>
        public static string AddressFrom { get { return string.Format("{0} {1}", Localization.lookup("From"), Localization.lookup("Address")); } }
        public static string AddressTo { get { return string.Format("{0} {1}", Localization.lookup("To"), Localization.lookup("Address")); } }
        public static string VechicleRegNo { get { return Localization.lookup("VechicleRegNo"); } }
        public static string Mileage { get { return Localization.lookup("Mileage"); } }
        public static string MileageYTD { get { return Localization.lookup("MileageYTD"); } }
        public static string EfficiencyPercentage { get { return Localization.lookup("EfficiencyPercentage"); } }
        public static string Vacation { get { return Localization.lookup("Vacation"); } }
        public static string VacationYTD { get { return Localization.lookup("VacationYTD"); } }
        public static string OtherVacation { get { return Localization.lookup("OtherVacation"); } }
        public static string OtherVacationYTD { get { return Localization.lookup("OtherVacationYTD"); } }
        public static string OverTime { get { return Localization.lookup("OverTime"); } }
        public static string OverTimeYTD { get { return Localization.lookup("OverTimeYTD"); } }
        public static string FlexTime { get { return Localization.lookup("FlexTime"); } }
        public static string FlexTimeYTD { get { return Localization.lookup("FlexTimeYTD"); } }
        public static string Sickness { get { return Localization.lookup("Sickness"); } }
        public static string OtherAbsence { get { return Localization.lookup("OtherAbsence"); } }
        public static string Absence { get { return Localization.lookup("Absence"); } }
        public static string NotInvoiceable { get { return Localization.lookup("NotInvoiceable"); } }
        public static string CopyLine { get { return Localization.lookup("CopyLine"); } }
        public static string Production { get { return Localization.lookup("Production"); } }
    }

    public class TMJournalLineSort : System.Collections.IComparer
    {
        /// <summary>
        /// Both objects are cast to TMJournalLine, so only journal lines can be sorted with this
        /// comparer.
        /// </summary>
        public int Compare(object x, object y)
        {
            var X = ((Torlatec.DataModel.TMJournalLine)x)._LineNumber;
            var Y = ((Torlatec.DataModel.TMJournalLine)y)._LineNumber;
            // The float line numbers are compared explicitly rather than subtracted, so 1.5 sorts
            // between 1 and 2. If either value is NaN, both tests fail and RowId decides the
            // order.
            if (X > Y)
                return 1;
            if (X < Y)
                return -1;
            // Equal line numbers fall back to RowId with lower ids first, which keeps the order
            // the same across repeated sorts.
            return ((Torlatec.DataModel.TMJournalLine)x).RowId - ((Torlatec.DataModel.TMJournalLine)y).RowId;
        }
    }

    public class TMJournalEmpDateSort : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            var TmX = (Torlatec.DataModel.TMJournalLine)x;
            var TmY = (Torlatec.DataModel.TMJournalLine)y;
            // Employee keys use culture-sensitive string.Compare, with null first. Within one
            // employee, rows go by date and then by RowId.
            int c = string.Compare(TmX._Employee, TmY._Employee);
            if (c != 0) return c;
            c = System.DateTime.Compare(TmX._Date, TmY._Date);
            if (c != 0) return c;
            return TmX._RowId - TmY._RowId;
        }
    }

}
