using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Client-side attachment (document) on a record; the master link is the TableAddOnData table and row.
    /// </summary>
    [ClientTable(LabelKey = "Attachments")]
    public class UserDocsClient : TableAddOnData, INotifyPropertyChanged
    {
        [StringLength(60), Display(Name = "Text", ResourceType = typeof(UserDocsClientText))]
        public string Text { get { return _Text; } set { _Text = value; NotifyPropertyChanged("Text"); } }
        [Display(Name = "Url", ResourceType = typeof(UserDocsClientText))]
        public string Url { get { return _Url; } set { _Url = value; NotifyPropertyChanged("Url"); } }
        [Display(Name = "CreateDate", ResourceType = typeof(UserDocsClientText))]
        public DateTime Created { get { return _Created; } }
        [Display(Name = "UserName", ResourceType = typeof(UserDocsClientText))]
        public string UserName { get { return _UserName; } }
        [Display(Name = "DocumentType", ResourceType = typeof(UserDocsClientText))]
        public FileextensionsTypes DocumentType { get { return _DocumentType; } set { _DocumentType = value; NotifyPropertyChanged("DocumentType"); } }
        [Display(Name = "Invoice", ResourceType = typeof(UserDocsClientText))]
        public bool Invoice { get { return _Invoice; } set { _Invoice = value; NotifyPropertyChanged("Invoice"); } }
        [Display(Name = "Offer", ResourceType = typeof(UserDocsClientText))]
        public bool Offer { get { return _Offer; } set { _Offer = value; NotifyPropertyChanged("Offer"); } }
        [Display(Name = "Confirmation", ResourceType = typeof(UserDocsClientText))]
        public bool Confirmation { get { return _Confirmation; } set { _Confirmation = value; NotifyPropertyChanged("Confirmation"); } }
        [Display(Name = "PackNote", ResourceType = typeof(UserDocsClientText))]
        public bool PackNote { get { return _PackNote; } set { _PackNote = value; NotifyPropertyChanged("PackNote"); } }
        [Display(Name = "Requisition", ResourceType = typeof(UserDocsClientText))]
        public bool Requisition { get { return _Requisition; } set { _Requisition = value; NotifyPropertyChanged("Requisition"); } }
        [Display(Name = "SaveOnInvoice", ResourceType = typeof(UserDocsClientText))]
        public bool SaveOnInvoice { get { return _SaveOnInvoice; } set { _SaveOnInvoice = value; NotifyPropertyChanged("SaveOnInvoice"); } }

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
