using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side employee rate for a payroll category, optionally limited to a project, item or period.
    /// </summary>
    [ClientTable(LabelKey = "EmpPayrollCategoryEmployee")]
    public class EmpPayrollCategoryEmployeeClient : EmpPayrollCategoryEmployee, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
