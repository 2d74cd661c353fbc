namespace Torlatec.Common {
    /// <summary>
    /// Order document kinds as returned by __DCType() on orders and order lines: Order matches
    /// DebtorOrder (1) and Offer matches DebtorOffer (3), as in OrderType. Invoice is the default
    /// type 0, which DCOrderProjectLine maps to the debtor side.
    /// </summary>
    public enum DCOrderType : byte {
        Invoice = 0,
        Order = 1,
        Offer = 3
    }
}
