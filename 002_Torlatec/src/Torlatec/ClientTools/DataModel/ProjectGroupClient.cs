using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project group, keyed by Group.
    /// </summary>
    [ClientTable(LabelKey = "ProjectGroup")]
    public class ProjectGroupClient : ProjectGroup, INotifyPropertyChanged
    {
        [StringLength(20), Display(Name = "Group", ResourceType = typeof(ProjectText)), Key, Required]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(ProjectText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
