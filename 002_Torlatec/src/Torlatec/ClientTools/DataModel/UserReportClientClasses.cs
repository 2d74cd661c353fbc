/*
 * Wraps user report records for client-side data binding. The static text class resolves display
 * labels through Localization.lookup each time a property is read. The client class exposes
 * base-class backing fields as properties whose setters raise PropertyChanged. It also adds two
 * derived read-only values: local UpdatedAt and CompanyRef. The subclasses at the end add no
 * state; each only overrides __ReportVersion with its own byte and sets its own ClientTable label
 * key.
 */
using Torlatec.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

#nullable enable

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Each label is computed on every read rather than cached, so a changed localization shows up
    /// the next time a Display attribute asks for it.
    /// </summary>
    public static class UserReportDevExpressClientText
    {
        /// <summary>
        /// Joins two lookups with one space: if the lookups return "Report" and "Name", the label
        /// is "Report Name".
        /// </summary>
        public static string Name
        { get { return string.Format("{0} {1}", Localization.lookup("Report"), Localization.lookup("Name")); } }
        public static string OpenForEdit
        { get { return Localization.lookup("Edit"); } }
        public static string AllUsers
        { get { return Localization.lookup("Run"); } }
        public static string AllCompanies
        { get { return Localization.lookup("AllCompanies"); } }
        public static string Comment
        { get { return Localization.lookup("Comment"); } }
        public static string ForCompany
        { get { return Localization.lookup("CompanyId"); } }
        public static string ForSubscription
        { get { return Localization.lookup("SubscriptionId"); } }
        public static string CustomSource
        { get { return Localization.lookup("CustomSource"); } }
    }

    [ClientTable(LabelKey = "UserReport")]
    public class UserReportDevExpressClient : Torlatec.DataModel.UserReportDevExpress, INotifyPropertyChanged 
    {
        /// <summary>
        /// The Display attributes name properties of the text class via nameof, so renaming a
        /// property there requires no string edits here and mismatches fail at compile time.
        /// </summary>
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.Name))]
        public String Name
        {
            get { return _Name; }
            // The setter writes the inherited field and then notifies without comparing old and
            // new values, so assigning the same value still raises PropertyChanged.
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.OpenForEdit))]
        public bool OpenForEdit
        {
            get { return _OpenForEdit; }
            set
            { _OpenForEdit = value; NotifyPropertyChanged("OpenForEdit"); }
        }
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.AllUsers))]
        public bool AllUsers
        {
            get { return _AllUsers; }
            set
            { _AllUsers = value; NotifyPropertyChanged("AllUsers"); }
        }
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.AllCompanies))]
        public bool AllCompanies
        {
            get { return _AllCompanies; }
            set
            { _AllCompanies = value; NotifyPropertyChanged("AllCompanies"); }
        }
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.Comment))]
        public String Comment
        {
            get => _Comment;
            set
            {
                // The field is assigned before the event fires, so handlers reading Comment see
                // the new value.
                _Comment = value;
                NotifyPropertyChanged(nameof(Comment));
            }
        }
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.ForSubscription))]
        public int ForSubId
        {
            get { return _ForSubId; }
            set
            { _ForSubId = value; NotifyPropertyChanged("ForSubId"); }
        }
        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.ForCompany))]
        public int ForCompanyId
        {
            get { return _ForCompanyId; }
            set
            { _ForCompanyId = value; NotifyPropertyChanged("ForCompanyId"); }
        }
        /// <summary>
        /// The label comes from DCOrderText rather than the report text class.
        /// </summary>
        [Display(ResourceType = typeof(DCOrderText), Name = nameof(DCOrderText.UpdatedAt))]
        public DateTime UpdatedAt
        {
            // DateTime.MinValue is returned untouched, so an unset timestamp stays MinValue; any
            // other value goes through ToLocalTime. There is no setter, so this property never
            // raises PropertyChanged.
            get => _UpdatedAt != DateTime.MinValue ? _UpdatedAt.ToLocalTime() : DateTime.MinValue;
        }

        [Display(ResourceType = typeof(UserReportDevExpressClientText), Name = nameof(UserReportDevExpressClientText.CustomSource))]
        public bool CustomSource
        {
            get { return _CustomSource; }
            set
            { _CustomSource = value; NotifyPropertyChanged("CustomSource"); }
        }

        /// <summary>
        /// Layout has no Display attribute, unlike the other settable properties. Its setter stores
        /// whatever array reference it is given and notifies.
        /// </summary>
        public byte[] Layout
        {
            get { return _Layout; }
            set
            { _Layout = value; NotifyPropertyChanged("Layout"); }
        }
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Handlers receive this instance as sender and the property name as given. With no
        /// subscribers the call does nothing.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the object itself, so a binding path through CalculatedFields resolves to this
        /// instance's own properties.
        /// </summary>
        public object CalculatedFields
        {
            get { return this; }
        }
        [Reporting]
        public CompanyClient CompanyRef
        {
            // Resolved on each read from the inherited CompanyId via Global.CompanyRef. Nothing
            // here stores the result or raises a change event for it.
            get { return Global.CompanyRef(this.CompanyId); }
        }
    }
    /// <summary>
    /// This and each subclass below differ from the base only by the byte from __ReportVersion and
    /// the ClientTable label key. The bytes shown are all distinct: 10 through 25, then 50 and 75.
    /// </summary>
    [ClientTable(LabelKey = "AccountStatement")]
    public class StandardStatementReportClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 10;
    }
    [ClientTable(LabelKey = "CollectionLetter")]
    public class StandardCollectionReportClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 11;
    }
    [ClientTable(LabelKey = "InterestNote")]
    public class StandardInterestNoteReportClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 15;
    }
    [ClientTable(LabelKey = "StatementCurrency")]
    public class StandardStatementCurrencyReportClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 12;
    }
    [ClientTable(LabelKey = "Invoice")]
    public class StandardInvoiceReportClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 13;
    }

    [ClientTable(LabelKey = "Offer")]
    public class StandardQuotationReportClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 16;
    }
    [ClientTable(LabelKey = "OrderConfirmation")]
    public class StandardOrderConfirmationClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 17;
    }
    [ClientTable(LabelKey = "PackNote")]
    public class StandardPackNoteClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 18;
    }
    [ClientTable(LabelKey = "PurchaseOrder")]
    public class StandardPurchaseOrderClient : UserReportDevExpressClient
    {
        /// <summary>
        /// Purchase orders return 20 while the requisition class below returns 19, so the byte
        /// order does not follow the order of declaration.
        /// </summary>
        public override byte __ReportVersion() => 20;
    }
    [ClientTable(LabelKey = "Requisition")]

    public class StandardRequisitionClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 19;
    }
    [ClientTable(LabelKey = "CreditorPackNote")]
    public class StandardPurchasePackNoteClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 21;

    }

    [ClientTable(LabelKey = "DashBoard")]
    public class DashboardClient : UserReportDevExpressClient
    {
        /// <summary>
        /// The dashboard reuses the full report client, including Layout and the bindable flags,
        /// and is told apart only by 14.
        /// </summary>
        public override byte __ReportVersion() => 14;
    }

    [ClientTable(LabelKey = "CollectionLetterCurrency")]
    public class StandardCollectionCurrencyClient : UserReportDevExpressClient
    {
        /// <summary>
        /// The currency variants (22 and 23) are separate classes with their own bytes rather than
        /// flags on the plain collection and interest note classes.
        /// </summary>
        public override byte __ReportVersion() => 22;
    }

    [ClientTable(LabelKey = "InterestNoteCurrency")]
    public class StandardInterestNoteCurrencyClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 23;
    }

    [ClientTable(LabelKey = "PurchaseInvoice")]
    public class StandardPurchaseInvoiceClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 24;
    }
    [ClientTable(LabelKey = "PickingList")]
    public class StandardSalesPickingListClient : UserReportDevExpressClient
    {
        public override byte __ReportVersion() => 25;
    }

    [ClientTable(LabelKey = "BalanceFrontPage")]
    public class StandardBalanceFrontPageClient : UserReportDevExpressClient
    {
        /// <summary>
        /// Returns 50, well above the run of values from 10 to 25 used by the other classes.
        /// </summary>
        public override byte __ReportVersion() => 50;
    }

    [ClientTable(LabelKey = "ProductionOrder")]
    public class StandardProductionOrderClient : UserReportDevExpressClient
    {
        /// <summary>
        /// Returns 75, the highest value in the document, with no other class sharing it.
        /// </summary>
        public override byte __ReportVersion() => 75;
    }
}
