/*
 * Lets project category charge records raise PropertyChanged, so bound views pick up changes when
 * NotifyPropertyChanged is called.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side cost/sales charge of one category on one project.
    /// </summary>
    [ClientTable(LabelKey = "ProjectCategory")]
    public class ProjectCategoryClient : ProjectCategory, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Skips raising when nothing has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
