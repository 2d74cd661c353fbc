namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a CRM campaign group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class CrmCampaignGroupClient : Torlatec.DataModel.CrmCampaignGroup
    {
    }
}
