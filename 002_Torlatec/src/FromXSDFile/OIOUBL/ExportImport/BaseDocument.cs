using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using FromXSDFile.OIOUBL.ExportImport;

namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// Base for OIOUBL documents. InitDoc drives the abstract members in a fixed order, so
    /// subclasses only supply the root, the profile id, the body and the validator.
    /// </summary>
    public abstract class BaseDocument : IDocument
    {
        // URLs
        protected const string XMLNS = "xmlns";
        protected const string XML_PROCESSING_INSTRUCTION = " version='1.0' encoding='UTF-8'";
        
        protected const string CAC_URI = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        protected const string CBC_URI = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        protected const string UDT_URI = "urn:un:unece:uncefact:data:specification:UnqualifiedDataTypesSchemaModule:2";
        protected const string CCTS_URI = "urn:oasis:names:specification:ubl:schema:xsd:CoreComponentParameters-2";
        
        protected const string XMLNS_CAC = "xmlns:cac";
        protected const string XMLNS_CBC = "xmlns:cbc";
        protected const string XMLNS_XSI = "xmlns:xsi";
        protected const string XMLNS_UDT = "xmlns:udt";
        protected const string XMLNS_CCTS = "xmlns:ccts";

        protected const string XMLNS_XSI_VALUE = "http://www.w3.org/2001/XMLSchema-instance";

        // CAC
        protected const string CAC = "cac";

        // CBC
        protected const string CBC = "cbc";
        protected const string UBL_VERSION_KEY = "UBLVersionID";
        protected const string UBL_VERSION_VAL = "2.0";
        protected const string UBL_CUSTOM_KEY = "CustomizationID";
        protected const string UBL_CUSTOM_VAL = "OIOUBL-2.02";
        public const string PROFILE_ID_VAL = "ProfileID";
        public const string SCHEME_AGENCY_ID_KEY = "schemeAgencyID";
        public const string SCHEME_AGENCY_ID_VAL = "320";
        public const string SCHEME_AGENCY_ID_VAL_6 = "6";
        public const string DOCUMENT_TYPE_CODE_VAL_380 = "380";
        public const string SCHEME_ID_KEY = "schemeID";
        protected const string OIOUBL_PROFILEID = "urn:oioubl:id:profileid-1.2";
        public const string ID = "ID";
        protected const string TRUE = "true";
        protected const string FALSE = "false";
        public const string LIST_AGENCY_ID = "listAgencyID";
        public const string LIST_ID = "listID";
        protected const string DOCUMENT_TYPE_CODE = "DocumentTypeCode";
        protected const string RESPONSE_DOC_LIST_ID = "urn:oioubl:codelist:responsedocumenttypecode-1.1";
        protected const string ATTACHMENT = "Attachment";
        protected const string BINARY_OBJ = "EmbeddedDocumentBinaryObject";
        protected const string EXTERNALREF = "ExternalReference";
        protected const string EXTERNALURI = "URI";
        protected const string FILE_NAME = "filename";
        protected const string MIME_CODE = "mimeCode";
        protected const string APP_PDF = "application/pdf";
        protected const string ENCODING_CODE = "encodingCode";
        protected const string BASE64 = "Base64";
        protected const string CHARSET_CODE = "characterSetCode";
        protected const string UTF8 = "UTF-8";
        protected const string ENDPOINT_ID = "EndpointID";
        protected const string PARTY_NAME = "PartyName";
        protected const string PARTY_IDENTIFICATION = "PartyIdentification";

        // Address format codes
        public const string NAME = "Name";
        public const string ADDRESS_LIST_ID = "urn:oioubl:codelist:addressformatcode-1.1";
        public const string ADDRESS_FORMAT_CODE = "AddressFormatCode";
        public const string STRUCTURED_LAX = "StructuredLax";
        public const string UNSTRUCTURED = "Unstructured";
        public const string POSTAL_ADDRESS = "PostalAddress";
        public const string STREET_NAME = "StreetName";
        public const string CITY_NAME = "CityName";
        public const string INHOUSEMAIL = "InhouseMail";
        public const string MARKATTENTION = "MarkAttention";
        public const string POSTAL_ZONE = "PostalZone";
        public const string COUNTRY_SUB_ENTITY = "CountrySubentity";
        public const string COUNTRY = "Country";
        public const string IDENTIFICATION_CODE = "IdentificationCode";
        public const string PARTY_LEGAL_ENTITY = "PartyLegalEntity";
        public const string REGISTRATION_NAME = "RegistrationName";
        public const string COMPANY_ID = "CompanyID";
        public const string REGISTRATION_ADDRESS = "RegistrationAddress";

        protected const string CONTACT_PERSON = "Contact";
        protected const string PHONE = "Telephone";
        protected const string EMAIL = "ElectronicMail";
        public const string CURRENCY_ID = "currencyID";
        public const string PERCENT = "Percent";
        
        public const string NOTE = "Note";

        // Dummy constant used to write Item empty tags, since the XML format does not permit
        // these to be empty
        public const string DUMMYITEM = "Item";
        public const string VALUE_NOT_AVAILABLE = "na"; // Until the value is matched, or no other alternative is in required format, this value should be used for mandatory values.

        // Country IDs for some checks
        public const string COUNTRYID_DK = "DK";
        public const string COUNTRYID_IS = "IS";

        // PartyTaxSchemeType ids
        public const string PARTYTAXSCHEMEID_DKSE = "DK:SE";
        public const string PARTYTAXSCHEMEID_ISKT = "IS:KT";
        public const string PARTYTAXSCHEMEID_ZZZ = "ZZZ"; // It is decided to fall back to ZZZ from now on.

        // Scheme ids for endpoints.
        // https://www.oioubl.info/applicationleveldoc/eas-codelist.html
        // https://www.oioubl.info/codelistdoc/schemeIDV2p0.php
        public const string CPR_PREFIX = "CPR:";
        public const string PNUMBER_PREFIX = "P:";

        // Number of allowed decimals before doing the DecimalToString()
        public const int DECIMALDIGITSSTANDARD = 2;

        // Factoring
        public const string FACTORING = "FACTORING";

        // Tilpasset moms
        public const string UCTaxCode_S8 = "s8";
        public const string UCTaxCode_S2 = "s2";

        /// <summary>
        /// The type of the document.
        /// </summary>
        readonly protected DocumentType documentType;

        /// <summary>
        /// Profile that is used when creating this INfact document.
        /// </summary>
        readonly protected Profile profile;

        /// <summary>
        /// Dictionary containing embedded documents.
        /// </summary>
        public readonly Dictionary<string, EmbeddedDocument> documents;

        private readonly NumberFormatInfo numberFormatInfo;

        protected XmlDocument validationResult;
        protected bool validate;

        readonly protected List<XMLValidationError> errors;

        /// <summary>
        /// Starts at the standard 2; DecimalToString reads it on every call.
        /// </summary>
        int numberDecimalDigits = DECIMALDIGITSSTANDARD;

        protected abstract string ProfileId
        {
            get;
        }

        protected abstract XmlElement CreateRootElement(XmlDocument doc);

        protected abstract void CreateDocument(XmlDocument doc, XmlElement root);

        public abstract XmlDocument ValidateDocument(XmlDocument doc);

        /// <summary>
        /// Reflects only the latest build that ran with Validate on.
        /// </summary>
        public bool HasErrors
        {
            get { return errors.Count > 0; }
        }

        public IEnumerable<XMLValidationError> Errors
        {
            get { return errors; }
        }

        public bool Validate
        {
            get { return validate; }
            set { validate = value; }
        }

        public XmlDocument ValidationResult
        {
            get { return validationResult; }
        }

        public int NumberDecimalDigits
        {
            get { return numberDecimalDigits; }
            set { numberDecimalDigits = value; }
        }

        /// <summary>
        /// Document type.
        /// </summary>
        public DocumentType DocumentType
        {
            get { return documentType; }
        }

        /// <summary>
        /// Profile that is used when creating this INfact document.
        /// </summary>
        public Profile Profile
        {
            get { return profile; }
        }

        protected void AppendLegalEntity(XmlDocument doc, XmlElement parent, string registrationName, string schemeId,
                                        string code, PostalAddress address,
                                        string companyLegalEntity = null)
        {
            // A non-empty legal entity value replaces the given code and forces the CVR scheme.
            // The country check below runs after that and can still override it.
            if (!string.IsNullOrEmpty(companyLegalEntity))
            {
                code = companyLegalEntity;
                schemeId = EndpointIdType.DK_CVR.SchemeID; // Must always be CVR.
            }

            // A null or empty country keeps the scheme. Any other country than DK, e.g. "SE",
            // switches to ZZZ, even when a legal entity value was given.
            var countryId = address.CountryId ?? String.Empty;
            if (countryId != String.Empty && countryId != COUNTRYID_DK)
                schemeId = EndpointIdType.ZZZ.SchemeID;

            var partyLegalEntity = AppendCacElement(doc, parent, PARTY_LEGAL_ENTITY);
            AppendCbcElement(doc, partyLegalEntity, REGISTRATION_NAME, registrationName);
            var companyId = AppendCbcElement(doc, partyLegalEntity, COMPANY_ID, code);
            companyId.SetAttribute(SCHEME_ID_KEY, schemeId);
            AppendPostalAddress(doc, partyLegalEntity, REGISTRATION_ADDRESS, address);
        }

        protected void AppendPostalAddress(XmlDocument doc, XmlElement parent, string addressName,
                                          PostalAddress address)
        {
            address.Append(this, doc, parent, addressName);
        }

        // Replace null or whitespace with string.Empty
        protected string EnsureString(string value)
        {
            // Whitespace-only input such as "  " also becomes empty.
            if (!String.IsNullOrWhiteSpace(value))
                return value;
            return String.Empty;
        }

        /// <summary>
        /// Adds document from file.
        /// If the same document is added twice, only one document is included. Documents with two
        /// references but the same value are hence not allowed.
        /// </summary>
        /// <param name="ID">
        /// The id to use when adding the document.
        /// </param>
        /// <param name="path">
        /// The path to the document file.
        /// </param>
        protected void AddDocument(string id, string path)
        {
            // The file stream is disposed when the using block ends, so it cannot be read once the
            // document has been added.
            using (var fileStream = File.OpenRead(path))
            {
                var doc = new EmbeddedDocument(id, fileStream);
                // A second document with an id already present makes Dictionary.Add throw
                // ArgumentException.
                documents.Add(id, doc);
            }
        }

        /// <summary>
        /// Adds document from byte[].
        /// If the same document is added twice, only one document is included. Documents with two
        /// references but the same value are hence not allowed.
        /// </summary>
        /// <param name="ID">
        /// The id to use when adding the document.
        /// </param>
        /// <param name="docBytes">
        /// A byte array which holds the document as contents.
        /// </param>
        protected void AddDocument(string id, byte[] docBytes)
        {
            var doc = new EmbeddedDocument(id, docBytes);
            documents.Add(id, doc);
        }

        /// <summary>
        /// Adds document from stream
        /// If the same document is added twice, only one document is included. Documents with two
        /// references but the same value are hence not allowed.
        /// </summary>
        /// <param name="ID">
        /// The id to use when adding the document
        /// </param>
        /// <param name="docStream">
        /// Stream that.
        /// </param>
        protected void AddDocument(string id, Stream docStream)
        {
            var doc = new EmbeddedDocument(id, docStream);
            documents.Add(id, doc);
        }

        protected void AddMultipleDocuments(List<EmbeddedDocument> attachments)
        {
            foreach (var d in attachments)
                AddDocument(d.ID, d);
        }

        protected void AddDocument(string ID, EmbeddedDocument document)
        {
            documents.Add(ID, document);
        }

        public BaseDocument(DocumentType documentType, Profile profile)
        {
            this.documentType = documentType;
            this.profile = profile;
            documents = new Dictionary<string, EmbeddedDocument>();
            // The format is fixed, so the output does not depend on the current culture. It uses
            // "." for decimals and has no grouping, and pattern 1 puts a leading minus: -1234.5
            // becomes "-1234.50".
            numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberDecimalDigits = DECIMALDIGITSSTANDARD;
            numberFormatInfo.NumberDecimalSeparator = ".";
            numberFormatInfo.NumberGroupSeparator = "";
            numberFormatInfo.NumberNegativePattern = 1;
            errors = new List<XMLValidationError>(64);
        }

        /// <summary>
        /// Creates a XML formatted invoice and writes it to a stream
        /// I.e. the XML formatted invoice will be streamed through the stream parameter
        /// </summary>
        /// <param name="stream">
        /// A <see cref="Stream"/>. This is the stream to which to write the XML document
        /// </param>
        public void ToStream(Stream stream)
        {
            // Disposing the writer also closes the caller's stream. Encoding.UTF8 matches the
            // encoding named in the processing instruction.
            using (var sw = new StreamWriter(stream, Encoding.UTF8))
                ToStreamWriter(sw);
        }

        // Written like this to avoid infinite recursion.
        protected void ToStreamWriter(StreamWriter stream)
        {
            var doc = CreateXmlDocument();
            stream.Write(doc.InnerXml);
        }

        /// <summary>
        /// Creates a XML formatted invoice and returns it in an XmlDocument
        /// </summary>
        public XmlDocument CreateXmlDocument()
        {
            var doc = new XmlDocument();
            InitDoc(doc);
            return doc;
        }

        /// <summary>
        /// Appends the infact XML processing Instruction to a given XML document object
        /// </summary>
        /// <param name="doc">
        /// The XML document to append the XML processing instruction to.
        /// </param>
        protected void AppendXmlProcessingInstruction(XmlDocument doc)
        {
            XmlProcessingInstruction processingInstruction = doc.CreateProcessingInstruction("xml", XML_PROCESSING_INSTRUCTION);
            doc.AppendChild(processingInstruction);
        }

        /// <summary>
        /// Converts a double to the string representation wanted by InFact,
        /// using NumberDecimalDigits decimals, "." as separator and no group separator.
        /// 1000.212 -> "1000.21" (two decimals)
        /// 0 -> "0.00"
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <returns>
        /// A <see cref="System.String"/> with a decimal representation of val
        /// </returns>

        public string DecimalToString(Double value)
        {
            // Exact zero, including -0.0, always gives "0.00" whatever the digit setting.
            if (value == 0.0)
            {
                return "0.00";
            }

            // Each call uses NumberDecimalDigits (2 unless assigned). At 6 digits, 12.5 becomes
            // "12.500000"; at 2, 0.004 becomes "0.00".
            numberFormatInfo.NumberDecimalDigits = numberDecimalDigits;

            return (value).ToString("N", numberFormatInfo);
        }

        /// <summary>
        /// appends an XmlElement to a given XmlElement (very helper method)
        /// </summary>
        /// <param name="XmlDocument">The XML document</param>
        /// <param name="XmlElement">The parent XML element</param>
        /// <param name="string">The prefix of the new element</param>
        /// <param name="string">The new XML elements name</param>
        /// <param name="string">The new XML elements uri</param>
        /// <param name="string">The new XML elements value</param>
        public XmlElement AppendElement(XmlDocument doc, XmlElement parent, string prefix, string name, string uri, string value)
        {
            XmlElement el = doc.CreateElement(prefix, name, uri);
            el.InnerText = value;
            parent.AppendChild(el);
            return el;
        }

        /// <summary>
        /// Convinience methid for appending an AggregatedElement ('cac' namespace) to an XmlElement. The namespace
        /// </summary>
        /// <param name="XmlDocument">The XML document</param>
        /// <param name="XmlElement">The parent XML element</param>
        /// <param name="string">The new XML elements name</param>
        /// <param name="string">The new XML elements value</param>
        public XmlElement AppendCacElement(XmlDocument doc, XmlElement parent, string name, string value)
        {
            return AppendElement(doc, parent, CAC, name, CAC_URI, value);
        }

        public XmlElement AppendCacElement(XmlDocument doc, XmlElement parent, string name)
        {
            return AppendElement(doc, parent, CAC, name, CAC_URI, string.Empty);
        }

        public XmlElement AppendCbcElementSectioned(XmlDocument doc, XmlElement parent, string name, string value)
        {
            var el = AppendElement(doc, parent, CBC, name, CBC_URI, string.Empty);
            // Null or whitespace becomes an empty CDATA section, and the text is never
            // entity-escaped.
            var cdata = doc.CreateCDataSection(EnsureString(value));
            el.AppendChild(cdata);
            return el;
        }

        /// <summary>
        /// Convinience methid for appending a BasicElement ('cbc' namespace) to an XmlElement.
        /// </summary>
        /// <param name="XmlDocument">The XML document</param>
        /// <param name="XmlElement">The parent XML element</param>
        /// <param name="string">The new XML elements name</param>
        /// <param name="decimal">The new XML elements decimal value</param>
        public XmlElement AppendCbcElement(XmlDocument doc, XmlElement parent, string name, Double value)
        {
            return AppendElement(doc, parent, CBC, name, CBC_URI, DecimalToString(value));
        }

        /// <summary>
        /// Convinience methid for appending a BasicElement ('cbc' namespace) to an XmlElement.
        /// </summary>
        /// <param name="XmlDocument">The XML document</param>
        /// <param name="XmlElement">The parent XML element</param>
        /// <param name="string">The new XML elements name</param>
        /// <param name="string">The new XML elements value</param>
        public XmlElement AppendCbcElement(XmlDocument doc, XmlElement parent, string name, string value)
        {
            return AppendElement(doc, parent, CBC, name, CBC_URI, EnsureString(value));
        }

        public XmlElement AppendCbcElement(XmlDocument doc, XmlElement parent, string name)
        {
            return AppendElement(doc, parent, CBC, name, CBC_URI, string.Empty);
        }

        /// <summary>
        /// Convinience methid for appending a BasicElement ('cbc' namespace) to an XmlElement.
        /// </summary>
        /// <param name="XmlDocument">The XML document</param>
        /// <param name="XmlElement">The parent XML element</param>
        /// <param name="string">The new XML elements name</param>
        /// <param name="DateTime">The new XML elements and date value</param>
        public XmlElement AppendCbcElement(XmlDocument doc, XmlElement parent, string name, DateTime value)
        {
            // The time of day is dropped; only the date is written.
            return AppendCbcElement(doc, parent, name, value.ToString("yyyy-MM-dd"));
        }
        /// <summary>
        /// Prepares the root element of the XML document with the nescessary namespaces required to comply with the UBL standard
        /// </summary>
        /// <param name="root">
        /// The root element
        /// </param>
        protected void PrepareRootElement(XmlElement root)
        {
            // The namespaces are declared once on the root. Child elements created with the same
            // prefix and URI then serialize without their own xmlns attributes.
            root.SetAttribute(XMLNS_CAC, CAC_URI);
            root.SetAttribute(XMLNS_CBC, CBC_URI);
            root.SetAttribute(XMLNS_UDT, UDT_URI);
            root.SetAttribute(XMLNS_CCTS, CCTS_URI);
            root.SetAttribute(XMLNS_XSI, XMLNS_XSI_VALUE);
        }

        /// <summary>
        /// Adds a version tag to the given XML document with a given value
        /// </summary>
        /// <param name="doc">
        /// The XML document
        /// </param>
        protected void AddVersion(XmlDocument doc, XmlElement root)
        {
            AppendCbcElement(doc, root, UBL_VERSION_KEY, UBL_VERSION_VAL);
        }

        /// <summary>
        /// Adds a version tag to the given XML document with a given value
        /// </summary>
        /// <param name="doc">
        /// The XML document
        /// </param>
        protected void AddCustomVersion(XmlDocument doc, XmlElement root)
        {
            AppendCbcElement(doc, root, UBL_CUSTOM_KEY, UBL_CUSTOM_VAL);
        }

        /// <summary>
        /// Adds a version tag to the given XML document with a given value
        /// </summary>
        /// <param name="doc">
        /// The XML document
        /// </param>
        protected void AddProfile(XmlDocument doc, XmlElement root)
        {
            // ProfileId comes from the subclass and is written with the fixed agency and scheme
            // attributes.
            XmlElement profile = AppendCbcElement(doc, root, PROFILE_ID_VAL, this.ProfileId);
            profile.SetAttribute(SCHEME_AGENCY_ID_KEY, SCHEME_AGENCY_ID_VAL);
            profile.SetAttribute(SCHEME_ID_KEY, OIOUBL_PROFILEID);
        }

        /// <summary>
        /// Validate setters.
        /// </summary>
        protected virtual void ValidateValues()
        {
        }

        protected void FindErrors()
        {
            // The relative path matches only a root element named Schematron. A missing context
            // attribute or a missing child leaves that field as an empty string.
            foreach (XmlNode error in validationResult.SelectNodes("Schematron/Error"))
            {
                string context = string.Empty;
                string pattern = string.Empty;
                string desc = string.Empty;
                string xpath = string.Empty;
                if (error.Attributes.GetNamedItem("context") != null)
                    context = error.Attributes.GetNamedItem("context").Value;
                var node = error.SelectSingleNode("Pattern");
                if (node != null)
                    pattern = node.InnerText;
                node = error.SelectSingleNode("Description");
                if (node != null)
                    desc = node.InnerText;
                node = error.SelectSingleNode("Xpath");
                if (node != null)
                    xpath = node.InnerText;
                var vError = new XMLValidationError(context, pattern, desc, xpath);
                errors.Add(vError);
            }
        }

        /// <summary>
        /// Set up the XML document for Fact in Cloud. This method calls the abstract methods, and
        /// therefore this is the same for all documents created.
        /// </summary>
        /// <param name="doc">
        /// The document to init.
        /// </param>
        protected void InitDoc(XmlDocument doc)
        {
            // Errors are cleared first, so repeated builds do not pile up entries from earlier
            // runs.
            errors.Clear();
            // First validate the input parameters
            ValidateValues();
            // Create the XML processing instruction
            AppendXmlProcessingInstruction(doc);
            // Get the root element and create the namespaces in it
            XmlElement root = CreateRootElement(doc);
            PrepareRootElement(root);
            // Add the version specifier to the document
            AddVersion(doc, root);
            // Add the custom version id.
            AddCustomVersion(doc, root);
            AddProfile(doc, root);
            // Now create the invoice object in the given document.
            this.CreateDocument(doc, root);

            doc.AppendChild(root);

            // Validation runs only when Validate is set. If it throws, Errors stays empty and
            // validationResult keeps whatever value it had before.
            if (validate)
            {
                try
                {
                    validationResult = ValidateDocument(doc);
                    if (validationResult != null)
                        FindErrors();
                }
                catch
                {
                    // Silently ignore, since we have no DB connection at
                    // the moment.
                }
            }
        }
    }

    public class ContactPerson
    {
        private string email;
        private string phone;
        private string name;
        private string id;

        /// <summary>
        /// The constructor stores its arguments directly, so an explicit null stays null here. Only
        /// the setters turn null into an empty string.
        /// </summary>
        public ContactPerson(string id = "", string name = "", string phone = "", string email = "")
        {
            this.id = id;
            this.name = name;
            this.phone = phone;
            this.email = email;
        }

        // Same email, phone as AccountingSupplierParty Contact.
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value == null ? string.Empty : value;
            }
        }

        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value == null ? string.Empty : value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value == null ? string.Empty : value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value == null ? string.Empty : value;
            }
        }

    }

    /// <summary>
    /// Holds references as given; HasErrors is stored separately and is not derived from Errors.
    /// </summary>
    public class CreationResult
    {
        private readonly XmlDocument document;
        private readonly bool hasErrors;
        private readonly IEnumerable<XMLValidationError> errors;
        private readonly IEnumerable<PrecheckError> precheckErrors;

        public CreationResult(XmlDocument document, bool hasErrors, IEnumerable<XMLValidationError> errors, IEnumerable<PrecheckError> precheckErrors)
        {
            this.document = document;
            this.hasErrors = hasErrors;
            this.errors = errors;
            this.precheckErrors = precheckErrors;
        }

        public XmlDocument Document
        {
            get
            {
                return document;
            }
        }

        public bool HasErrors
        {
            get
            {
                return hasErrors;
            }
        }

        public IEnumerable<XMLValidationError> Errors
        {
            get
            {
                return errors;
            }

        }

        public IEnumerable<PrecheckError> PrecheckErrors
        {
            get
            {
                return precheckErrors;
            }
        }
    }

    public class AllowanceCharge
    {
        readonly private Double chargeDiscAmount;
        readonly private Double baseAmount;
        readonly private Double discPct;
        readonly private string currencyCode;

        readonly private TaxCategory taxCategory;

        private const string ALLOWANCECHARGE = "AllowanceCharge";
        private const string ID = "ID";
        private const string CHARGEINDICATOR = "ChargeIndicator";
        private const string ALLOWANCECHARGEREASON = "AllowanceChargeReason";
        private const string MULTIPLIERFACTORNUMERIC = "MultiplierFactorNumeric";
        private const string SEQUENCENUMERIC = "SequenceNumeric";
        private const string AMOUNT = "Amount";
        private const string BASEAMOUNT = "BaseAmount";

        private const string CHARGEINDICATOR_DISCOUNT = "false";
        private const string CHARGEINDICATOR_CHARGE = "true";
        private const string CHARGEREASON_DISCOUNT = "Aftalt rabat";
        private const string CHARGEREASON_CHARGE = "Afgift";

        public AllowanceCharge(Double chargeDiscAmount, Double baseAmount, Double discPct, string currencyCode, TaxCategory taxCategory)
        {
            this.chargeDiscAmount = chargeDiscAmount;
            this.baseAmount = baseAmount;
            this.discPct = discPct;
            this.currencyCode = currencyCode;
            this.taxCategory = taxCategory;
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            // A zero amount writes no AllowanceCharge element at all.
            if (chargeDiscAmount != 0.0)
            {
                // Create the allowance(Discount/Charge xml element)
                XmlElement allowanceCharge = baseDoc.AppendCacElement(doc, parent, ALLOWANCECHARGE);
                // The int 1 binds to the Double overload, so it goes through DecimalToString and
                // comes out with the current decimals, e.g. "1.00" at two.
                XmlElement allowanceChargeId = baseDoc.AppendCbcElement(doc, allowanceCharge, ID, 1);

                // Set the charge indicator and the reason
                var chargeIndicatorStr = (discPct < 0.0) ? CHARGEINDICATOR_CHARGE : CHARGEINDICATOR_DISCOUNT;
                var chargeReasonStr = (discPct < 0.0) ? CHARGEREASON_CHARGE : CHARGEREASON_DISCOUNT;

                XmlElement chargeIndicator = baseDoc.AppendCbcElement(doc, allowanceCharge, CHARGEINDICATOR, chargeIndicatorStr);
                XmlElement chargeReason = baseDoc.AppendCbcElement(doc, allowanceCharge, ALLOWANCECHARGEREASON, chargeReasonStr);

                if (discPct != 0.0)
                {
                    // NumberDecimalDigits is shared state on baseDoc. It is raised to 6 just for
                    // this value and put back to the standard value, or every later amount in the
                    // document would also get six decimals. A discPct of 12.5 is written as
                    // "12.500000".
                    baseDoc.NumberDecimalDigits = 6;
                    XmlElement multiplierFactorNumeric = baseDoc.AppendCbcElement(doc, allowanceCharge, MULTIPLIERFACTORNUMERIC, Math.Abs(discPct));
                    baseDoc.NumberDecimalDigits = BaseDocument.DECIMALDIGITSSTANDARD;
                }
                else
                {
                    XmlElement multiplierFactorNumeric = baseDoc.AppendCbcElement(doc, allowanceCharge, MULTIPLIERFACTORNUMERIC, 1);
                }
                XmlElement sequenceNumeric = baseDoc.AppendCbcElement(doc, allowanceCharge, SEQUENCENUMERIC, 1);

                baseDoc.NumberDecimalDigits = 6;
                XmlElement chargeDiscountAmount = baseDoc.AppendCbcElement(doc, allowanceCharge, AMOUNT, Math.Abs(chargeDiscAmount));
                chargeDiscountAmount.SetAttribute("currencyID", currencyCode);
                // With no percentage the base equals the amount, so the factor of 1 above still
                // multiplies out. A chargeDiscAmount of -25.5 gives Amount and BaseAmount
                // "25.500000".
                XmlElement chargeBaseAmount = baseDoc.AppendCbcElement(doc, allowanceCharge, BASEAMOUNT, (discPct == 0) ? Math.Abs(chargeDiscAmount) : Math.Abs(baseAmount));
                chargeBaseAmount.SetAttribute("currencyID", currencyCode);
                baseDoc.NumberDecimalDigits = BaseDocument.DECIMALDIGITSSTANDARD;

                if (taxCategory != null)
                    taxCategory.Append(baseDoc, doc, allowanceCharge);

            }
        }
    }
}
