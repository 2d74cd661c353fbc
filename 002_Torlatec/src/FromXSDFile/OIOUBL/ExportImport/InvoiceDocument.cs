/*
 * Builds an OIOUBL 2.01 invoice or credit note as XML from values that callers set through
 * properties, payment-means helpers, attachment setters and the live Lines list. The credit-note
 * flag changes the root tag and namespace, leaves out InvoiceTypeCode, adds a DiscrepancyResponse,
 * and skips delivery, payment means and payment terms. CreateDocument appends the root's children
 * in a fixed order, and each optional part is written only when its field is set. Each InvoiceLine
 * then writes its own InvoiceLine or CreditNoteLine element. ValidateDocument checks a finished
 * document for its mandatory top-level children and returns any gaps as Schematron-style Error
 * nodes.
 */
using Torlatec.Common.Utility;

namespace FromXSDFile.OIOUBL.ExportImport
{
    using System;
    using System.Collections.Generic;
    using System.IO.Compression;
    using System.Linq;
    using System.Xml;
    using File = System.IO.File;
    using System.IO;

    /// <summary>
    /// This class can be used to construct an OIOUBL Invoice
    /// conforming to standard OIOUBL 2.01.
    /// 
    /// NOTICE - this class is expected to be developed further, 
    /// it does not at this time support the full wealth of 
    /// options that exists in OIOUBL.
    /// </summary>
    public class InvoiceDocument : BaseDocument, IInvoiceDocument
    {
        #region "Invoice childtypes"

        // Allow construction of an invoice with N invoicelines 
        // Each invoice line needs a price, so construct that outside and assign
        // to the line.

        #endregion

        #region "Invoice XML defintions"

        protected const string XMLNS_INVOICE = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        /// <summary>
        /// Namespace that CreateRootElement puts on the root instead of XMLNS_INVOICE when
        /// creditNote is true.
        /// </summary>
        protected const string XMLNS_CREDITNOTE = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2";

        /// <summary>
        /// Returned by the ProfileId override, and the constructor accepts only the matching
        /// Profile.NES_UBL_PROFILE5_VER20 value.
        /// </summary>
        protected const string PROFILE_ID_NES_UBL_PROFILE_5 = "urn:www.nesubl.eu:profiles:profile5:ver2.0";

        protected const string INVOICE_TAG_NAME = "Invoice";
        protected const string CREDITNOTE_TAG_NAME = "CreditNote";
        protected const string COPY_INDICATOR = "CopyIndicator";
        protected const string UUID_KEY = "UUID";
        protected const string ISSUE_DATE = "IssueDate";
        /// <summary>
        /// Written as InvoiceTypeCode by SetProforma, while STANDARDINVOICE_TYPE_CODE below is
        /// written by SetStandardInvoice; both carry INVOICE_TYPE_CODE_LIST as their listID.
        /// </summary>
        protected const string PROFORMA_TYPE_CODE = "325";
        protected const string STANDARDINVOICE_TYPE_CODE = "380";
        protected const string INVOICE_TYPE_CODE = "InvoiceTypeCode";
        protected const string INVOICE_TYPE_CODE_LIST = "urn:oioubl:codelist:invoicetypecode-1.1";
        protected const string DOCUMENT_TYPE_CODE_LIST = "UN/ECE 1001";
        protected const string DEFAULT_CURRENCY_CODE = "DKK";
        protected const string DOCUMENT_CURRENCY_CODE = "DocumentCurrencyCode";
        protected const string ACCOUNTING_COST_CODE = "AccountingCost";


        /// <summary>
        /// Appended only for credit notes, with the fixed child values set in
        /// AppendDiscrepancyResponse.
        /// </summary>
        protected const string DISCREPANCYRESPONSE = "DiscrepancyResponse";
        protected const string REFERENCEID = "ReferenceID";
        protected const string DESCRIPTION = "Description";

        protected const string ORDER_REF = "OrderReference";
        protected const string SALESORDER_ID = "SalesOrderID";
        protected const string CUSTOMER_REF = "CustomerReference";

        protected const string ADDITIONAL_DOC_REF = "AdditionalDocumentReference";
        /// <summary>
        /// Key passed to AddDocument by every SetAttachedInvoicePdf overload, so the single
        /// attached PDF is always stored under this id.
        /// </summary>
        protected const string ATTACHMENT_ID = "Invoice";

        protected const string ACCOUNTING_SUPPLIER_PARTY = "AccountingSupplierParty";
        protected const string SELLER_SUPPLIER_PARTY = "SellerSupplierParty";
        protected const string PARTY = "Party";

        protected const string ACCOUNTING_CUSTOMER_PARTY = "AccountingCustomerParty";
        protected const string BUYER_CUSTOMER_PARTY = "BuyerCustomerParty";

        protected const string ERR_INVOICEID_IS_NULL_OR_WHITESPACE = "Invoice id is mandatory and can not be null or whitespace";
        protected const string ERR_ISSUEDATE_IS_NULL = "Issue date is mandatory and can not be null.";
        /// <summary>
        /// Formatted with the rejected Profile value by the constructor before it throws
        /// InvalidProfileException.
        /// </summary>
        protected const string ERR_INVALID_PROFILE = "The profile {0} is not valid for invoices";
        protected const string ERR_CURRENCY_IS_NULL_OR_WHITESPACE = "Currency code is mandatory and can not be null or whitespace";
        protected const string ERR_SALESORDER_ID_IS_NULL_OR_WHITESPACE = "Salesorder id is mandatory and can not be null or whitespace";
        protected const string ERR_SALESORDER_ISSUEDATE_IS_NULL = "Salesorder issue date is mandatory and can not be null.";

        #endregion

        #region "Local fields"

        /// <summary>
        /// Passed as legalId to AppendCustomerParty and AppendBuyerCustomerParty. A null or empty
        /// value leaves out that party's legal entity block.
        /// </summary>
        protected string debtorCvr, debtorDlvCvr;
        /// <summary>
        /// Defaults to False, which keeps CopyIndicator off the root. OrderReference and each
        /// embedded attachment still write the value as TRUE or FALSE.
        /// </summary>
        protected CopyIndicator copyIndicator;
        protected String invoiceId;
        protected String uuid;
        /// <summary>
        /// Starts as DateTime.MinValue and is written as IssueDate without any check, so callers
        /// must set it before building.
        /// </summary>
        protected DateTime issueDate;
        /// <summary>
        /// When true, proforma wins over creditNote for the type code: SetProforma runs and
        /// SetStandardInvoice is skipped.
        /// </summary>
        protected bool proforma;
        /// <summary>
        /// Chooses the root tag and namespace, adds DiscrepancyResponse, and drops Delivery,
        /// PaymentMeans and PaymentTerms. Lines do not read this flag; each InvoiceLine has its
        /// own.
        /// </summary>
        protected bool creditNote;
        /// <summary>
        /// Any nonzero value makes CreateDocument append allowanceCharge. The amount written comes
        /// from that object, not from this field.
        /// </summary>
        protected double endDiscount;
        protected double cashDiscount;
        protected DateTime cashDiscountDate;
        protected String note;
        protected String currencyCode;
        protected String accountingCostCode;
        /// <summary>
        /// salesOrderId becomes SalesOrderID and requistionNumber becomes ID inside the
        /// OrderReference element, which is always written.
        /// </summary>
        protected String salesOrderId, requistionNumber;
        /// <summary>
        /// Written as the OrderReference IssueDate whether or not it was set. The constructor
        /// default is DateTime.MinValue.
        /// </summary>
        protected DateTime salesOrderIssueDate;
        protected String customerReference;
        /// <summary>
        /// Each party is optional; a null party simply omits its element.
        /// </summary>
        protected Party supplierParty,sellerSupplierParty, customerParty, buyerCustomerParty;
        /// <summary>
        /// For invoices, CreateDocument calls Append on paymentTerms and delivery without a null
        /// check, so both must be assigned unless CreditNote is true.
        /// </summary>
        protected PaymentTerms paymentTerms;
        /// <summary>
        /// Read only when endDiscount is nonzero, and then it must not be null.
        /// </summary>
        protected AllowanceCharge allowanceCharge;
        protected Delivery delivery;
        /// <summary>
        /// Starts with capacity 4 but grows as needed. The order in which means are added fixes the
        /// 1-based sequence number each one receives in AppendPaymentMeans.
        /// </summary>
        protected List<PaymentMeans> paymentMeans;
        /// <summary>
        /// Handed to every payment means as it appends itself. The default is DateTime.MinValue.
        /// </summary>
        protected DateTime dueDate;
        /// <summary>
        /// taxTotal and legalMonetaryTotal are optional at document level: a null value simply
        /// omits the element.
        /// </summary>
        protected TaxTotal taxTotal;
        protected LegalMonetaryTotal legalMonetaryTotal;
        /// <summary>
        /// Created empty by the constructor and only exposed through the Lines getter, so callers
        /// add lines to that returned list. Lines are written last, in list order.
        /// </summary>
        protected List<InvoiceLine> lines;

        #endregion

        #region "accessors"
        public String DebtorCvr
        {
            get
            {
                return debtorCvr;
            }
            set
            {
                debtorCvr = value;
            }
        }
        public String DebtorDlvCvr
        {
            get
            {
                return debtorDlvCvr;
            }
            set
            {
                debtorDlvCvr = value;
            }
        }
        public String RequisitionNumber
        {
            get
            {
                return requistionNumber;
            }

            set
            {
                requistionNumber = value;
            }
        }
        /// <summary>
        /// Setting this does not change the lines. Each InvoiceLine and InvoicedQuantity must be
        /// built with the same creditNote value, or the line tags will not match the root.
        /// </summary>
        public bool CreditNote
        {
            get
            {
                return creditNote;
            }
            set
            {
                creditNote = value;
            }
        }
        /// <summary>
        /// Returns the live list, not a copy, so adding to or removing from it changes what
        /// CreateDocument writes.
        /// </summary>
        public List<InvoiceLine> Lines
        {
            get
            {
                return this.lines;
            }
        }
        public LegalMonetaryTotal LegalMonetaryTotal
        {
            get
            {
                return legalMonetaryTotal;
            }
            set
            {
                legalMonetaryTotal = value;
            }
        }
        public TaxTotal TaxTotal
        {
            get
            {
                return this.taxTotal;
            }
            set
            {
                taxTotal = value;
            }
        }
        /// <summary>
        /// Zero means no document-level allowance. Any other value, positive or negative, triggers
        /// the AllowanceCharge element.
        /// </summary>
        public double EndDiscount
        {
            get
            {
                return this.endDiscount;
            }
            set
            {
                endDiscount = value;
            }
        }
        public DateTime CashDiscountDate
        {
            get
            {
                return this.cashDiscountDate;
            }
            set
            {
                cashDiscountDate = value;
            }
        }
        public double CashDiscount
        {
            get
            {
                return this.cashDiscount;
            }
            set
            {
                cashDiscount = value;
            }
        }
        public DateTime DueDate
        {
            get
            {
                return this.dueDate;
            }
            set
            {
                dueDate = value;
            }
        }
        public Party SupplierParty
        {
            get
            {
                return this.supplierParty;
            }
            set
            {
                this.supplierParty = value;
            }
        }
        public Party SellerSupplierParty
        {
            get
            {
                return this.sellerSupplierParty;
            }
            set
            {
                this.sellerSupplierParty = value;
            }
        }
        public String CustomerReference
        {
            get
            {
                return this.customerReference;
            }
            set
            {
                customerReference = value;
            }
        }

        public DateTime SalesOrderIssueDate
        {
            get
            {
                return this.salesOrderIssueDate;
            }
            set
            {
                salesOrderIssueDate = value;
            }
        }
        public String SalesOrderId
        {
            get
            {
                return this.salesOrderId;
            }
            set
            {
                this.salesOrderId = value;
            }
        }
        public String AccountingCostCode
        {
            get
            {
                return this.accountingCostCode;
            }
            set
            {
                this.accountingCostCode = value;
            }
        }
        /// <summary>
        /// Starts as DKK and becomes DocumentCurrencyCode. Line amounts use the currency code
        /// passed to each InvoiceLine instead.
        /// </summary>
        public String CurrencyCode
        {
            get
            {
                return this.currencyCode;
            }
            set
            {
                this.currencyCode = value;
            }
        }
        public String Note
        {
            get
            {
                return this.note;
            }
            set
            {
                this.note = value;
            }
        }
        public bool Proforma
        {
            get
            {
                return this.proforma;
            }
            set
            {
                this.proforma = value;
            }
        }
        public DateTime IssueDate
        {
            get
            {
                return this.issueDate;
            }
            set
            {
                this.issueDate = value;
            }
        }
        /// <summary>
        /// Written as the root ID without a check. ValidateDocument reports the ID as missing if it
        /// ends up empty or whitespace.
        /// </summary>
        public String InvoiceId
        {
            get
            {
                return this.invoiceId;
            }
            set
            {
                this.invoiceId = value;
            }
        }

        /// <summary>
        /// Null by default. UUID is written only when this is non-blank, so a caller who wants one
        /// must supply it.
        /// </summary>
        public String UUID
        {
            get
            {
                return this.uuid;
            }
            set
            {
                this.uuid = value;
            }
        }
        public CopyIndicator CopyIndicator
        {
            get
            {
                return this.copyIndicator;
            }
            set
            {
                this.copyIndicator = value;
            }
        }

        /// <summary>
        /// The profile id is fixed, matching the single profile the constructor allows.
        /// </summary>
        protected override string ProfileId => PROFILE_ID_NES_UBL_PROFILE_5;

        public Party CustomerParty
        {
            get
            {
                return this.customerParty;
            }
            set
            {
                this.customerParty = value;
            }
        }
        public Party BuyerCustomerParty
        {
            get
            {
                return this.buyerCustomerParty;
            }
            set
            {
                this.buyerCustomerParty = value;
            }
        }
        public Delivery Delivery
        {
            get
            {
                return delivery;
            }
            set
            {
                delivery = value;
            }
        }
        public PaymentTerms PaymentTerms
        {
            get
            {
                return paymentTerms;
            }
            set
            {
                paymentTerms = value;
            }
        }
        public AllowanceCharge AllowanceCharge
        {
            get
            {
                return allowanceCharge;
            }
            set
            {
                allowanceCharge = value;
            }
        }
        #endregion

        #region "constructor"
        /// <param name="profile">The profile that invoice is valid for, 
        /// currently ONLY NES_UBL_PROFILE5_VER2 is supproted in the library.</param>
        public InvoiceDocument(Profile profile = Profile.NES_UBL_PROFILE5_VER20)
            : base(DocumentType.Invoice, profile)
        {
            // Only the profile-5 value is accepted. Any other Profile throws, even though the base
            // constructor has already run with it.
            if (profile != Profile.NES_UBL_PROFILE5_VER20)
            {
                throw new InvalidProfileException(
                    string.Format(ERR_INVALID_PROFILE, profile));
            }

            // Default state: no copy indicator, no UUID, unset dates as MinValue, DKK currency,
            // and empty payment-means and line lists.
            copyIndicator = CopyIndicator.False;
            this.uuid = null;
            this.issueDate = DateTime.MinValue;
            this.currencyCode = DEFAULT_CURRENCY_CODE;
            this.salesOrderIssueDate = DateTime.MinValue;
            this.customerReference = null;
            this.paymentMeans = new List<PaymentMeans>(4);
            dueDate = DateTime.MinValue;
            lines = new List<InvoiceLine>();
        }
        #endregion

        #region "paymentmeans"

        /// <summary>
        /// Entries are appended in the order added, and duplicates are kept, so each call yields
        /// one more PaymentMeans element.
        /// </summary>
        public void AddPaymentMeans(PaymentMeans paymentMeans)
        {
            this.paymentMeans.Add(paymentMeans);
        }

        /// <summary>
        /// Convenience wrappers such as this one build the specific PaymentMeans subtype from raw
        /// values and route it through AddPaymentMeans.
        /// </summary>
        public void AddPaymentMeansFIK(string instructionId, string accountId, int paymentCodeOption)
        {
            PaymentMeansFIK payMeansFIK = new PaymentMeansFIK(instructionId, accountId, paymentCodeOption);
            AddPaymentMeans(payMeansFIK);
        }
        public void AddPaymentMeansBBAN(string bban, string note, string regnum, string name, string accType)
        {
            PaymentMeansBBAN payMeansBBAN = new PaymentMeansBBAN(bban, note, regnum, name, accType);
            AddPaymentMeans(payMeansBBAN);
        }

        public void AddPaymentMeansIBAN(string iban, string note, string swift, string name)
        {
            PaymentMeansIBAN payMeansIBAN = new PaymentMeansIBAN(iban, note, swift, name);
            AddPaymentMeans(payMeansIBAN);
        }
        #endregion
        //  <cac:AdditionalDocumentReference cbc:DocumentType="FAKTURA">

        //      <cbc:ID>00110002549</cbc:ID>
        //      <cac:Attachment>
        //          <cbc:EmbeddedDocumentBinaryObject
        //             mimeCode="application/pdf"
        //             filename="Inv Final 3 - Gateway Computers Ltd..pdf">JVBERi0xLjQKJcOkw7zDtsOfCjIgMCBvYmoKPDwvTGVuZ3RoIDMgMCBSL0ZpbHRlci9GbGF0ZURlY29kZT4+CnN0cmVhbQp4nE2NQQrCQAwA7/mKvKBre26BIgjW9pIPSDeRWmhLaDz0792CB4cJTLisA...</cbc:EmbeddedDocumentBinaryObject>
        //      </cac:Attachment>

        //  </cac:AdditionalDocumentReference>
        public void SetAttachedInvoicePdf(string path)
        {
            // Clearing first means each call replaces every earlier attachment, including those
            // from SetAttachedInvoiceMultiple, with this single PDF.
            documents.Clear();
            this.AddDocument(ATTACHMENT_ID, path);
        }
        public void SetAttachedInvoicePdf(System.IO.Stream docStream)
        {
            documents.Clear();
            this.AddDocument(ATTACHMENT_ID, docStream);
        }
        public void SetAttachedInvoicePdf(byte[] docBytes)
        {
            documents.Clear();
            this.AddDocument(ATTACHMENT_ID, docBytes);
        }

        /// <summary>
        /// Also clears first, so mixing this with SetAttachedInvoicePdf keeps only the attachments
        /// from the last call.
        /// </summary>
        public void SetAttachedInvoiceMultiple(List<EmbeddedDocument> attachments)
        {
            documents.Clear();
            this.AddMultipleDocuments(attachments);
        }

        /// <summary>
        /// Example: with creditNote true the root is CreditNote in the CreditNote-2 namespace.
        /// Otherwise it is Invoice in the Invoice-2 namespace.
        /// </summary>
        protected override XmlElement CreateRootElement(XmlDocument doc)
        {
            XmlElement root = doc.CreateElement(creditNote ? CREDITNOTE_TAG_NAME : INVOICE_TAG_NAME);
            root.SetAttribute(XMLNS, creditNote ? XMLNS_CREDITNOTE : XMLNS_INVOICE);
            return root;
        }
        protected override void ValidateValues()
        {
        }
        /// <summary>
        /// Writes InvoiceTypeCode with the standard-invoice code plus listAgencyID and listID
        /// attributes. CreateDocument calls it only for non-proforma invoices.
        /// </summary>
        protected void SetStandardInvoice(XmlDocument doc, XmlElement root)
        {
            var elm = AppendCbcElement(doc, root, INVOICE_TYPE_CODE, STANDARDINVOICE_TYPE_CODE);
            elm.SetAttribute(LIST_AGENCY_ID, SCHEME_AGENCY_ID_VAL);
            elm.SetAttribute(LIST_ID, INVOICE_TYPE_CODE_LIST);
        }
        /// <summary>
        /// The procedure is for testing purposes only.
        /// If in fact you append a value set in the local proforma attribute,
        /// then the document will become a proforma.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected void SetProforma(XmlDocument doc, XmlElement root)
        {
            var elm = AppendCbcElement(doc, root, INVOICE_TYPE_CODE, PROFORMA_TYPE_CODE);
            elm.SetAttribute(LIST_AGENCY_ID, SCHEME_AGENCY_ID_VAL);
            elm.SetAttribute(LIST_ID, INVOICE_TYPE_CODE_LIST);
        }

        /// <summary>
        /// Writes ReferenceID "1" and a fixed description whatever the document's fields hold.
        /// </summary>
        protected void AppendDiscrepancyResponse(XmlDocument doc, XmlElement root)
        {
            var elemResp = AppendCacElement(doc, root, DISCREPANCYRESPONSE);
            AppendCbcElement(doc, elemResp, REFERENCEID, "1");
            AppendCbcElement(doc, elemResp, DESCRIPTION, "Kreditnota ifølge aftale");
        }

        /// <summary>
        /// ID, SalesOrderID, CopyIndicator and IssueDate are always written, even when unset.
        /// CustomerReference is added only when it is not null or whitespace.
        /// </summary>
        protected void AppendOrderReference(XmlDocument doc, XmlElement root)
        {
            var elemRef = AppendCacElement(doc, root, ORDER_REF);
            AppendCbcElement(doc, elemRef, ID, requistionNumber);
            AppendCbcElement(doc, elemRef, SALESORDER_ID, salesOrderId);
            AppendCbcElement(doc, elemRef, COPY_INDICATOR, (copyIndicator == CopyIndicator.True ? TRUE : FALSE));
            AppendCbcElement(doc, elemRef, ISSUE_DATE, salesOrderIssueDate);

            if (!string.IsNullOrWhiteSpace(customerReference))
            {
                AppendCbcElement(doc, elemRef, CUSTOMER_REF, customerReference);
            }
        }

        /// <summary>
        /// Adds one AdditionalDocumentReference that carries the document's content inline as
        /// base64, with filename, MIME code, encoding and charset attributes on the binary element.
        /// </summary>
        internal void AppendEmbeddedDocument(XmlDocument doc, XmlElement root, EmbeddedDocument document)
        {
            var elemRef = AppendCacElement(doc, root, ADDITIONAL_DOC_REF);
            AppendCbcElement(doc, elemRef, ID, document.ID);
            AppendCbcElement(doc, elemRef, COPY_INDICATOR, (copyIndicator == CopyIndicator.True ? TRUE : FALSE));
            var elemDocRef = AppendCbcElement(doc, elemRef, DOCUMENT_TYPE_CODE, document.DocumentType);

            // create base64 encoded XML element with configuration data.
            var elemAtt = AppendCacElement(doc, elemRef, ATTACHMENT);
            var elemEnconded = AppendCbcElement(doc, elemAtt, BINARY_OBJ, document.EncodedDocument);
            elemEnconded.SetAttribute(FILE_NAME, document.Filename);
            elemEnconded.SetAttribute(MIME_CODE, document.MimeCode);
            elemEnconded.SetAttribute(ENCODING_CODE, BASE64);
            elemEnconded.SetAttribute(CHARSET_CODE, UTF8);
        }

        /// <summary>
        /// Adds a reference that points to the document by URL instead of embedding it. The type
        /// code is the fixed constant with listAgencyID and UN/ECE 1001 listID, whatever
        /// DocumentType the attachment holds.
        /// </summary>
        internal void AppendExternalDocument(XmlDocument doc, XmlElement root, EmbeddedDocument document)
        {
            var elemRef = AppendCacElement(doc, root, ADDITIONAL_DOC_REF);
            AppendCbcElement(doc, elemRef, ID, document.ID);
            var elemDocRef = AppendCbcElement(doc, elemRef, DOCUMENT_TYPE_CODE, DOCUMENT_TYPE_CODE_VAL_380);
            elemDocRef.SetAttribute(LIST_AGENCY_ID, SCHEME_AGENCY_ID_VAL_6);
            elemDocRef.SetAttribute(LIST_ID, DOCUMENT_TYPE_CODE_LIST);

            // create URL element with configuration data, 
            // read more in e-nettovaerktoejkassen.dk/filer/FAQ_ekstern_tilgaengeliggoerelse_af_fakturaens_bilag.pdf
            var elemAtt = AppendCacElement(doc, elemRef, ATTACHMENT);
            var elemExternalRef = AppendCacElement(doc, elemAtt, EXTERNALREF);
            AppendCbcElement(doc, elemExternalRef, EXTERNALURI, document.URL);
        }

        /// <summary>
        /// Each stored attachment yields one AdditionalDocumentReference: a null URL embeds the
        /// content, and any other URL writes an external reference.
        /// </summary>
        protected void AppendEmbeddedDocuments(XmlDocument doc, XmlElement root)
        {
            foreach (var d in documents.Values)
            {
                if (d.URL == null)
                    AppendEmbeddedDocument(doc, root, d);
                else
                    AppendExternalDocument(doc, root, d);
            }
        }

        /// <summary>
        /// The PartyIdentification ID repeats the EndpointId with the same scheme. Child order
        /// follows the sample: endpoint, identification, name, address, tax schemes, legal entity,
        /// contact.
        /// </summary>
        protected void AppendSupplierParty(XmlDocument doc, XmlElement root)
        {
            //<cbc:CustomizationID>oioubl-1.2</cbc:CustomizationID>
            //<cac:AccountingSupplierParty>
            //<cbc:CustomerAssignedAccountID>1000</cbc:CustomerAssignedAccountID>
            //<cac:Party>
            //    <cbc:EndpointID schemeID="C">5798000000017</cbc:EndpointID>
            //    <cac:PartyIdentification>
            //        <cbc:ID>DKGB</cbc:ID>
            //    </cac:PartyIdentification>
            //    <cac:PartyName>
            //        <cbc:Name>...</cbc:Name>
            //    </cac:PartyName>
            //    <cac:Contact>
            //        <cac:ID>...</cac:ID>
            //    </cac:Contact>
            //    <cac:PostalAddress>
            //        <cbc:StreetName>...</cbc:StreetName>
            //        <cac:Country>
            //            <cbc:IdentificationCode listAgencyID="6" listID="ISO 3166-1:Alpha2">DK</cbc:IdentificationCode>
            //        </cac:Country>
            //    </cac:PostalAddress>
            //</cac:Party>
            //</cac:AccountingSupplierParty>
            if (supplierParty != null)
            {
                var elem = AppendCacElement(doc, root, ACCOUNTING_SUPPLIER_PARTY);
                var elemParty = AppendCacElement(doc, elem, PARTY);

                var elemPEnpointId = AppendCbcElement(doc, elemParty, ENDPOINT_ID, supplierParty.EndpointId);
                elemPEnpointId.SetAttribute(SCHEME_ID_KEY, supplierParty.EndpointIdType.SchemeID);

                var elemPartyId = AppendCacElement(doc, elemParty, PARTY_IDENTIFICATION);
                var elemPartyIdId = AppendCbcElement(doc, elemPartyId, ID, supplierParty.EndpointId);
                elemPartyIdId.SetAttribute(SCHEME_ID_KEY, supplierParty.EndpointIdType.SchemeID);

                var elemPName = AppendCacElement(doc, elemParty, PARTY_NAME);
                var elemNameName = AppendCbcElement(doc, elemPName, NAME, supplierParty.Name);

                // Party needs a postaladdress
                this.AppendPostalAddress(doc, elemParty, POSTAL_ADDRESS, supplierParty.PostalAddress);

                // Party needs a TaxScheme
                foreach (var x in supplierParty.PartyTaxSchemes)
                    x.Append(this, doc, elemParty);

                this.AppendLegalEntity(doc, elemParty, supplierParty.Name, supplierParty.EndpointIdType.SchemeID,
                   supplierParty.EndpointId, supplierParty.PostalAddress, supplierParty.CompanyLegalId);

                this.AppendContactPerson(doc, elemParty, supplierParty);
            }
        }

        /// <summary>
        /// Builds the same party structure as AppendSupplierParty but without tax schemes, and only
        /// when sellerSupplierParty is set.
        /// </summary>
        protected void AppendSellerSupplierParty(XmlDocument doc, XmlElement root)
        {
            if (sellerSupplierParty != null)
            {
                var elem = AppendCacElement(doc, root, SELLER_SUPPLIER_PARTY);
                var elemParty = AppendCacElement(doc, elem, PARTY);

                var elemPEnpointId = AppendCbcElement(doc, elemParty, ENDPOINT_ID, sellerSupplierParty.EndpointId);
                elemPEnpointId.SetAttribute(SCHEME_ID_KEY, sellerSupplierParty.EndpointIdType.SchemeID);

                var elemPartyId = AppendCacElement(doc, elemParty, PARTY_IDENTIFICATION);
                var elemPartyIdId = AppendCbcElement(doc, elemPartyId, ID, sellerSupplierParty.EndpointId);
                elemPartyIdId.SetAttribute(SCHEME_ID_KEY, sellerSupplierParty.EndpointIdType.SchemeID);

                var elemPName = AppendCacElement(doc, elemParty, PARTY_NAME);
                var elemNameName = AppendCbcElement(doc, elemPName, NAME, sellerSupplierParty.Name);

                // Party needs a postaladdress
                AppendPostalAddress(doc, elemParty, POSTAL_ADDRESS, sellerSupplierParty.PostalAddress);

                this.AppendLegalEntity(doc, elemParty, sellerSupplierParty.Name, sellerSupplierParty.EndpointIdType.SchemeID,
                   sellerSupplierParty.EndpointId, sellerSupplierParty.PostalAddress, sellerSupplierParty.CompanyLegalId);

                AppendContactPerson(doc, elemParty, sellerSupplierParty);
            }
        }

        /// <summary>
        /// Contact ID is written unconditionally, while Name, Telephone and ElectronicMail are
        /// added only when non-blank. party.ContactPerson must not be null.
        /// </summary>
        protected void AppendContactPerson(XmlDocument doc, XmlElement partyElement, Party party)
        {
            var elemContact = AppendCacElement(doc, partyElement, CONTACT_PERSON);
            AppendCbcElement(doc, elemContact, ID, party.ContactPerson.Id);
            if (!string.IsNullOrWhiteSpace(party.ContactPerson.Name))
                AppendCbcElement(doc, elemContact, NAME, party.ContactPerson.Name);
            if (!string.IsNullOrWhiteSpace(party.ContactPerson.Phone))
                AppendCbcElement(doc, elemContact, PHONE, party.ContactPerson.Phone);
            if (!string.IsNullOrWhiteSpace(party.ContactPerson.Email))
                AppendCbcElement(doc, elemContact, EMAIL, party.ContactPerson.Email);
        }
        /*  BA-Data kodeks - Kundeejer
            <cac:AccountingCustomerParty>
                <cac:Party>
                    <cbc:EndpointID schemeID="C">...</cbc:EndpointID>
                    <cac:PartyIdentification>
                        <cbc:ID>...</cbc:ID>
                    </cac:PartyIdentification>
                    <cac:PartyName>
                        <cbc:Name>...</cbc:Name>
                    </cac:PartyName>
                    <cac:PostalAddress>
                        <cbc:Department>...</cbc:Department>
                        <cbc:StreetName>...</cbc:StreetName>
                        <cbc:BuildingNumber>...</cbc:BuildingNumber>
                        <cbc:PostalZone>...</cbc:PostalZone>
                        <cbc:CityName>...</cbc:CityName>
                        <cac:Country>
                            <cbc:IdentificationCode listID="ISO 3166-1:Alpha2" listAgencyID="6">DK</cbc:IdentificationCode>
                        </cac:Country>
                    </cac:PostalAddress>
                    <cac:PartyLegalEntity>
                        <cbc:RegistrationName>...</cbc:RegistrationName>
                        <cbc:CompanyID schemeID="DK:CVR">...</cbc:CompanyID>
                        <cac:RegistrationAddress>
                            <cac:Country>
                                <cbc:IdentificationCode listID="ISO 3166-1:Alpha2" listAgencyID="6">DK</cbc:IdentificationCode>
                            </cac:Country>
                        </cac:RegistrationAddress>
                    </cac:PartyLegalEntity>
                    <cac:Contact>
                        <cbc:Name>...</cbc:Name>
                        <cbc:Telephone>...</cbc:Telephone>
                        <cbc:ElectronicMail>...</cbc:ElectronicMail>
                    </cac:Contact>
                </cac:Party>
            </cac:AccountingCustomerParty>
         */
        protected void AppendCustomerParty(XmlDocument doc, XmlElement root, String legalId)
        {
            // legalId is the document's debtorCvr. When it is non-empty, the legal entity uses the
            // DK_CVR scheme with that id and passes null as the company legal id.
            if (customerParty != null)
            {
                var elemCustomerParty = AppendCacElement(doc, root, ACCOUNTING_CUSTOMER_PARTY);
                var elemParty = AppendCacElement(doc, elemCustomerParty, PARTY);

                var elemEndpointId = AppendCbcElement(doc, elemParty, ENDPOINT_ID, customerParty.EndpointId);
                elemEndpointId.SetAttribute(SCHEME_ID_KEY, customerParty.EndpointIdType.SchemeID);

                var elemPartyId = AppendCacElement(doc, elemParty, PARTY_IDENTIFICATION);
                var elemPartyIdId = AppendCbcElement(doc, elemPartyId, ID, customerParty.EndpointId);
                elemPartyIdId.SetAttribute(SCHEME_ID_KEY, customerParty.EndpointIdType.SchemeID);

                var elemPName = AppendCacElement(doc, elemParty, PARTY_NAME);
                var elemNameName = AppendCbcElement(doc, elemPName, NAME, customerParty.Name);

                // Customer needs an address
                this.AppendPostalAddress(doc, elemParty, POSTAL_ADDRESS, customerParty.PostalAddress);

                // Customer may need a legal Entity reference
                if (!string.IsNullOrEmpty(legalId))
                    this.AppendLegalEntity(doc, elemParty, customerParty.Name, EndpointIdType.DK_CVR.SchemeID, legalId, customerParty.PostalAddress, null);
                
                // Customer contact person
                this.AppendContactPerson(doc, elemParty, customerParty);
            }
        }

        /// <summary>
        /// Mirrors AppendCustomerParty for BuyerCustomerParty, taking its legal id from
        /// debtorDlvCvr.
        /// </summary>
        protected void AppendBuyerCustomerParty(XmlDocument doc, XmlElement root, String legalId)
        {
            if (buyerCustomerParty != null)
            {
                var elemCustomerParty = AppendCacElement(doc, root, BUYER_CUSTOMER_PARTY);
                var elemParty = AppendCacElement(doc, elemCustomerParty, PARTY);

                var elemEndpointId = AppendCbcElement(doc, elemParty, ENDPOINT_ID, buyerCustomerParty.EndpointId);
                elemEndpointId.SetAttribute(SCHEME_ID_KEY, buyerCustomerParty.EndpointIdType.SchemeID);

                var elemPartyId = AppendCacElement(doc, elemParty, PARTY_IDENTIFICATION);
                var elemPartyIdId = AppendCbcElement(doc, elemPartyId, ID, buyerCustomerParty.EndpointId);
                elemPartyIdId.SetAttribute(SCHEME_ID_KEY, buyerCustomerParty.EndpointIdType.SchemeID);

                var elemPName = AppendCacElement(doc, elemParty, PARTY_NAME);
                var elemNameName = AppendCbcElement(doc, elemPName, NAME, buyerCustomerParty.Name);

                // Customer needs an address
                this.AppendPostalAddress(doc, elemParty, POSTAL_ADDRESS, buyerCustomerParty.PostalAddress);

                // Customer may need a legal Entity reference
                if (!string.IsNullOrEmpty(legalId))
                    this.AppendLegalEntity(doc, elemParty, buyerCustomerParty.Name, EndpointIdType.DK_CVR.SchemeID, legalId, buyerCustomerParty.PostalAddress, null);

                // Customer contact person
                this.AppendContactPerson(doc, elemParty, buyerCustomerParty);
            }
        }

        /// <summary>
        /// Numbering is 1-based: three payment means are appended with sequence strings "1", "2"
        /// and "3", each together with the same dueDate.
        /// </summary>
        protected void AppendPaymentMeans(XmlDocument doc, XmlElement root)
        {
            var numPM = 0;

            // One element is appended for each payment means on the document
            foreach (var o in paymentMeans)
            {
                numPM++;
                // pass in the sequence number of this payment means, as a string
                o.AppendPaymentMeans(this, doc, root, NumberConvert.ToString(numPM), dueDate);
            }
        }
        /// <summary>
        /// True once at least one payment means has been added through any AddPaymentMeans
        /// overload.
        /// </summary>
        public bool HasPaymentMeans
        {
            get
            {
                return this.paymentMeans.Count > 0;
            }
        }
        /// <summary>
        /// Does not change the input document. With nothing missing, it returns a document whose
        /// Schematron root has no Error children.
        /// </summary>
        public override XmlDocument ValidateDocument(XmlDocument doc)
        {
            // Checks that the mandatory children of the root are present and not empty, and
            // reports each missing one as a Schematron/Error node, the form FindErrors reads.
            var root = doc.DocumentElement;
            XmlDocument retDoc = new XmlDocument();
            var schematron = retDoc.AppendChild(retDoc.CreateElement("Schematron"));
            // The last name depends on creditNote: an invoice needs InvoiceLine and a credit note
            // needs CreditNoteLine.
            foreach (var name in new[] { ID, ISSUE_DATE, DOCUMENT_CURRENCY_CODE, ACCOUNTING_SUPPLIER_PARTY, ACCOUNTING_CUSTOMER_PARTY,
                                         "LegalMonetaryTotal", creditNote ? "CreditNoteLine" : "InvoiceLine" })
            {
                // Only direct children of the root are checked, matched by local name so prefixes
                // don't matter. InnerText includes all descendant text, so a party element counts
                // as present if any nested element has text.
                if (root.ChildNodes.Cast<XmlNode>().Any(c => c.LocalName == name && !string.IsNullOrWhiteSpace(c.InnerText)))
                    continue;
                // Example: a credit note without lines gets an Error whose Pattern is
                // CreditNoteLine and whose Xpath is "/" + root.Name + "/CreditNoteLine".
                var error = (XmlElement)schematron.AppendChild(retDoc.CreateElement("Error"));
                error.SetAttribute("context", "/" + root.Name);
                error.AppendChild(retDoc.CreateElement("Pattern")).InnerText = name;
                error.AppendChild(retDoc.CreateElement("Description")).InnerText = name + " is mandatory and missing or empty";
                error.AppendChild(retDoc.CreateElement("Xpath")).InnerText = "/" + root.Name + "/" + name;
            }
            return retDoc;
        }

        /// <summary>
        /// The order of the calls below fixes the order of the root's children, which the UBL
        /// schema checks as a sequence, so new elements must be inserted at their schema position.
        /// </summary>
        protected override void CreateDocument(XmlDocument doc, XmlElement root)
        {
            this.AppendCbcElement(doc, root, ID, invoiceId);

            // d 200: Optional value and only value allowed are false
            if (copyIndicator != CopyIndicator.False)
            {
                this.AppendCbcElement(doc, root, COPY_INDICATOR, (copyIndicator == CopyIndicator.True ? TRUE : FALSE));
            }

            if (!string.IsNullOrWhiteSpace(uuid))
            {
                this.AppendCbcElement(doc, root, UUID_KEY, uuid);
            }

            this.AppendCbcElement(doc, root, ISSUE_DATE, issueDate);
            // Example: proforma false and creditNote true writes no InvoiceTypeCode at all.
            if (proforma)
            {
                SetProforma(doc, root);
            }
            else if (!creditNote)
                SetStandardInvoice(doc, root);

            if (!string.IsNullOrWhiteSpace(note))
            {
                this.AppendCbcElementSectioned(doc, root, NOTE, note);
            }
            // Always written; the default DKK applies unless CurrencyCode was changed.
            this.AppendCbcElement(doc, root, DOCUMENT_CURRENCY_CODE, currencyCode);

            if (!string.IsNullOrWhiteSpace(accountingCostCode))
            {
                this.AppendCbcElement(doc, root, ACCOUNTING_COST_CODE, accountingCostCode);
            }

            if (creditNote)
            {
                AppendDiscrepancyResponse(doc, root);
            }
            // The OrderReference is written for every document, even when no sales order id or
            // requisition number was set.
            AppendOrderReference(doc, root);
            AppendEmbeddedDocuments(doc, root);
            AppendSupplierParty(doc, root);
            // Customer parties take their legal ids from the two CVR fields. A null party adds
            // nothing, although ValidateDocument still demands AccountingCustomerParty.
            AppendCustomerParty(doc, root, debtorCvr);
            AppendBuyerCustomerParty(doc, root, debtorDlvCvr);
            AppendSellerSupplierParty(doc, root);
            if (!creditNote) // Don't want this in creditnote, does not pass validation
            {
                delivery.Append(this, doc, root);
                this.AppendPaymentMeans(doc, root);
                paymentTerms.Append(this, doc, root);
            }
            // Checks endDiscount rather than allowanceCharge itself, so a nonzero discount with no
            // AllowanceCharge assigned fails here.
            if (endDiscount != 0)
                allowanceCharge.Append(this, doc, root);
            if (taxTotal != null)
                taxTotal.Append(this, doc, root);
            if (legalMonetaryTotal != null)
                legalMonetaryTotal.Append(this, doc, root);

            // InvoiceLine.Append sets NumberDecimalDigits to the line's own digit count for the
            // amount, then resets it to 2. Any append that runs after a line therefore uses two
            // decimals.
            foreach (InvoiceLine line in lines)
            {
                line.Append(this, doc, root);
            }
        }
    }
}
