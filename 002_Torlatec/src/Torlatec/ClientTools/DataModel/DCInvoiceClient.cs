using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Shared bindable part of posted debtor/creditor invoices. The subclasses set __DCType() and BaseEntityType() and add the account side.
    /// </summary>
    public abstract class DCInvoiceClient : DCInvoice, INotifyPropertyChanged
    {
        [Display(Name = "InvoiceNumber", ResourceType = typeof(DCInvoiceText))]
        public long InvoiceNumber { get { return _InvoiceNumber; } }
        [Display(Name = "Date", ResourceType = typeof(DCInvoiceText))]
        public DateTime Date { get { return _Date; } }
        [Display(Name = "DueDate", ResourceType = typeof(DCInvoiceText))]
        public DateTime DueDate { get { return _DueDate; } }
        [Display(Name = "Currency", ResourceType = typeof(DCAccountText))]
        public Currencies Currency { get { return _Currency; } }
        [Display(Name = "LineTotal", ResourceType = typeof(DCAccountText))]
        public double TotalAmount { get { return _LineTotal; } }
        [Display(Name = "OrderNumber", ResourceType = typeof(DCOrderText))]
        public int OrderNumber { get { return _OrderNumber; } }
        [Display(Name = "YourRef", ResourceType = typeof(DCOrderText))]
        public string YourRef { get { return _YourRef; } set { _YourRef = value; NotifyPropertyChanged("YourRef"); } }
        [Display(Name = "OurRef", ResourceType = typeof(DCOrderText))]
        public string OurRef { get { return _OurRef; } set { _OurRef = value; NotifyPropertyChanged("OurRef"); } }
        [Display(Name = "Remark", ResourceType = typeof(DCOrderText))]
        public string Remark { get { return _Remark; } set { _Remark = value; NotifyPropertyChanged("Remark"); } }
        [Display(Name = "Voucher", ResourceType = typeof(DCInvoiceText))]
        public int Voucher { get { return _Voucher; } }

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
