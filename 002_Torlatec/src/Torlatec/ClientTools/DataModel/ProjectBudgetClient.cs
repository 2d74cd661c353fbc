/*
 * Adds PropertyChanged notification to the project budget header so bound screens refresh on
 * change.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side budget header of a project.
    /// </summary>
    [ClientTable(LabelKey = "ProjectBudget")]
    public class ProjectBudgetClient : ProjectBudget, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscriber attached, the check turns the call into a no-op.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
