/*
 * Supplies localized captions and a bindable client view of a user record. UserClientText turns
 * caption keys into text by calling Localization.lookup each time a property is read, sometimes
 * joining two lookups with a space. The Display attributes on UserClient name those static
 * properties, so a caption follows the current language. UserClient wraps the underscore fields of
 * Torlatec.DataModel.User and hides the base members with new. Its wrapping setters store the
 * value and then raise PropertyChanged. The reseller and company references are resolved from
 * CompanyId on every read rather than stored.
 */
using System;
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Display attributes with ResourceType = typeof(UserClientText) find the caption through a
    /// public static property whose name equals Display.Name, so renaming a property here breaks
    /// every attribute that names it. The lookup keys often differ from the property names; for
    /// example, Status reads "UserStatus" and Phone reads "PhoneNo".
    /// </summary>
    public class UserClientText
    {
        public static string UserId { get { return Torlatec.ClientTools.Localization.lookup("UserId"); } }
        public static string PartnerId { get { return Torlatec.ClientTools.Localization.lookup("PartnerId"); } }
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string LoginId { get { return Torlatec.ClientTools.Localization.lookup("LoginId"); } }
        public static string Email { get { return Torlatec.ClientTools.Localization.lookup("Email"); } }
        public static string Status { get { return Torlatec.ClientTools.Localization.lookup("UserStatus"); } }
        public static string Role { get { return Torlatec.ClientTools.Localization.lookup("Role"); } }
        public static string Created { get { return Torlatec.ClientTools.Localization.lookup("UserCreated"); } }
        public static string Nationality { get { return Torlatec.ClientTools.Localization.lookup("NationalityKey"); } }
        public static string CountryCode { get { return Torlatec.ClientTools.Localization.lookup("CountryCode"); } }
        public static string Phone { get { return Torlatec.ClientTools.Localization.lookup("PhoneNo"); } }
        public static string Language { get { return Torlatec.ClientTools.Localization.lookup("Language"); } }
        public static string Theme { get { return Torlatec.ClientTools.Localization.lookup("Theme"); } }
        public static string AutoDropDown { get { return Torlatec.ClientTools.Localization.lookup("AutoDropDown"); } }
        public static string Contact { get { return Torlatec.ClientTools.Localization.lookup("Contact"); } }
        public static string Description { get { return Torlatec.ClientTools.Localization.lookup("Description"); } }
        public static string ClosePageOnEsc { get { return Torlatec.ClientTools.Localization.lookup("ClosePageOnEsc"); } }
        public static string MultiplyLogin { get { return Torlatec.ClientTools.Localization.lookup("MultiplyLogin"); } }
        /// <summary>
        /// Built from two lookups, so "Operation" and "Name" are translated separately and joined
        /// with a space rather than read as one key.
        /// </summary>
        public static string OperationName { get { return Localization.lookup("Operation") + " " + Localization.lookup("Name"); } }
        public static string Company { get { return Torlatec.ClientTools.Localization.lookup("Company"); } }
        public static string BelongsTo { get { return Torlatec.ClientTools.Localization.lookup("BelongsTo"); } }
        public static string AllowMathExpression { get { return Localization.lookup("FormulaCalculation"); } }
        public static string CreatedBy { get { return Localization.lookup("CreatedBy"); } }
        public static string UpdatedBy { get { return Localization.lookup("UpdatedBy"); } }
        public static string ShowOnWeb { get { return Localization.lookup("ShowOnWeb"); } }
        public static string AutoSave { get { return Localization.lookup("AutoSave"); } }
        public static string ServerUser { get { return Localization.lookup("ServerUser"); } }
        public static string ColumnFilter { get { return Localization.lookup("FilterByField"); } }
        public static string Delay { get { return Localization.lookup("Delay"); } }
        public static string Delayed { get { return Localization.lookup("Delayed"); } }
        public static string UnlimitedSpeed { get { return Localization.lookup("UnlimitedSpeed"); } }
        public static string UserType { get { return Localization.lookup("UserType"); } }
        public static string Category { get { return Localization.lookup("CategoryGrouping"); } }
        public static string DefaultCompany { get { return Localization.lookup("DefaultCompany"); } }
        public static string DefaultPrinter { get { return Localization.lookup("Default") + " " + Localization.lookup("Printer"); } }
        public static string DefaultPath { get { return Localization.lookup("Default") + " " + Localization.lookup("Path"); } }
        public static string AppDocPath { get { return Localization.lookup("Document") + " " + Localization.lookup("Path"); } }
        public static string ShowGridLines { get { return Localization.lookup("ShowGridLines"); } }
        public static string ConfirmDelete { get { return Localization.lookup("Delete") + " " + Localization.lookup("Confirmation"); } }
        public static string UseDefaultBrowser { get { return Localization.lookup("UseDefaultBrowser"); } }
        public static string SendInvoice { get { return Localization.lookup("Sendinvoicebyemail"); } }
    }

    /// <summary>
    /// Adds change notification and Display metadata on top of User. The new properties hide base
    /// members rather than override them, so code that holds a plain User reference reaches the
    /// base members, not these.
    /// </summary>
    public class UserClient : Torlatec.DataModel.User, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Read-only, like PartnerId below; it exposes the base Uid under the name Userid.
        /// </summary>
        [Display(Name = "UserId", ResourceType = typeof(UserClientText))]
        public int Userid { get { return Uid; } }

        [Display(Name = "PartnerId", ResourceType = typeof(UserClientText))]
        public int PartnerId { get { return Pid; } }

        [Display(Name = "Name", ResourceType = typeof(UserClientText))]
        [Required]
        public new string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        /// <summary>
        /// LoginId is the only member of this class marked [Key], and it is also required.
        /// </summary>
        [Display(Name = "LoginId", ResourceType = typeof(UserClientText))]
        [Key]
        [Required]
        public new string LoginId { get { return _LoginId; } set { _LoginId = value; NotifyPropertyChanged("LoginId"); } }

        [Display(Name = "Email", ResourceType = typeof(UserClientText))]
        [Required]
        public new string Email { get { return _Email; } set { _Email = value; NotifyPropertyChanged("Email"); } }

        /// <summary>
        /// The status is held as a byte in _Status; the setter casts the enum down to byte and the
        /// getter casts it back to UserStatus.
        /// </summary>
        [Display(Name = "Status", ResourceType = typeof(UserClientText))]
        public new Torlatec.Common.User.UserStatus Status { get { return (Torlatec.Common.User.UserStatus)_Status; } set { _Status = (byte)value; NotifyPropertyChanged("Status"); } }


        [Display(Name = "BelongsTo", ResourceType = typeof(UserClientText))]
        public new int Belongs2Pid { get { return _Belongs2Pid; } set { _Belongs2Pid = value; NotifyPropertyChanged("BelongsTo"); } }

        /// <summary>
        /// The caption comes from SubscriptionClientText, not UserClientText. The name is fetched
        /// through ClientHelper on every read, using this record's CompanyId and the reseller id in
        /// _Belongs2Pid.
        /// </summary>
        [Display(Name = "ResellerName", ResourceType = typeof(SubscriptionClientText))]
        public string ResellerName
        {
            get
            {
                return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Reseller), _Belongs2Pid);
            }
        }
        [Display(Name = "Company", ResourceType = typeof(UserClientText))]
        public new string Company { get { return _CompanyName; } set { _CompanyName = value; NotifyPropertyChanged("Company"); } }

        [Display(Name = "Role", ResourceType = typeof(UserClientText))]
        public new Torlatec.Common.User.UserRoles Role { get { return (Torlatec.Common.User.UserRoles)_Role; } set { _Role = (byte)value; NotifyPropertyChanged("Role"); } }

        [Display(Name = "Created", ResourceType = typeof(UserClientText))]
        public new DateTime Created { get { return _Created; } set { _Created = value; NotifyPropertyChanged("Created"); } }


        [Display(Name = "Nationality", ResourceType = typeof(UserClientText))]
        [Required]
        public new Torlatec.Common.CountryCode Nationality { get { return _Nationality; } set { _Nationality = value; NotifyPropertyChanged("Nationality"); } }


        /// <summary>
        /// Zero stands for no value here: the getter turns a stored 0 into null and the setter
        /// stores null as 0, so assigning 0 also reads back as null.
        /// </summary>
        [Display(Name = "CountryCode", ResourceType = typeof(UserClientText))]
        public new short? CountryCode { get { return _CountryCode == 0 ? null : (short?)_CountryCode; } set { _CountryCode = value.HasValue ? value.Value : (short)0; NotifyPropertyChanged("CountryCode"); } }

        /// <summary>
        /// Uses the same zero-as-null mapping as CountryCode: Phone = null stores 0, and a stored 0
        /// reads back as null.
        /// </summary>
        [Display(Name = "Phone", ResourceType = typeof(UserClientText))]
        public new long? Phone { get { return _Phone == 0 ? null : (long?)_Phone; } set { _Phone = value.HasValue ? value.Value : (long)0; NotifyPropertyChanged("Phone"); } }

        [Display(Name = "AutoDropDown", ResourceType = typeof(UserClientText))]
        public new bool AutoDropDown { get { return _AutoDropDown; } set { _AutoDropDown = value; NotifyPropertyChanged("AutoDropDown"); } }

        [Display(Name = "ClosePageOnEsc", ResourceType = typeof(UserClientText))]
        public new bool ClosePageOnEsc { get { return _ClosePageOnEsc; } set { _ClosePageOnEsc = value; NotifyPropertyChanged("ClosePageOnEsc"); } }

        [Display(Name = "AutoSave", ResourceType = typeof(UserClientText))]
        public new bool AutoSave { get { return _AutoSave; } set { _AutoSave = value; NotifyPropertyChanged("AutoSave"); } }

        [Display(Name = "MultiplyLogin", ResourceType = typeof(UserClientText))]
        public new bool MultiplyLogin { get { return _MultiplyLogin; } set { _MultiplyLogin = value; NotifyPropertyChanged("MultiplyLogin"); } }

        [Display(Name = "AllowMathExpression", ResourceType = typeof(UserClientText))]
        public new bool AllowMathExpression { get { return _AllowMathExpression; } set { _AllowMathExpression = value; NotifyPropertyChanged("AllowMathExpression"); } }


        /// <summary>
        /// Shows the entry at index _Language in the AppEnums.Language list. The setter ignores
        /// null, stores the list index of the given text as a byte, and raises the change as
        /// "Language".
        /// </summary>
        [AppEnum(EnumName = "Language")]
        [Display(Name = "Language", ResourceType = typeof(UserClientText))]
        public string UserLanguage { get { return AppEnums.Language.ToString(_Language); } set { if (value == null) return; _Language = (byte)AppEnums.Language.IndexOf(value); NotifyPropertyChanged("Language"); } }

        /// <summary>
        /// Uses the same list mapping as UserLanguage, against AppEnums.Theme and _Theme.
        /// </summary>
        [AppEnum(EnumName = "Theme")]
        [Display(Name = "Theme", ResourceType = typeof(UserClientText))]
        public string Theme { get { return AppEnums.Theme.ToString(_Theme); } set { if (value == null) return; _Theme = (byte)AppEnums.Theme.IndexOf(value); NotifyPropertyChanged("Theme"); } }


        /// <summary>
        /// Read-only in this class, like Delayed and DefaultCompany, which also have no setters
        /// here.
        /// </summary>
        [Display(Name = "CreatedBy", ResourceType = typeof(UserClientText))]
        public new int CreatedBy { get { return _CreatedBy; } }

        [Display(Name = "ColumnFilter", ResourceType = typeof(UserClientText))]
        public new bool ColumnFilter { get { return _ColumnFilter; } set { _ColumnFilter = value; NotifyPropertyChanged("ColumnFilter"); } }

        [Display(Name = "DefaultPrinter", ResourceType = typeof(UserClientText))]
        public new string Printer { get { return _Printer; } set { _Printer = value; NotifyPropertyChanged("Printer"); } }

        [Display(Name = "DefaultPath", ResourceType = typeof(UserClientText))]
        public new string StoragePath { get { return _StoragePath; } set { _StoragePath = value; NotifyPropertyChanged("StoragePath"); } }

        [Display(Name = "AppDocPath", ResourceType = typeof(UserClientText))]
        public new string AppDocPath { get { return _AppDocPath; } set { _AppDocPath = value; NotifyPropertyChanged("AppDocPath"); } }

        [Display(Name = "Delay", ResourceType = typeof(UserClientText))]
        public new bool Delay { get { return _Delay; } set { _Delay = value; NotifyPropertyChanged("Delay"); } }

        [Display(Name = "UnlimitedSpeed", ResourceType = typeof(UserClientText))]
        public new bool UnlimitedSpeed { get { return _UnlimitedSpeed; } set { _UnlimitedSpeed = value; NotifyPropertyChanged("UnlimitedSpeed"); } }

        [Display(Name = "ShowGridLines", ResourceType = typeof(UserClientText))]
        public new bool ShowGridLines { get { return _ShowGridLines; } set { _ShowGridLines = value; NotifyPropertyChanged("ShowGridLines"); } }

        /// <summary>
        /// The list index is cast straight to Torlatec.Common.UserType, so the AppEnums.UserType
        /// order must match the enum values.
        /// </summary>
        [AppEnum(EnumName = "UserType")]
        [Display(Name = "UserType", ResourceType = typeof(UserClientText))]
        public new string UserType { get { return AppEnums.UserType.ToString((int)_UserType); } set { if (value == null) return; _UserType = (Torlatec.Common.UserType)AppEnums.UserType.IndexOf(value); NotifyPropertyChanged("UserType"); } }

        /// <summary>
        /// Read-only view of _DelayUser; the Delay flag above is a separate field, _Delay.
        /// </summary>
        [Display(Name = "Delayed", ResourceType = typeof(UserClientText))]
        public int Delayed { get { return _DelayUser; } }

        [Display(Name = "ConfirmDelete", ResourceType = typeof(UserClientText))]
        public new bool ConfirmDelete { get { return _ConfirmDelete; } set { _ConfirmDelete = value; NotifyPropertyChanged("ConfirmDelete"); } }

        [Display(Name = "UseDefaultBrowser", ResourceType = typeof(UserClientText))]
        public new bool UseDefaultBrowser { get { return _UseDefaultBrowser; } set { _UseDefaultBrowser = value; NotifyPropertyChanged("UseDefaultBrowser"); } }

        [Display(Name = "DefaultCompany", ResourceType = typeof(UserClientText))]
        public new int DefaultCompany { get { return _DefaultCompany; } }


        /// <summary>
        /// Resolves the ResellerClient through ClientHelper on every read, using the same company
        /// and reseller id as ResellerName.
        /// </summary>
        [Reporting]
        public ResellerClient Belongs2Ref { get { return ClientHelper.GetRefClient<ResellerClient>(CompanyId, typeof(Torlatec.DataModel.Reseller), _Belongs2Pid); } }

        public System.Collections.Generic.IEnumerable<UserNotesClient> Notes { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name. The null check skips the call when nothing
        /// is subscribed, because invoking a null event would throw.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns the instance itself rather than a separate object.
        /// </summary>
        public object CalculatedFields { get { return this; } }

        /// <summary>
        /// Looked up through Global.CompanyRef from CompanyId on each read; nothing is cached in
        /// this class.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef
        {
            get
            {
                return (Global.CompanyRef(CompanyId));
            }
        }
    }
}
