using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side payment term, keyed by Payment.
    /// </summary>
    [ClientTable(LabelKey = "PaymentTerms")]
    public class PaymentTermClient : PaymentTerm, INotifyPropertyChanged, TorlatecBaseEntity
    {
        [StringLength(20), Display(Name = "Payment", ResourceType = typeof(PaymentText)), Key, Required]
        public string Payment { get { return _Payment; } set { _Payment = value; NotifyPropertyChanged("Payment"); } }
        [StringLength(40), Display(Name = "Name", ResourceType = typeof(GLTableText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [Display(Name = "Days", ResourceType = typeof(PaymentText))]
        public int Days { get { return _Days; } set { _Days = value; NotifyPropertyChanged("Days"); } }
        [Display(Name = "CashDiscountPct", ResourceType = typeof(PaymentText))]
        public double CashDiscountPct { get { return _CashDiscountPct; } set { _CashDiscountPct = value; NotifyPropertyChanged("CashDiscountPct"); } }
        [Display(Name = "Default", ResourceType = typeof(PaymentText))]
        public bool Default { get { return _Default; } set { _Default = value; NotifyPropertyChanged("Default"); } }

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
