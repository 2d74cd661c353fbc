using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side posted journal entry (read only), identified by its row id.
    /// </summary>
    [ClientTable(LabelKey = "GLDailyJournalPosted")]
    public class GLDailyJournalPostedClient : GLDailyJournalPosted, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
