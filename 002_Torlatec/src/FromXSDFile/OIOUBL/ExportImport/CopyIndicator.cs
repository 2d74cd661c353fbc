namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// Value of the cbc:CopyIndicator element ("false" / "true").
    /// </summary>
    public enum CopyIndicator
    {
        False = 0,
        True = 1,
    }
}
