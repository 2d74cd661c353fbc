/*
 * Wraps a stored note so that edits to its text and creation time raise change notifications for
 * bound views, with captions taken from UserNotesClientText.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side note on a record. SetMaster links it to the record it belongs to.
    /// </summary>
    [ClientTable(LabelKey = "Notes")]
    public class UserNotesClient : UserNotes, INotifyPropertyChanged
    {
        /// <summary>
        /// The caption key is UserNote, not Text, so the column shows the note caption.
        /// </summary>
        [Display(Name = "UserNote", ResourceType = typeof(UserNotesClientText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }
        /// <summary>
        /// Created is captioned by the CreateDate key, the same key VouchersClientText reads.
        /// </summary>
        [Display(Name = "CreateDate", ResourceType = typeof(UserNotesClientText))]
        public DateTime Created { get { return _Created; } set { _Created = value; NotifyPropertyChanged("Created"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
