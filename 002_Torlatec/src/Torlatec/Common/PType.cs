namespace Torlatec.Common {
    /// <summary>
    /// Partner type (__PType) of a partner record; the values are those of UserRoles.
    /// </summary>
    public enum PType : byte {
        Accountant = 2,
        Reseller = 3,
        Distributor = 4
    }
}
