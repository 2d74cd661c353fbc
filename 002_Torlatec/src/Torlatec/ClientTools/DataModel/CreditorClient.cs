/*
 * Binds a creditor account for editing: Account, Name and PriceList read and write inherited
 * backing fields and report each write through NotifyPropertyChanged, which raises PropertyChanged
 * only when a handler is attached.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side creditor (supplier) account, keyed by Account.
    /// </summary>
    [ClientTable(LabelKey = "Creditors")]
    public class CreditorClient : Creditor, INotifyPropertyChanged, IdKey, TorlatecBaseEntity
    {
        /// <summary>
        /// Account is the key, required and at most 20 characters; its setter notifies on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        [StringLength(20), Display(Name = "Account", ResourceType = typeof(DCAccountText)), Key, Required]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged("Account"); } }

        [StringLength(60), Display(Name = "Name", ResourceType = typeof(DCAccountText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        /// <summary>
        /// PriceList holds a key of a CreditorPriceList row, as its ForeignKey attribute states.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(CreditorPriceList)), Display(Name = "PriceList", ResourceType = typeof(DCAccountText))]
        public string PriceList { get { return _PriceList; } set { _PriceList = value; NotifyPropertyChanged("PriceList"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
