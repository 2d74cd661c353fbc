/*
 * Holds the SEPA settings of a debtor payment format as bindable properties and packs them into
 * the inherited _Data bytes. saveFields fills _Data and then calls the base save. loadFields calls
 * the base load, checks the setup type and data, and then reads the fields back in the order they
 * were written.
 */
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;
using System;

namespace Torlatec.ClientTools.DataModel
{
    public class DebtorPaymentFormatClientSEPA : DebtorPaymentFormatClient
    {
        public SEPABank _Bank;
        public bool _TestMarked, _BatchBooking;
        /// <summary>
        /// _CutoffTime stores a time of day as minutes after midnight.
        /// </summary>
        public long _CutoffDays, _CutoffTime;

        [Display(Name="Bank", ResourceType = typeof(PaymentFormatText))]
        public SEPABank Bank { get { return _Bank; } set { _Bank = value; NotifyPropertyChanged("Bank"); } }

        [Display(Name = "TestMarked", ResourceType = typeof(PaymentFormatText))]
        public bool TestMarked { get { return _TestMarked; } set { _TestMarked = value; NotifyPropertyChanged("TestMarked"); } }

        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking { get { return _BatchBooking; } set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); } }

        [Display(Name = "CutoffDays", ResourceType = typeof(PaymentFormatText))]
        public long CutoffDays { get { return _CutoffDays; } set { _CutoffDays = value; NotifyPropertyChanged("CutoffDays"); } }

        [Display(Name = "CutoffTime", ResourceType = typeof(PaymentFormatText))]
        public DateTime CutoffTime
        {
            get
            {
                // The getter returns today's date plus the stored minutes. A stored 0 becomes 720,
                // which is 12:00, and that value is written into the field without a notification,
                // so a later save writes 720.
                var dt = System.DateTime.Now.Date;
                if (_CutoffTime == 0)
                    _CutoffTime = 720;
                return dt.AddMinutes(_CutoffTime);
            }
            // Only the hour and minute are kept. For example, 14:30 gives 14*60+30 = 870, and the
            // largest possible value, 1439, fits in a short.
            set { _CutoffTime = (short)(value.Hour * 60 + value.Minute); NotifyPropertyChanged("CutoffTime"); }
        }

        public override DebtorPaymFormatType __DebtorSetupType()
        {
            return DebtorPaymFormatType.SEPA;
        }

        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var w = StreamingManagerReuse.Create(wOrg.CompanyId);
            // The version-1 layout is the bank byte, two booleans, the cutoff time, then the
            // cutoff days, and loadFields reads them in that order.
            w.writeNum(1);
            w.write((byte)_Bank);
            w.write(_TestMarked);
            w.write(_BatchBooking);
            w.writeNum(_CutoffTime);
            w.writeNum(_CutoffDays);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType())
                return;
            var Bytes = _Data;
            if (Bytes == null)
                return;
            var r = StreamingManagerReuse.Create(Bytes, rOrg.CompanyId);

            long saveVersion = r.readNum();
            // A version below 1 reads nothing, but the reader is still released.
            if (saveVersion >= 1)
            {
                _Bank = (SEPABank)r.readByte();
                _TestMarked = r.readBoolean();
                _BatchBooking = r.readBoolean();
                _CutoffTime = r.readNum();
                _CutoffDays = r.readNum();
            }
            r.Release();
        }
    }
}
