/*
 * Supplies localized labels and a change-notifying client form of the company data counts. The
 * text classes expose static properties that look up localized strings by key. Each Display
 * attribute on the client names one of those properties through ResourceType, so grids and forms
 * show the localized caption. CompanyDataCountClient reads and writes the inherited backing fields
 * and raises PropertyChanged on every set, so bound views refresh.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Display attributes resolve a caption by this class's property name, not by the lookup key,
    /// so a property rename must also change every Display Name that points at it.
    /// </summary>
    public class CompanyDataCountClientText
    {
        public static string Date { get { return Localization.lookup("Date"); } }
        public static string LastPosting { get { return Localization.lookup("LastPosting"); } }
        public static string MaxJournal { get { return Localization.lookup("MaxJournal"); } }
        public static string GLTrans { get { return Localization.lookup("GLTrans"); } }
        public static string DCAccount { get { return Localization.lookup("DCAccount"); } }
        public static string DCTrans { get { return Localization.lookup("DCTrans"); } }
        public static string Invoices { get { return Localization.lookup("Invoices"); } }
        public static string Inventory { get { return Localization.lookup("Inventory"); } }
        /// <summary>
        /// The property name and the lookup key differ here: Display uses "InvTrans", while the
        /// localized text comes from "InvTransactions".
        /// </summary>
        public static string InvTrans { get { return Localization.lookup("InvTransactions"); } }
        public static string Storage { get { return Localization.lookup("Storage"); } }
    }

    /// <summary>
    /// Each property is redeclared with new, so only code that holds this type raises
    /// PropertyChanged; code that holds a CompanyDataCount reference reaches the base members and
    /// bypasses notification.
    /// </summary>
    public class CompanyDataCountClient : CompanyDataCount, System.ComponentModel.INotifyPropertyChanged
    {
        [Display(Name = "Date", ResourceType = typeof(CompanyDataCountClientText))]
        public new DateTime? Date
        {
            // DateTime.MinValue in the backing field means no date, and it surfaces as null. For
            // example, an unset date shows as an empty cell rather than the year 1.
            get { return _Date == DateTime.MinValue ? null : (DateTime?)_Date; }
            // Assigning null stores DateTime.MinValue, the reverse of the getter's mapping, so a
            // null round-trips as null.
            set { _Date = !value.HasValue ? DateTime.MinValue : value.Value; NotifyPropertyChanged("Date");}
        }
        [Display(Name = "LastPosting", ResourceType = typeof(CompanyDataCountClientText))]
        public new DateTime? LastPosting
        {
            get { return _LastPosting == DateTime.MinValue ? null : (DateTime?)_LastPosting; }
            set { _LastPosting = !value.HasValue ? DateTime.MinValue : value.Value; NotifyPropertyChanged("LastPosting");}
        }
        [Display(Name = "MaxJournal", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 MaxJournal { get { return _MaxJournal; } set { _MaxJournal = value; NotifyPropertyChanged("MaxJournal");} }
        [Display(Name = "GLTrans", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 GLTrans { get { return _GLTrans; } set { _GLTrans = value; NotifyPropertyChanged("GLTrans");} }
        [Display(Name = "DCAccount", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 DCAccount { get { return _DCAccount; } set { _DCAccount = value; NotifyPropertyChanged("DCAccount");} }
        [Display(Name = "DCTrans", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 DCTrans { get { return _DCTrans; } set { _DCTrans = value; NotifyPropertyChanged("DCTrans");} }
        [Display(Name = "Invoices", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 Invoices { get { return _Invoices; } set { _Invoices = value; NotifyPropertyChanged("Invoices");} }
        [Display(Name = "Inventory", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 Inventory { get { return _Inventory; } set { _Inventory = value; NotifyPropertyChanged("Inventory");} }
        [Display(Name = "InvTrans", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 InvTrans { get { return _InvTrans; } set { _InvTrans = value; NotifyPropertyChanged("InvTrans");} }
        [Display(Name = "Storage", ResourceType = typeof(CompanyDataCountClientText))]
        public new Int32 Storage { get { return _Storage; } set { _Storage = value; NotifyPropertyChanged("Storage");} }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The string passed must equal the property name exactly, or bound views will not refresh
        /// that column.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // The event stays null until some view subscribes, and this check avoids a
            // NullReferenceException when nothing is listening.
            if (PropertyChanged != null)
            {
                PropertyChanged (this, new System.ComponentModel.PropertyChangedEventArgs (propertyName));
            }
        }
    }

    /// <summary>
    /// As above, the Display captions bind to these property names, and the lookup keys differ from
    /// two of them.
    /// </summary>
    public class CompanyDocumentClientText
    {
        public static string DocumentUseFor { get { return Localization.lookup("CompanyDocumentUse"); } }
        public static string DocumentMimeType { get { return Localization.lookup("UserDocumentType"); } }
        public static string CompanyDocument { get { return Localization.lookup("UserDocFile"); } }
    }

    /// <summary>
    /// These captions label document layout settings. DocumentUseFor shares its lookup key with the
    /// CompanyDocumentClientText property of the same name.
    /// </summary>
    public class CompanyDocumentLayoutText
    {
        public static string Name { get { return Localization.lookup("Name"); } }
        public static string Default { get { return Localization.lookup("Default"); } }
        public static string DocumentUseFor { get { return Localization.lookup("CompanyDocumentUse"); } }
        public static string PageNumberPos { get { return Localization.lookup("PageNumberPos"); } }
        public static string Font { get { return Localization.lookup("Font"); } }
    }
}
