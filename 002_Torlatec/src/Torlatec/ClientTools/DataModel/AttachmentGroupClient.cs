namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a attachment group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class AttachmentGroupClient : Torlatec.DataModel.AttachmentGroup
    {
    }
}
