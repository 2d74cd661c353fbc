/*
 * Exposes an inventory journal's settings to the client UI. Each property reads or writes a
 * backing field from InvJournal and raises PropertyChanged with its own name. Most setters raise
 * the event even when the value is unchanged. Account and OffsetAccount instead return early on an
 * equal value, and GenerateVoucher also notifies OneVoucherForAll. The movement type converts
 * between its enum and display text through AppEnums.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "InvJournal")]
    public class InvJournalClient : InvJournal, System.ComponentModel.INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Journal is the key, is required and is limited to 30 characters.
        /// </summary>
        [StringLength(30), Display(Name = "Journal", ResourceType = typeof(BankImportFormatClientText)), Key, Required]
        public string Journal { get { return _Journal; } set { _Journal = value; NotifyPropertyChanged("Journal"); } }

        [Display(Name = "TransType", ResourceType = typeof(GLDailyJournalText)), ForeignKey(ForeignKeyTable = typeof(GLTransType))]
        public string TransType { get { return _TransType; } set { _TransType = value; NotifyPropertyChanged("TransType"); } }

        [Display(Name = "NumberSerie", ResourceType = typeof(GLDailyJournalText)), ForeignKey(ForeignKeyTable = typeof(NumberSerie)), Required]
        public string NumberSerie { get { return _NumberSerie; } set { _NumberSerie = value; NotifyPropertyChanged("NumberSerie"); } }

        [Display(Name = "Blocked", ResourceType = typeof(NumberSerieText))]
        public bool Blocked { get { return _Blocked; } set { _Blocked = value; NotifyPropertyChanged("Blocked"); } }

        [Display(Name = "DeletePostedLines", ResourceType = typeof(GLDailyJournalText))]
        public bool DeleteLines { get { return _DeleteLines; } set { _DeleteLines = value; NotifyPropertyChanged("DeleteLines"); } }

        [Display(Name = "GenerateVoucher", ResourceType = typeof(GLDailyJournalText))]
        public bool GenerateVoucher { get { return _GenerateVoucher; } set { _GenerateVoucher = value; NotifyPropertyChanged("GenerateVoucher"); NotifyPropertyChanged("OneVoucherForAll"); } }

        [Display(Name = "OneVoucherForAll", ResourceType = typeof(GLDailyJournalText))]
        public bool OneVoucherForAll { get { return _OneVoucherForAll; } set { _OneVoucherForAll = value; NotifyPropertyChanged("OneVoucherForAll"); } }

        [Display(Name = "AutoSave", ResourceType = typeof(GLDailyJournalText))]
        public bool AutoSave { get { return _AutoSave; } set { _AutoSave = value; NotifyPropertyChanged("AutoSave"); } }

        [Display(Name = "Account", ResourceType = typeof(InvJournalLineLineText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string Account { get { return _Account; } set { if (_Account == value) return; _Account = value; NotifyPropertyChanged("Account"); } }

        [Display(Name = "OffsetAccount", ResourceType = typeof(InvJournalLineLineText)), ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        public string OffsetAccount { get { return _OffsetAccount; } set { if (_OffsetAccount == value) return; _OffsetAccount = value; NotifyPropertyChanged("OffsetAccount"); } }

        [Display(Name = "CompressPosting", ResourceType = typeof(DCGroupText))]
        public bool CompressPosting { get { return _CompressPosting; } set { _CompressPosting = value; NotifyPropertyChanged("CompressPosting"); } }

        [AppEnum(EnumName = "InvJournalMovementType"), Display(Name = "MovementType", ResourceType = typeof(InvJournalLineLineText))]
        public string FixedMovement { get { return AppEnums.InvJournalMovementType.ToString((byte)_FixedMovement); } set { if (value == null) return; _FixedMovement = (InvMovementType)(byte)AppEnums.InvJournalMovementType.IndexOf(value); NotifyPropertyChanged("FixedMovement"); } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType1))]
        public string Dimension1 { get { return _Dim1; } set { _Dim1 = value; NotifyPropertyChanged("Dimension1"); } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType2))]
        public string Dimension2 { get { return _Dim2; } set { _Dim2 = value; NotifyPropertyChanged("Dimension2"); } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType3))]
        public string Dimension3 { get { return _Dim3; } set { _Dim3 = value; NotifyPropertyChanged("Dimension3"); } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType4))]
        public string Dimension4 { get { return _Dim4; } set { _Dim4 = value; NotifyPropertyChanged("Dimension4"); } }

        [ForeignKey(ForeignKeyTable = typeof(GLDimType5))]
        public string Dimension5 { get { return _Dim5; } set { _Dim5 = value; NotifyPropertyChanged("Dimension5"); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // No event is raised when no handler is attached.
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
