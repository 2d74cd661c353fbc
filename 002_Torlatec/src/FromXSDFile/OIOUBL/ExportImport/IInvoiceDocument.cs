namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// An OIOUBL invoice document (see InvoiceDocument).
    /// </summary>
    public interface IInvoiceDocument : IDocument
    {
    }
}
