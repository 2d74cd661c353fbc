/*
 * Makes the variant combination record raise PropertyChanged for data binding.
 */
using System.ComponentModel;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side allowed variant combination of a standard variant.
    /// </summary>
    [ClientTable(LabelKey = "InvStandardVariantCombi")]
    public class InvStandardVariantCombiClient : InvStandardVariantCombi, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass the exact property name, and bindings match it as a string, so a misspelled
        /// name stops that field from refreshing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
