namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// The profile a document is made for. NES_UBL_PROFILE5_VER20 is
    /// urn:www.nesubl.eu:profiles:profile5:ver2.0.
    /// </summary>
    public enum Profile
    {
        NES_UBL_PROFILE5_VER20 = 0,
    }
}
