/*
 * Adds change notification to the payroll category record; none of the inherited fields are
 * wrapped here.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side payroll category, keyed by Number.
    /// </summary>
    [ClientTable(LabelKey = "EmpPayrollCategory")]
    public class EmpPayrollCategoryClient : EmpPayrollCategory, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by NotifyPropertyChanged for bound views.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so the call does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
