/*
 * Adds PropertyChanged to project category records, so grids and forms bound to them refresh
 * whenever NotifyPropertyChanged is called.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side project category, keyed by Number.
    /// </summary>
    [ClientTable(LabelKey = "PrCategory")]
    public class PrCategoryClient : PrCategory, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Skips raising when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
