namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a employee group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class EmployeeGroupClient : Torlatec.DataModel.EmployeeGroup
    {
    }
}
