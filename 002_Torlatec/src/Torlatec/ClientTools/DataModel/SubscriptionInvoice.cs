/*
 * Defines read-only client views of invoices on two levels. PartnerInvoiceClient is one invoice
 * per reseller and date, and its InvoiceLines hold SubscriptionInvoiceClient rows.
 * SubscriptionInvoiceClient is one invoice per subscription and date, and its InvoiceLines hold
 * SubscriptionInvoiceLineClient rows. Most properties only expose inherited fields under localized
 * labels. Names and related records are fetched through ClientHelper each time they are read, and
 * the ClientTable attributes turn off insert, update and delete. SubscriptionInvoiceSort orders
 * invoices by subscription and then by date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.Util;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    public class SubscriptionInvoiceClientText
    {
        public static string Date { get { return Torlatec.ClientTools.Localization.lookup("Date"); } }
        public static string Send { get { return Torlatec.ClientTools.Localization.lookup("Send"); } }
        public static string Invoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
        public static string LineAmount { get { return Torlatec.ClientTools.Localization.lookup("LineAmount"); } }
        public static string DiscountPct { get { return Torlatec.ClientTools.Localization.lookup("DiscountPct"); } }
        public static string VatPct { get { return Torlatec.ClientTools.Localization.lookup("Vatpct"); } }
        public static string VatAmount { get { return Torlatec.ClientTools.Localization.lookup("VatAmount"); } }
        public static string Amount { get { return Torlatec.ClientTools.Localization.lookup("Amount"); } }
        public static string Total { get { return Torlatec.ClientTools.Localization.lookup("Total"); } }
        public static string Clients { get { return Torlatec.ClientTools.Localization.lookup("Clients"); } }
        public static string Users { get { return Torlatec.ClientTools.Localization.lookup("Users"); } }
        public static string Companies { get { return Torlatec.ClientTools.Localization.lookup("Companies"); } }
        public static string TransCount { get { return Torlatec.ClientTools.Localization.lookup("Transactions"); } }
        /// <summary>
        /// String plus char plus string gives one string with a space between the parts. If the two
        /// keys resolved to "Charge" and "Reseller", the label would be "Charge Reseller". The next
        /// two labels follow the same pattern.
        /// </summary>
        public static string ResellerCharge { get { return Localization.lookup("Charge") + ' ' + Localization.lookup("Reseller"); } }
        public static string DistributorCharge { get { return Localization.lookup("Charge") + ' ' + Localization.lookup("Distributor"); } }
        public static string AdminCharge { get { return Localization.lookup("Charge") + ' '  + Localization.lookup("Admin"); } }
    }

    /// <summary>
    /// Sorts by _Sid in ascending order and, for the same subscription, by _Date with the earlier
    /// date first. For example, ids 3 and 7 give -4, so 3 comes first. Two invoices that both have
    /// id 3 fall through to DateTime.Compare.
    /// </summary>
    public class SubscriptionInvoiceSort : IComparer
    {
        public int Compare(object x, object y)
        {
            var sidDiff = ((SubscriptionInvoice)x)._Sid - ((SubscriptionInvoice)y)._Sid;
            if (sidDiff != 0)
                return sidDiff;
            return DateTime.Compare(((SubscriptionInvoice)x)._Date, ((SubscriptionInvoice)y)._Date);
        }
    }

    [ClientTable(LabelKey = "SubscriptionInvoices", Backup = false, CanDelete = false, CanInsert = false, CanUpdate = false)]
    public class SubscriptionInvoiceClient : SubscriptionInvoice
    {
        /// <summary>
        /// Subscriptionid and Date are both marked [Key], so together they identify an invoice. The
        /// property is get-only because the table does not allow updates.
        /// </summary>
        [Display(Name = "Subscriptionid", ResourceType = typeof(SubscriptionClientText))]
        [Key]
        public int Subscriptionid
        {
            get { return _Sid; }
        }

        [Display(Name = "Reseller", ResourceType = typeof(SubscriptionClientText))]
        public int Reseller { get { return _Pid; } }

        /// <summary>
        /// The name is not stored. It is looked up on every read through ClientHelper.GetName,
        /// using the record's CompanyId and the reseller id _Pid.
        /// </summary>
        [Display(Name = "ResellerName", ResourceType = typeof(SubscriptionClientText))]
        public string ResellerName { get { return ClientHelper.GetName(this.CompanyId, typeof(Reseller), _Pid); } }

        [Display(Name = "Date", ResourceType = typeof(SubscriptionInvoiceClientText))]
        [Key]
        public DateTime Date { get { return _Date; } }

        [Display(Name = "Invoice", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int Invoice { get { return _Invoice; } }

        [Display(Name = "LineAmount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double LineAmount { get { return _LineAmount; } }

        [Display(Name = "DiscountPct", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double DiscountPct { get { return _DiscountPct; } }

        [Display(Name = "Amount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double Amount { get { return _Amount; } }

        /// <summary>
        /// Total is computed and not stored: _Amount + _VatAmount. For example, 100 + 25 gives 125.
        /// LineAmount and DiscountPct are not part of the sum.
        /// </summary>
        [Display(Name = "Total", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double Total { get { return _Amount + _VatAmount; } }

        [Display(Name = "VatAmount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double VatAmount { get { return _VatAmount; } }

        [Display(Name = "Send", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public DateTime Send { get { return _Send; } }

        [Display(Name = "AdminCharge", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double AdminCharge { get { return _AdminCharge; } }

        [Display(Name = "DistributorCharge", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double DistributorCharge { get { return _DistributorCharge; } }

        [Display(Name = "ResellerCharge", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double ResellerCharge { get { return _ResellerCharge; } }

        [Display(Name = "UserName", ResourceType = typeof(SubscriptionClientText))]
        [NoSQL]
        public string UserName
        {
            // ClientHelper.GetRef finds the subscription record by _Sid. If none is returned, the
            // null-conditional access makes UserName null instead of throwing.
            get
            {
                var sub = ClientHelper.GetRef(CompanyId, typeof(Subscription), _Sid);
                return sub?.KeyName;
            }
        }

        [Display(Name = "CompanyName", ResourceType = typeof(SubscriptionClientText))]
        [NoSQL]
        public string CompanyName
        {
            // Uses the same subscription reference as UserName but returns its key through
            // ClientHelper.GetKey. The label comes from SubscriptionClientText.CompanyName, which
            // reads "InvoiceCompany".
            get { return ClientHelper.GetKey(this.CompanyId, typeof(Subscription), _Sid); }
        }

        [Display(Name = "Users", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int Users { get { return _Users;} }
        [Display(Name = "Companies", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int Companies { get { return _Companies; } }

        [Display(Name = "TransCount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int TransCount { get { return _TransCount; } }

        [Display(Name = "Logistic", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleLogistic { get { return _ModuleLogistic; } }

        [Display(Name = "Project", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleProject { get { return _ModuleProject; } }

        [Display(Name = "Production", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleProduction { get { return _ModuleProduction; } }

        [Display(Name = "Crm", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleCrm { get { return _ModuleCrm; } }

        [Display(Name = "Order", ResourceType = typeof(SubscriptionClientText))]
        public bool ModuleOrder { get { return _ModuleOrder; } }

        /// <summary>
        /// Each read makes a new ClientHelper.GetRefClient call for the full subscription record,
        /// marked for use in reports. Cache the result if you need it many times.
        /// </summary>
        [Reporting]
        public SubscriptionClient Subscription { 
            get { return ClientHelper.GetRefClient<SubscriptionClient>(CompanyId, typeof(Subscription), _Sid); }
        }

        [Reporting]
        public ResellerClient ResellerRef {
            get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Reseller), _Pid); }
        }

        /// <summary>
        /// This class does not fill this collection. It stays null until a caller assigns the
        /// invoice's line rows.
        /// </summary>
        public IEnumerable<SubscriptionInvoiceLineClient> InvoiceLines { get; set; }
    }

    /// <summary>
    /// Reseller and Date together form the key of a partner invoice. Total below is computed from
    /// _Amount and _VatAmount in the same way as on SubscriptionInvoiceClient.
    /// </summary>
    [ClientTable(LabelKey = "PartnerInvoices", Backup = false, CanDelete = false, CanInsert = false, CanUpdate = false)]
    public class PartnerInvoiceClient : PartnerInvoice
    {
        [Display(Name = "Reseller", ResourceType = typeof(SubscriptionClientText))]
        [Key]
        public int Reseller { get { return _Pid; } }

        [Display(Name = "ResellerName", ResourceType = typeof(SubscriptionClientText))]
        public string ResellerName { get { return ClientHelper.GetName(this.CompanyId, typeof(Reseller), _Pid); } }

        [Display(Name = "Date", ResourceType = typeof(SubscriptionInvoiceClientText))]
        [Key]
        public DateTime Date { get { return _Date; } }

        [Display(Name = "Invoice", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int Invoice { get { return _Invoice; } }

        [Display(Name = "Clients", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public int Clients { get { return _Clients; } }

        [Display(Name = "LineAmount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double LineAmount { get { return _LineAmount; } }

        [Display(Name = "DiscountPct", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double DiscountPct { get { return _DiscountPct; } }

        [Display(Name = "Amount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double Amount { get { return _Amount; } }

        [Display(Name = "Total", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double Total { get { return _Amount + _VatAmount; } }

        [Display(Name = "VatAmount", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public double VatAmount { get { return _VatAmount; } }

        [Display(Name = "Send", ResourceType = typeof(SubscriptionInvoiceClientText))]
        public DateTime Send { get { return _Send; } }

        [Display(Name = "Country", ResourceType = typeof(DCAccountText))]
        public CountryCode Country { get { return _Country; } }

        [Display(Name = "CountryName", ResourceType = typeof(DCAccountText))]
        public string CountryName
        {
            // The getter turns the stored CountryCode into its name. The setter turns a name back
            // into a code through SetCountry, which also receives the current code.
            get { return _Country.CountryName(); }
            set { _Country = value.SetCountry(_Country);}
        }

        /// <summary>
        /// Unlike SubscriptionInvoiceClient.InvoiceLines, the items here are whole subscription
        /// invoices. The collection is assigned from outside and stays null until then.
        /// </summary>
        public IEnumerable<SubscriptionInvoiceClient> InvoiceLines { get; set; }

        [Reporting]
        public ResellerClient ResellerRef
        {
            get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Reseller), _Pid); }
        }
    }
}
