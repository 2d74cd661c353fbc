using System;
using System.Collections.Generic;
using System.Xml;

namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// Represents a error detected by a pre-check before an export attempt.
    /// </summary>
    public class PrecheckError
    {
        private readonly string description;

        /// <summary>Creates a pre-check error.</summary>
        /// <param name="description">A text describing the pre-check error and what field that was concern.</param>
        public PrecheckError(string description)
        {
            this.description = description;
        }

        /// <summary>
        /// Returns the textual representation of the PrecheckError.
        /// </summary>
        /// <returns>A textual representation of the error.</returns>
        public override string ToString()
        {
            // The text is returned exactly as given; a null description gives an empty string.
            return string.Format("{0}", description);
        }
        /// <summary>
        /// The textual description of the pre-check error.
        /// </summary>
        public string Description
        {
            get { return description; }
        }
    }

    /// <summary>
    /// The document element representing an item.
    /// </summary>
    public class Item
    {
        private const string ITEM = "Item";
        private const string DESCRIPTION = "Description";
        private const string NAME = "Name";
        private const string BUYERSITEMIDENTIFICATION = "BuyersItemIdentification";
        private const string SELLERSITEMIDENTIFICATION = "SellersItemIdentification";
        private const string STANDARDITEMIDENTIFICATION = "StandardItemIdentification";
        private const string ITEMINSTANCE = "ItemInstance";
        private const string SERIALID = "SerialID";
        private const string GTIN = "GTIN";
        private const string ID = "ID";

        private readonly string itemId;
        private readonly string description;
        private readonly string itemEAN;
        private readonly string buyersItemId;
        private readonly List<string> serialNumberList;

        /// <summary>
        /// Constructs a new <c>Item</c>.
        /// </summary>
        /// <param name="itemId">The sellers item numger</param>
        /// <param name="description">The item description</param>
        /// <param name="itemEAN">The item EAN number or any standard id number</param>
        /// <param name="buyersItemId">The item buyers number</param>
        /// <param name="serialNumberList">The item serie number</param>
        public Item(string itemId, string description, string itemEAN = "", string buyersItemId = "",
            List<string> serialNumberList = null)
        {
            this.itemId = itemId;
            // A null or empty description becomes "na", because the same value fills both
            // Description and Name below.
            this.description = string.IsNullOrEmpty(description) ? "na" : description;
            this.itemEAN = itemEAN;
            this.buyersItemId = buyersItemId;
            this.serialNumberList = serialNumberList;
        }

        /// <summary>
        /// Child elements follow the order Description, Name, buyer's ID, seller's ID, standard ID,
        /// then instances.
        /// </summary>
        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var item = baseDoc.AppendCacElement(doc, parent, ITEM);
            baseDoc.AppendCbcElement(doc, item, DESCRIPTION, description);
            baseDoc.AppendCbcElement(doc, item, NAME, description);
            if (!string.IsNullOrEmpty(buyersItemId))
            {
                var buyersItemIdElem = baseDoc.AppendCacElement(doc, item, BUYERSITEMIDENTIFICATION);
                // Buyer and seller item IDs carry schemeID "n/a"; only the standard item ID uses
                // GTIN.
                baseDoc.AppendCbcElement(doc, buyersItemIdElem, ID, buyersItemId).SetAttribute("schemeID", "n/a");
            }

            // The seller's item ID is always written, even when itemId is null or empty, and it
            // follows the optional buyer's ID.
            var sellersItemIdElem = baseDoc.AppendCacElement(doc, item, SELLERSITEMIDENTIFICATION);
            baseDoc.AppendCbcElement(doc, sellersItemIdElem, ID, itemId).SetAttribute("schemeID", "n/a");
            if (!string.IsNullOrEmpty(itemEAN))
            {
                var standardItemIdElem = baseDoc.AppendCacElement(doc, item, STANDARDITEMIDENTIFICATION);
                baseDoc.AppendCbcElement(doc, standardItemIdElem, ID, itemEAN).SetAttribute("schemeID", GTIN);
            }

            // A null list writes no ItemInstance. Otherwise each entry, including duplicates and
            // empty strings, gets its own ItemInstance with a SerialID.
            if (serialNumberList != null)
            {
                foreach (var serieNumberString in serialNumberList)
                {
                    var serialNumberElem = baseDoc.AppendCacElement(doc, item, ITEMINSTANCE);
                    baseDoc.AppendCbcElement(doc, serialNumberElem, SERIALID, serieNumberString);
                }
            }
        }
    }

    /// <summary>
    /// Element representing the total amounts on a document. 
    /// </summary>
    public class LegalMonetaryTotal
    {
        private const string LEGAL_MONETARY_TOTAL = "LegalMonetaryTotal";
        internal const string LINE_EXTENSION_AMOUNT = "LineExtensionAmount";
        private const string TAX_EXCLUSIVE_AMOUNT = "TaxExclusiveAmount";
        private const string TAX_INCLUSIVE_AMOUNT = "TaxInclusiveAmount";
        private const string PAYABLE_AMOUNT = "PayableAmount";
        private const string ALLOWANCETOTALAMOUNT = "AllowanceTotalAmount";
        private const string CHARGETOTALAMOUNT = "ChargeTotalAmount";

        private readonly double lineExtensionAmount;
        private readonly double taxExclusiveAmount;
        private readonly double taxInclusiveAmount;
        private readonly double payableAmount;
        private readonly double chargeAllowanceTotalAmount;

        private readonly string currencyCode;

        /// <summary>Defines the total amounts</summary>
        /// <param name="lineExtensionAmount">The sum of line extension amounts</param>
        /// <param name="taxExclusiveAmount">The sum of total amount without taxes</param>
        /// <param name="taxInclusiveAmount">The sum of total amount with taxes</param>
        /// <param name="payableAmount">The sum including tax to be paid</param>
        /// <param name="chargeAllowanceTotalAmount">The sum of charges and allowances</param>
        /// <param name="currencyCode">The terms currency</param>
        public LegalMonetaryTotal(double lineExtensionAmount, double taxExclusiveAmount, double taxInclusiveAmount,
            double payableAmount, double chargeAllowanceTotalAmount, string currencyCode)
        {
            this.lineExtensionAmount = lineExtensionAmount;
            this.taxExclusiveAmount = taxExclusiveAmount;
            this.taxInclusiveAmount = taxInclusiveAmount;
            this.payableAmount = payableAmount;
            this.chargeAllowanceTotalAmount = chargeAllowanceTotalAmount;
            this.currencyCode = currencyCode;
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var monetaryTotal = baseDoc.AppendCacElement(doc, parent, LEGAL_MONETARY_TOTAL);
            // All amounts share one currency code, and each is written with the document's current
            // decimal digits.
            baseDoc.AppendCbcElement(doc, monetaryTotal, LINE_EXTENSION_AMOUNT, lineExtensionAmount).SetAttribute("currencyID", currencyCode);
            baseDoc.AppendCbcElement(doc, monetaryTotal, TAX_EXCLUSIVE_AMOUNT, taxExclusiveAmount).SetAttribute("currencyID", currencyCode);
            baseDoc.AppendCbcElement(doc, monetaryTotal, TAX_INCLUSIVE_AMOUNT, taxInclusiveAmount).SetAttribute("currencyID", currencyCode);
            // The charge or allowance total goes between TaxInclusiveAmount and PayableAmount, so
            // the element order here follows the sequence the schema expects.
            if (chargeAllowanceTotalAmount != 0)
            {
                // A negative total is written as ChargeTotalAmount and a positive one as
                // AllowanceTotalAmount, always as the absolute value. For example, -12.5 becomes
                // ChargeTotalAmount 12.5 and 40 becomes AllowanceTotalAmount 40. A total of
                // exactly zero writes neither element.
                baseDoc.AppendCbcElement(doc, monetaryTotal, chargeAllowanceTotalAmount < 0 ? CHARGETOTALAMOUNT : ALLOWANCETOTALAMOUNT,
                    Math.Abs(chargeAllowanceTotalAmount)).SetAttribute("currencyID", currencyCode);
            }
            baseDoc.AppendCbcElement(doc, monetaryTotal, PAYABLE_AMOUNT, payableAmount).SetAttribute("currencyID", currencyCode);
        }
    }
    /// <summary>
    /// Element representing a part, such as the department, company or
    /// distributor, or a person.
    /// </summary>
    public class Party
    {
        private readonly EndpointIdType endpointIdType;
        private readonly string endpointId;
        private readonly string companyLegalId;
        private readonly string name;
        private readonly PostalAddress postalAddress;
        private readonly ContactPerson contactPerson;
        private readonly List<PartyTaxScheme> partyTaxSchemes;

        /// <summary>
        /// Returns formated Endpoint Id containing CId, Eand, NY and USERID
        /// </summary>
        public string EndpointId
        {
            // When no endpoint ID is given the result is empty rather than null; otherwise the ID
            // is formatted by the endpoint ID type.
            get
            {
                if (endpointId != null)
                {
                    return endpointIdType.FormatId(endpointId);
                }
                return string.Empty;
            }
        }

        public string CompanyLegalId
        {
            // A missing legal company ID reads as empty rather than null.
            get
            {
                if (companyLegalId != null)
                {
                    return companyLegalId;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Return Endpoint IdType
        /// </summary>
        public EndpointIdType EndpointIdType { get { return this.endpointIdType; } }
        public string Name { get { return this.name; } }
        public PostalAddress PostalAddress { get { return this.postalAddress; } }
        public ContactPerson ContactPerson { get { return this.contactPerson; } }
        public List<PartyTaxScheme> PartyTaxSchemes { get { return this.partyTaxSchemes; } }

        /// <summary>Defines a party</summary>
        /// <param name="endpointId">The is number for the endpoint</param>
        /// <param name="name">The parties name</param>
        /// <param name="postalAddress">The parties address</param>
        /// <param name="endpointIdType">The type of test. if empty default is  EndpointIdType.DK_CVR</param>
        /// <param name="contactPerson">The contact person</param>
        /// <param name="companyLegalId">The default created Party is NemHandel EndpointId and prevoius VAN registered.</param>
        public Party(string endpointId, string name, PostalAddress postalAddress, EndpointIdType endpointIdType =null, ContactPerson contactPerson = null, string companyLegalId = null)
        {
            this.endpointId = endpointId;
            this.name = name;
            this.postalAddress = postalAddress;

            // With no endpoint ID type given, DK_CVR is used, so EndpointIdType is never null.
            if (endpointIdType == null)
            {
                this.endpointIdType = EndpointIdType.DK_CVR;
            }
            else
            {
                this.endpointIdType = endpointIdType;
            }
            // A contact person with all-empty fields replaces null, so ContactPerson is never
            // null.
            if (contactPerson == null)
            {
                this.contactPerson = new ContactPerson("", "", "", "");
            }
            else
            {
                this.contactPerson = contactPerson;
            }
            if (companyLegalId != null)
            {
                this.companyLegalId = companyLegalId;
            }

            // The tax scheme list always starts empty and is filled by callers through
            // PartyTaxSchemes.
            this.partyTaxSchemes = new List<PartyTaxScheme>(8);
        }
    }
    /// <summary>
    /// Element representing a Tax Schema 
    /// </summary>
    public class PartyTaxScheme
    {
        private const string PARTY_TAX_SCHEME = "PartyTaxScheme";
        protected readonly string schemeId;
        protected readonly string companyId;
        protected readonly TaxScheme taxScheme;

        /// <summary>Defines tax scheme</summary>
        /// <param name="schemeId">The schema id</param>
        /// <param name="companyId">The company id</param>
        /// <param name="taxScheme">The tax scheme</param>
        public PartyTaxScheme(string schemeId, string companyId, TaxScheme taxScheme)
        {
            this.schemeId = schemeId;
            this.companyId = companyId;
            this.taxScheme = taxScheme;
        }

        /// <summary>
        /// Return tax scheme
        /// </summary>
        public TaxScheme TaxScheme {get { return this.taxScheme;} }
        /// <summary>
        /// Return schema id
        /// </summary>
        public string SchemeId {get { return this.schemeId;} }
        /// <summary>
        ///  Return company id
        /// </summary>
        public string CompanyID {get{  return this.companyId;}}

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            // The schemeID attribute on CompanyID comes from the party's own scheme ID, not from
            // the tax scheme.
            var party = baseDoc.AppendCacElement(doc, parent, PARTY_TAX_SCHEME);

            var e3 = baseDoc.AppendCbcElement(doc, party, "CompanyID", companyId);
            e3.SetAttribute("schemeID", schemeId);

            // taxScheme must not be null here, because its Append is called unconditionally.
            taxScheme.Append(baseDoc, doc, party);
        }
    }
    /// <summary>
    /// Means or methods by which payments can be effected.
    /// </summary>
    public abstract class PaymentMeans
    {
        protected const string PAYMENT_MEANS = "PaymentMeans";
        protected const string PAYMENT_MEANS_CODE = "PaymentMeansCode";
        protected const string PAYMENT_DUE_DATE = "PaymentDueDate";
        protected const string PAYMENT_CHANNEL_CODE = "PaymentChannelCode";
        protected const string PAYMENT_LIST_CODE_VALUE = "urn:oioubl:codelist:paymentchannelcode-1.1";
        protected const string PAYEE_FINANCIAL_ACCOUNT = "PayeeFinancialAccount";
        protected const string PAYMENT_NOTE = "PaymentNote";
        protected const string FINANCIAL_INSTITUTION_BRANCH = "FinancialInstitutionBranch";
        protected const string FINANCIAL_INSTITUTION = "FinancialInstitution";
        protected const string FINANCIAL_ACCOUNTTYPECODE = "AccountTypeCode";

        protected abstract string PaymentMeansCode { get; }
        /// <summary>
        /// Implementations append their elements into the PaymentMeans element that has already
        /// been created; they must not create it again.
        /// </summary>
        protected abstract void OnAppendPaymentMeans(BaseDocument baseDoc, XmlDocument doc, XmlElement paymentMeans,
                                                     string id, DateTime dueDate);
        internal virtual void AppendPaymentMeans(BaseDocument baseDoc, XmlDocument doc, XmlElement root, string id,
                                                 DateTime dueDate)
        {
            var paymentMeans = baseDoc.AppendCacElement(doc, root, PAYMENT_MEANS);
            baseDoc.AppendCbcElement(doc, paymentMeans, "ID", id);
            baseDoc.AppendCbcElement(doc, paymentMeans, PAYMENT_MEANS_CODE, PaymentMeansCode);
            // DateTime.MinValue stands for "no due date" and leaves out PaymentDueDate. Any other
            // value, even an unset-looking one, is written.
            if (dueDate != DateTime.MinValue)
            {
                baseDoc.AppendCbcElement(doc, paymentMeans, PAYMENT_DUE_DATE, dueDate);
            }
            // The subclass content is appended after ID, PaymentMeansCode and the optional due
            // date, so the shared elements always come first in PaymentMeans.
            OnAppendPaymentMeans(baseDoc, doc, paymentMeans, id, dueDate);
        }

        /// <summary>Defines payment base</summary>
        protected PaymentMeans()
        { }
    }

    /// <summary>
    /// Implements the bank account number (basic bank account number, BBAN) payment means.
    /// </summary>
    class PaymentMeansBBAN : PaymentMeans
    {
        private const string PAYMENT_MEANS_CODE_VALUE = "42"; // OK - DK
        private const string DKBANK = "DK:BANK";
        private const string ISBANK = "IS:BANK";
        private string bban;
        private string note;
        private string regnum;
        private string name;
        private string accType;

        /// <summary>Defines parameters for the Bban bank account number</summary>
        /// <param name="bban">The bank account number</param>
        /// <param name="note">A note in Payment means for free text</param>
        /// <param name="regnum">The number of the bank register</param>
        /// <param name="name">The bank name</param>
        /// <param name="accType">The type of account</param>
        public PaymentMeansBBAN(string bban, string note, string regnum, string name, string accType)
        {
            this.bban = bban;
            this.note = note;
            this.regnum = regnum;
            this.name = name;
            this.accType = accType;
        }
        /// <summary>
        /// Get the Means Code for the Bank Account number
        /// </summary>
        protected override string PaymentMeansCode
        {
            get { return PAYMENT_MEANS_CODE_VALUE; }
        }
        /// <summary>
        /// Format the Bban Bank Account number
        /// </summary>
        protected override void OnAppendPaymentMeans(BaseDocument baseDoc, XmlDocument doc, XmlElement paymentMeans,
                                                     string id, DateTime dueDate)
        {
            // With no account type the channel is DK:BANK; with an account type it is IS:BANK. The
            // two must stay consistent with the attribute and AccountTypeCode branches below.
            var channelCode = string.IsNullOrEmpty(accType)? baseDoc.AppendCbcElement(doc, paymentMeans, PAYMENT_CHANNEL_CODE, DKBANK): baseDoc.AppendCbcElement(doc, paymentMeans, PAYMENT_CHANNEL_CODE, ISBANK);
            // Only the DK:BANK channel gets the list agency and list ID attributes; the IS:BANK
            // channel is written without them.
            if (string.IsNullOrEmpty(accType))
            {
                channelCode.SetAttribute("listAgencyID", "320");
                channelCode.SetAttribute("listID", PAYMENT_LIST_CODE_VALUE);
            }
            var financialAccount = baseDoc.AppendCacElement(doc, paymentMeans, PAYEE_FINANCIAL_ACCOUNT);
            baseDoc.AppendCbcElement(doc, financialAccount, "ID", bban);
            // AccountTypeCode comes right after the account ID and only for the IS:BANK case, so
            // both branches test the same accType condition.
            if (!string.IsNullOrEmpty(accType))
            {
                baseDoc.AppendCbcElement(doc, financialAccount, FINANCIAL_ACCOUNTTYPECODE, accType);
            }
            var finInstitutionBranch = baseDoc.AppendCacElement(doc, financialAccount, FINANCIAL_INSTITUTION_BRANCH);
            // The register number goes in the branch ID under the payee account; a null or empty
            // regnum still produces the branch element.
            baseDoc.AppendCbcElement(doc, finInstitutionBranch, "ID", regnum);
        }
    }

    /// <summary>
    /// Implements the payment means information for the FIK 71, 73, 75, 04, 06 and 15.
    /// </summary>
    public class PaymentMeansFIK : PaymentMeans
    {
        private const string INSTRUCTION_ID = "InstructionID";
        private const string INSTRUCTION_NOTE = "InstructionNote";
        private const string PAYMENT_MEANS_CODE_VALUE_93 = "93"; // OK - DK
        private const string PAYMENT_MEANS_CODE_VALUE_50 = "50";
        private const string PAYMENT_ID = "PaymentID";
        private const string ID = "ID";
        private const string PAYMENT_ID_VALUE_71 = "71"; // OK - DK
        private const string PAYMENT_ID_VALUE_73 = "73"; // OK - DK
        private const string PAYMENT_ID_VALUE_75 = "75"; // OK - DK
        private const string PAYMENT_ID_VALUE_04 = "04"; // OK - DK
        private const string PAYMENT_SCHEME_ID = "urn:oioubl:id:paymentid-1.1";
        private const string CREDIT_ACCOUNT = "CreditAccount";
        private const string PAYEE_FINANCIAL_ACCOUNT = "PayeeFinancialAccount";
        private const string ACCOUNT_ID = "AccountID";

        private string instructionId;
        private string accountId;
        int paymentCodeOption;
        /// <summary>Defines parameters for payment means, FIK</summary>
        /// <param name="instructionId">Instruction for the id</param>
        /// <param name="accountId">Account number</param>
        /// <param name="paymentCodeOption">Type of FIK code</param>
        public PaymentMeansFIK(string instructionId, string accountId, int paymentCodeOption)
        {
            this.instructionId = instructionId;
            this.accountId = accountId;
            this.paymentCodeOption = paymentCodeOption;
        }

        /// <summary>
        /// Option 3 (payment ID 04) uses means code 50; every other option, including unknown
        /// values, uses 93.
        /// </summary>
        protected override string PaymentMeansCode
        {
            get
            {
                if (paymentCodeOption == 3)
                {
                    return PAYMENT_MEANS_CODE_VALUE_50;
                }
                else
                {
                    return PAYMENT_MEANS_CODE_VALUE_93;
                }
            }
        }

        protected override void OnAppendPaymentMeans(BaseDocument baseDoc, XmlDocument doc, XmlElement paymentMeans,
                                                     string id, DateTime dueDate)
        {
            string paymentId = string.Empty;

            // Options 0 to 3 map to payment IDs 71, 73, 75 and 04. Any other value leaves the
            // payment ID empty, but PaymentID is still written below with its scheme attributes.
            switch(paymentCodeOption)
            {
                case 0: paymentId = PAYMENT_ID_VALUE_71;
                    break;
                case 1: paymentId = PAYMENT_ID_VALUE_73;
                    break;
                case 2: paymentId = PAYMENT_ID_VALUE_75;
                    break;
                case 3: paymentId = PAYMENT_ID_VALUE_04;
                    break;
                default: paymentId = String.Empty;
                    break;
            }
            
            // InstructionID is written for 71, 75 and 04 only; 73 and an unknown option get none.
            // It must come before PaymentID to keep the element order.
            if (paymentId == PAYMENT_ID_VALUE_71 || paymentId == PAYMENT_ID_VALUE_75 || paymentId == PAYMENT_ID_VALUE_04)
                baseDoc.AppendCbcElement(doc, paymentMeans, INSTRUCTION_ID, instructionId);
            var payId = baseDoc.AppendCbcElement(doc, paymentMeans, PAYMENT_ID, paymentId);
            payId.SetAttribute("schemeAgencyID", "320");
            payId.SetAttribute("schemeID", PAYMENT_SCHEME_ID);
            // Payee scenario for PaymentId "04"
            if (paymentId == PAYMENT_ID_VALUE_04)
            {
                var payeeFinancialAcc = baseDoc.AppendCacElement(doc, paymentMeans, PAYEE_FINANCIAL_ACCOUNT);
                baseDoc.AppendCbcElement(doc, payeeFinancialAcc, ID, accountId);
            }
            else
            {
                var creditAccount = baseDoc.AppendCacElement(doc, paymentMeans, CREDIT_ACCOUNT);
                baseDoc.AppendCbcElement(doc, creditAccount, ACCOUNT_ID, accountId);
            }
        }
    }

    /// <summary>
    /// International Account Number
    /// </summary>
    class PaymentMeansIBAN : PaymentMeans
    {
        private const string PAYMENT_MEANS_CODE_VALUE = "31";
        private const string IBAN = "IBAN";
        private string iban;
        private string note;
        private string swift;
        private string name;

        /// <summary>Constructor for payment type IBAN</summary>
        public PaymentMeansIBAN(string iban, string note, string swift, string name)
        {
            this.iban = iban;
            this.note = note;
            this.swift = swift;
            this.name = name;
        }
        /// <summary>
        /// Get IBAN payment Means Code
        /// </summary>
        protected override string PaymentMeansCode
        {
            get { return PAYMENT_MEANS_CODE_VALUE; }
        }
        /// <summary>
        /// Format IBAN account number
        /// </summary>
        protected override void OnAppendPaymentMeans(BaseDocument baseDoc, XmlDocument doc,
                                                     XmlElement paymentMeans, string id, DateTime dueDate)
        {
            var channelCode = baseDoc.AppendCbcElement(doc, paymentMeans, PAYMENT_CHANNEL_CODE, IBAN);
            channelCode.SetAttribute("listAgencyID", "320");
            channelCode.SetAttribute("listID", PAYMENT_LIST_CODE_VALUE);

            var financialAccount = baseDoc.AppendCacElement(doc, paymentMeans, PAYEE_FINANCIAL_ACCOUNT);
            baseDoc.AppendCbcElement(doc, financialAccount, "ID", iban);
            var finInstitutionBranch = baseDoc.AppendCacElement(doc, financialAccount, FINANCIAL_INSTITUTION_BRANCH);
            var finInstitution = baseDoc.AppendCacElement(doc, finInstitutionBranch, FINANCIAL_INSTITUTION);
            baseDoc.AppendCbcElement(doc, finInstitution, "ID", swift);
            if (!string.IsNullOrEmpty(name))
            {
                baseDoc.AppendCbcElement(doc, finInstitution, "Name", name);
            }
        }
    }

    /// <summary>
    /// The document element representing discounts and penalties.
    /// </summary>
    public class PaymentTerms
    {
        private const string PAYMENTTERMS = "PaymentTerms";
        private const string ID = "ID";
        private const string PAYMENTMEANSID = "PaymentMeansID";
        private const string NOTE = "Note";
        private const string SETTLEMENTDISCOUNTPERCENT = "SettlementDiscountPercent";
        private const string PENALTYSURCHARGEPERCENT = "PenaltySurchargePercent";
        private const string AMOUNT = "Amount";
        private const string SETTLEMENTPERIOD = "SettlementPeriod";
        private const string ENDDATE = "EndDate";
        private const string STARTDATE = "StartDate";
        private const string PENALTYPERIOD = "PenaltyPeriod";

        private readonly double payableAmount;
        private readonly string currencyCode;
        private readonly DateTime cashDiscDate;
        private readonly DateTime dueDate;
        private readonly double settlementDiscountPercent;
        private readonly string paymTerm;

        /// <summary>Defines parameters for Payment Terms</summary>
        /// <param name="payableAmount">The total amount for the invoice</param>
        /// <param name="currencyCode">What currency</param>
        /// <param name="settlementDiscountPercent">Cash discout in percent</param>
        /// <param name="cashDiscDate">Last date for cash discount</param>
        /// <param name="paymTerm">Note for the payment</param>
        /// <param name="dueDate">Last date to pay for the invoice</param>
        public PaymentTerms(double payableAmount, string currencyCode, double settlementDiscountPercent, DateTime cashDiscDate, string paymTerm, DateTime dueDate)
        {
            this.payableAmount = payableAmount;
            this.currencyCode = currencyCode;
            this.cashDiscDate = cashDiscDate;
            this.settlementDiscountPercent = settlementDiscountPercent;
            this.paymTerm = paymTerm;
            this.dueDate = dueDate;
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var paymentElement = baseDoc.AppendCacElement(doc, parent, PAYMENTTERMS);

            // ID and PaymentMeansID are always "1". A PaymentMeans written for the same document
            // should therefore be given the ID "1" for the two to line up.
            var id = baseDoc.AppendCbcElement(doc, paymentElement, ID, "1");
            var paymentMeansId = baseDoc.AppendCbcElement(doc, paymentElement, PAYMENTMEANSID, "1");
            // A null or empty payment term still produces a Note element.
            var note = baseDoc.AppendCbcElement(doc, paymentElement, NOTE, paymTerm);
            var settleDiscPercent = baseDoc.AppendCbcElement(doc, paymentElement, SETTLEMENTDISCOUNTPERCENT, settlementDiscountPercent);
            // PenaltySurchargePercent is always written as 0, whatever the terms are.
            var penaltySurchPercent = baseDoc.AppendCbcElement(doc, paymentElement, PENALTYSURCHARGEPERCENT, 0d);
            var amount = baseDoc.AppendCbcElement(doc, paymentElement, AMOUNT, payableAmount);
            amount.SetAttribute("currencyID", currencyCode);

            // A settlement period with the cash discount end date appears only for a nonzero
            // discount. With a zero discount, cashDiscDate is ignored.
            if (settlementDiscountPercent != 0d)
            {
                var settlementPeriod = baseDoc.AppendCacElement(doc, paymentElement, SETTLEMENTPERIOD);
                var endDate = baseDoc.AppendCbcElement(doc, settlementPeriod, ENDDATE, cashDiscDate);
            }

            // The penalty period is always written and starts on the due date, so dueDate should
            // always be set.
            var penaltyPeriod = baseDoc.AppendCacElement(doc, paymentElement, PENALTYPERIOD);
            var startDate = baseDoc.AppendCbcElement(doc, penaltyPeriod, STARTDATE, dueDate);
        }
    }
    /// <summary>
    /// Element representing a Postop Address 
    /// </summary>
    public class PostalAddress
    {
        private const string ADDRESS_LINE = "AddressLine";
        private const string LINE = "Line";

        private string markAttention;
        private string inhouseMail;
        private string streetName;
        private string cityName;
        private string zipCode;
        private string countryId;
        private string addressLine1;
        private string addressLine2;
        private string addressLine3;
        private bool unstructured;

        /// <summary>
        /// InhouseMail of the Address
        /// </summary>
        public string InhouseMail
        {
            get { return inhouseMail; }
            set { inhouseMail = value; }
        }
        /// <summary>
        /// MarkAttention, Name of the addressing person in a company
        /// </summary>
        public string MarkAttention
        {
            get { return markAttention; }
            set { markAttention = value; }
        }

        /// <summary>
        /// Streetname od the address
        /// </summary>
        public string StreetName
        {
            get { return streetName; }
            set { streetName = value; }
        }
        /// <summary>
        /// Name of city
        /// </summary>
        public string CityName
        {
            get { return cityName; }
            set { cityName = value; }
        }
        /// <summary>
        /// Postal code for the address
        /// </summary>
        public string ZipCode
        {
            get { return zipCode; }
            set { zipCode = value; }
        }
        /// <summary>
        /// ISO code for country
        /// </summary>
        public string CountryId
        {
            get { return countryId; }
            set { countryId = value; }
        }

        public string AddressLine1 { get { return addressLine1; } set { addressLine1 = value; } }
        public string AddressLine2 { get { return addressLine2; } set { addressLine2 = value; } }
        public string AddressLine3 { get { return addressLine3; } set { addressLine3 = value; } }
        public bool Unstructured { get { return unstructured; } set { unstructured = value; } }

        private void AppendLine(BaseDocument baseDoc, XmlDocument doc, XmlElement parent, string line)
        {
            // Null, empty or whitespace-only lines are skipped, so an unstructured address may end
            // up with fewer than three AddressLine elements.
            if (!string.IsNullOrWhiteSpace(line))
            {
                var addresLine = baseDoc.AppendCacElement(doc, parent, ADDRESS_LINE);
                baseDoc.AppendCbcElement(doc, addresLine, LINE, line);
            }
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent, string addressName)
        {
            var address = baseDoc.AppendCacElement(doc, parent, addressName);
            // Unstructured addresses use only MarkAttention and the three free lines; street,
            // city, zip, country and InhouseMail are ignored. Structured addresses ignore the free
            // lines.
            if (unstructured)
            {
                var formatCode = baseDoc.AppendCbcElement(doc, address, "AddressFormatCode", "Unstructured");
                formatCode.SetAttribute("listAgencyID", "320");
                formatCode.SetAttribute("listID", "urn:oioubl:codelist:addressformatcode-1.1");
                if (!string.IsNullOrEmpty(markAttention))
                {
                    baseDoc.AppendCbcElement(doc, address, "MarkAttention", markAttention);
                }

                AppendLine(baseDoc, doc, address, addressLine1);
                AppendLine(baseDoc, doc, address, addressLine2);
                AppendLine(baseDoc, doc, address, addressLine3);
            }
            else
            {
                var formatCode = baseDoc.AppendCbcElement(doc, address, "AddressFormatCode", "StructuredLax");
                formatCode.SetAttribute("listAgencyID", "320");
                formatCode.SetAttribute("listID", "urn:oioubl:codelist:addressformatcode-1.1");

                // The structured elements are written in the order StreetName, InhouseMail,
                // MarkAttention, CityName, PostalZone, CountrySubentity, Country, because the
                // schema expects that sequence.
                baseDoc.AppendCbcElement(doc, address, "StreetName", streetName);
                if (!string.IsNullOrEmpty(inhouseMail))
                {
                    baseDoc.AppendCbcElement(doc, address, "InhouseMail", inhouseMail);
                }
                if (!string.IsNullOrEmpty(markAttention))
                {
                    baseDoc.AppendCbcElement(doc, address, "MarkAttention", markAttention);
                }
                baseDoc.AppendCbcElement(doc, address, "CityName", cityName);
                baseDoc.AppendCbcElement(doc, address, "PostalZone", zipCode);
                // CountrySubentity is always written empty.
                baseDoc.AppendCbcElement(doc, address, "CountrySubentity", "");
                var country = baseDoc.AppendCacElement(doc, address, "Country");
                baseDoc.AppendCbcElement(doc, country, "IdentificationCode", countryId);
            }
        }
    }
    /// <summary>
    /// Element representing the price.
    /// </summary>
    public class Price
    {
        private const string PRICE = "Price";
        private const string PRICE_AMOUNT = "PriceAmount";

        private readonly double price;
        private readonly string currencyCode;
        private readonly int numberOfDigits;

        private readonly AllowanceCharge allowanceCharge;

        /// <summary>Defines parameters for the Item Price</summary>
        /// <param name="price">The item price.</param>
        /// <param name="currencyCode">The currency.</param>
        /// <param name="numberOfDigits">Number of decimal digits.</param>
        /// <param name="allowanceCharge">An allowance or charge assigned to the price.</param>
        public Price(double price, string currencyCode, int numberOfDigits, AllowanceCharge allowanceCharge)
        {
            this.price = price;
            this.currencyCode = currencyCode;
            this.numberOfDigits = numberOfDigits;
            this.allowanceCharge = allowanceCharge;
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            // The price's digit count applies to PriceAmount and also to the nested allowance or
            // charge, which is appended while this setting is still active.
            baseDoc.NumberDecimalDigits = numberOfDigits;
            var priceElement = baseDoc.AppendCacElement(doc, parent, PRICE);
            baseDoc.AppendCbcElement(doc, priceElement, PRICE_AMOUNT, price).SetAttribute("currencyID", currencyCode);
            if (allowanceCharge != null)
            {
                allowanceCharge.Append(baseDoc, doc, priceElement);
            }
            // The digit count goes back to 2 so that every amount appended after the price uses
            // two decimals again. Any code that reads NumberDecimalDigits afterwards sees 2, not
            // the price's value.
            baseDoc.NumberDecimalDigits = 2;
        }
    }

    /// <summary>
    /// Element representing a category of taxation.
    /// </summary>
    public class TaxCategory
    {
        private const string TAX_CATEGORY = "TaxCategory";
        private const string TAX_CATEGORY_ID = "urn:oioubl:id:taxcategoryid-1.1";

        private readonly string id; // DK: Code list 5305, D.02B
        private double percent;
        private readonly TaxScheme taxScheme;

        /// <summary>Defines parameters for tax categories</summary>
        /// <param name="id">Code of the tax category.</param>
        /// <param name="percent">Used in the calculation of the tax.</param>
        /// <param name="taxScheme">Definition of the tax category.</param>
        public TaxCategory(string id, double percent, TaxScheme taxScheme)
        {
            this.id = id;
            this.percent = percent;
            this.taxScheme = taxScheme;
        }

        /// <summary>Tax standard rated (moms - 25%)</summary>
        public static readonly TaxCategory Moms = new TaxCategory("StandardRated", 25.0, TaxScheme.Moms);

        /// <summary>Zero rated tax category.</summary>
        public static readonly TaxCategory ZeroMoms = new TaxCategory("ZeroRated", 0.0, TaxScheme.ZeroMoms);

        /// <summary>Reverse charge tax category.</summary>
        public static readonly TaxCategory ReverseCharge = new TaxCategory("ReverseCharge", 0.0, TaxScheme.ReverseCharge);

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var taxCategory = baseDoc.AppendCacElement(doc, parent, TAX_CATEGORY);

            var e1 = baseDoc.AppendCbcElement(doc, taxCategory, "ID", id);
            e1.SetAttribute("schemeID", TAX_CATEGORY_ID);
            e1.SetAttribute("schemeAgencyID", "320");

            // Percent is written using the document's current decimal digits; for example, 25.0
            // becomes "25.00" under the default of 2 as set by Price.
            baseDoc.AppendCbcElement(doc, taxCategory, "Percent", percent);
            // A null tax scheme leaves the category with only ID and Percent.
            if (taxScheme != null)
            {
                taxScheme.Append(baseDoc, doc, taxCategory);
            }
        }
    }
    /// <summary>
    /// Element representing a code that means denomination of a tax category.
    /// </summary>
    public class TaxScheme
    {
        private const string TAX_SCHEME_ID = "urn:oioubl:id:taxschemeid-1.1";
        private const string TAX_SCHEME = "TaxScheme";
        protected readonly string schemeId;
        protected readonly string schemeAgencyId;
        protected readonly string id;
        protected readonly string name;
        protected readonly TaxTypeCode taxTypeCode;

        /// <summary>Defines a tax scheme.</summary>
        /// <param name="schemeId">The schemaId
        /// Default list agency identifier is: urn:oioubl:id:taxschemeid-1.1</param>
        /// <param name="schemeAgencyId">The schemaAgencyId
        /// Default list agency identifier is DK:CVR 320
        /// </param>
        /// <param name="id">The id.
        /// Default Tax category, standard rated moms</param>
        /// <param name="name">The name.
        /// Default Moms (the Danish term for VAT).</param>
        /// <param name="taxTypeCode">The tax type code.
        /// Default Standard rated Tax</param>
        public TaxScheme(string schemeId, string schemeAgencyId, string id, string name, TaxTypeCode taxTypeCode)
        {
            this.schemeId = schemeId;
            this.schemeAgencyId = schemeAgencyId;
            this.id = id;
            this.name = name;
            this.taxTypeCode = taxTypeCode;
        }

        /// <summary>
        /// The default VAT tax.
        /// </summary>
        public static readonly TaxScheme Moms = new TaxScheme("urn:oioubl:id:taxschemeid-1.1", "320", "63", "Moms",
                                                              TaxTypeCode.StandardRated);
        /// <summary>
        /// Zero Rated VAT tax.
        /// </summary>
        public static readonly TaxScheme ZeroMoms = new TaxScheme("urn:oioubl:id:taxschemeid-1.1", "320", "63", "Moms",
                                                              TaxTypeCode.ZeroRated);
        /// <summary>
        /// Reverse charge VAT tax.
        /// </summary>
        public static readonly TaxScheme ReverseCharge = new TaxScheme("urn:oioubl:id:taxschemeid-1.1", "320", "63", "Moms",
                                                              TaxTypeCode.ReverseCharge);

        /// <summary>
        /// The output is the TaxScheme element with ID (with scheme attributes), Name and an
        /// optional type code, in that order.
        /// </summary>
        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var taxScheme = baseDoc.AppendCacElement(doc, parent, TAX_SCHEME);

            var e1 = baseDoc.AppendCbcElement(doc, taxScheme, "ID", id);
            e1.SetAttribute("schemeID", schemeId);
            e1.SetAttribute("schemeAgencyID", schemeAgencyId);

            baseDoc.AppendCbcElement(doc, taxScheme, "Name", name);
            // TaxTypeCode is written only when the scheme ID is not "63". All three predefined
            // schemes use "63", so Moms, ZeroMoms and ReverseCharge never write a type code even
            // though they carry one.
            if (taxTypeCode != null && id != "63")
            {
                taxTypeCode.Append(baseDoc, doc, taxScheme);
            }
        }
    }
    /// <summary>
    /// Element representing a subtotal of tax. 
    /// </summary>
    public class TaxSubTotal
    {
        private const string TAX_SUB_TOTAL = "TaxSubtotal";
        private const string TAXABLE_AMOUNT = "TaxableAmount";

        private readonly double taxableAmount;
        private readonly double taxAmount;

        private readonly string currencyCode;
        private readonly TaxCategory taxCategory;

        /// <summary>Defines parameters for the subtotal</summary>
        /// <param name="taxableAmount">The total amount on that the tax is based.</param>
        /// <param name="taxAmount">The total amount of taxes for this category.</param>
        /// <param name="currencyCode">The currency.</param>
        /// <param name="taxCategory">The category that defines which tax schema to use.</param>
        public TaxSubTotal(double taxableAmount, double taxAmount, string currencyCode, TaxCategory taxCategory)
        {
            this.taxableAmount = taxableAmount;
            this.taxAmount = taxAmount;
            this.currencyCode = currencyCode;
            this.taxCategory = taxCategory;
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var taxSubTotal = baseDoc.AppendCacElement(doc, parent, TAX_SUB_TOTAL);
            baseDoc.AppendCbcElement(doc, taxSubTotal, TAXABLE_AMOUNT, taxableAmount).SetAttribute("currencyID",
                                                                                                   currencyCode);
            baseDoc.AppendCbcElement(doc, taxSubTotal, "TaxAmount", taxAmount).SetAttribute("currencyID", currencyCode);
            // A subtotal without a category still writes TaxableAmount and TaxAmount.
            if (taxCategory != null)
            {
                // TaxCategory is optional
                taxCategory.Append(baseDoc, doc, taxSubTotal);
            }
        }
    }
    /// <summary>
    /// Element representing tax information in a document.
    /// </summary>
    public class TaxTotal
    {
        private const string TAX_TOTAL = "TaxTotal";
        internal const string TAX_AMOUNT = "TaxAmount";

        private readonly double taxAmount;
        private readonly string currencyCode;

        private readonly List<TaxSubTotal> subTotals;

        /// <summary>Defines Tax Total Elements</summary>
        /// <param name="taxAmount">The tax amount.</param>
        /// <param name="currencyCode">The currency.</param>
        public TaxTotal(double taxAmount, string currencyCode)
        {
            this.taxAmount = taxAmount;
            this.currencyCode = currencyCode;
            this.subTotals = new List<TaxSubTotal>(4);
        }
        /// <summary>
        /// All separate Tax Total Amount
        /// </summary>
        public List<TaxSubTotal> SubTotals
        {
            get { return subTotals; }
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            var taxTotal = baseDoc.AppendCacElement(doc, parent, TAX_TOTAL);
            // The overall tax amount is written exactly as given and is not checked against the
            // sum of the subtotals.
            var taxAmountElem = baseDoc.AppendCbcElement(doc, taxTotal, TAX_AMOUNT, taxAmount);
            taxAmountElem.SetAttribute("currencyID", currencyCode);
            // Subtotals are written after the overall TaxAmount and in list order; an empty list
            // gives a TaxTotal with only the amount.
            foreach (var subTotal in subTotals)
            {
                subTotal.Append(baseDoc, doc, taxTotal);
            }
        }
    }
}
