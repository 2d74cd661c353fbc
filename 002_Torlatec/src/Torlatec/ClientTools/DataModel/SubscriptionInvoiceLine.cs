/*
 * Presents one read-only subscription invoice line, keyed by subscription, date and line number.
 * Package and Product are enum values turned into display text. If SetLoc has supplied a
 * Localization object, that text is the translated enum name; otherwise it is the raw enum name.
 * InvoiceText shows the line's own text and falls back to the product text when that is null.
 */
using System;
using System.Linq;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Torlatec.ClientTools.DataModel
{
    public class SubscriptionInvoiceLineClientText
    {
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string Subscription { get { return Torlatec.ClientTools.Localization.lookup("Subscription"); } }
        public static string Company { get { return Torlatec.ClientTools.Localization.lookup("Company"); } }
        public static string User { get { return Torlatec.ClientTools.Localization.lookup("User"); } }
        public static string UserId { get { return Torlatec.ClientTools.Localization.lookup("UserId"); } }
        public static string Package { get { return Torlatec.ClientTools.Localization.lookup("Package"); } }
        public static string Product { get { return Torlatec.ClientTools.Localization.lookup("Product"); } }
        public static string Amount { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        public static string LineNumber { get { return Torlatec.ClientTools.Localization.lookup("LineNumber"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
        public static string InvoiceText { get { return Localization.lookup("Product"); } }
        /// <summary>
        /// Joins two lookups with a space. If the keys resolved to "Company" and "Name", the label
        /// would be "Company Name".
        /// </summary>
        public static string CompanyName { get { return Localization.lookup("Company")  + ' ' +  Localization.lookup("Name"); } }
    }

    [ClientTable(LabelKey = "InvoiceLines", Backup = false, CanDelete = false, CanInsert = false, CanUpdate = false)]
    public class SubscriptionInvoiceLineClient : SubscriptionInvoiceLine
    {
        /// <summary>
        /// Stays null until SetLoc is called. Until then, Package and Product return untranslated
        /// enum names.
        /// </summary>
        Localization locOb;
        [Display(Name = "Subscription", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        [Key]
        public int Subscription { get { return Sid; } }

        [Display(Name = "Date", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        [Key]
        public DateTime Date { get { return _Date; } }

        [Display(Name = "LineNumber", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        [Key]
        public int LineNumber { get { return _LineNumber; } }

        [Display(Name = "Company", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public int Company { get { return this._Comp; } }

        [Display(Name = "User", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public string User { get { return this._UserName; } }

        [Display(Name = "UserId", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public int Uid { get { return this._Uid; } }

        [Display(Name = "Package", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public string Package
        {
            // Without a Localization object the enum name is returned as it is. With one, the enum
            // name is used as the key passed to Lookup, so translations must be stored under the
            // enum names. Product below works the same way.
            get {
                if (locOb == null)
                    return _Package.ToString();
                return locOb.Lookup(_Package.ToString()); 
            } 
        }
        [Display(Name = "Product", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public string Product { 
            get {
                if (locOb == null)
                    return _Product.ToString();
                return locOb.Lookup(_Product.ToString());
            }
        }

        [Display(Name = "InvoiceText", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public string InvoiceText { get { return this._Text ?? Product; } }

        [Display(Name = "Text", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public string Text { get { return this._Text; } }

        [Display(Name = "CompanyName", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public string CompanyName { get { return this._CompanyName; } }

        [Display(Name = "Amount", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public double Amount { get { return this._Amount; } }

        /// <summary>
        /// Replaces any earlier Localization object. Passing null makes Package and Product return
        /// raw enum names again.
        /// </summary>
        public void SetLoc (Localization locOb)
        {
            this.locOb = locOb;
        }
    }
}
