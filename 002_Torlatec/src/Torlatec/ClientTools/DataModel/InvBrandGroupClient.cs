namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a item brand group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class InvBrandGroupClient : Torlatec.DataModel.InvBrandGroup
    {
    }
}
