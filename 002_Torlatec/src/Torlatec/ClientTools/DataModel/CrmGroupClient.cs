namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a CRM group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class CrmGroupClient : Torlatec.DataModel.CrmGroup
    {
    }
}
