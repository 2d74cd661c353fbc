namespace Torlatec.Common {
    /// <summary>
    /// Table ids of company tables that have no client class in Global.Tables, so Global.InitTypes
    /// registers them by hand. Each equals the ClassId of its entity; UserReport has no class id in
    /// the sources and takes a free number.
    /// </summary>
    public enum CompanyEntities {
        Userfields = 61,    // TableData.CLASS_ID
        Column = 63,        // TableField.CLASSID
        TableChangeLog = 64, // TableChangeLog.CLASSID
        UserReport = 69,
        UserLayout = 70,    // UserLayout.CLASSID
        Usertab = 400       // TableTrans.CLASS_ID
    }
}
