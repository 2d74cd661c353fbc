namespace ZenmeTor
{
    /// <summary>
    /// Debtor/creditor type bytes, as returned by __DCType() and sent to the server
    /// (same values as GLJournalAccountType.Debtor and .Creditor).
    /// </summary>
    public static class Global
    {
        public const byte Debtor = 1;
        public const byte Creditor = 2;
    }
}
