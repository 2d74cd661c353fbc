/*
 * Exposes one duty group line to the client grid and reports. Each settable property writes the
 * matching backing field inherited from InvDutyGroupLine and then raises PropertyChanged, so bound
 * views refresh. Name and reference properties store nothing: every read looks up the current key
 * through ClientHelper or Global for the row's CompanyId. The two enum properties convert between
 * the stored enum value and a display string list held in AppEnums.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Lines")]
    public class InvDutyGroupLineClient : InvDutyGroupLine, System.ComponentModel.INotifyPropertyChanged
    {
        #region Properties
        [Display(Name = "RowNumber", ResourceType = typeof(InvPriceListClientText)), Key]
        public int RowNumber { get { return _RowId; } set { _RowId = value; NotifyPropertyChanged("RowNumber"); } }

        [Display(Name = "DutyGroup", ResourceType = typeof(InvDutyClientText)), Required, Key]
        public string DutyGroup { get { return _DutyGroup; } set { _DutyGroup = value; NotifyPropertyChanged("DutyGroup"); } }

        [Price, Display(Name = "Factor", ResourceType = typeof(InvGroupText)), Required]
        public double Amount { get { return _Amount; } set { _Amount = value; NotifyPropertyChanged("Amount"); } }

        [Display(Name = "DutyAccount", ResourceType = typeof(InvDutyClientText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string Account { get { return _Account; } set { _Account = value; NotifyPropertyChanged("Account"); NotifyPropertyChanged("AccountName"); } }

        [Display(Name = "OffsetAccount", ResourceType = typeof(GLSplitAccountText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string OffsetAccount { get { return _OffsetAccount; } set { _OffsetAccount = value; NotifyPropertyChanged("OffsetAccount"); NotifyPropertyChanged("OffsetAccountName"); } }

        [Display(Name = "Name", ResourceType = typeof(GLTableText)), NoSQL]
        public string AccountName { get { return ClientHelper.GetName(CompanyId, typeof(GLAccount), _Account); } }

        [Display(Name = "OffsetAccountName", ResourceType = typeof(GLDailyJournalLineText)), NoSQL]
        public string OffsetAccountName { get { return ClientHelper.GetName(CompanyId, typeof(GLAccount), _OffsetAccount); } }

        [Display(Name = "Item", ResourceType = typeof(InvPriceListClientText)), ForeignKey(ForeignKeyTable = typeof(InvItem))]
        public string Item { get { return _Item; } set { _Item = value; NotifyPropertyChanged("Item"); NotifyPropertyChanged("ItemName"); } }

        [Display(Name = "Name", ResourceType = typeof(InventoryText)), NoSQL]
        public string ItemName { get { return ClientHelper.GetName(CompanyId, typeof(InvItem), _Item); } }

        [Display(Name = "Sales", ResourceType = typeof(InvDutyClientText))]
        public bool Sales { get { return _Sales; } set { _Sales = value; NotifyPropertyChanged("Sales"); } }

        [Display(Name = "Purchase", ResourceType = typeof(InvDutyClientText))]
        public bool Purchase { get { return _Purchase; } set { _Purchase = value; NotifyPropertyChanged("Purchase"); } }

        [Display(Name = "DutyCalculation", ResourceType = typeof(InvDutyClientText)), AppEnum(EnumName = "DutyCalculation")]
        public string DutyCalculation { get { return AppEnums.DutyCalculation.ToString((int)_DutyCalculation); } set { if (value == null) return; var v = (DutyCalculateType)AppEnums.DutyCalculation.IndexOf(value); if (v != _DutyCalculation) { _DutyCalculation = v; NotifyPropertyChanged("DutyCalculation"); } } }

        [Display(Name = "DutyShowOnInvoice", ResourceType = typeof(InvDutyClientText)), AppEnum(EnumName = "DutyShowOnInvoice")]
        public string DutyShow { get { return AppEnums.DutyShowOnInvoice.ToString((int)_DutyShow); } set { if (value == null) return; var v = (DutyShowOnInvoice)AppEnums.DutyShowOnInvoice.IndexOf(value); if (v != _DutyShow) { _DutyShow = v; NotifyPropertyChanged("DutyShow"); } } }

        [Display(Name = "ValidFrom", ResourceType = typeof(InvDutyClientText))]
        public DateTime ValidFrom { get { return _ValidFrom; } set { _ValidFrom = value; NotifyPropertyChanged("ValidFrom"); } }

        [Display(Name = "ValidTo", ResourceType = typeof(InvDutyClientText))]
        public DateTime ValidTo { get { return _ValidTo; } set { _ValidTo = value; NotifyPropertyChanged("ValidTo"); } }

        [Display(Name = "DeliveryDate", ResourceType = typeof(InvDutyClientText))]
        public bool DeliveryDate { get { return _DeliveryDate; } set { _DeliveryDate = value; NotifyPropertyChanged("DeliveryDate"); } }

        [Reporting]
        public InvDutyGroupClient DutyGroupRef { get { return ClientHelper.GetRefClient<InvDutyGroupClient>(this.CompanyId, typeof(InvDutyGroup), DutyGroup); } }
        [Reporting]
        public InvItemClient InvItem { get { return ClientHelper.GetRefClient<InvItemClient>(this.CompanyId, typeof(InvItem), Item); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises nothing when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public object CalculatedFields
        {
            get { return this; }
        }

        [Reporting]
        public CompanyClient CompanyRef { get { return Global.CompanyRef(this.CompanyId); } }
    }
}
