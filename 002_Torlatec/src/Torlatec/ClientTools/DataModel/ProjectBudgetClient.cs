using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side budget header of a project.
    /// </summary>
    [ClientTable(LabelKey = "ProjectBudget")]
    public class ProjectBudgetClient : ProjectBudget, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public string Project { get { return _Project; } set { _Project = value; NotifyPropertyChanged("Project"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [ForeignKey(ForeignKeyTable = typeof(ProjectBudgetGroup)), Display(Name = "Group", ResourceType = typeof(DCAccountText))]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }
        [StringLength(80), Display(Name = "Comment", ResourceType = typeof(GLDailyJournalText))]
        public string Comment { get { return _Comment; } set { _Comment = value; NotifyPropertyChanged("Comment"); } }
        [Display(Name = "Current", ResourceType = typeof(ProjectTransClientText))]
        public bool Current { get { return _Current; } set { _Current = value; NotifyPropertyChanged("Current"); } }
        [Display(Name = "Blocked", ResourceType = typeof(InventoryText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged("Blocked"); } }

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
