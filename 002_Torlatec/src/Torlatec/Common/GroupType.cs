namespace Torlatec.Common {
    /// <summary>
    /// Setup type of a company group (CompanyGroup.__SetupType): DebtorLayoutGroup returns 1 and
    /// CreditorLayoutGroup 2.
    /// </summary>
    public enum GroupType : byte {
        DCLayout = 1,
        Purchase = 2
    }
}
