/*
 * Supplies display labels for debtor e-mail setup fields as static read-only properties. Each
 * getter passes a fixed key to Localization.lookup and returns the result, with no caching in this
 * class, so every read performs a new lookup.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Has no instance state, so callers read the static properties directly and never need an
    /// instance.
    /// </summary>
    public class DebtorEmailSetupClientText
    {
        #region Text
        public static string Number { get { return Localization.lookup("Number"); } }
        public static string Name { get { return Localization.lookup("Name"); } }
        public static string Body { get { return Localization.lookup("Body"); } }
        public static string Language { get { return Localization.lookup("Language"); } }
        /// <summary>
        /// The key differs from the property name: IsDefault looks up "Default", so renaming the
        /// property leaves the label unchanged.
        /// </summary>
        public static string IsDefault { get { return Localization.lookup("Default"); } }
        public static string NameInEmail { get { return Localization.lookup("NameInEmail"); } }
        public static string EmailSubject { get { return Localization.lookup("EmailSubject"); } }
        public static string EmailType { get { return Localization.lookup("EmailType"); } }
        public static string EmailSendFrom { get { return Localization.lookup("EmailSendFrom"); } }
        public static string Html { get { return Localization.lookup("Html"); } }
        public static string Bcc { get { return Localization.lookup("Bcc"); } }
        public static string CC { get { return Localization.lookup("CC"); } }
        /// <summary>
        /// Host and Port use the "SMTPHost" and "SMTPPort" keys, which tie these labels to SMTP
        /// settings.
        /// </summary>
        public static string Host { get { return Localization.lookup("SMTPHost"); } }
        public static string Port { get { return Localization.lookup("SMTPPort"); } }
        public static string SmtpUser { get { return Localization.lookup("SMTPUser"); } }
        public static string SmtpPassword { get { return Localization.lookup("SMTPPassword"); } }
        public static string UseSSL { get { return Localization.lookup("UseSSL"); } }
        public static string ReplyTo { get { return Localization.lookup("ReplyTo"); } }
        public static string MessageType { get { return Localization.lookup("MessageType"); } }
        public static string AddSenderToCC { get { return Localization.lookup("AddSenderToCC"); } }
        public static string AllowDifferentSender { get { return Localization.lookup("AllowDifferentSender"); } }
        public static string EmployeeAsSender { get { return Localization.lookup("EmployeeAsSender"); } }
        public static string RemoveSpecialSign { get { return Localization.lookup("RemoveSpecialSign"); } }
        /// <summary>
        /// The property is spelled Providor but the key is "Provider". Renaming the property means
        /// updating its callers, not the key.
        /// </summary>
        public static string Providor { get { return Localization.lookup("Provider"); } }
        public static string Comment { get { return Localization.lookup("Comment"); } }
        public static string SendTo { get { return Localization.lookup("SendTo"); } }
        /// <summary>
        /// CompanySMTP reads the "EmailSetup" key rather than a key matching its name.
        /// </summary>
        public static string CompanySMTP { get { return Localization.lookup("EmailSetup"); } }
        #endregion
    }
}
