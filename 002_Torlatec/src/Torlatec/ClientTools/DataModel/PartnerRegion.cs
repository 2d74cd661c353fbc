/*
 * Region list for partners; Alle is first with value 0, so it is the default of an unset field.
 */
namespace Torlatec.ClientTools.DataModel {
    public enum PartnerRegion {
        Alle,
        Hovedstaden,
        Sjælland,
        LollandFalster,
        Bornholm,
        Fyn,
        Nordjylland,
        Midtjylland,
        Sydjylland,
        Grønland,
        Færøerne,
        Nordsjælland,
        Midtsjælland,
        Vestsjælland,
        Sydsjælland
    }
}
