/*
 * Lets component lines of a production order raise PropertyChanged so bound views stay current.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side component line of a production order.
    /// </summary>
    [ClientTable(LabelKey = "ProductionLines")]
    public class ProductionOrderLineClient : ProductionOrderLine, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every change notification for the line passes through here, with the property name given
        /// as a string.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
