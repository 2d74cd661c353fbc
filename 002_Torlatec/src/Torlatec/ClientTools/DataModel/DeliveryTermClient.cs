namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a delivery term. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class DeliveryTermClient : Torlatec.DataModel.DeliveryTerm
    {
    }
}
