namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a project budget group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class ProjectBudgetGroupClient : Torlatec.DataModel.ProjectBudgetGroup
    {
    }
}
