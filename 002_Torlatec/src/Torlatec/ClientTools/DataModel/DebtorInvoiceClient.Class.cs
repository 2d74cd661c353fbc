namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Debtor-side view of a posted invoice, keyed by row id and account.
    /// </summary>
    [ClientTable(LabelKey = "DebtorInvoice")]
    public class DebtorInvoiceClient : DCInvoiceClient
    {
        public override byte __DCType() { return 1; }
        public override System.Type BaseEntityType()
        {
            return typeof(Torlatec.DataModel.DebtorInvoice);
        }
    }
}
