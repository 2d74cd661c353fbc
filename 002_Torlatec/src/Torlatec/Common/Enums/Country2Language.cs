/*
 * Maps a country code to a language, a currency and EU membership, using only static lookups with
 * no instance state. Convert and GetCurrency are self-contained switch statements, each with a
 * catch-all default of Language.en and Currencies.EUR. IsEU instead reads the shared static array
 * EUCountries, which stays null until SetEU fills it, so SetEU must run before any IsEU call. The
 * three lookups are independent of each other: Monaco, for example, is on the EU list, converts to
 * Language.fr and gets EUR only through the currency default.
 */
using System.Linq;
namespace Torlatec.Common.Enums
{
    public static class Country2Language
    {
        /// <summary>
        /// Public and writable, so any code can replace the array and IsEU will read whatever is
        /// stored here; until SetEU runs it is null, and the LINQ Contains call in IsEU throws
        /// ArgumentNullException on a null source.
        /// </summary>
        public static CountryCode[] EUCountries;
        /// <summary>
        /// Determines if country-code belongs to a EU-country
        /// </summary>
        /// <param name="c">CountryCode</param>
        /// <returns>returns true if country is a EU-Country</returns>
        public static bool IsEU(CountryCode c) { return EUCountries.Contains(c); }
        /// <summary>
        /// Builds a fresh array on every call and assigns it, so calling it twice replaces the list
        /// rather than appending to it, and no duplicates build up; being internal, only code in
        /// the same assembly can trigger it.
        /// </summary>
        internal static void SetEU()
        {
            // Holds 29 codes checked by a linear Contains, so IsEU returns true exactly for these,
            // including Monaco and NorthernIreland because they are listed, and false for every
            // code not listed.
            EUCountries = new CountryCode[] { CountryCode.Denmark, CountryCode.Sweden, CountryCode.Germany, CountryCode.Finland, CountryCode.Belgium,
                                CountryCode.Bulgaria, CountryCode.Cyprus, CountryCode.France, CountryCode.Hungary, CountryCode.Italy,
                                CountryCode.Latvia, CountryCode.Netherlands, CountryCode.Greece, CountryCode.Ireland, CountryCode.Poland,
                                CountryCode.Spain, CountryCode.Portugal, CountryCode.Estonia, CountryCode.Lithuania, CountryCode.Croatia,
                                CountryCode.Luxembourg, CountryCode.Malta, CountryCode.Romania, CountryCode.CzechRepublic, CountryCode.Slovakia,
                                CountryCode.Slovenia, CountryCode.Austria, CountryCode.Monaco, CountryCode.NorthernIreland
            };
        }

        /// <summary>
        /// Converts a countrycode to a Language
        /// </summary>
        /// <param name="c">countrycode</param>
        /// <returns>Language based on countrycode</returns>
        public static Language Convert(CountryCode c)
        {
            // Stacked empty case labels fall through to the next return, so each group shares one
            // language; any code with no label, such as Canada or Japan, reaches the default and
            // yields Language.en.
            switch (c)
            {
                case CountryCode.Denmark:
                case CountryCode.FaroeIslands:
                case CountryCode.Greenland: return Language.da;

                case CountryCode.Norway: return Language.nb;
                case CountryCode.Sweden: return Language.sv;
                // German-speaking codes are split three ways: Switzerland gets de_ch, Austria gets
                // de_at, while Germany, Liechtenstein and Luxembourg share plain de.
                case CountryCode.Switzerland: return Language.de_ch;

                case CountryCode.Austria: return Language.de_at;
                case CountryCode.Germany:
                case CountryCode.Liechtenstein:
                case CountryCode.Luxembourg: return Language.de;

                // English is split the same way: only UnitedStates maps to en_us, the five codes
                // below share en_sg, and UnitedKingdom and NorthernIreland map to plain en.
                case CountryCode.UnitedStates: return Language.en_us;
                case CountryCode.Australia:
                case CountryCode.India:
                case CountryCode.Malaysia:
                case CountryCode.NewZealand:
                case CountryCode.Singapore: return Language.en_sg;

                case CountryCode.Finland: return Language.fi;

                case CountryCode.Algeria:
                case CountryCode.Belgium:
                case CountryCode.France:
                case CountryCode.FrenchPolynesia:
                case CountryCode.Mauritius:
                case CountryCode.Monaco:
                case CountryCode.FrenchGuiana:
                case CountryCode.Senegal: return Language.fr;
                case CountryCode.Hungary: return Language.hu;
                case CountryCode.Iceland: return Language.Is;
                case CountryCode.Italy: return Language.it;
                case CountryCode.Latvia: return Language.lv;
                case CountryCode.Netherlands: return Language.nl;

                case CountryCode.Poland: return Language.pl;
                case CountryCode.Russia: return Language.ru;
                case CountryCode.Turkey: return Language.tr;
                case CountryCode.Estonia: return Language.et;
                case CountryCode.Lithuania: return Language.lt;
                case CountryCode.UnitedKingdom: return Language.en;
                case CountryCode.Thailand: return Language.th;
                case CountryCode.CzechRepublic: return Language.cs;
                case CountryCode.Romania: return Language.ro;

                case CountryCode.Andorra:
                case CountryCode.Argentina:
                case CountryCode.Bolivia:
                case CountryCode.Chile:
                case CountryCode.Colombia:
                case CountryCode.CostaRica:
                case CountryCode.Cuba:
                case CountryCode.DominicanRepublic:
                case CountryCode.Ecuador:
                case CountryCode.ElSalvador:
                case CountryCode.Guatemala:
                case CountryCode.Honduras:
                case CountryCode.Jamaica:
                case CountryCode.Mexico:
                case CountryCode.Nicaragua:
                case CountryCode.Panama:
                case CountryCode.Paraguay:
                case CountryCode.Peru:
                case CountryCode.PuertoRico:
                case CountryCode.Spain:
                case CountryCode.Uruguay:
                case CountryCode.Venezuela: return Language.es;

                case CountryCode.Angola:
                case CountryCode.Brazil:
                case CountryCode.CapeVerde:
                case CountryCode.Mozambique:
                case CountryCode.Portugal: return Language.pt;

                // Iran is grouped with the Arabic-speaking codes here, so it returns Language.ar.
                case CountryCode.Egypt:
                case CountryCode.Iran:
                case CountryCode.Iraq:
                case CountryCode.Kuwait:
                case CountryCode.SaudiArabia:
                case CountryCode.UnitedArabEmirates:
                    return Language.ar;

                // Returns the same value the default would, so removing this case would not change
                // the result for NorthernIreland.
                case CountryCode.NorthernIreland: return Language.en;

                // Also covers codes that appear in the EU list but have no case above, such as
                // Greece, Croatia or Bulgaria, which therefore all return Language.en.
                default:
                    return Language.en;
            }
        }

        /// <summary>
        /// Picks a currency per country through one switch that assigns curr, followed by a single
        /// return; it does not consult Convert or EUCountries, so a country's language and its
        /// currency are decided separately.
        /// </summary>
        public static Currencies GetCurrency(CountryCode country)
        {
            // Left unassigned here on purpose; C# definite assignment requires every branch, the
            // default included, to set curr before the return, so removing the default branch
            // would stop the method from compiling.
            Currencies curr;
            switch (country)
            {
                case CountryCode.Canada:
                    curr = Currencies.CAD;
                    break;

                // Panama shares USD with UnitedStates even though Convert maps Panama to es,
                // another sign that currency and language are chosen independently.
                case CountryCode.Panama:
                case CountryCode.UnitedStates:
                    curr = Currencies.USD;
                    break;

                // These three codes share DKK, matching the group that Convert maps to
                // Language.da.
                case CountryCode.Denmark:
                case CountryCode.Greenland:
                case CountryCode.FaroeIslands:
                    curr = Currencies.DKK;
                    break;

                case CountryCode.Norway:
                    curr = Currencies.NOK;
                    break;

                case CountryCode.Sweden:
                    curr = Currencies.SEK;
                    break;

                case CountryCode.Poland:
                    curr = Currencies.PLN;
                    break;

                // NorthernIreland has no case in this switch, so it falls to the default and gets
                // EUR, while UnitedKingdom gets GBP.
                case CountryCode.UnitedKingdom:
                    curr = Currencies.GBP;
                    break;

                case CountryCode.Switzerland:
                    curr = Currencies.CHF;
                    break;

                case CountryCode.CzechRepublic:
                    curr = Currencies.CZK;
                    break;                

                case CountryCode.Russia:
                    curr = Currencies.RUB;
                    break;

                case CountryCode.Iceland:
                    curr = Currencies.ISK;
                    break;

                case CountryCode.NewZealand:
                    curr = Currencies.NZD;
                    break;

                case CountryCode.Australia:
                    curr = Currencies.AUD;
                    break;

                case CountryCode.Turkey:
                    curr = Currencies.TRY;
                    break;

                case CountryCode.Brazil:
                    curr = Currencies.BRL;
                    break;

                case CountryCode.Albania:
                    curr = Currencies.ALL;
                    break;

                case CountryCode.Argentina:
                    curr = Currencies.ARS;
                    break;

                case CountryCode.Laos:
                    curr = Currencies.LAK;
                    break;

                case CountryCode.Thailand:
                    curr = Currencies.THB;
                    break;

                case CountryCode.Malaysia:
                    curr = Currencies.MYR;
                    break;

                case CountryCode.Vietnam:
                    curr = Currencies.VND;
                    break;

                case CountryCode.Singapore:
                    curr = Currencies.SGD;
                    break;

                case CountryCode.HongKong:
                    curr = Currencies.HKD;
                    break;

                case CountryCode.Japan:
                    curr = Currencies.JPY;
                    break;

                case CountryCode.China:
                    curr = Currencies.CNY;
                    break;

                case CountryCode.UnitedArabEmirates:
                    curr = Currencies.AED;
                    break;

                case CountryCode.SouthAfrica:
                    curr = Currencies.ZAR;
                    break;

                case CountryCode.Hungary:
                    curr = Currencies.HUF;
                    break;

                case CountryCode.Israel:
                    curr = Currencies.ILS;
                    break;

                case CountryCode.Afghanistan:
                    curr = Currencies.AFA;
                    break;

                case CountryCode.India:
                    curr = Currencies.INR;
                    break;

                case CountryCode.Pakistan:
                    curr = Currencies.PKR;
                    break;

                case CountryCode.Indonesia:
                    curr = Currencies.IDR;
                    break;

                case CountryCode.Philippines:
                    curr = Currencies.PHP;
                    break;

                case CountryCode.BosniaHerzegovina:
                    curr = Currencies.BAM;
                    break;

                case CountryCode.Egypt:
                    curr = Currencies.EGP;
                    break;

                case CountryCode.SaudiArabia:
                    curr = Currencies.SAR;
                    break;

                // Every code without a case ends here, both EU members such as Germany or Bulgaria
                // and non-EU codes such as Mexico or Chile, so all of them return EUR.
                default:
                    curr = Currencies.EUR;
                    break;
            }
        // Single exit point; curr is always assigned by this point because every branch, including
        // default, sets it before its break.
        return curr;
    }
    }
}
