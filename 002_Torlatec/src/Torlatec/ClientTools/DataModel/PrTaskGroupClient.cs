namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a project task group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class PrTaskGroupClient : Torlatec.DataModel.PrTaskGroup
    {
    }
}
