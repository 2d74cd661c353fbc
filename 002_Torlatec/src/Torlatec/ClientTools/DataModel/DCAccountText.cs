/*
 * Maps account field names to localized captions: each read-only static string property hands a
 * key to Localization.lookup and returns what it gives, with a line number appended for the
 * address lines. Display attributes with ResourceType DCAccountText find these by property name
 * through reflection, so a property's name must equal the Display Name that points at it. The
 * class keeps no fields, so every caption is computed on demand.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType DCAccountText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class DCAccountText
    {
        /// <summary>
        /// Address1 to Address3 share the single key Address and append the number after lookup, so
        /// the number is never translated: if lookup gives "Address", the three read "Address 1",
        /// "Address 2" and "Address 3". Each read builds a new string by concatenation.
        /// </summary>
        public static string Address1 { get { return Torlatec.ClientTools.Localization.lookup("Address") + " 1"; } }
        public static string Address2 { get { return Torlatec.ClientTools.Localization.lookup("Address") + " 2"; } }
        public static string Address3 { get { return Torlatec.ClientTools.Localization.lookup("Address") + " 3"; } }
        /// <summary>
        /// From here on each key is the property name exactly as spelled; renaming a property away
        /// from a Display Name that points at it makes DisplayAttribute.GetName throw
        /// InvalidOperationException for that field.
        /// </summary>
        public static string Blocked { get { return Torlatec.ClientTools.Localization.lookup("Blocked"); } }
        public static string City { get { return Torlatec.ClientTools.Localization.lookup("City"); } }
        public static string CompanyRegNo { get { return Torlatec.ClientTools.Localization.lookup("CompanyRegNo"); } }
        public static string ContactEmail { get { return Torlatec.ClientTools.Localization.lookup("ContactEmail"); } }
        public static string ContactPerson { get { return Torlatec.ClientTools.Localization.lookup("ContactPerson"); } }
        public static string Country { get { return Torlatec.ClientTools.Localization.lookup("Country"); } }
        public static string CountryName { get { return Torlatec.ClientTools.Localization.lookup("CountryName"); } }
        public static string Currency { get { return Torlatec.ClientTools.Localization.lookup("Currency"); } }
        public static string DebitorAccountIfBlank { get { return Torlatec.ClientTools.Localization.lookup("DebitorAccountIfBlank"); } }
        public static string EAN { get { return Torlatec.ClientTools.Localization.lookup("EAN"); } }
        /// <summary>
        /// The Group key is also looked up by DCGroupText.Group and DCOrderText.Group, so all three
        /// captions come from one translation.
        /// </summary>
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }
        public static string Interests { get { return Torlatec.ClientTools.Localization.lookup("Interests"); } }
        public static string InvoiceCompanyId { get { return Torlatec.ClientTools.Localization.lookup("InvoiceCompanyId"); } }
        public static string InvoiceEmail { get { return Torlatec.ClientTools.Localization.lookup("InvoiceEmail"); } }
        public static string InvoiceMessage { get { return Torlatec.ClientTools.Localization.lookup("InvoiceMessage"); } }
        public static string ItemNameGroup { get { return Torlatec.ClientTools.Localization.lookup("ItemNameGroup"); } }
        public static string Journal { get { return Torlatec.ClientTools.Localization.lookup("Journal"); } }
        public static string LayoutGroup { get { return Torlatec.ClientTools.Localization.lookup("LayoutGroup"); } }
        public static string LineTotal { get { return Torlatec.ClientTools.Localization.lookup("LineTotal"); } }
        public static string MobilPhone { get { return Torlatec.ClientTools.Localization.lookup("MobilPhone"); } }
        public static string NextInvoice { get { return Torlatec.ClientTools.Localization.lookup("NextInvoice"); } }
        public static string PayType { get { return Torlatec.ClientTools.Localization.lookup("PayType"); } }
        public static string PaymentId { get { return Torlatec.ClientTools.Localization.lookup("PaymentId"); } }
        public static string Phone { get { return Torlatec.ClientTools.Localization.lookup("Phone"); } }
        public static string PriceGroup { get { return Torlatec.ClientTools.Localization.lookup("PriceGroup"); } }
        public static string Products { get { return Torlatec.ClientTools.Localization.lookup("Products"); } }
        public static string SeqNumber { get { return Torlatec.ClientTools.Localization.lookup("SeqNumber"); } }
        public static string State { get { return Torlatec.ClientTools.Localization.lookup("State"); } }
        public static string UniqueId { get { return Torlatec.ClientTools.Localization.lookup("UniqueId"); } }
        public static string VatZone { get { return Torlatec.ClientTools.Localization.lookup("VatZone"); } }
        public static string ZipCode { get { return Torlatec.ClientTools.Localization.lookup("ZipCode"); } }
    }
}
