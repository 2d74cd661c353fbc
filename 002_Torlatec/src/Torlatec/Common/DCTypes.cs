namespace Torlatec.Common {
    /// <summary>
    /// Kind of account a record points at. The values equal CrmCampaignMemberType (Debtor 1,
    /// Creditor 2, Prospect 3, Contact 4), so a member's _DCType can be compared directly.
    /// </summary>
    public enum DCTypes : byte {
        Debtor = 1,
        Creditor = 2,
        CrmLead = 3,
        CrmContact = 4
    }
}
