using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Shared bindable part of posted debtor/creditor invoices. The subclasses set __DCType() and BaseEntityType() and add the account side.
    /// </summary>
    public abstract class DCInvoiceClient : DCInvoice, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
