namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a production order group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class ProductionOrderGroupClient : Torlatec.DataModel.ProductionOrderGroup
    {
    }
}
