using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a debtor group.
    /// </summary>
    public class DebtorGroupClient : Torlatec.DataModel.DebtorGroup, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
