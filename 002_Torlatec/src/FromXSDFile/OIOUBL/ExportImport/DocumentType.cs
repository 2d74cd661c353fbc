namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// The type of an OIOUBL document.
    /// </summary>
    public enum DocumentType
    {
        Invoice = 0,
    }
}
