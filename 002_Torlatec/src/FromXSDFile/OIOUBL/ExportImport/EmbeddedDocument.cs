/*
 * Immutable holder for one document to embed in an export. It holds either Base64 content with an
 * ID, file name, MIME code and a localized type label, or just the ID "LINK" and an archive URL.
 * The TableAddOnData constructors route through the full constructor, where a non-null URL value
 * selects the link form. The stream, byte and path constructors set only ID and content. The
 * static MIME table doubles as the list of file types that Attachments accepts.
 */
using Torlatec.ClientTools;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace FromXSDFile.OIOUBL.ExportImport
{
    public class EmbeddedDocument
    {
        private readonly string encodedDocument;
        private readonly string id;
        private readonly string mimeCode;
        private readonly string filename;
        private readonly string documentType;
        private readonly string url;

        /// <summary>
        /// The full constructor falls back to application/octet-stream for a type missing here, but
        /// Attachments drops such records before they are wrapped.
        /// </summary>
        public static readonly Dictionary<FileextensionsTypes, string> mimeCodeDictionary = new Dictionary<FileextensionsTypes, string>
        {
            { FileextensionsTypes.GIF,  "image/gif" },
            { FileextensionsTypes.JPEG, "image/jpeg" },
            { FileextensionsTypes.TIFF, "image/tiff" },
            { FileextensionsTypes.PNG,  "image/png" },
            { FileextensionsTypes.PDF,  "application/pdf" },
            { FileextensionsTypes.XLSX, "application/vnd.ms-excel" },
            { FileextensionsTypes.CSV, "text/csv" }
        };

        public EmbeddedDocument(string id, string path) : this(id, File.ReadAllBytes(path)) { }

        /// <summary>
        /// Encodes the whole _Data array, which must be non-null because its Length is read. The ID
        /// is the record's _RowId as text.
        /// </summary>
        public EmbeddedDocument(TableAddOnData attachment) : this(NumberConvert.ToString(attachment._RowId), attachment._Text, attachment._DocumentType, attachment._Data, 0, attachment._Data.Length, attachment._Url) { }

        /// <summary>
        /// The id argument is not used; the ID still comes from the attachment's _RowId.
        /// </summary>
        public EmbeddedDocument(string id, TableAddOnData attachment) : this(attachment) { }

        public EmbeddedDocument(string id, string Text, FileextensionsTypes DocumentType, byte[] Data, int Offset, int Length, string invoiceGUID)
        {
            // Example: Text "Report" with type PDF and no GUID gives filename "Report.pdf" and
            // MIME code application/pdf. With a GUID, the content, filename, MIME code and type
            // label all stay null.
            if (invoiceGUID == null)
            {
                this.id = id;
                filename = Text + "." + DocumentType.ToString().ToLower();
                documentType = Localization.lookup("Attachment");
                encodedDocument = Convert.ToBase64String(Data, Offset, Length);
                var found = mimeCodeDictionary.TryGetValue(DocumentType, out string res);
                mimeCode = found ? res : "application/octet-stream";
            }
            else
            {
                this.id = "LINK";
                // The GUID is appended unchanged as the query string of the archive address.
                url = "https://web.docarchive.example/document/invoice?" + invoiceGUID;
            }
        }

        public EmbeddedDocument(string invoiceGUID)
        {
            id = "LINK";
            url = "https://web.docarchive.example/document/invoice?" + invoiceGUID;
        }

        public EmbeddedDocument(string id, Stream docStream)
        {
            this.id = id;
            UnistreamReuse mem = UnistreamReuse.Create();
            mem.CopyFrom(docStream);
            // Only the first mem.length bytes are encoded, since the reusable buffer can be longer
            // than the copied data. The buffer is released only after encoding.
            encodedDocument = Convert.ToBase64String(mem.GetBuffer(), 0, mem.length);
            mem.Release();
        }

        public EmbeddedDocument(string id, byte[] doc)
        {
            this.id = id;
            encodedDocument = Convert.ToBase64String(doc);
        }

        public string ID { get { return id; } }
        public string URL { get { return url; } }
        public string EncodedDocument { get { return encodedDocument; } }
        public string Filename { get { return filename; } }
        public string MimeCode { get { return mimeCode; } }
        public string DocumentType { get { return documentType; } }
    }
}
