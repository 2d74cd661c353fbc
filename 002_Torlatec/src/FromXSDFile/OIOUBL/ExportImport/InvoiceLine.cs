namespace FromXSDFile.OIOUBL.ExportImport
{
    using System;
    using System.Xml;
    using Torlatec.Common.Utility;
    using File = System.IO.File;

    /// <summary>
    /// Creates one line on an invoice. All data needed to construct a single line on 
    /// an invoice - a data document as this is no computational logic in this class.
    /// </summary>
    public class InvoiceLine
    {
        #region "InvoiceLine XML Defintions"
        private const string INVOICE_LINE = "InvoiceLine";
        private const string CREDITNOTE_LINE = "CreditNoteLine";
        private const string ACCOUNTING_COST = "AccountingCost";
        private const string DELIVERY = "Delivery";
        private const string DELIVERYLOCATION = "DeliveryLocation";
        private const string ACTUAL_DELIVERY_DATE = "ActualDeliveryDate";
        private const string DELIVERY_ADDRESS = "Address";
        private const string DELIVERY_SCHEME_ZZZ = "ZZZ";
        #endregion

        #region "local fields"
        private readonly string id;
        private readonly InvoicedQuantity invoicedQuantity;
        public double amount;
        private readonly string currencyCode;
        private readonly string accountingCost;
        private readonly TaxTotal taxTotal;
        private readonly AllowanceCharge allowanceCharge;
        private readonly string note;
        private readonly Item item;
        private readonly Price price;
        private readonly PostalAddress deliveryAddress;
        private readonly bool creditNote;
        private readonly string deliveryId;
        public int numberOfDigits = 2;
        #endregion

        private readonly DateTime actualDeliveryDate;

        /// <summary>
        /// constructs an invoice line for:
        /// </summary>
        /// <param name="id">The id of thisline.</param>
        /// <param name="invoicedQuantity">The quantity - number of items.</param>
        /// <param name="amount">The accumlated amount for this line - this is NOT price, it's amount.</param>
        /// <param name="currencyCode">The currency of this transaction - should be 'DKK'</param>
        /// <param name="allowanceCharge">Allowance or charge for this position</param>
        /// <param name="taxTotal">The sum of all taxes for this position</param>
        /// <param name="note">Any comment in free text format to this position.</param>
        /// <param name="item">An item definition, can be NULL</param>
        /// <param name="price">A price line that has been correctly setup. OIOUBL will not calculate, it's a transaction
        /// document, not the logic - but test for consistency can be applied.</param>
        /// <param name="deliveryId">DeliveryLocationID</param>
        /// <param name="deliveryAddress">DeliveryAddress</param>
        public InvoiceLine(string id
            , InvoicedQuantity invoicedQuantity
            , double amount
            , string currencyCode
            , AllowanceCharge allowanceCharge
            , TaxTotal taxTotal
            , Item item
            , Price price
            , string deliveryId
            , DateTime actualDeliveryDate
            , PostalAddress deliveryAddress
            , string note = null
            , string accountingCost = null
            , bool creditNote = false
            , int numberOfDigits = 2)
        {
            this.id = id;
            this.invoicedQuantity = invoicedQuantity;
            this.amount = amount;
            this.currencyCode = currencyCode;
            this.allowanceCharge = allowanceCharge;
            this.taxTotal = taxTotal;
            this.item = item;
            this.price = price;
            this.note = note;
            this.accountingCost = accountingCost;
            this.creditNote = creditNote;
            this.deliveryId = deliveryId;
            this.deliveryAddress = deliveryAddress;
            this.numberOfDigits = numberOfDigits;
            this.actualDeliveryDate = actualDeliveryDate;
        }

        protected virtual void AppendPostalAddress(BaseDocument baseDoc, XmlDocument doc, XmlElement parent, string addressName, PostalAddress address)
        {
            address.Append(baseDoc, doc, parent, addressName);
        }


        /*  <cac:InvoiceLine>
             <cbc:ID>1</cbc:ID>
            <cbc:Note>Initial Note</cbc:Note>
             <cbc:InvoicedQuantity unitCode="C62">1</cbc:InvoicedQuantity>
             <cbc:LineExtensionAmount currencyID="DKK">100.00</cbc:LineExtensionAmount>
             <cac:AccountingCost>4321</cac:AccountingCost>
             <cac:InvoicePeriod>
                 <cbc:StartDate>2007-08-01</cbc:StartDate>
                 <cbc:EndDate>2007-08-31</cbc:EndDate>
             </cac:InvoicePeriod>
             <cac:AllowanceCharge>
                 <cbc:ChargeIndicator>false</cbc:ChargeIndicator>
                 <cbc:AllowanceChargeReason>Discount 2</cbc:AllowanceChargeReason>
                 <cbc:Amount currencyID="DKK">50.0</cbc:Amount>
             </cac:AllowanceCharge>
             <cac:TaxTotal>
                 <cbc:TaxAmount currencyID="DKK">22.00</cbc:TaxAmount>
                 <cac:TaxSubtotal>
                     <cbc:TaxableAmount currencyID="DKK">100.00</cbc:TaxableAmount>
                     <cbc:TaxAmount currencyID="DKK">22.00</cbc:TaxAmount>
                     <cac:TaxCategory>
                         <cbc:ID>1</cbc:ID>
                         <cbc:Name>Afgiftspligtig</cbc:Name>
                         <cbc:Percent>22.00</cbc:Percent>
                         <cac:TaxScheme>
                             <cbc:ID>63</cbc:ID>
                         </cac:TaxScheme>
                     </cac:TaxCategory>
                 </cac:TaxSubtotal>
             </cac:TaxTotal>
             <cac:Item>
                 <cbc:Description>Item 1</cbc:Description>
                 <cbc:Name>A nice Item.</cbc:Name>
                 <cac:SellersItemIdentification>
                     <cbc:ID>O.123456</cbc:ID>
                 </cac:SellersItemIdentification>
                 <cac:BuyersItemIdentification>
                     <cbc:ID>K.123456</cbc:ID>
                 </cac:BuyersItemIdentification>
                 <cac:ClassifiedTaxCategory>
                     <cbc:ID>1</cbc:ID>
                     <cbc:Name>Afgiftspligtig</cbc:Name>
                     <cbc:Percent>22.00</cbc:Percent>
                     <cac:TaxScheme>
                         <cbc:ID>63</cbc:ID>
                     </cac:TaxScheme>
                 </cac:ClassifiedTaxCategory>
             </cac:Item>
             <cac:Price>
                 <cbc:PriceAmount currencyID="DKK">100.00</cbc:PriceAmount>
                 <cac:OrderLineReference>
                     <cbc:LineID>1</cbc:LineID>
                 </cac:OrderLineReference>
             </cac:Price>
         </cac:InvoiceLine>
         */
        // <Invoice> contains a list of <InvoiceLine> or a list of <CreditNoteLine>, specially different
        // however is 'InvoicedQuantity' and 'CreditedQuantity'.
        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            // The creditNote flag here is set per line and must match the document's CreditNote
            // flag, or the line tag will not fit the root.
            XmlElement elemLine = baseDoc.AppendCacElement(doc, parent, creditNote ? CREDITNOTE_LINE : INVOICE_LINE);
            baseDoc.AppendCbcElement(doc, elemLine, "ID", id);
            if (!string.IsNullOrWhiteSpace(note))
            {
                baseDoc.AppendCbcElementSectioned(doc, elemLine, "Note", note);
            }

            // Quantity resets the shared digit setting to 2, so the line amount setting below must
            // come after it.
            invoicedQuantity.Append(baseDoc, doc, elemLine);
            // The amount uses this line's digit count; for example 3 writes 100 as 100.000, and
            // the setting goes back to 2 after.
            baseDoc.NumberDecimalDigits = numberOfDigits;
            XmlElement elemLEA = baseDoc.AppendCbcElement(doc, elemLine, "LineExtensionAmount", amount);
            elemLEA.SetAttribute("currencyID", currencyCode);
            baseDoc.NumberDecimalDigits = 2;

            if (!string.IsNullOrWhiteSpace(accountingCost))
            {
                baseDoc.AppendCbcElement(doc, elemLine, ACCOUNTING_COST, accountingCost);
            }

            if (creditNote)
            {
                // A null or empty deliveryId skips the block.
                if (!string.IsNullOrEmpty(deliveryId))
                {
                    var elemAC = baseDoc.AppendCacElement(doc, elemLine, DELIVERY);
                    var elemDL = baseDoc.AppendCacElement(doc, elemAC, DELIVERYLOCATION);

                    var elemId = baseDoc.AppendCbcElement(doc, elemDL, "ID", deliveryId);
                    elemId.SetAttribute("schemeID", DELIVERY_SCHEME_ZZZ);

                    // The address is written only if it has a first address line or a street name;
                    // deliveryAddress itself must not be null here.
                    if (deliveryAddress.AddressLine1 != null || deliveryAddress.StreetName != null)
                    {
                        AppendPostalAddress(baseDoc, doc, elemDL, DELIVERY_ADDRESS, deliveryAddress);
                    }
                }
            }
            else if (actualDeliveryDate != System.DateTime.MinValue)
            {
                var elemAC = baseDoc.AppendCacElement(doc, elemLine, DELIVERY);
                var elemADD = baseDoc.AppendCbcElement(doc, elemAC, ACTUAL_DELIVERY_DATE, actualDeliveryDate);
            }

            if (allowanceCharge != null)
            {
                allowanceCharge.Append(baseDoc, doc, elemLine);
            }
            // Tax total and price are required on every line. A null item is left out.
            taxTotal.Append(baseDoc, doc, elemLine);
            if (item != null)
                item.Append(baseDoc, doc, elemLine);
            price.Append(baseDoc, doc, elemLine);
        }
    }
}
