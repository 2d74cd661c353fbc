namespace Torlatec.Common {
    /// <summary>
    /// Account type of a journal line, in the order of the AppEnums.GLAccountType labels
    /// ("Ledger", "Debtor", "Creditor") and of GLJournalAccountType; only Ledger is used.
    /// </summary>
    public enum GLAccountType : byte {
        Finance = 0
    }
}
