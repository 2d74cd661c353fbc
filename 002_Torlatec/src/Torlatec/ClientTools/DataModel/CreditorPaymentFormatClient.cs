using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side creditor payment format, keyed by Format. The bank-specific formats derive from it.
    /// </summary>
    [ClientTable(LabelKey = "CreditorPaymentFormats")]
    public class CreditorPaymentFormatClient : CreditorPaymentFormat, INotifyPropertyChanged, IdKey
    {
        [StringLength(10), Display(Name = "Format", ResourceType = typeof(PaymentFormatText)), Key, Required]
        public string Format { get { return _Format; } set { _Format = value; NotifyPropertyChanged("Format"); } }
        [StringLength(30), Display(Name = "Name", ResourceType = typeof(PaymentFormatText))]
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        [Display(Name = "IsDefault", ResourceType = typeof(DCGroupText))]
        public bool IsDefault { get { return _Default; } set { _Default = value; NotifyPropertyChanged("IsDefault"); } }
        [ForeignKey(ForeignKeyTable = typeof(BankStatement)), Display(Name = "BankAccount", ResourceType = typeof(PaymentFormatText))]
        public string BankAccount { get { return _BankAccount; } set { _BankAccount = value; NotifyPropertyChanged("BankAccount"); } }
        [ForeignKey(ForeignKeyTable = typeof(GLDailyJournal)), Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText))]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged("Journal"); } }
        [StringLength(40), Display(Name = "Message", ResourceType = typeof(PaymentFormatText))]
        public string Message { get { return _Message; } set { _Message = value; NotifyPropertyChanged("Message"); } }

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
