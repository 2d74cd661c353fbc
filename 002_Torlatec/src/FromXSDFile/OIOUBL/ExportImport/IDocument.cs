namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// An OIOUBL document (see BaseDocument).
    /// </summary>
    public interface IDocument
    {
    }
}
