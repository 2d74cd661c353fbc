using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a creditor layout group.
    /// </summary>
    public class CreditorLayoutGroupClient : Torlatec.DataModel.CreditorLayoutGroup, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
