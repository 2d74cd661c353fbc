using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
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
        [StringLength(20), Display(Name = "Code", ResourceType = typeof(InventoryText)), Key, Required]
        public string Code { get { return _Code; } set { _Code = value; NotifyPropertyChanged("Code"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [Display(Name = "AllowAllCombinations", ResourceType = typeof(InventoryText))]
        public bool AllowAllCombinations { get { return _AllowAllCombinations; } set { _AllowAllCombinations = value; NotifyPropertyChanged("AllowAllCombinations"); } }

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
