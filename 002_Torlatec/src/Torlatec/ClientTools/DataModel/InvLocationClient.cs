using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side stock location within a warehouse, keyed by Warehouse and Location.
    /// </summary>
    [ClientTable(LabelKey = "InvLocations")]
    public class InvLocationClient : InvLocation, INotifyPropertyChanged, IdKey
    {
        [StringLength(20), Display(Name = "Location", ResourceType = typeof(DCOrderText)), Key]
        public string Location { get { return _Location; } set { _Location = value; NotifyPropertyChanged("Location"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        /// <summary>
        /// Finds a location through its warehouse's location list (loaded on first use). Returns
        /// null when the warehouse or location is empty or not found.
        /// </summary>
        public static InvLocationClient Lookup(int CompanyId, string Warehouse, string Location)
        {
            if (string.IsNullOrEmpty(Warehouse) || string.IsNullOrEmpty(Location))
                return null;
            var wh = ClientHelper.GetRef(CompanyId, typeof(InvWarehouse), Warehouse) as InvWarehouse;
            return wh?.FindLocation(Location);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
