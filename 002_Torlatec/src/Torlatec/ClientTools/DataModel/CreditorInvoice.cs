/*
 * Supplies two helpers for creditor invoice lists: a non-generic comparer that orders DCInvoice
 * rows newest first, and a table of localized label strings. The comparer sorts by date, then
 * invoice number, then order number, each descending, so it suits non-generic sorts such as
 * ArrayList.Sort. The label class exposes static properties that Display attributes name together
 * with ResourceType, as CreditorDeliveryNoteClient does with PackNoteNumber.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using ZenmeTor.System;
using Torlatec.ClientTools.Controls;

namespace Torlatec.ClientTools.DataModel
{
    public class DCInvoiceSort: System.Collections.IComparer
    {
        public int Compare(object _x, object _y)
        {
            // Both arguments must be DCInvoice instances. The casts throw InvalidCastException for
            // other types, and a null argument fails at the first field access.
            var x = (Torlatec.DataModel.DCInvoice)_x;
            var y = (Torlatec.DataModel.DCInvoice)_y;
            // The arguments are swapped, so the later date compares as smaller and sorts first.
            // Equal dates fall through to the number checks.
            var retVal = DateTime.Compare(y._Date, x._Date);
            if (retVal != 0)
                return retVal;

            // The difference is reduced to its sign rather than returned, so a large gap between
            // invoice numbers never has to be narrowed to int. Example: x=100 and y=105 give i=5
            // and return 1, placing invoice 105 before 100.
            var i = (y._InvoiceNumber - x._InvoiceNumber);
            if (i > 0)
                return 1;
            if (i < 0)
                return -1;

            // The last tiebreak returns the raw difference, again descending. For x order 3 and y
            // order 7 it returns 4, so order 7 sorts first; equal orders return 0.
            return y._OrderNumber - x._OrderNumber;
        }
    }
    /// <summary>
    /// Each property calls Localization.lookup on every read with no caching, so the text is
    /// whatever the lookup returns at that moment.
    /// </summary>
    public class DCInvoiceText
    {
        public static string VatAmount { get { return Torlatec.ClientTools.Localization.lookup("VatAmount"); } }
        public static string NetAmount { get { return Torlatec.ClientTools.Localization.lookup("NetAmount"); } }
        public static string LineAmount { get { return Torlatec.ClientTools.Localization.lookup("LineAmount"); } }
        
        public static string InvoiceNumber { get { return Torlatec.ClientTools.Localization.lookup("InvoiceNumber"); } }
        public static string Voucher { get { return Torlatec.ClientTools.Localization.lookup("Voucher"); } }
        public static string EndDiscount { get { return Torlatec.ClientTools.Localization.lookup("EndDiscount"); } }
        public static string DB { get { return Torlatec.ClientTools.Localization.lookup("DB"); } }
        /// <summary>
        /// Margin reuses the "DB" key and MarginRatio below reuses "DG", so each pair shows
        /// identical text.
        /// </summary>
        public static string Margin { get { return Torlatec.ClientTools.Localization.lookup("DB"); } }
        public static string DG { get { return Torlatec.ClientTools.Localization.lookup("DG"); } }
        public static string MarginRatio { get { return Torlatec.ClientTools.Localization.lookup("DG"); } }
        /// <summary>
        /// Numbered variants append a space and a digit to the base lookup. For example, Vat2 is
        /// the "Vat" text plus " 2".
        /// </summary>
        public static string Vat2 { get { return Torlatec.ClientTools.Localization.lookup("Vat")+" 2"; } }
        public static string Vat3 { get { return Torlatec.ClientTools.Localization.lookup("Vat") + " 3"; } }
        public static string VatPct { get { return Torlatec.ClientTools.Localization.lookup("VatPct"); } }
        public static string VatPct2 { get { return Torlatec.ClientTools.Localization.lookup("VatPct") + " 2"; } }
        public static string VatPct3 { get { return Torlatec.ClientTools.Localization.lookup("VatPct") + " 3"; } }
        /// <summary>
        /// VatTotal and its numbered forms reuse the "VatAmount" key. SendTime and OrderCreated
        /// below also look up keys that differ from their property names.
        /// </summary>
        public static string VatTotal { get { return Torlatec.ClientTools.Localization.lookup("VatAmount"); } }
        public static string VatTotal2 { get { return Torlatec.ClientTools.Localization.lookup("VatAmount") + " 2"; } }
        public static string VatTotal3 { get { return Torlatec.ClientTools.Localization.lookup("VatAmount") + " 3"; } }
        public static string FIKCode { get { return Torlatec.ClientTools.Localization.lookup("FIKCode"); } }
        public static string SendTime { get { return Torlatec.ClientTools.Localization.lookup("EMailSent"); } }
        public static string OIOSent { get { return Torlatec.ClientTools.Localization.lookup("OIOSent"); } }
        public static string DateSent { get { return Torlatec.ClientTools.Localization.lookup("DateSent"); }  }
        public static string Deleted { get { return Torlatec.ClientTools.Localization.lookup("Deleted"); }}
        public static string OrderCreated { get { return Torlatec.ClientTools.Localization.lookup("Created");}}
        public static string Imported { get { return Localization.lookup("Imported"); } }
        public static string StockUpdate { get { return Localization.lookup("StockUpdate"); } }
        public static string Simulation { get { return Localization.lookup("Simulation"); } }
        public static string ExchangeRate { get { return Localization.lookup("ExchangeRate"); } }
        public static string Symbol { get { return Localization.lookup("Symbol"); } }
        public static string PackNoteNumber { get { return Localization.lookup("PackNoteNumber"); } }
        public static string AmountLocalCur { get { return Localization.lookup("AmountLocalCur"); } }
        /// <summary>
        /// Combines two separate lookups with ConcatParenthesis instead of using a single key.
        /// </summary>
        public static string ShipmentText { get { return Localization.ConcatParenthesis(Localization.lookup("Shipment"), Localization.lookup("Name")); } }
        public static string DeliveryTermText { get { return Localization.ConcatParenthesis(Localization.lookup("DeliveryTerm"), Localization.lookup("Name")); } }
        public static string MobilePayLink { get { return Localization.lookup("MobilePayLink"); } }
        public static string ErrorEmail { get { return Localization.lookup("ErrorEmail"); } }
        public static string ErrorOIO { get { return Localization.lookup("ErrorOIO"); } }
    }
}
