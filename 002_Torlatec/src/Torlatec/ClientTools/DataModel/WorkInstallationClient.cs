using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side work/delivery installation, keyed by Code.
    /// </summary>
    [ClientTable(LabelKey = "WorkInstallations")]
    public class WorkInstallationClient : WorkInstallation, INotifyPropertyChanged
    {
        [StringLength(20), Display(Name = "Code", ResourceType = typeof(InventoryText)), Key, Required]
        public string Code { get { return _Code; } set { _Code = value; NotifyPropertyChanged("Code"); } }
        [StringLength(60), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [StringLength(40), Display(Name = "Address1", ResourceType = typeof(DCAccountText))]
        public string Address1 { get { return _Address1; } set { _Address1 = value; NotifyPropertyChanged("Address1"); } }
        [StringLength(12), Display(Name = "ZipCode", ResourceType = typeof(DCAccountText))]
        public string ZipCode { get { return _ZipCode; } set { _ZipCode = value; NotifyPropertyChanged("ZipCode"); } }
        [StringLength(30), Display(Name = "City", ResourceType = typeof(DCAccountText))]
        public string City { get { return _City; } set { _City = value; NotifyPropertyChanged("City"); } }
        [Display(Name = "Account", ResourceType = typeof(DCAccountText))]
        public string Account { get { return _DCAccount; } }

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
