/*
 * Exposes one user's access record for a company to data-bound UI. CompanyUserAccessClient extends
 * CompanyUserAccess with properties over its backing fields, and each setter raises
 * PropertyChanged. It also adds read-only text columns computed from the _Rights value through
 * AccessLevel and AppEnums. Column captions come from Display attributes whose ResourceType points
 * at CompanyAccessClientText or at other text classes, each of which must offer a static string
 * property with the named key.
 */
using System;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.Common.User;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    #pragma warning disable 1591
    /// <summary>
    /// Display attributes read these static properties by name, so each property name here must
    /// match a Display Name that points at this type; renaming one breaks that caption.
    /// </summary>
    public class CompanyAccessClientText
    {
        public static string UserId
        {
            get { return Torlatec.ClientTools.Localization.lookup("UserId"); }
        }
        public static string UserName
        {
            get { return Torlatec.ClientTools.Localization.lookup("UserName"); }
        }
        public static string UserLoginId
        {
            get { return Torlatec.ClientTools.Localization.lookup("LoginId"); }
        }
        public static string UserRights
        {
            get { return Torlatec.ClientTools.Localization.lookup("UserRights"); }
        }
        public static string FixedProfiles
        {
            get { return Torlatec.ClientTools.Localization.lookup("FixedProfiles"); }
        }
        public static string Ledger
        {
            get { return Torlatec.ClientTools.Localization.lookup("Ledger"); }
        }
        public static string Tools
        {
            get { return Torlatec.ClientTools.Localization.lookup("Tools"); }
        }
        public static string Dashboard
        {
            get { return Torlatec.ClientTools.Localization.lookup("Dashboard"); }
        }
        public static string Menu
        {
            get { return Torlatec.ClientTools.Localization.lookup("Menu"); }
        }
        public static string ServerUser
        {
            get { return Torlatec.ClientTools.Localization.lookup("ServerUser"); }
        }
    }
    #pragma warning restore 1591

    [ClientTable(LabelKey = "UserRights", Backup = false)]
    public class CompanyUserAccessClient : CompanyUserAccess, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Exposes _Uid with no setter, so it raises no change notification and cannot be edited
        /// through binding.
        /// </summary>
        [Display(Name = "UserId", ResourceType = typeof(CompanyAccessClientText))]
        public int Userid { get { return _Uid; } }

        [Display(Name = "UserName", ResourceType = typeof(CompanyAccessClientText))]
        public string UserName
        {
            get { return _Name; }
            // Every assignment raises PropertyChanged, even when the new value equals the old one;
            // the name passed must equal the property name for bindings to refresh.
            set { 
                    _Name = value;
                    this.NotifyPropertyChanged("UserName");
                }
        }

        [Display(Name = "UserLoginId", ResourceType = typeof(CompanyAccessClientText))]
        public string UserLoginId
        { 
            get { return _LoginId; }
            set 
                {
                    _LoginId = value;
                    this.NotifyPropertyChanged("UserLoginId");
                }
        }

        /// <summary>
        /// Recomputed from _Rights by GenerateTaskString on every read; no member of this class
        /// raises a notification for it, so a bound view won't refresh it on its own.
        /// </summary>
        [Display(Name = "UserRights", ResourceType = typeof(CompanyAccessClientText))]
        public string UserTasks
        {
            get { return GenerateTaskString(); }
        }

        [Display(Name = "FixedProfiles", ResourceType = typeof(CompanyAccessClientText))]
        public string FixedProfile
        {
            // Maps _Rights to a fixed profile with AccessLevel.GetFixedProfile and turns its int
            // value into text through AppEnums.FixedProfiles; like UserTasks, it is never
            // notified.
            get { return AppEnums.FixedProfiles.ToString((int)AccessLevel.GetFixedProfile(_Rights)); }
        }

        [Display(Name = "Menu", ResourceType = typeof(CompanyAccessClientText))]
        public int Menu
        {
            get { return _Menu; }
            set
                {
                    // The int is narrowed to byte, which in the default unchecked context keeps
                    // only the low 8 bits: setting 300 stores 44, and reading back returns 44.
                    _Menu = (byte)value;
                    this.NotifyPropertyChanged("Menu");
                }
        }

        [Display(Name = "Ledger", ResourceType = typeof(CompanyAccessClientText))]
        public bool Ledger
        {
            get { return _Ledger; }
            set
            {
                _Ledger = value;
                this.NotifyPropertyChanged("Ledger");
            }
        }

        /// <summary>
        /// The caption comes from the Debtor property of ProjectTransClientText, not from
        /// CompanyAccessClientText; several properties below borrow captions from other text
        /// classes the same way, so those classes must keep matching static properties.
        /// </summary>
        [Display(Name = "Debtor", ResourceType = typeof(ProjectTransClientText))]
        public bool Debtor
        {
            get { return _Debtor; }
            set
            {
                _Debtor = value;
                this.NotifyPropertyChanged("Debtor");
            }
        }

        [Display(Name = "Creditor", ResourceType = typeof(EmployeePriceText))]
        public bool Creditor
        {
            get { return _Creditor; }
            set
            {
                _Creditor = value;
                this.NotifyPropertyChanged("Creditor");
            }
        }

        [Display(Name = "Inventory", ResourceType = typeof(CompanyDataCountClientText))]
        public bool Inventory
        {
            get { return _Inventory; }
            set
            {
                _Inventory = value;
                this.NotifyPropertyChanged("Inventory");
            }
        }

        [Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public bool Project
        {
            get { return _Project; }
            set
            {
                _Project = value;
                this.NotifyPropertyChanged("Project");
            }
        }

        [Display(Name = "Company", ResourceType = typeof(SubscriptionInvoiceLineClientText))]
        public bool Company
        {
            get { return _Company; }
            set
            {
                _Company = value;
                this.NotifyPropertyChanged("Company");
            }
        }

        [Display(Name= "Tools", ResourceType = typeof(CompanyAccessClientText))]
        public bool Tools
        {
            get { return _Tools; }
            set
            {
                _Tools = value;
                this.NotifyPropertyChanged("Tools");
            }
        }

        [Display(Name = "Crm", ResourceType = typeof(SubscriptionClientText))]
        public bool Crm
        {
            get { return _Crm; }
            set
            {
                _Crm = value;
                this.NotifyPropertyChanged("Crm");
            }
        }

        [Display(Name = "Dashboard", ResourceType = typeof(CompanyAccessClientText))]
        public bool Dashboard
        {
            get { return _Dashboard; }
            set
            {
                _Dashboard = value;
                this.NotifyPropertyChanged("Dashboard");
            }
        }
        [Display(Name = "ServerUser", ResourceType = typeof(CompanyAccessClientText))]
        public bool ServerUser
        {
            get { return _ServerUser; }
        }

        /// <summary>
        /// Casts the stored _Role to UserRoles without a range check; a number with no named member
        /// still yields that raw enum value.
        /// </summary>
        [Display(Name = "Role", ResourceType = typeof(UserClientText))]
        public UserRoles Role
        {
            get { return (UserRoles)_Role; }
        }

        /// <summary>
        /// Appends one Name=Permission; pair for each CompanyTasks value, in the order
        /// Enum.GetValues returns them (sorted by underlying value), reading each permission from
        /// _Rights with AccessLevel.Get; with two tasks the result looks like "A=X;B=Y;", ending in
        /// a semicolon unless the enum is empty.
        /// </summary>
        public string GenerateTaskString()
        {
            var sb = StringBuilderReuse.Create();
            foreach (CompanyTasks task in Enum.GetValues(typeof(CompanyTasks)))
            {
                sb.Append(AppEnums.CompanyTasks.ToString((int)task));
                sb.Append('=');
                sb.Append(AppEnums.CompanyPermissions.ToString((int)AccessLevel.Get(_Rights, task)));
                sb.Append(';');
            }
            return sb.ToStringAndRelease();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the call does nothing; the method is
            // public, so outside code can raise a change for any name.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
