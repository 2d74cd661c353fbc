using System.ComponentModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Reservation of an item on an order line. Reservations are order line storage
    /// references; InvReservationSort compares them as DCOrderLineStorageRef.
    /// </summary>
    public class InvReservationClient : Torlatec.DataModel.DCOrderLineStorageRef, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
