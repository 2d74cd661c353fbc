/*
 * Holds the Iceland-specific settings of a debtor payment format as bindable properties and packs
 * them into the inherited _Data byte array. Each property setter stores its backing field and
 * raises a change notification with the property's name. saveFields serializes the fields into
 * _Data and only then calls the base save. loadFields calls the base load first and then unpacks
 * _Data in the same field order that saveFields wrote them.
 */
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.Common.Attributes;
using Torlatec.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    public class DebtorPaymentFormatClientIceland : DebtorPaymentFormatClient
    {
        /// <summary>
        /// saveFields and loadFields read and write these public fields directly, so the change
        /// notifications in the setters below do not fire during a load.
        /// </summary>
        public string _RecievedDefaultInterestAccount, _CapitalAccount, _ClaimFeeAccount, _ClearingBank, _IdentificationMark;
        public long _FinalDueDateDays, _CancelClaimInterval, _MinAmount;

        public IcelandBank _Bank;
        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public IcelandBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        /// <summary>
        /// The three account properties carry a GLAccount foreign key, marking their strings as
        /// keys into that table.
        /// </summary>
        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "RecievedDefaultInterestAccount", ResourceType = typeof(PaymentFormatText))]
        public string RecievedDefaultInterestAccount
        {
            get { return _RecievedDefaultInterestAccount; }
            set { _RecievedDefaultInterestAccount = value; NotifyPropertyChanged("RecievedDefaultInterestAccount"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "CapitalAccount", ResourceType = typeof(PaymentFormatText))]
        public string CapitalAccount
        {
            get { return _CapitalAccount; }
            set { _CapitalAccount = value; NotifyPropertyChanged("CapitalAccount"); }
        }

        [ForeignKey(ForeignKeyTable = typeof(GLAccount))]
        [Display(Name = "ClaimFeeAccount", ResourceType = typeof(PaymentFormatText))]
        public string ClaimFeeAccount
        {
            get { return _ClaimFeeAccount; }
            set { _ClaimFeeAccount = value; NotifyPropertyChanged("ClaimFeeAccount"); }
        }

        [Display(Name = "ClearingBank", ResourceType = typeof(PaymentFormatText))]
        public string ClearingBank
        {
            get { return _ClearingBank; }
            set { _ClearingBank = value; NotifyPropertyChanged("ClearingBank"); }
        }

        [Display(Name = "IdentificationMark", ResourceType = typeof(PaymentFormatText))]
        public string IdentificationMark
        {
            get { return _IdentificationMark; }
            set { _IdentificationMark = value; NotifyPropertyChanged("IdentificationMark"); }
        }

        [Display(Name = "FinalDueDateDays", ResourceType = typeof(PaymentFormatText))]
        public long FinalDueDateDays
        {
            get { return _FinalDueDateDays; }
            set { _FinalDueDateDays = value; NotifyPropertyChanged("FinalDueDateDays"); }
        }

        [Display(Name = "CancelClaimInterval", ResourceType = typeof(PaymentFormatText))]
        public long CancelClaimInterval
        {
            get { return _CancelClaimInterval; }
            set { _CancelClaimInterval = value; NotifyPropertyChanged("CancelClaimInterval"); }
        }

        [Display(Name = "MinAmount", ResourceType = typeof(PaymentFormatText))]
        public long MinAmount
        {
            get { return _MinAmount; }
            set { _MinAmount = value; NotifyPropertyChanged("MinAmount"); }
        }

        public override DebtorPaymFormatType __DebtorSetupType()
        {
            return DebtorPaymFormatType.Iceland;
        }

        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            // The fields are packed into a separate writer, taken from StreamingManagerReuse for
            // the company of wOrg, rather than into wOrg itself.
            var w = StreamingManagerReuse.Create(wOrg.CompanyId);

            // Version 2 appended MinAmount. loadFields reads MinAmount only when the stored
            // version is at least 2, so this number must go up whenever another field is appended.
            var saveVersion = 2;
            StreamingManager.writeNum(saveVersion, w);

            // The bank enum is cast to a single byte, so its values must stay within 0 to 255 to
            // survive a round trip.
            w.write((byte)_Bank);

            Torlatec.DataModel.Streaming.writeString(_RecievedDefaultInterestAccount, w);
            Torlatec.DataModel.Streaming.writeString(_CapitalAccount, w);
            Torlatec.DataModel.Streaming.writeString(_ClaimFeeAccount, w);
            Torlatec.DataModel.Streaming.writeString(_ClearingBank, w);
            Torlatec.DataModel.Streaming.writeString(_IdentificationMark, w);

            StreamingManager.writeNum(_FinalDueDateDays, w);
            StreamingManager.writeNum(_CancelClaimInterval, w);

            // MinAmount is written after all of the version-1 fields, so the version-1 layout
            // stays an unchanged prefix of version 2.
            StreamingManager.writeNum(MinAmount, w);
            
            // A trailing zero byte ends the blob; loadFields does not read it.
            w.writeByte0();

            // _Data is assigned before the base call, so the base save runs with the freshly
            // packed bytes.
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            // The base load runs first, because the checks below read the _SetupType and _Data
            // values that are present after it returns.
            base.loadFields(rOrg, SavedWithVersion);
            // If the record belongs to a different setup type, the method returns and every
            // Iceland field keeps its current value.
            if (_SetupType != __SetupType())
                return;
            var bytes = this._Data;
            if (bytes == null)
                return;
            var r = StreamingManagerReuse.Create(bytes, rOrg.CompanyId);

            long saveVersion = r.readNum();
            // A version of 0 or below releases the reader and leaves all fields unchanged.
            if (saveVersion < 1)
            {
                r.Release();
                return;
            }

            // The reads must follow the exact order and types used in saveFields, or every later
            // value will be misaligned.
            _Bank = (IcelandBank)r.readByte();

            _RecievedDefaultInterestAccount = r.readString();
            _CapitalAccount = r.readString();
            _ClaimFeeAccount = r.readString();
            _ClearingBank = r.readString();
            _IdentificationMark = r.readString();

            _FinalDueDateDays = StreamingManager.readNum(r);
            _CancelClaimInterval = StreamingManager.readNum(r);


            // Example: a blob saved with version 1 has no MinAmount, so _MinAmount keeps its
            // previous value, which is 0 on a new object.
            if (saveVersion >= 2)
            {
                _MinAmount = StreamingManager.readNum(r);
            }

            r.Release();
        }
    }
    

}
