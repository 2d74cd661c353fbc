namespace FromXSDFile.OIOUBL.ExportImport
{
    using System.Xml;
    using Torlatec.Common.Utility;

    public class InvoicedQuantity
    {
        #region "Quantity XML Definitions"

        const string INVOICED_QUANTITY = "InvoicedQuantity";
        const string CREDITED_QUANTITY = "CreditedQuantity";
        const string UNIT_CODE = "unitCode";

        #endregion

        #region "local fields"
        private readonly string itemUnitUNCode;
        private readonly double quantity;
        private readonly bool creditNote = false;
        private readonly int numberOfDigits = 2;

        #endregion

        /// <summary>
        /// constructs and OIOUBL/EDIFACT compliant quantity.
        /// Check if your resource units are compliant.
        /// </summary>
        /// <param name="itemUnitUNCode">Keep sure that the 
        /// UN Codes on ressources that you invoice are defined according to UN standards.
        /// as references, you should consult
        /// UNECERec 20 Codes for Units of Measure
        /// UN/ECE 20/21 Codes for Units of Measure used in International Trade.
        /// <br/>
        /// parameter usage:
        /// <br/>
        /// new InvoicedQuantity("C62", 10.0, false, 2): Sell 10 items with UN unit C62 = 'Stk'
        /// </param>
        /// <param name="quantity">Number of units</param>
        /// <param name="creditNote">The credit note tag '<CreditedQuantity>' shall be appended
        /// when this instance is used in a credit note. False appends an InvoicedQuantity.
        /// as usual if you are using this class to an invoice.
        /// </param>
        /// <param name="numberOfDigits">Number of decimal digits written for the quantity</param>
        public InvoicedQuantity(string itemUnitUNCode, double quantity, bool creditNote, int numberOfDigits = 2)
        {
            this.itemUnitUNCode = itemUnitUNCode;
            this.quantity = quantity;
            this.creditNote = creditNote;
            this.numberOfDigits = numberOfDigits;
        }
        // <InvoicedQuantity unitCode="C62">1</InvoicedQuantity>
        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            // NumberDecimalDigits is shared state on the document; it is set only for this element
            // and reset to 2 after.
            baseDoc.NumberDecimalDigits = numberOfDigits;
            // The tag name must match the line kind: CreditedQuantity inside CreditNoteLine,
            // InvoicedQuantity inside InvoiceLine.
            XmlElement elemIQ = baseDoc.AppendCbcElement(doc, parent, creditNote ? CREDITED_QUANTITY : INVOICED_QUANTITY, quantity);
            elemIQ.SetAttribute(UNIT_CODE, itemUnitUNCode);
            // Resets to the fixed default 2, not to the previous value, so a caller's other
            // setting is not kept.
            baseDoc.NumberDecimalDigits = 2;
        }

    }
}
