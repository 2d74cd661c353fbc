/*
 * Holds the settings of several creditor payment export formats, one class per format, each
 * extending CreditorPaymentFormatClient with its own public fields and properties that raise a
 * change notification on every set. On save, each class packs its fields into a byte blob that
 * starts with a version number. It stores the blob in _Data and only then calls base.saveFields.
 * On load, base.loadFields runs first, and the blob is unpacked only when _SetupType equals
 * __SetupType() and _Data is not null. Each loader must read fields in exactly the order and types
 * its own saver writes them.
 */
using ZenmeTor.System;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.User;
using Torlatec.ClientTools.Controls;
using System;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Settings for the NETS_Norge export: six strings and one 64-bit number, all kept in the _Data
    /// blob under version 1.
    /// </summary>
    public class CreditorPaymentFormatClientNets : CreditorPaymentFormatClient
    {
        /// <summary>
        /// saveFields and loadFields read and write these public fields directly; the properties
        /// below only wrap them and add change notification, so assigning a field bypasses the
        /// notification.
        /// </summary>
        public string _DataSender;
        public string _AgreementId;
        public string _ContractorNumber;
        public string _ContractorAccount;
        public string _CreditAccount;
        public string _Kid;
        public Int64 _ShipmentNumber;

        [Display(Name="DataAvsender")]
        public string DataAvsender
        {
            get { return _DataSender; }
            set { _DataSender = value; NotifyPropertyChanged("DataAvsender"); }
        }

        [Display(Name="AvtaleId")]
        public string AvtaleId
        {
            get { return _AgreementId; }
            set { _AgreementId = value; NotifyPropertyChanged("AvtaleId"); }
        }

        [Display(Name="OppdragsNummer")]
        public string OppdragsNummer
        {
            get { return _ContractorNumber; }
            set { _ContractorNumber = value; NotifyPropertyChanged("OppdragsNummer"); }
        }

        [Display(Name="OppdragsKonto")]
        public string OppdragsKonto
        {
            get { return _ContractorAccount; }
            set { _ContractorAccount = value; NotifyPropertyChanged("OppdragsKonto"); }
        }

        [Display(Name="KreditKonto")]
        public string KreditKonto
        {
            get { return _CreditAccount; }
            set { _CreditAccount = value; NotifyPropertyChanged("KreditKonto"); }
        }

        [Display(Name = "Kid")]
        public string Kid 
        {
            get { return _Kid; }
            set { _Kid = value; NotifyPropertyChanged("Kid"); }
        }

        [Display(Name="ForsendelsesNummer")]
        public Int64 ForsendelsesNummer 
        {
            get { return _ShipmentNumber; }
            set { _ShipmentNumber = value; NotifyPropertyChanged("ForsendelsesNummer"); }
        }

        /// <summary>
        /// Identifies which export format this object describes; each class here returns a
        /// different ExportFormatType value.
        /// </summary>
        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.NETS_Norge;
        }

        /// <summary>
        /// Serialises the settings into _Data as: version number 1, the six strings in declaration
        /// order, the shipment number, then a zero byte; loadFields reads them back in the same
        /// order.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            // The blob is built through a separate writer rather than wOrg, so it ends up as one
            // byte array held in _Data.
            var w = StreamingManagerReuse.Create(wCompanyId);
            // The leading number is the blob layout version; loadFields checks it before reading
            // anything else, so adding a field means writing a new version number and teaching
            // loadFields that version.
            StreamingManager.writeNum(1, w);
            Streaming.writeString(_DataSender, w);
            Streaming.writeString(_AgreementId, w);
            Streaming.writeString(_ContractorNumber, w);
            Streaming.writeString(_ContractorAccount, w);
            Streaming.writeString(_CreditAccount, w);
            Streaming.writeString(_Kid, w);
            // Written with the same numeric writer as the version number, so loadFields must read
            // it back with the matching numeric reader.
            StreamingManager.writeNum(_ShipmentNumber, w);
            // A trailing zero byte follows the last field; none of the loaders here read past
            // their last field, so this byte is never consumed on load.
            w.writeByte0();
            // _Data is filled before base.saveFields runs, so anything the base call does with
            // _Data uses this save's values rather than the previous blob.
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        /// <summary>
        /// Restores the settings from _Data; on any version other than 1 the fields keep whatever
        /// values they had before, and the reader is still released.
        /// </summary>
        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            // The base load runs first; the type and null checks below read _SetupType and _Data
            // only after it has returned.
            base.loadFields(rOrg, SavedWithVersion);
            // When the stored setup type is not this class's own, the blob is left unread, since
            // its layout would not match the reads below.
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            // The reader created here is released at the end whether or not the version matched.
            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1) {
                _DataSender = r.readString();
                _AgreementId = r.readString();
                _ContractorNumber = r.readString();
                _ContractorAccount = r.readString();
                _CreditAccount = r.readString();
                _Kid = r.readString();
                // Uses StreamingManager.readNum to match the StreamingManager.writeNum call in
                // saveFields.
                _ShipmentNumber = StreamingManager.readNum(r);
            }
            r.Release();
        }
    }
    
    /// <summary>
    /// Settings for the ISO20022_DK export: a code string, a dkBank choice and two flags, stored
    /// under blob version 1.
    /// </summary>
    public class CreditorPaymentFormatClientISODK : CreditorPaymentFormatClient
    {
        public string _Code;
        /// <summary>
        /// Saved as a single byte through a cast, so only enum values 0 to 255 round-trip
        /// unchanged.
        /// </summary>
        public dkBank _Bank;
        public bool _TestMarked;
        public bool _BatchBooking;

        [Display(Name = "Code", ResourceType = typeof(PaymentFormatText))]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public dkBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        [Display(Name = "TestMarked", ResourceType = typeof(PaymentFormatText))]
        public bool TestMarked
        {
            get { return _TestMarked; }
            set { _TestMarked = value; NotifyPropertyChanged("TestMarked"); }
        }

        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking
        {
            get { return _BatchBooking; }
            set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_DK;
        }

        /// <summary>
        /// Blob layout: version 1, Code, Bank as one byte, TestMarked, BatchBooking, then a zero
        /// byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            Streaming.writeString(_Code, w);
            w.write((byte)_Bank);
            // TestMarked is written before BatchBooking here, the reverse of the ISONO class; each
            // loader mirrors its own saver, so neither order may be changed alone.
            w.write(_TestMarked);
            w.write(_BatchBooking);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        /// <summary>
        /// Reads back the version-1 layout only; the stored byte is cast straight back to dkBank.
        /// </summary>
        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            // As in the other classes, a blob saved for another setup type is skipped.
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1)
            {
                _Code = r.readString();
                _Bank = (dkBank)r.readByte();
                _TestMarked = r.readBoolean();
                _BatchBooking = r.readBoolean();
            }
            r.Release();
        }
    }


    /// <summary>
    /// Settings for the ISO20022_NO export, the same four settings as the DK class but with a
    /// noBank choice and a different flag order in the blob.
    /// </summary>
    public class CreditorPaymentFormatClientISONO : CreditorPaymentFormatClient
    {
        public string _Code;
        public noBank _Bank;
        public bool _TestMarked;
        public bool _BatchBooking;

        [Display(Name = "Code", ResourceType = typeof(PaymentFormatText))]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public noBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        [Display(Name = "TestMarked", ResourceType = typeof(PaymentFormatText))]
        public bool TestMarked
        {
            get { return _TestMarked; }
            set { _TestMarked = value; NotifyPropertyChanged("TestMarked"); }
        }

        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking
        {
            get { return _BatchBooking; }
            set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_NO;
        }

        /// <summary>
        /// Blob layout: version 1, Code, Bank byte, BatchBooking, TestMarked, zero byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            Streaming.writeString(_Code, w);
            w.write((byte)_Bank);
            w.write(_BatchBooking);
            w.write(_TestMarked);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1)
            {
                _Code = r.readString();
                _Bank = (noBank)r.readByte();
                // Flags are read BatchBooking first, matching saveFields; swapping them here
                // without swapping them there would exchange the two settings on every load.
                _BatchBooking = r.readBoolean();
                _TestMarked = r.readBoolean();
            }
            r.Release();
        }
    }


    /// <summary>
    /// Settings for the ISO20022_NL export: code, nlBank choice and the batch-booking flag under
    /// blob version 1, with no test flag.
    /// </summary>
    public class CreditorPaymentFormatClientISONL : CreditorPaymentFormatClient
    {
        public string _Code;
        public nlBank _Bank;
        public bool _BatchBooking;

        [Display(Name = "Code", ResourceType = typeof(PaymentFormatText))]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public nlBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }


        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking
        {
            get { return _BatchBooking; }
            set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_NL;
        }

        /// <summary>
        /// Blob layout: version 1, Code, Bank byte, BatchBooking, zero byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            Streaming.writeString(_Code, w);
            w.write((byte)_Bank);
            w.write(_BatchBooking);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1)
            {
                _Code = r.readString();
                _Bank = (nlBank)r.readByte();
                _BatchBooking = r.readBoolean();
            }
            r.Release();
        }
    }

    /// <summary>
    /// Settings for the ISO20022_DE export; unlike the other classes, its loader accepts two blob
    /// layouts.
    /// </summary>
    public class CreditorPaymentFormatClientISODE : CreditorPaymentFormatClient
    {
        public string _Code;
        public deBank _Bank;
        public bool _BatchBooking;

        [Display(Name = "Code", ResourceType = typeof(PaymentFormatText))]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public deBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking
        {
            get { return _BatchBooking; }
            set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_DE;
        }

        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            // Version 2 is the layout with BatchBooking after Bank; loadFields also reads
            // version-1 blobs, which end after Bank.
            StreamingManager.writeNum(2, w);
            Streaming.writeString(_Code, w);
            w.write((byte)_Bank);
            w.write(_BatchBooking);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            // Versions below 1 are skipped entirely, releasing the reader before the early return.
            if (fileVersion < 1) {
                r.Release();
                return;
            }
            // Any version of 1 or more reads Code and Bank, so a version above 2 would also be
            // read with the version-2 layout.
            _Code = r.readString();
            _Bank = (deBank)r.readByte();
            // Example: a version-1 blob yields Code and Bank only, and _BatchBooking keeps the
            // value it had before the load; a version-2 blob also sets it.
            if (fileVersion >= 2)
                _BatchBooking = r.readBoolean();
            r.Release();
        }
    }

    /// <summary>
    /// Settings for the ISO20022_EE export: only a code and an eeBank choice, under blob version 1.
    /// </summary>
    public class CreditorPaymentFormatClientISOEE : CreditorPaymentFormatClient
    {
        public string _Code;
        public eeBank _Bank;

        [Display(Name = "Code", ResourceType = typeof(PaymentFormatText))]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public eeBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_EE;
        }

        /// <summary>
        /// Blob layout: version 1, Code, Bank byte, zero byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            Streaming.writeString(_Code, w);
            w.write((byte)_Bank);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1)
            {
                _Code = r.readString();
                _Bank = (eeBank)r.readByte();
            }
            r.Release();
        }
    }


    /// <summary>
    /// Settings for the ISO20022_SE export, with the same blob layout as the ISOEE class but a
    /// seBank choice.
    /// </summary>
    public class CreditorPaymentFormatClientISOSE : CreditorPaymentFormatClient
    {
        public string _Code;
        public seBank _Bank;

        [Display(Name = "Code", ResourceType = typeof(PaymentFormatText))]
        public string Code
        {
            get { return _Code; }
            set { _Code = value; NotifyPropertyChanged("Code"); }
        }

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public seBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_SE;
        }

        /// <summary>
        /// Blob layout matches ISOEE: version 1, Code, Bank byte, zero byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            Streaming.writeString(_Code, w);
            w.write((byte)_Bank);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1)
            {
                _Code = r.readString();
                _Bank = (seBank)r.readByte();
            }
            r.Release();
        }
    }


    /// <summary>
    /// Settings for the ISO20022_UK export: a ukBank choice and the batch-booking flag, with no
    /// code string.
    /// </summary>
    public class CreditorPaymentFormatClientISOUK : CreditorPaymentFormatClient
    {
        public ukBank _Bank;
        public bool _BatchBooking;

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public ukBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking
        {
            get { return _BatchBooking; }
            set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_UK;
        }
        /// <summary>
        /// Blob layout: version 1, Bank byte, BatchBooking, zero byte; with no Code field the Bank
        /// byte directly follows the version.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            w.write((byte)_Bank);
            w.write(_BatchBooking);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = r.readNum();
            if (fileVersion == 1)
            {
                _Bank = (ukBank)r.readByte();
                _BatchBooking = r.readBoolean();
            }
            r.Release();
        }
    }

    /// <summary>
    /// Settings for the ISO20022_LT export, holding only an ltBank choice.
    /// </summary>
    public class CreditorPaymentFormatClientISOLT : CreditorPaymentFormatClient
    {
        public ltBank _Bank;

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public ltBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_LT;
        }
        /// <summary>
        /// Blob layout: version 1, Bank byte, zero byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            w.write((byte)_Bank);
            w.writeByte0();
            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            // The version is read here through StreamingManager.readNum, the same call the NETS
            // class uses for its shipment number.
            long fileVersion = StreamingManager.readNum(r);
            if (fileVersion == 1)
            {
                _Bank = (ltBank)r.readByte();
            }
            r.Release();
        }
    }

    /// <summary>
    /// Settings for the ISO20022_CH export: a chBank choice and the batch-booking flag, with the
    /// same blob layout as the UK class.
    /// </summary>
    public class CreditorPaymentFormatClientISOCH : CreditorPaymentFormatClient
    {
        public chBank _Bank;
        public bool _BatchBooking;

        [Display(Name = "Bank", ResourceType = typeof(PaymentFormatText))]
        public chBank Bank
        {
            get { return _Bank; }
            set { _Bank = value; NotifyPropertyChanged("Bank"); }
        }

        [Display(Name = "BatchBooking", ResourceType = typeof(PaymentFormatText))]
        public bool BatchBooking
        {
            get { return _BatchBooking; }
            set { _BatchBooking = value; NotifyPropertyChanged("BatchBooking"); }
        }

        public override ExportFormatType __CreditorSetupType()
        {
            return ExportFormatType.ISO20022_CH;
        }
        /// <summary>
        /// Blob layout: version 1, Bank byte, BatchBooking, zero byte.
        /// </summary>
        public override void saveFields(CustomWriter wOrg, int SaveVersion)
        {
            var wCompanyId = wOrg.CompanyId;
            var w = StreamingManagerReuse.Create(wCompanyId);
            StreamingManager.writeNum(1, w);
            w.write((byte)_Bank);
            w.write(_BatchBooking);
            w.writeByte0();

            _Data = w.ToByteArrayAndExit(0);
            base.saveFields(wOrg, SaveVersion);
        }

        public override void loadFields(CustomReader rOrg, int SavedWithVersion)
        {
            base.loadFields(rOrg, SavedWithVersion);
            if (_SetupType != __SetupType()) return; // right type
            if (_Data == null) return;

            var r = StreamingManagerReuse.Create(_Data, rOrg.CompanyId);
            long fileVersion = StreamingManager.readNum(r);
            // Unlike the classes that require exactly version 1, any version of 1 or more is read
            // with the version-1 layout; only versions below 1 are skipped, after releasing the
            // reader.
            if (fileVersion < 1) {
                r.Release();
                return;
            }
            _Bank = (chBank)r.readByte();
            _BatchBooking = r.readBoolean();
            r.Release();
        }
    }
}
