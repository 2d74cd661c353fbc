namespace Torlatec.Common {
    /// <summary>
    /// Option bits or-ed into one int when an order is created from an invoice (credit note,
    /// purchase order); see OrderAPI.
    /// </summary>
    public enum CreditOrderOption {
        InvertSign = 1,
        NotDeliveryAddress = 2,
        CopyPricesFromInvoice = 4,
        MarkLinesToEachOther = 8,
        OrderPerPurchaseAccount = 16,
        OnlyItemsWithSupplier = 32
    }
}
