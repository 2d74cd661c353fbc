using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side revenue/cost/VAT accounts of a debtor or creditor group per item group.
    /// </summary>
    [ClientTable(LabelKey = "DCGroupPosting")]
    public class DCGroupPostingClient : DCGroupPosting, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
