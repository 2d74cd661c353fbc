/*
 * Gives payment term records PropertyChanged notification for data binding and marks them with the
 * TorlatecBaseEntity interface.
 */
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side payment term, keyed by Payment.
    /// </summary>
    [ClientTable(LabelKey = "PaymentTerms")]
    public class PaymentTermClient : PaymentTerm, INotifyPropertyChanged, TorlatecBaseEntity
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The event is raised only when a handler is attached; without one, the call does
            // nothing and throws nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
