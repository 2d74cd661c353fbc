/*
 * Makes a creditor price bindable by adding a PropertyChanged event that NotifyPropertyChanged
 * raises for a given property name, doing nothing when no handler is attached.
 */
using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a creditor price.
    /// </summary>
    public class CreditorPriceClient : Torlatec.DataModel.CreditorPrice, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
