/*
 * Wraps user profile records for client binding: profiles, per-control rights lines, and
 * profile-to-user assignments. Each class derives from a Torlatec.DataModel base type, reads and
 * writes the inherited backing fields, and raises PropertyChanged from every setter so bound views
 * refresh. Display captions resolve through UserProfileText. ProfileRef resolves the owning
 * profile through ClientHelper from CompanyId and the stored profile key, and CompanyRef resolves
 * the company through Global.
 */
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Display(ResourceType = typeof(UserProfileText)) reads these public static properties by the
    /// Name given in the attribute. Each getter calls Localization.lookup on every read, with no
    /// caching. Rights maps to the lookup key "UserRights", not "Rights".
    /// </summary>
    public class UserProfileText
    {
        public static string Profile { get { return Localization.lookup("Profile"); } }
        public static string Name { get { return Localization.lookup("Name"); } }
        public static string Controlid { get { return Localization.lookup("Controlid"); } }
        public static string Rights { get { return Localization.lookup("UserRights"); } }
        public static string ExcludeList { get { return Localization.lookup("ExcludeList"); } }
        public static string Disable { get { return Localization.lookup("Disable"); } }
        public static string UserName { get { return Localization.lookup("UserName"); } }
        public static string LoginId { get { return Localization.lookup("LoginId"); } }
        public static string UserId { get { return Localization.lookup("UserId"); } }
        public static string Text { get { return Localization.lookup("Text"); } }
    }

    /// <summary>
    /// Only LabelKey is set, so the ClientTableAttribute constructor leaves every permission flag
    /// and Backup true.
    /// </summary>
    [ClientTable(LabelKey = "Profiles")]
    public class UserProfileClient : Torlatec.DataModel.UserProfile, INotifyPropertyChanged
    {
        [Display(Name = "Profile", ResourceType = typeof(UserProfileText)), Key]
        public string Profile
        {
            get { return _Profile; }
            set { _Profile = value; NotifyPropertyChanged("Profile"); }
        }

        [Display(Name = "Name", ResourceType = typeof(UserProfileText))]
        [Required()]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        [Display(Name = "ExcludeList", ResourceType = typeof(UserProfileText))]
        public bool ExcludeList { get { return _ExcludeList; } set { _ExcludeList = value; NotifyPropertyChanged("ExcludeList"); } }

        [Display(Name = "Disable", ResourceType = typeof(UserProfileText))]
        public bool Disable { get { return _Disable; } set { _Disable = value; NotifyPropertyChanged("Disable"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the instance itself typed as object, so anything reading through
        /// CalculatedFields sees this object's own properties.
        /// </summary>
        public object CalculatedFields
        {
            get { return this; }
        }

        /// <summary>
        /// Recomputed through Global.CompanyRef on each read. Nothing in this class raises a
        /// notification for CompanyRef, so bound views do not learn of a CompanyId change.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

    [ClientTable(LabelKey = "ProfileLines")]
    public class UserProfileControlClient : Torlatec.DataModel.UserProfileControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Profile and Controlid are both marked Key, so together they identify a line. The foreign
        /// key names the UserProfile base type rather than the client wrapper.
        /// </summary>
        [Display(Name = "Profile", ResourceType = typeof(UserProfileText)), Key, ForeignKey(ForeignKeyTable = typeof(UserProfile))]
        public string Profile
        {
            get { return _Profile; }
            set { _Profile = value; NotifyPropertyChanged("Profile"); }
        }

        [Display(Name = "Controlid", ResourceType = typeof(UserProfileText)), Key]
        public int Controlid
        {
            get { return _Controlid; }
            // Besides Controlid, the setter raises notifications for ControlName and
            // ControlHeader, so bindings on those names re-read when the control id changes.
            set { _Controlid = value; NotifyPropertyChanged("Controlid"); NotifyPropertyChanged("ControlName"); NotifyPropertyChanged("ControlHeader"); }
        }

        [Display(Name = "Rights", ResourceType = typeof(UserProfileText))]
        public byte Rights { get { return _Rights; } set { _Rights = value; NotifyPropertyChanged("Rights"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [Reporting]
        public UserProfileClient ProfileRef { get { return ClientHelper.GetRefClient<UserProfileClient>(CompanyId, typeof(Torlatec.DataModel.UserProfile), _Profile); } }

        public object CalculatedFields
        {
            get { return this; }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }


    [ClientTable(LabelKey = "UserProfiles")]
    public class UserProfileUserClient : Torlatec.DataModel.UserProfileUser, INotifyPropertyChanged
    {
        /// <summary>
        /// Profile together with Uid forms the key, pairing one profile with one user.
        /// </summary>
        [Display(Name = "Profile", ResourceType = typeof(UserProfileText)), Key, ForeignKey(ForeignKeyTable = typeof(UserProfile))]
        public string Profile
        {
            get { return _Profile; }
            set { _Profile = value; NotifyPropertyChanged("Profile"); }
        }

        [Display(Name = "UserId", ResourceType = typeof(UserProfileText)), Key]
        public int Uid { get { return _Uid; } set { _Uid = value; NotifyPropertyChanged("Uid"); } }

        [Display(Name = "UserName", ResourceType = typeof(UserProfileText))]
        public string UserName { get { return _UserName; } set { _UserName = value; NotifyPropertyChanged("UserName"); } }

        [Display(Name = "LoginId", ResourceType = typeof(UserProfileText))]
        public string LoginId { get { return _LoginId; } set { _LoginId = value; NotifyPropertyChanged("LoginId"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Resolves the profile the same way as UserProfileControlClient.ProfileRef, from CompanyId
        /// and _Profile.
        /// </summary>
        [Reporting]
        public UserProfileClient ProfileRef { get { return ClientHelper.GetRefClient<UserProfileClient>(CompanyId, typeof(Torlatec.DataModel.UserProfile), _Profile); } }

        public object CalculatedFields
        {
            get { return this; }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }

}
