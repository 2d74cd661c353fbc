/*
 * Describes the entries of a user's menu for the client: their captions, an ordering by line
 * number, and a bindable wrapper around UserMenu. UserMenuLineSort orders entries by _LineNumber
 * and serves both non-generic and generic sorting. UserMenuClient exposes the menu fields with
 * change notification. Its two list-backed properties convert between display text and a byte
 * index into an AppEnums list, and they raise a change only when the index actually differs. The
 * plain setters raise one on every assignment.
 */
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Collections.Generic;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class UserMenuClientText
    {
        public static string ModuleNode { get { return Localization.lookup("ModuleNode"); } }
        public static string RibbonMenu { get { return Localization.lookup("RibbonMenu"); } }
        public static string ChildNode { get { return Localization.lookup("ChildNode"); } }
        public static string LineNumber { get { return Localization.lookup("LineNumber"); } }
        public static string Prompt { get { return Localization.lookup("Prompt"); } }
        public static string ControlType { get { return Localization.lookup("ControlType"); } }
        public static string Control { get { return Localization.lookup("Control"); } }
        public static string Argument { get { return Localization.lookup("Argument"); } }
        public static string Disable { get { return Localization.lookup("Disable"); } }
        public static string MenuId { get { return Localization.lookup("MenuId"); } }
        public static string CompanyId { get { return Localization.lookup("CompanyId"); } }
        public static string OpenNewWindow { get { return Localization.lookup("OpenNewWindow"); } }
        public static string Expanded { get { return Localization.lookup("Expanded"); } }

    }

    public class UserMenuLineSort : IComparer, IComparer<UserMenu>
    {
        public int Compare(object _x, object _y)
        {
            return Compare((UserMenu)_x, (UserMenu)_y);
        }

        public int Compare(UserMenu x, UserMenu y)
        {
            return x._LineNumber - y._LineNumber;
        }
    }

    public class UserMenuClient : UserMenu, System.ComponentModel.INotifyPropertyChanged
    {
        [AppEnum(EnumName = "Menus")]
        [Display(Name = "ModuleNode", ResourceType = typeof(UserMenuClientText))]
        public string ModuleNode { get { return AppEnums.Menus.ToString(_ModuleNode); } set { if (value == null) return; var n = (byte)AppEnums.Menus.IndexOf(value); if (n != _ModuleNode) { _ModuleNode = n; NotifyPropertyChanged("ModuleNode"); } } }

        /// <summary>
        /// Numeric view of the same _ModuleNode byte that ModuleNode shows as text. The value is
        /// cast to byte, and the change is raised under "Module" only.
        /// </summary>
        public int Module { get { return _ModuleNode; } set { _ModuleNode = (byte)value; NotifyPropertyChanged("Module"); } }

        [StringLength(50)]
        [Display(Name = "RibbonMenu", ResourceType = typeof(UserMenuClientText))]
        public string RibbonMenu { get { return _RibbonMenu; } set { _RibbonMenu = value; NotifyPropertyChanged("RibbonMenu"); } }
        [StringLength(50)]
        [Display(Name = "ChildNode", ResourceType = typeof(UserMenuClientText))]
        public string ChildNode { get { return _ChildNode; } set { _ChildNode = value; NotifyPropertyChanged("ChildNode"); } }

        [Display(Name = "LineNumber", ResourceType = typeof(UserMenuClientText))]
        public int LineNumber { get { return _LineNumber; } set { _LineNumber = value; NotifyPropertyChanged("LineNumber"); } }

        [StringLength(50)]
        [Display(Name = "Prompt", ResourceType = typeof(UserMenuClientText))]
        public string Prompt { get { return _Prompt; } set { _Prompt = value; NotifyPropertyChanged("Prompt"); } }

        /// <summary>
        /// Follows the same compare-before-notify pattern as ModuleNode, over AppEnums.ControlTypes
        /// and _ControlType.
        /// </summary>
        [AppEnum(EnumName = "ControlTypes")]
        [Display(Name = "ControlType", ResourceType = typeof(UserMenuClientText))]
        public string ControlType { get { return AppEnums.ControlTypes.ToString(_ControlType); } set { if (value == null) return; var n = (byte)AppEnums.ControlTypes.IndexOf(value); if (n != _ControlType) { _ControlType = n; NotifyPropertyChanged("ControlType"); } } }

        [StringLength(50)]
        [Display(Name = "Control", ResourceType = typeof(UserMenuClientText))]
        public string Control { get { return _Control; } set { _Control = value; NotifyPropertyChanged("Control"); } }

        /// <summary>
        /// Backed by _Args and allows up to 1000 characters, the longest text limit in this class.
        /// </summary>
        [StringLength(1000)]
        [Display(Name = "Argument", ResourceType = typeof(UserMenuClientText))]
        public string Argument { get { return _Args; } set { _Args = value; NotifyPropertyChanged("Argument"); } }

        [Display(Name = "Disable", ResourceType = typeof(UserMenuClientText))]
        public bool Disable { get { return _Disable; } set { _Disable = value; NotifyPropertyChanged("Disable"); } }

        [Display(Name = "MenuId", ResourceType = typeof(UserMenuClientText))]
        public byte MenuId { get { return _MenuId; } set { _MenuId = value; NotifyPropertyChanged("MenuId"); } }

        /// <summary>
        /// The caption reads as CompanyId, but the value is _OpenInCompanyId, which is separate
        /// from the record's own CompanyId.
        /// </summary>
        [Display(Name = "CompanyId", ResourceType = typeof(UserMenuClientText))]
        public int OpenInCompanyId { get { return _OpenInCompanyId; } set { _OpenInCompanyId = value; NotifyPropertyChanged("OpenInCompanyId"); } }

        [Display(Name = "OpenNewWindow", ResourceType = typeof(UserMenuClientText))]
        public bool OpenNewWindow { get { return _OpenNewWindow; } set { _OpenNewWindow = value; NotifyPropertyChanged("OpenNewWindow"); } }

        [Display(Name = "Expanded", ResourceType = typeof(UserMenuClientText))]
        public bool Expanded { get { return _Expanded; } set { _Expanded = value; NotifyPropertyChanged("Expanded"); } }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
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
        /// Resolves the record's own CompanyId through Global.CompanyRef on each read;
        /// OpenInCompanyId is not used here.
        /// </summary>
        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(CompanyId); } }
    }
}
