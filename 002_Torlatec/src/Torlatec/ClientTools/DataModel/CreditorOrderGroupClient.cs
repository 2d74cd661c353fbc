namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a purchase order group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class CreditorOrderGroupClient : Torlatec.DataModel.CreditorOrderGroup
    {
    }
}
