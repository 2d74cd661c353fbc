namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a CRM follow-up group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class CrmFollowUpGroupClient : Torlatec.DataModel.CrmFollowUpGroup
    {
    }
}
