namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a work installation group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class WorkInstallationGroupClient : Torlatec.DataModel.WorkInstallationGroup
    {
    }
}
