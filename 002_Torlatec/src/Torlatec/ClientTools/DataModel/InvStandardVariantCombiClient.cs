using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side allowed variant combination of a standard variant.
    /// </summary>
    [ClientTable(LabelKey = "InvStandardVariantCombi")]
    public class InvStandardVariantCombiClient : InvStandardVariantCombi, INotifyPropertyChanged
    {
        [ForeignKey(ForeignKeyTable = typeof(InvStandardVariant)), Display(Name = "StandardVariant", ResourceType = typeof(InventoryText))]
        public string StandardVariant { get { return _StandardVariant; } set { _StandardVariant = value; NotifyPropertyChanged("StandardVariant"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvVariant1))]
        public string Variant1 { get { return _Variant1; } set { _Variant1 = value; NotifyPropertyChanged("Variant1"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvVariant2))]
        public string Variant2 { get { return _Variant2; } set { _Variant2 = value; NotifyPropertyChanged("Variant2"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvVariant3))]
        public string Variant3 { get { return _Variant3; } set { _Variant3 = value; NotifyPropertyChanged("Variant3"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvVariant4))]
        public string Variant4 { get { return _Variant4; } set { _Variant4 = value; NotifyPropertyChanged("Variant4"); } }
        [ForeignKey(ForeignKeyTable = typeof(InvVariant5))]
        public string Variant5 { get { return _Variant5; } set { _Variant5 = value; NotifyPropertyChanged("Variant5"); } }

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
