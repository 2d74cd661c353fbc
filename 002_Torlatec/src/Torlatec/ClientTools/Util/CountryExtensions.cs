/*
 * Thin pass-throughs: each extension forwards its arguments unchanged to UtilFunctions and returns
 * its result, adding no checks of its own.
 */
using Torlatec.Common;

namespace Torlatec.ClientTools.Util
{
    /// <summary>
    /// Extension forms of UtilFunctions.CountryName and UtilFunctions.SetCountry.
    /// </summary>
    public static class CountryExtensions
    {
        public static string CountryName(this CountryCode Country) { return UtilFunctions.CountryName(Country); }

        public static CountryCode SetCountry(this string value, CountryCode OrgValue) { return UtilFunctions.SetCountry(value, OrgValue); }
    }
}
