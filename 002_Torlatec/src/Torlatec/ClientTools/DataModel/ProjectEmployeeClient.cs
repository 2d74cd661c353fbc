using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side link between a project and an employee.
    /// </summary>
    [ClientTable(LabelKey = "ProjectEmployee")]
    public class ProjectEmployeeClient : ProjectEmployee, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Project)), Display(Name = "Project", ResourceType = typeof(ProjectTransClientText)), Key]
        public string Project { get { return _Project; } set { _Project = value; NotifyPropertyChanged("Project"); } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Employee)), Display(Name = "Employee", ResourceType = typeof(ProjectTransClientText)), Key]
        public string Employee { get { return _Employee; } set { _Employee = value; NotifyPropertyChanged("Employee"); } }
        [Display(Name = "Name", ResourceType = typeof(EmployeeText)), NoSQL]
        public string EmployeeName { get { return ClientHelper.GetName(CompanyId, typeof(Torlatec.DataModel.Employee), _Employee); } }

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
