/*
 * Wraps the ledger account's key and name in properties that raise change notifications, with
 * labels taken from GLTableText.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side chart-of-accounts entry, keyed by Account.
    /// </summary>
    [ClientTable(LabelKey = "GLAccount")]
    public class GLAccountClient : GLAccount, INotifyPropertyChanged
    {
        /// <summary>
        /// Required key of at most 20 characters; the setter notifies on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        [StringLength(20), Display(Name = "Account", ResourceType = typeof(GLTableText)), Key, Required]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged("Account"); } }
        /// <summary>
        /// Limited to 80 characters and not required.
        /// </summary>
        [StringLength(80), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        /// <summary>
        /// Raised by NotifyPropertyChanged for bound views.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            // Does nothing when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
