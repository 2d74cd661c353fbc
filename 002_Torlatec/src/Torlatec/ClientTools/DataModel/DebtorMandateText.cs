/*
 * Supplies localized labels for debtor mandate fields; each static property calls
 * Localization.lookup afresh on every read.
 */
using Torlatec.Common;

namespace Torlatec.ClientTools.DataModel
{
    public class DebtorMandateText
    {
        public static string MandateId { get { return Localization.lookup("MandateId"); } }
        public static string SysMandateId { get { return Localization.lookup("SysMandateId"); } }
        public static string AltMandateId { get { return Localization.lookup("AltMandateId"); } }
        /// <summary>
        /// Several keys differ from the property names, such as AgreementId reading AgreementNumber
        /// and ActivationDate reading Registered, so the key decides the text shown.
        /// </summary>
        public static string AgreementId { get { return Localization.lookup("AgreementNumber"); } }
        public static string ActivationDate { get { return Localization.lookup("Registered"); } }
        public static string CancellationDate { get { return Localization.lookup("Unregistered"); } }
        public static string MandateStatus { get { return Localization.lookup("Status"); } }
        public static string OldMandateId { get { return Localization.lookup("OldMandateId"); } }
        public static string DirectDebitScheme { get { return Localization.lookup("DirectDebitScheme"); } }
    }
}
