/*
 * Makes a creditor transaction bindable by adding a PropertyChanged event that
 * NotifyPropertyChanged raises for a given property name, doing nothing when no handler is
 * attached.
 */
using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a creditor transaction.
    /// </summary>
    public class CreditorTransClient : Torlatec.DataModel.CreditorTrans, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
