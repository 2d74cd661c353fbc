/*
 * Orders inventory journal lines and supplies localized labels for their fields.
 * InvJournalLineSort compares _LineNumber first and falls back to the RowId difference for ties,
 * so lines sharing a number come out in RowId order.
 */
using System.Collections;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.Service;

namespace Torlatec.ClientTools.DataModel
{
    public class InvJournalLineSort : IComparer
    {
        /// <summary>
        /// Both arguments are cast to InvJournalLine. For example, line numbers 3 and 5 give -1,
        /// and two lines numbered 4 with RowId 12 and 9 give 3, which places RowId 9 first.
        /// </summary>
        public int Compare(object _x, object _y)
        {
            InvJournalLine x = (InvJournalLine)_x;
            InvJournalLine y = (InvJournalLine)_y;

            if (x._LineNumber > y._LineNumber)
                return 1;

            if (x._LineNumber < y._LineNumber)
                return -1;

            return (x.RowId - y.RowId);
        }
    }

    /// <summary>
    /// Label keys for journal line fields, looked up on each read; several keys differ from the
    /// property name, such as Price using "SalesPrice", Account using "LedgerAccount" and DCAccount
    /// using "DebtorAndCreditor".
    /// </summary>
    public class InvJournalLineLineText
    {
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string Qty { get { return Torlatec.ClientTools.Localization.lookup("Qty"); } }
        public static string Price { get { return Torlatec.ClientTools.Localization.lookup("SalesPrice"); } }
        public static string CostPrice { get { return Torlatec.ClientTools.Localization.lookup("CostPrice"); } }
        public static string CostValue { get { return Torlatec.ClientTools.Localization.lookup("CostValue"); } }
        public static string MovementType { get { return Torlatec.ClientTools.Localization.lookup("MovementType"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string Account { get { return Torlatec.ClientTools.Localization.lookup("LedgerAccount"); } }
        public static string OffsetAccount { get { return Torlatec.ClientTools.Localization.lookup("OffsetAccount"); } }
        public static string DCAccount { get { return Torlatec.ClientTools.Localization.lookup("DebtorAndCreditor"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
        public static string WarehouseTo { get { return Torlatec.ClientTools.Localization.lookup("WarehouseTo"); } }
        public static string LocationTo { get { return Torlatec.ClientTools.Localization.lookup("LocationTo"); } }
        public static string ReportAsFinished { get { return Torlatec.ClientTools.Localization.lookup("ReportAsFinished"); } }
        public static string ReportAsFinishedDeep { get { return Torlatec.ClientTools.Localization.lookup("AllLevels"); } }
    }
}
