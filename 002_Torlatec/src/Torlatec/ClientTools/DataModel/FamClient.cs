/*
 * Adds change notification to the fixed asset record, with no extra properties.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side fixed asset, keyed by Asset.
    /// </summary>
    [ClientTable(LabelKey = "FAM")]
    public class FamClient : FAM, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by NotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // Does nothing when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
