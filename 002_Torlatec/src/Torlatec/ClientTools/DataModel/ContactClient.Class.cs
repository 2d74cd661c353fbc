using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side contact person on a debtor, creditor or prospect, keyed by its row id.
    /// </summary>
    [ClientTable(LabelKey = "Contacts")]
    public class ContactClient : Contact, INotifyPropertyChanged, IdKey
    {
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [StringLength(60), Display(Name = "Email", ResourceType = typeof(EmployeeText))]
        public string Email { get { return _Email; } set { _Email = value; NotifyPropertyChanged("Email"); } }
        [StringLength(20), Display(Name = "Mobil", ResourceType = typeof(EmployeeText))]
        public string Mobil { get { return _Mobil; } set { _Mobil = value; NotifyPropertyChanged("Mobil"); } }
        [Display(Name = "Invoice", ResourceType = typeof(ContactClientText))]
        public bool Invoice { get { return _Invoice; } set { _Invoice = value; NotifyPropertyChanged("Invoice"); } }
        [Display(Name = "Confirmation", ResourceType = typeof(ContactClientText))]
        public bool Confirmation { get { return _Confirmation; } set { _Confirmation = value; NotifyPropertyChanged("Confirmation"); } }
        [Display(Name = "Offer", ResourceType = typeof(ContactClientText))]
        public bool Offer { get { return _Offer; } set { _Offer = value; NotifyPropertyChanged("Offer"); } }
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
