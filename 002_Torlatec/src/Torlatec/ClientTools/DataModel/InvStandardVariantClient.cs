/*
 * Adds PropertyChanged notification to the standard variant record so it can be used in data
 * binding.
 */
using System.ComponentModel;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side standard variant, keyed by Code.
    /// </summary>
    [ClientTable(LabelKey = "InvStandardVariant")]
    public class InvStandardVariantClient : InvStandardVariant, INotifyPropertyChanged, IdKey
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check makes notification a no-op
            // instead of a null dereference.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
