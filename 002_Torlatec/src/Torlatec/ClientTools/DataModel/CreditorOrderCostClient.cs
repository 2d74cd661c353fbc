using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a purchase order cost.
    /// </summary>
    public class CreditorOrderCostClient : Torlatec.DataModel.CreditorOrderCost, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
