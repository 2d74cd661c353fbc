/*
 * Gives project field captions their text: a Display attribute's Name picks a property here, and
 * the property asks Localization for the key with the same spelling. Renaming a property breaks
 * every attribute that names it, while changing only its key string changes the text shown.
 * Nothing is cached, so each read of a caption costs one lookup in the current language.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType ProjectText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class ProjectText
    {
        /// <summary>
        /// Like the other Cost/Sales pairs further down (Expenses, ExternalWork, Labour, Materials,
        /// Miscellaneous, Other), each half of the pair has its own key, so the two captions are
        /// translated separately.
        /// </summary>
        public static string AdjustmentCost { get { return Torlatec.ClientTools.Localization.lookup("AdjustmentCost"); } }
        public static string AdjustmentSales { get { return Torlatec.ClientTools.Localization.lookup("AdjustmentSales"); } }
        public static string Completion { get { return Torlatec.ClientTools.Localization.lookup("Completion"); } }
        public static string Description { get { return Torlatec.ClientTools.Localization.lookup("Description"); } }
        public static string EndDate { get { return Torlatec.ClientTools.Localization.lookup("EndDate"); } }
        public static string ExpensesCost { get { return Torlatec.ClientTools.Localization.lookup("ExpensesCost"); } }
        public static string ExpensesSales { get { return Torlatec.ClientTools.Localization.lookup("ExpensesSales"); } }
        public static string ExternalWorkCost { get { return Torlatec.ClientTools.Localization.lookup("ExternalWorkCost"); } }
        public static string ExternalWorkSales { get { return Torlatec.ClientTools.Localization.lookup("ExternalWorkSales"); } }
        public static string FixedPrice { get { return Torlatec.ClientTools.Localization.lookup("FixedPrice"); } }
        public static string Group { get { return Torlatec.ClientTools.Localization.lookup("Group"); } }
        public static string Installation { get { return Torlatec.ClientTools.Localization.lookup("Installation"); } }
        /// <summary>
        /// InvoiceAble keeps its capital A in both property and key, and an attribute must spell it
        /// the same way to reach this text.
        /// </summary>
        public static string InvoiceAble { get { return Torlatec.ClientTools.Localization.lookup("InvoiceAble"); } }
        public static string InvoicingMethod { get { return Torlatec.ClientTools.Localization.lookup("InvoicingMethod"); } }
        public static string LabourCost { get { return Torlatec.ClientTools.Localization.lookup("LabourCost"); } }
        public static string LabourSales { get { return Torlatec.ClientTools.Localization.lookup("LabourSales"); } }
        public static string MasterProject { get { return Torlatec.ClientTools.Localization.lookup("MasterProject"); } }
        public static string MaterialsCost { get { return Torlatec.ClientTools.Localization.lookup("MaterialsCost"); } }
        public static string MaterialsSales { get { return Torlatec.ClientTools.Localization.lookup("MaterialsSales"); } }
        public static string MiscellaneousCost { get { return Torlatec.ClientTools.Localization.lookup("MiscellaneousCost"); } }
        public static string MiscellaneousSales { get { return Torlatec.ClientTools.Localization.lookup("MiscellaneousSales"); } }
        /// <summary>
        /// Name uses the plain key Name, the same one TableFieldsText.Name reads, so both always
        /// show the same text; a project-only caption would need a different key.
        /// </summary>
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        public static string OnAccountSales { get { return Torlatec.ClientTools.Localization.lookup("OnAccountSales"); } }
        public static string OtherCost { get { return Torlatec.ClientTools.Localization.lookup("OtherCost"); } }
        public static string OtherSales { get { return Torlatec.ClientTools.Localization.lookup("OtherSales"); } }
        public static string PersonInCharge { get { return Torlatec.ClientTools.Localization.lookup("PersonInCharge"); } }
        public static string Phase { get { return Torlatec.ClientTools.Localization.lookup("Phase"); } }
        /// <summary>
        /// The key string repeats the property name character for character, here and in every
        /// getter, so an attribute naming PrStandard gets exactly this key's text.
        /// </summary>
        public static string PrStandard { get { return Torlatec.ClientTools.Localization.lookup("PrStandard"); } }
        public static string PrType { get { return Torlatec.ClientTools.Localization.lookup("PrType"); } }
        public static string ProjectNumber { get { return Torlatec.ClientTools.Localization.lookup("ProjectNumber"); } }
        public static string Purchaser { get { return Torlatec.ClientTools.Localization.lookup("Purchaser"); } }
        public static string Revenue { get { return Torlatec.ClientTools.Localization.lookup("Revenue"); } }
        public static string RootProject { get { return Torlatec.ClientTools.Localization.lookup("RootProject"); } }
        public static string StartDate { get { return Torlatec.ClientTools.Localization.lookup("StartDate"); } }
        /// <summary>
        /// WIP is looked up under the upper-case key WIP, spelled exactly as the property is.
        /// </summary>
        public static string WIP { get { return Torlatec.ClientTools.Localization.lookup("WIP"); } }
        /// <summary>
        /// The three work address lines have one numbered key each, so a language can caption them
        /// differently or alike.
        /// </summary>
        public static string WorkAddress1 { get { return Torlatec.ClientTools.Localization.lookup("WorkAddress1"); } }
        public static string WorkAddress2 { get { return Torlatec.ClientTools.Localization.lookup("WorkAddress2"); } }
        public static string WorkAddress3 { get { return Torlatec.ClientTools.Localization.lookup("WorkAddress3"); } }
        /// <summary>
        /// WorkCountry is the last caption; a new one is added as one more getter whose key equals
        /// its name, and Display attributes can then name it.
        /// </summary>
        public static string WorkCountry { get { return Torlatec.ClientTools.Localization.lookup("WorkCountry"); } }
    }
}
