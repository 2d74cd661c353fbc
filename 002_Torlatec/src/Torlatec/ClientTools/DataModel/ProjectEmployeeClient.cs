/*
 * Adds change notification to project–employee links, so views bound to them refresh when
 * NotifyPropertyChanged is called.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side link between a project and an employee.
    /// </summary>
    [ClientTable(LabelKey = "ProjectEmployee")]
    public class ProjectEmployeeClient : ProjectEmployee, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Raising only happens when a handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
