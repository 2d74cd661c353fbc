/*
 * Presents creditor invoice rows to the client as records that can be updated but not inserted or
 * deleted. It reports type code 2 and maps to the CreditorInvoice data-model type. Its creditor
 * name and its referenced creditor and order group clients are looked up through ClientHelper by
 * company id and code each time they are read. The settable properties raise change notifications
 * so that bound views refresh.
 */
using System;
using System.Collections;
using Torlatec.ClientTools;
using Torlatec.Common;
using System.Collections.Generic;

using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common.Utility;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "CreditorInvoice", CanDelete = false, CanUpdate = true, CanInsert = false)]
    public class CreditorInvoiceClient : DCInvoiceClient, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public override byte __DCType() => 2;
        public override System.Type BaseEntityType()
        {
            return typeof(Torlatec.DataModel.CreditorInvoice);
        }
        [Key]
        [NoSQL]
        public int PrimaryKeyId { get { return RowId; } }
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Creditor))]
        [Display(Name = "CAccount", ResourceType = typeof(GLTableText))]
        [Key]
        public string Account { get { return _DCAccount; } }

        [Display(Name = "Name", ResourceType = typeof(GLTableText))]
        [NoSQL]
        public string Name  {get { return ClientHelper.GetName(_CompanyId, typeof(Torlatec.DataModel.Creditor), _DCAccount); } }

        [Display(Name = "DeliveryAccount", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.Creditor))]
        public string DeliveryAccount { get { return _DeliveryAccount; } }

        [Display(Name = "OrderGroup", ResourceType = typeof(DCOrderText))]
        [ForeignKey(ForeignKeyTable = typeof(Torlatec.DataModel.CreditorOrderGroup))]
        public string OrderGroup { get => _OrderGroup; set { _OrderGroup = value; NotifyPropertyChanged("OrderGroup"); } }

        [Display(Name = "Invoice", ResourceType = typeof(GLDailyJournalText))]
        public string InvoiceAN
        {
            // Returns the text invoice value when it is non-null. Otherwise it falls back to the
            // numeric invoice number converted by NumberConvert.ToStringNull.
            get { return _InvoiceAN ?? (NumberConvert.ToStringNull(_InvoiceNumber)); }
            set
            {
                SetInvoice(value);
                // The getter reads both the text and the numeric invoice values, so both property
                // names are raised after SetInvoice.
                NotifyPropertyChanged("InvoiceNumber");
                NotifyPropertyChanged("InvoiceAN");
            }
        }
        [Reporting]
        public CreditorClient Creditor { get { return ClientHelper.GetRefClient<CreditorClient>(_CompanyId, typeof(Torlatec.DataModel.Creditor),_DCAccount); } }

        [Reporting]
        public CreditorOrderGroupClient OrderGroupRef { get { return ClientHelper.GetRefClient<CreditorOrderGroupClient>(CompanyId, typeof(Torlatec.DataModel.CreditorOrderGroup), _OrderGroup); } }
        public IEnumerable<CreditorInvoiceLines> InvoiceLines { get; set; }
    }
}
