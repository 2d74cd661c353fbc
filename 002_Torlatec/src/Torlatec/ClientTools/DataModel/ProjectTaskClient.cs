using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project task, a child of its project and keyed by Task.
    /// </summary>
    [ClientTable(LabelKey = "ProjectTasks")]
    public class ProjectTaskClient : ProjectTask, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText))]
        public string Project { get { return _Project; } set { _Project = value; NotifyPropertyChanged("Project"); } }
        [StringLength(20), Display(Name = "Task", ResourceType = typeof(ProjectTransClientText)), Key]
        public string Task { get { return _Task; } set { _Task = value; NotifyPropertyChanged("Task"); } }
        [StringLength(60), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText))]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }
        [Display(Name = "StartDate", ResourceType = typeof(ProjectTransClientText))]
        public DateTime StartDate { get { return _StartDate; } set { _StartDate = value; NotifyPropertyChanged("StartDate"); } }
        [Display(Name = "EndDate", ResourceType = typeof(ProjectTransClientText))]
        public DateTime EndDate { get { return _EndDate; } set { _EndDate = value; NotifyPropertyChanged("EndDate"); } }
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
