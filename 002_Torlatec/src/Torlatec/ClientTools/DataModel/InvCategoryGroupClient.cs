namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a item category group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class InvCategoryGroupClient : Torlatec.DataModel.InvCategoryGroup
    {
    }
}
