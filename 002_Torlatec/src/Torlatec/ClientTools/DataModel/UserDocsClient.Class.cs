using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side attachment (document) on a record; the master link is the TableAddOnData table and row.
    /// </summary>
    [ClientTable(LabelKey = "Attachments")]
    public class UserDocsClient : TableAddOnData, INotifyPropertyChanged
    {
        [StringLength(60), Display(Name = "Text", ResourceType = typeof(UserDocsClientText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
