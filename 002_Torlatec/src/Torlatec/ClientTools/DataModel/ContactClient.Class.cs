using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side contact person on a debtor, creditor or prospect, keyed by its row id.
    /// </summary>
    [ClientTable(LabelKey = "Contacts")]
    public class ContactClient : Contact, INotifyPropertyChanged, IdKey
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
