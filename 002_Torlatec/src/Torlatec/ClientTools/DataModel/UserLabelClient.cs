/*
 * Gives user-defined labels a sort order, localized captions and a bindable client wrapper.
 * LabelSort orders UserLabel records by label text, then language, then RowId. UserLabelClient
 * exposes the label fields with change notification and marks Label and Language together as its
 * key.
 */
using Torlatec.Common;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Non-generic comparer that casts both arguments to UserLabel, so any other type throws
    /// InvalidCastException. For example, "Fee" and "fee" compare equal at the first step, so the
    /// lower language number sorts first; if the languages also match, the lower RowId sorts first.
    /// </summary>
    public class LabelSort : IComparer
    {
        public int Compare(object _x, object _y)
        {
            UserLabel x = (UserLabel)_x, y = (UserLabel)_y;
            int n = string.Compare(x._Label, y._Label, System.StringComparison.CurrentCultureIgnoreCase);
            if (n != 0)
                return n;
            n = ((int)x._Language) - ((int)y._Language);
            if (n != 0)
                return n;
            return x.RowId - y.RowId;
        }
    }

    public class UserLabelText
    {
        public static string Label { get { return Torlatec.ClientTools.Localization.lookup("Label"); } }
        public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
    }

    /// <summary>
    /// Label and Language both carry [Key], so together they form the key of this record.
    /// </summary>
    [ClientTable(LabelKey = "Labels")]
    public class UserLabelClient : UserLabel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Limited to 30 characters, while Text allows up to 500.
        /// </summary>
        [StringLength(30)]
        [Display(Name = "Label", ResourceType = typeof(UserLabelText))]
        [Key]
        public new string Label { get { return _Label; } set { _Label = value; NotifyPropertyChanged("Label"); } }

        [StringLength(500)]
        [Display(Name = "Text", ResourceType = typeof(UserLabelText))]
        [Required]
        public new string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        /// <summary>
        /// The caption comes from UserClientText. Assigning null is ignored, and the list index is
        /// cast straight to Torlatec.Common.Language.
        /// </summary>
        [AppEnum(EnumName = "Language", MinSelectedIndex = 1)]
        [Display(Name = "Language", ResourceType = typeof(UserClientText))]
        [Key]
        public new string Language { get { return AppEnums.Language.ToString((int)_Language); } set { if (value == null) return; _Language = (Torlatec.Common.Language)AppEnums.Language.IndexOf(value); NotifyPropertyChanged("Language"); } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
