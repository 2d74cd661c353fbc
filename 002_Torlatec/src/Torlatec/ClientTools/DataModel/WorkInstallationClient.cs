/*
 * Adds change notification to a work installation record so bound views refresh when a property
 * name is reported through NotifyPropertyChanged.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side work/delivery installation, keyed by Code.
    /// </summary>
    [ClientTable(LabelKey = "WorkInstallations")]
    public class WorkInstallationClient : WorkInstallation, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscriber the event is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
