using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side fixed asset, keyed by Asset.
    /// </summary>
    [ClientTable(LabelKey = "FAM")]
    public class FamClient : FAM, INotifyPropertyChanged
    {
        [StringLength(20), Display(Name = "Asset", ResourceType = typeof(GLTableText)), Key, Required]
        public string Asset { get { return _Asset; } set { _Asset = value; NotifyPropertyChanged("Asset"); } }
        [StringLength(60), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [ForeignKey(ForeignKeyTable = typeof(FAMGroup)), Display(Name = "Group", ResourceType = typeof(DCAccountText))]
        public string Group { get { return _Group; } set { _Group = value; NotifyPropertyChanged("Group"); } }
        [Display(Name = "PurchaseDate", ResourceType = typeof(GLTableText))]
        public DateTime PurchaseDate { get { return _PurchaseDate; } set { _PurchaseDate = value; NotifyPropertyChanged("PurchaseDate"); } }
        [Display(Name = "Blocked", ResourceType = typeof(InventoryText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged("Blocked"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields { get { return this; } }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
