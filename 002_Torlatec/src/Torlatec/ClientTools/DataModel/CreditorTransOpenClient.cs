using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of an open creditor transaction.
    /// </summary>
    public class CreditorTransOpenClient : Torlatec.DataModel.CreditorTransOpen, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
