/*
 * Lets project group records raise PropertyChanged so that bound grids and forms update.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project group, keyed by Group.
    /// </summary>
    [ClientTable(LabelKey = "ProjectGroup")]
    public class ProjectGroupClient : ProjectGroup, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Skips raising when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
