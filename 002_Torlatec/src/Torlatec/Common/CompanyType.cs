/*
 * Company categories mixing size (Small, Medium, Large) and line of business in one list; Unknown
 * is 0 and the default.
 */
namespace Torlatec.Common
{
    public enum CompanyType
    {
        Unknown,
        Small,
        Medium,
        Large,
        Retail,
        Service,
        Trading,
        Logistic,
        Production,
        Craftsman,
        Wholesaler,
        Transport,
        Finance,
        IT,
        Telecom,
        Hotel,
        Restaurant,
        Cultur,
        Sport,
        Government,
        NGO
    }
}
