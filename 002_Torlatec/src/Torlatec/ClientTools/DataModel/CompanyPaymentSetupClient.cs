/*
 * Exposes a payment-setup record to data binding: CompanyPaymentSetupText supplies display
 * captions, and CompanyPaymentSetupClient wraps the inherited fields in properties that raise
 * change notifications. Each Display attribute names a CompanyPaymentSetupText property, and
 * DataAnnotations reads that static property by name through ResourceType, so renaming a caption
 * property without updating the attribute loses the caption. Every setter writes a base-class
 * field and then raises PropertyChanged with the public property name, which is the name a bound
 * view listens for. The public names differ from the fields they wrap; for example, AvtaleId
 * stores into _AgreementId.
 */
using System.ComponentModel;
using Torlatec.DataModel;
using System.ComponentModel.DataAnnotations;
using Torlatec.Common;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.Util;

namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Caption source for the Display attributes below. Each getter passes its own property name as
    /// the key to Localization.lookup on every read, so no text is cached here and each read
    /// returns the current lookup result.
    /// </summary>
    public class CompanyPaymentSetupText
    {
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string DataAvsender { get { return Torlatec.ClientTools.Localization.lookup("DataAvsender"); } }
        public static string AvtaleId { get { return Torlatec.ClientTools.Localization.lookup("AvtaleId"); } }
        public static string OppdragsNummer { get { return Torlatec.ClientTools.Localization.lookup("OppdragsNummer"); } }
        public static string OppdragsKonto { get { return Torlatec.ClientTools.Localization.lookup("OppdragsKonto"); } }
        public static string KreditKonto { get { return Torlatec.ClientTools.Localization.lookup("KreditKonto"); } }
        public static string Kid { get { return Torlatec.ClientTools.Localization.lookup("Kid"); } }
        public static string ForsendelsesNummer { get { return Torlatec.ClientTools.Localization.lookup("ForsendelsesNummer"); } }
    }

    public class CompanyPaymentSetupClient : CompanyPaymentSetup, INotifyPropertyChanged
    {
        [Display(Name = "Name", ResourceType = typeof(CompanyPaymentSetupText))]
        public string Name
        {
            get { return _Name; }
            // There is no equality check, so assigning the same value still raises
            // PropertyChanged. The event name must stay equal to the property name for bindings to
            // refresh.
            set { _Name = value; NotifyPropertyChanged("Name"); }
        }

        [Display(Name = "DataAvsender", ResourceType = typeof(CompanyPaymentSetupText))]
        public string DataAvsender
        {
            get { return _DataSender; }
            set { _DataSender = value; this.NotifyPropertyChanged("DataAvsender"); }
        }

        [Display(Name = "AvtaleId", ResourceType = typeof(CompanyPaymentSetupText))]
        public string AvtaleId
        {
            get { return _AgreementId; }
            set { _AgreementId = value; this.NotifyPropertyChanged("AvtaleId"); }
        }

        [Display(Name = "OppdragsNummer", ResourceType = typeof(CompanyPaymentSetupText))]
        public string OppdragsNummer
        {
            get { return _ContractorNumber; }
            set { _ContractorNumber = value; this.NotifyPropertyChanged("OppdragsNummer"); }
        }

        [Display(Name = "OppdragsKonto", ResourceType = typeof(CompanyPaymentSetupText))]
        public string OppdragsKonto
        {
            get { return _ContractorAccount; }
            set { _ContractorAccount = value; this.NotifyPropertyChanged("OppdragsKonto"); }
        }

        [Display(Name = "KreditKonto", ResourceType = typeof(CompanyPaymentSetupText))]
        public string KreditKonto
        {
            get { return _CreditAccount; }
            set { _CreditAccount = value; this.NotifyPropertyChanged("KreditKonto"); }
        }

        [Display(Name = "Kid", ResourceType = typeof(CompanyPaymentSetupText))]
        public string Kid
        {
            get { return _Kid; }
            set { _Kid = value; this.NotifyPropertyChanged("Kid"); }
        }

        [Display(Name = "ForsendelsesNummer", ResourceType = typeof(CompanyPaymentSetupText))]
        public long ForsendelsesNummer
        {
            get { return _ShipmentNumber; }
            set { _ShipmentNumber = value; this.NotifyPropertyChanged("ForsendelsesNummer"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; with none, the call
        /// does nothing.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
