namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Bindable client view of a note group. PropertyChanged, NotifyPropertyChanged and the Number and
    /// Name properties come from DCOrderGroup.
    /// </summary>
    public class NoteGroupClient : Torlatec.DataModel.NoteGroup
    {
    }
}
