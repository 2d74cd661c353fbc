/*
 * Adds change notification and the IdKey interface to the duty group record, with no extra
 * properties.
 */
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side duty group, keyed by DutyGroup.
    /// </summary>
    [ClientTable(LabelKey = "InvDutyGroup")]
    public class InvDutyGroupClient : InvDutyGroup, INotifyPropertyChanged, IdKey
    {
        /// <summary>
        /// Raised by NotifyPropertyChanged for bound views.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // A null event means no subscribers, so the call does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
