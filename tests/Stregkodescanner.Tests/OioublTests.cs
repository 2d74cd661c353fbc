/*
 * Danish OIOUBL invoices and credit notes are built in memory, written with CreateXmlDocument and
 * read back by XPath. The tests check totals, lines, credit note lines, a line without an item, an
 * attachment's MIME type and the validation errors. One invoice is shared by most tests: two
 * lines, 600 + 400 = 1000 net, 25 % tax of 250 and 1250 payable. Each test changes only what it
 * checks.
 */
using System.Linq;
using System.Xml;
using FromXSDFile.OIOUBL.ExportImport;
using Torlatec.Common;
using Xunit;

namespace Stregkodescanner.Tests
{
    // An attachment's text comes from the library's process-wide localization, which the server tests
    // set up too, so these run in their collection and never beside them.
    [Collection("server")]
    public class OioublTests
    {
        /// <summary>
        /// Every party gets the same Danish address, so only the CVR number and the name differ.
        /// </summary>
        static Party NewParty(string cvr, string name) =>
            new Party(cvr, name, new PostalAddress { StreetName = "Vej 1", CityName = "Byen", ZipCode = "8000", CountryId = "DK" });

        /// <summary>
        /// The header totals match the lines: 1000 net, 250 tax and 1250 payable. Tests that
        /// replace a line keep the line amount the same.
        /// </summary>
        static InvoiceDocument NewInvoice(bool withCustomer)
        {
            var due = new DateTime(2024, 2, 1);
            var doc = new InvoiceDocument
            {
                InvoiceId = "1001",
                IssueDate = new DateTime(2024, 1, 2),
                SupplierParty = NewParty("12345678", "Leverandør A/S"),
                CustomerParty = withCustomer ? NewParty("87654321", "Kunde ApS") : null,
                Delivery = new Delivery(DateTime.MinValue, "", new PostalAddress(), null, false),
                PaymentTerms = new PaymentTerms(1250.0, "DKK", 0, DateTime.MinValue, "Netto 30", due),
                DueDate = due,
                TaxTotal = new TaxTotal(250.0, "DKK") { SubTotals = { new TaxSubTotal(1000.0, 250.0, "DKK", TaxCategory.Moms) } },
                LegalMonetaryTotal = new LegalMonetaryTotal(1000.0, 1000.0, 1250.0, 1250.0, 0, "DKK"),
            };
            // Bank account payment means, written with PaymentMeansCode 42 in the first test.
            doc.AddPaymentMeansBBAN("1234567890", null, "1234", "Banken", null);
            doc.Lines.Add(NewLine("1", "A-100", 2, 300.0, 600.0));
            doc.Lines.Add(NewLine("2", "B-200", 4, 100.0, 400.0));
            // With Validate on, CreateXmlDocument collects problems in Errors and HasErrors
            // instead of leaving them unchecked.
            doc.Validate = true;
            return doc;
        }

        static InvoiceLine NewLine(string id, string item, double qty, double price, double amount)
        {
            // Each line's tax is 25 % of its amount: 600 gives 150 and 400 gives 100, which
            // together make the header's 250.
            var tax = new TaxTotal(amount * 0.25, "DKK") { SubTotals = { new TaxSubTotal(amount, amount * 0.25, "DKK", TaxCategory.Moms) } };
            return new InvoiceLine(id, new InvoicedQuantity("EA", qty, false), amount, "DKK", null, tax,
                new Item(item, "Vare " + item), new Price(price, "DKK", 2, null), "", DateTime.MinValue, null);
        }

        static XmlNamespaceManager Ns(XmlDocument xml)
        {
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            ns.AddNamespace("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
            return ns;
        }

        [Fact]
        public void InvoiceWithTwoLinesWritesTotalsAndLines()
        {
            var doc = NewInvoice(withCustomer: true);
            var xml = doc.CreateXmlDocument();
            var ns = Ns(xml);

            Assert.False(doc.HasErrors);
            // Amounts and quantities are written with two decimals, such as 1250.00 and 2.00.
            Assert.Equal("1250.00", xml.SelectSingleNode("/*/cac:LegalMonetaryTotal/cbc:PayableAmount", ns).InnerText);
            Assert.Equal("1000.00", xml.SelectSingleNode("/*/cac:LegalMonetaryTotal/cbc:LineExtensionAmount", ns).InnerText);
            Assert.Equal("250.00", xml.SelectSingleNode("/*/cac:TaxTotal/cbc:TaxAmount", ns).InnerText);
            Assert.Equal("42", xml.SelectSingleNode("/*/cac:PaymentMeans/cbc:PaymentMeansCode", ns).InnerText);
            var lines = xml.SelectNodes("/*/cac:InvoiceLine", ns).Cast<XmlNode>()
                .Select(l => (l.SelectSingleNode("cbc:ID", ns).InnerText,
                              l.SelectSingleNode("cbc:InvoicedQuantity", ns).InnerText,
                              l.SelectSingleNode("cbc:LineExtensionAmount", ns).InnerText,
                              l.SelectSingleNode("cac:Item/cac:SellersItemIdentification/cbc:ID", ns).InnerText))
                .ToList();
            Assert.Equal(new[] { ("1", "2.00", "600.00", "A-100"), ("2", "4.00", "400.00", "B-200") }, lines);
        }

        [Fact]
        public void CreditNoteLineWithoutDeliveryIsWritten()
        {
            var doc = NewInvoice(withCustomer: true);
            // As a credit note, the lines are written as CreditNoteLine elements. This line passes
            // null where the others pass "", and no Delivery element is written.
            doc.CreditNote = true;
            var tax = new TaxTotal(25.0, "DKK") { SubTotals = { new TaxSubTotal(100.0, 25.0, "DKK", TaxCategory.Moms) } };
            doc.Lines.Clear();
            doc.Lines.Add(new InvoiceLine("1", new InvoicedQuantity("EA", 1, true), 100.0, "DKK", null, tax,
                new Item("A-100", "Vare A-100"), new Price(100.0, "DKK", 2, null), null, DateTime.MinValue, null, creditNote: true));
            var xml = doc.CreateXmlDocument();

            var line = xml.SelectSingleNode("/*/cac:CreditNoteLine", Ns(xml));
            Assert.Equal("100.00", line.SelectSingleNode("cbc:LineExtensionAmount", Ns(xml)).InnerText);
            Assert.Null(line.SelectSingleNode("cac:Delivery", Ns(xml)));
        }

        [Fact]
        public void LineWithoutItemIsWritten()
        {
            var doc = NewInvoice(withCustomer: true);
            var tax = new TaxTotal(100.0, "DKK") { SubTotals = { new TaxSubTotal(400.0, 100.0, "DKK", TaxCategory.Moms) } };
            // The second line gets no item. It must still be written, with its price, and without
            // a cac:Item element.
            doc.Lines[1] = new InvoiceLine("2", new InvoicedQuantity("EA", 4, false), 400.0, "DKK", null, tax,
                null, new Price(100.0, "DKK", 2, null), "", DateTime.MinValue, null);
            var xml = doc.CreateXmlDocument();

            var lines = xml.SelectNodes("/*/cac:InvoiceLine", Ns(xml));
            Assert.Equal(2, lines.Count);
            Assert.Null(lines[1].SelectSingleNode("cac:Item", Ns(xml)));
            Assert.Equal("100.00", lines[1].SelectSingleNode("cac:Price/cbc:PriceAmount", Ns(xml)).InnerText);
        }

        [Fact]
        public void AttachmentOfAnUnmappedTypeIsEmbedded()
        {
            Torlatec.ClientTools.Localization.SetLocalizationStrings(null);
            // The file extension type UNK is written as the generic binary MIME type.
            var attachment = new EmbeddedDocument("7", "Tegning", FileextensionsTypes.UNK, new byte[] { 1, 2, 3 }, 0, 3, null);

            Assert.Equal("application/octet-stream", attachment.MimeCode);
        }

        [Fact]
        public void InvoiceMissingCustomerPartyIsReported()
        {
            var doc = NewInvoice(withCustomer: false);
            // The XML is not used, since only the errors collected while writing are checked.
            doc.CreateXmlDocument();

            Assert.True(doc.HasErrors);
            Assert.Contains(doc.Errors, e => e.Description.Contains("AccountingCustomerParty"));
        }
    }
}
