/*
 * Supplies a comparer that orders Subscription records by descending id, and a class of static
 * label properties that Display attributes in the client data classes name as their ResourceType.
 * Each label property calls Localization.lookup when it is read, so the text is not cached here.
 */
using System.Collections;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Sorts by _Sid from highest to lowest, because it subtracts x from y rather than y from x.
    /// For example, with x._Sid = 5 and y._Sid = 9 the result is 4, so x goes after y. Both
    /// arguments are cast to Subscription, so passing any other type throws an
    /// InvalidCastException.
    /// </summary>
    public class SubscriptionSort : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((Subscription)y)._Sid - ((Subscription)x)._Sid;
        }
    }

    /// <summary>
    /// Display attributes find these properties through Name together with ResourceType =
    /// typeof(SubscriptionClientText). Renaming a property therefore breaks every attribute that
    /// uses the old name. Several lookup keys differ from the property names; for example,
    /// DeleteOnInvoice reads "Delete" and Start reads "StartDate".
    /// </summary>
    public class SubscriptionClientText
    {
        public static string CompanyName { get { return Torlatec.ClientTools.Localization.lookup("InvoiceCompany"); } }
        public static string Package { get { return Torlatec.ClientTools.Localization.lookup("BasePackage"); } }
        public static string Logistic { get { return Torlatec.ClientTools.Localization.lookup("LogisticModule"); } }
        public static string Project { get { return Torlatec.ClientTools.Localization.lookup("Project"); } }
        public static string Crm { get { return Torlatec.ClientTools.Localization.lookup("CRM"); } }
        public static string Order { get { return Torlatec.ClientTools.Localization.lookup("SalesAndPurchage"); } }
        public static string Production { get { return Torlatec.ClientTools.Localization.lookup("Production"); } }
        public static string Users { get { return Torlatec.ClientTools.Localization.lookup("Users"); } }
        public static string Companies { get { return Torlatec.ClientTools.Localization.lookup("Companies"); } }
        public static string Subscriptionid { get { return Torlatec.ClientTools.Localization.lookup("Subscriptionid"); } }
        public static string OwnerUid { get { return Torlatec.ClientTools.Localization.lookup("Owner"); } }
        public static string UserName { get { return Torlatec.ClientTools.Localization.lookup("UserName"); } }
        public static string Account { get { return Torlatec.ClientTools.Localization.lookup("Account"); } }
        public static string Comment { get { return Torlatec.ClientTools.Localization.lookup("Comment"); } }
        public static string Reseller { get { return Torlatec.ClientTools.Localization.lookup("Reseller"); } }
        public static string Cancel { get { return Torlatec.ClientTools.Localization.lookup("Cancel"); } }
        public static string Start { get { return Torlatec.ClientTools.Localization.lookup("StartDate"); } }
        public static string UnivisorOwner { get { return Torlatec.ClientTools.Localization.lookup("UnivisorOwner"); } }
        public static string Region { get { return Torlatec.ClientTools.Localization.lookup("Region"); } }
        public static string Yearly { get { return Torlatec.ClientTools.Localization.lookup("Yearly"); } }
        public static string Distributor { get { return Torlatec.ClientTools.Localization.lookup("Distributor"); } }
        public static string Line { get { return Torlatec.ClientTools.Localization.lookup("Line"); } }
        public static string ChargeType { get { return Torlatec.ClientTools.Localization.lookup("ChargeType"); } }
        public static string Disabled { get { return Torlatec.ClientTools.Localization.lookup("Disabled"); } }
        public static string DeleteOnInvoice { get { return Torlatec.ClientTools.Localization.lookup("Delete"); } }
        public static string Product { get { return Torlatec.ClientTools.Localization.lookup("Product"); } }
        /// <summary>
        /// Joins two lookups into one label. If "Name" and "Reseller" resolved to those same words,
        /// the result would be "Name (Reseller)". Unqualified Localization is the same class the
        /// other properties reach through the enclosing namespace.
        /// </summary>
        public static string ResellerName { get { return Localization.lookup("Name") + " (" + Localization.lookup("Reseller") + ")"; } }
        public static string FreeTime { get { return Torlatec.ClientTools.Localization.lookup("FreeTime"); } }
        public static string FixedPrice { get { return Torlatec.ClientTools.Localization.lookup("FixedPrice"); } }
        public static string Master { get { return Torlatec.ClientTools.Localization.lookup("Master"); } }
        public static string MasterName { get { return Torlatec.ClientTools.Localization.lookup("MasterName"); } }
        public static string ADClientId { get { return Torlatec.ClientTools.Localization.lookup("AzureClientId"); } }
        public static string ADTenantId { get { return Torlatec.ClientTools.Localization.lookup("AzureTenantId"); } }
    }
}
