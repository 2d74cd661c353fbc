using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side creditor payment format, keyed by Format. The bank-specific formats derive from it.
    /// </summary>
    [ClientTable(LabelKey = "CreditorPaymentFormats")]
    public class CreditorPaymentFormatClient : CreditorPaymentFormat, INotifyPropertyChanged, IdKey
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
