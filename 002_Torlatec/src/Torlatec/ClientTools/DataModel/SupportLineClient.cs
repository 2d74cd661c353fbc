/*
 * Adds caption texts and a bindable wrapper for one line of a support conversation. Comment maps
 * onto the base _Text field, and display values are derived from the stored data.
 */
using System;
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;

namespace Torlatec.ClientTools.DataModel
{
    public class SupportLineClientText
    {
        public static string Comment { get { return Torlatec.ClientTools.Localization.lookup("Comment"); } }
        public static string Created { get { return Torlatec.ClientTools.Localization.lookup("Created"); } }
        public static string Answer { get { return Torlatec.ClientTools.Localization.lookup("Answer"); } }
        public static string AttachmentName { get { return Torlatec.ClientTools.Localization.lookup("AttachmentName"); } }
    }

    public class SupportLineClient : SupportLine, INotifyPropertyChanged
    {
        [StringLength(1000)]
        [Display(Name = nameof(Comment), ResourceType = typeof(SupportLineClientText))]
        public string Comment { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Comment"); } }
        [Display(Name = nameof(Created), ResourceType = typeof(SupportLineClientText))]
        public DateTime Created { get { return _Created.ToLocalTime(); } }
        /// <summary>
        /// UserName is a plain holder that the caller fills, and it does not notify.
        /// </summary>
        public string UserName { get; set; }
        public UserDocsClient UserDocData { get; set; }
        public string AttachmentName
        {
            get
            {
                // With no attached document the name is an empty string. Assigning UserDocData
                // raises no change event for this derived name.
                return UserDocData != null ? UserDocData.Text : string.Empty;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
