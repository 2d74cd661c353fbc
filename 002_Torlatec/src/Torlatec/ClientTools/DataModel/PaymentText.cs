namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType PaymentText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class PaymentText
    {
        public static string Days { get { return Torlatec.ClientTools.Localization.lookup("Days"); } }
        public static string Payment { get { return Torlatec.ClientTools.Localization.lookup("Payment"); } }
    }
}
