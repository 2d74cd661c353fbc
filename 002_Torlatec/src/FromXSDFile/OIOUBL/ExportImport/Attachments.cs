/*
 * Collects an invoice's attachments for export in two forms: as TableAddOnData records, led by a
 * placeholder record that carries the invoice GUID, and as EmbeddedDocument wrappers. Both methods
 * query the invoice's attachment records through the CrudAPI. They keep only records flagged
 * _Invoice whose _DocumentType has an entry in EmbeddedDocument.mimeCodeDictionary, whose Read
 * returns 0 and whose data fits the size limit. Collection stops at MAXIMUM_NUMBER_OF_ATTACHMENTS
 * entries, and a record is skipped once the running byte total would pass
 * MAXIMUM_ATTACHMENT_BYTES.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common.Enums;
using Torlatec.Common;
using Torlatec.DataModel;
using System.Threading.Tasks;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;

namespace FromXSDFile.OIOUBL.ExportImport
{
    public static class Attachments
    {
        public const int MAXIMUM_NUMBER_OF_ATTACHMENTS = 10;
        public const int MAXIMUM_ATTACHMENT_BYTES = 10485760;

        /// <summary>
        /// Finds invoice attachments that match with the additional info, extension, and size restrictions.
        /// CollectInvoiceAttachments uses TableAddOn attachments in this, in order to append a virtual attachment
        /// which content is a link to the invoice in the Torlatec document archive.
        /// </summary>
        /// <param name="invoice">The invoice whose attachments are collected</param>
        /// <param name="capi">An API client, useful also for checking a sales order that may have an attachment</param>
        public static async Task<TableAddOnData[]> CollectInvoiceAttachments(DebtorInvoiceClient invoice, CrudAPI capi)
        {
            // The capacity of 5 is only a starting size; the list grows as needed.
            List<TableAddOnData> AttachmentList = new List<TableAddOnData>(5);

            #region Torlatec PDF

            // Only the first transaction returned for the invoice supplies the GUID.
            TorlatecBaseEntity[] transP = await capi.Query<DebtorTrans>(invoice);

            if (transP.Length>0)
            {
                string invoiceGuid = ((DebtorTrans)transP[0])._InvoiceGuid.ToString();
                // The placeholder's one-byte _Data keeps it non-empty, and its non-null _Url makes
                // EmbeddedDocument build a link instead of encoding content.
                if (invoiceGuid != null)
                {
                    // Adding a fake attachment, storing the Url.
                    TableAddOnData AttData = new TableAddOnData
                    {
                        _Url = invoiceGuid,
                        _Data = new byte[1]
                    };

                    // The placeholder counts toward the ten-entry cap but adds nothing to
                    // totalBytes.
                    AttachmentList.Add(AttData);
                }
            }

            #endregion

            TableAddOnData[] TableAddOnDataList = await capi.Query<TableAddOnData>(invoice);

            // With no attachment records, the result holds only the placeholder, if one was added.
            if (TableAddOnDataList == null || TableAddOnDataList?.Length == 0)
            {
                return AttachmentList.ToArray();
            }
    
            long totalBytes = 0;

            foreach (TableAddOnData attachment in TableAddOnDataList)
            {
                // The && chain short-circuits, so Read is only called for invoice-flagged records
                // of a supported type, and _Data is checked only after Read has run.
                if (attachment._Invoice && EmbeddedDocument.mimeCodeDictionary.ContainsKey(attachment._DocumentType) &&
                    ((int)(await capi.Read(attachment)) == 0) && attachment._Data != null &&
                    attachment._Data.Length <= MAXIMUM_ATTACHMENT_BYTES)
                {
                    // Example: attachments of 6 MB and then 5 MB make totals of 6 MB (kept) and 11
                    // MB, so the second is skipped.
                    totalBytes += attachment._Data.Length;

                    if (totalBytes <= MAXIMUM_ATTACHMENT_BYTES)
                    {
                        AttachmentList.Add(attachment);

                        // Count includes the placeholder, so at most nine real attachments follow
                        // it.
                        if (AttachmentList.Count >= MAXIMUM_NUMBER_OF_ATTACHMENTS)
                            break;
                    }
                }
            }

            return AttachmentList.ToArray();
        }

        /// <summary>
        /// Applies the same filter, count cap and byte cap as CollectInvoiceAttachments, but adds
        /// no placeholder, wraps each kept record in an EmbeddedDocument, and returns null rather
        /// than an empty list when the query finds nothing.
        /// </summary>
        public static async Task<List<EmbeddedDocument>> CollectEmbeddedAttachments(DebtorInvoiceClient invoice, CrudAPI capi)
        {
            TableAddOnData[] TableAddOnDataList = await capi.Query<TableAddOnData>(invoice);

            if (TableAddOnDataList == null || TableAddOnDataList?.Length == 0)
            {
                return null;
            }

            List<EmbeddedDocument> EmbeddedDocList = new List<EmbeddedDocument>(TableAddOnDataList.Length);
            long totalBytes = 0;

            foreach (TableAddOnData attachment in TableAddOnDataList)
            {
                if (attachment._Invoice && EmbeddedDocument.mimeCodeDictionary.ContainsKey(attachment._DocumentType) && ((int)(await capi.Read(attachment)) == 0) && attachment._Data != null && attachment._Data.Length <= MAXIMUM_ATTACHMENT_BYTES)
                {
                    totalBytes += attachment._Data.Length;

                    if (totalBytes <= MAXIMUM_ATTACHMENT_BYTES)
                    {
                        EmbeddedDocList.Add(new EmbeddedDocument(attachment));

                        if (EmbeddedDocList.Count >= MAXIMUM_NUMBER_OF_ATTACHMENTS)
                            break;
                    }
                }
            }

            return EmbeddedDocList;
        }
    }
}
