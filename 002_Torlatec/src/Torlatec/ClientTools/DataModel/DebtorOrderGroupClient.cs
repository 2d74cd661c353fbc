namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a sales order group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class DebtorOrderGroupClient : Torlatec.DataModel.DebtorOrderGroup
    {
    }
}
