namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a shipment type. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class ShipmentTypeClient : Torlatec.DataModel.ShipmentType
    {
    }
}
