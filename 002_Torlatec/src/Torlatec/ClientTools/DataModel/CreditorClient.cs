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
        [StringLength(20), Display(Name = "Account", ResourceType = typeof(DCAccountText)), Key, Required]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged("Account"); } }

        [StringLength(60), Display(Name = "Name", ResourceType = typeof(DCAccountText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }

        [StringLength(40), Display(Name = "Address1", ResourceType = typeof(DCAccountText))]
        public string Address1 { get { return _Address1; } set { _Address1 = value; NotifyPropertyChanged("Address1"); } }

        [StringLength(30), Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public string City { get { return _City; } set { _City = value; NotifyPropertyChanged("City"); } }

        [StringLength(12), Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public string ZipCode { get { return _ZipCode; } set { _ZipCode = value; NotifyPropertyChanged("ZipCode"); } }

        [ForeignKey(ForeignKeyTable = typeof(CreditorGroup)), Display(Name = "Group", ResourceType = typeof(DCAccountText))]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }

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
