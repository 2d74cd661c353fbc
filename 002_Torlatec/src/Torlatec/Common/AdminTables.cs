namespace Torlatec.Common {
    /// <summary>
    /// Table ids of the admin-level tables, equal to the ClassId of each entity (Company 1,
    /// Contact.CLASS_ID 60, CrmProspect.CLASSID 184). Creditor is Debtor + 1 (DCAccount.ClassId
    /// gives 50 and 51), which CrmCampaignMember notes rely on.
    /// </summary>
    public enum AdminTables {
        Company = 1,
        Debtor = 50,
        Contact = 60,
        Crm_Leads = 184
    }
}
