/*
 * Adds change notification to the project journal setup record and redeclares Journal with its
 * validation and label attributes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project journal setup, keyed by Journal.
    /// </summary>
    [ClientTable(LabelKey = "ProjectJournal")]
    public class ProjectJournalClient : PrJournal, INotifyPropertyChanged
    {
        /// <summary>
        /// Key and Required make Journal the mandatory identifying field, capped at 30 characters.
        /// Its label comes from the Journal property of BankImportFormatClientText.
        /// </summary>
        [StringLength(30), Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText)), Key, Required]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged("Journal"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
