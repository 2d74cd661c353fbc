/*
 * Entities, lists and numbers are written to the streaming format and read back. The tests check
 * that every field, edge value and user field survives the round trip. Startup.OnLoad runs before
 * each test, since xUnit makes a new instance for each.
 */
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;
using Xunit;

namespace Stregkodescanner.Tests
{
    public class StreamingTests
    {
        public StreamingTests() { Startup.OnLoad(); }

        /// <summary>
        /// Warehouse and text are fixed, so only item, quantity and date differ between lines.
        /// </summary>
        static InvJournalLineClient Line(string item, double qty, DateTime date) =>
            new InvJournalLineClient { Item = item, Qty = qty, Date = date, Warehouse = "H1", Text = "Optalt" };

        [Fact]
        public void EntityWrittenAndReadBackEqualsTheOriginal()
        {
            // A negative fractional quantity and DateTime.MinValue are the edge values that must
            // survive.
            var line = Line("A100", -3.25, DateTime.MinValue);
            line._CostPrice = 12.5;

            var copy = (InvJournalLineClient)StreamingManager.Clone(line);

            Assert.Equal("A100", copy.Item);
            Assert.Equal(-3.25, copy.Qty);
            Assert.Equal(DateTime.MinValue, copy.Date);
            Assert.Equal(12.5, copy._CostPrice);
            Assert.Equal("H1", copy.Warehouse);
            Assert.Equal("Optalt", copy.Text);
        }

        [Fact]
        public void ListWrittenWithToStreamReadsBackWithToArray()
        {
            var lines = new[] { Line("A100", 2, new DateTime(2026, 12, 1)), Line("B200", -1, new DateTime(1999, 2, 28)) };

            // The same two numbers, 88 and 0, are given to ToStream and ToArray, so the read
            // matches the write.
            var stream = StreamingManager.ToStream(lines, 88, 0);
            var buf = stream.ToByteArray(0);
            var back = (InvJournalLineClient[])StreamingManager.ToArray(typeof(InvJournalLineClient), buf, 88, 0);

            Assert.Equal(new[] { "A100", "B200" }, back.Select(l => l.Item));
            Assert.Equal(new[] { 2d, -1d }, back.Select(l => l.Qty));
            // A date before 2000 comes back unchanged.
            Assert.Equal(new DateTime(1999, 2, 28), back[1].Date);
        }

        [Fact]
        public void NumberConvertParsesWhatItWrites()
        {
            Assert.Equal(-1234567L, NumberConvert.ToInt(NumberConvert.ToString(-1234567L)));
            // Zero is written as null rather than "0".
            Assert.Null(NumberConvert.ToStringNull(0));
            // Every non-digit is dropped, the dash included, so "nr. 4-2" gives 42 and not a
            // subtraction or a sign.
            Assert.Equal(42L, NumberConvert.GetOnlyNumbers("nr. 4-2", out _));
        }

        [Fact]
        public void InvoiceLineNoteKeepsUserFieldsSetBeforeSaving()
        {
            var note = new DCInvoiceLineNote { _Note = "Levering" };
            // User fields set before cloning must come back at the same index.
            note.SetUserFields(new object[] { "Palle 3" });

            var copy = (DCInvoiceLineNote)StreamingManager.Clone(note);

            Assert.Equal("Levering", copy._Note);
            Assert.Equal("Palle 3", copy.GetUserFieldIdx(0));
        }

        [Fact]
        public void PriceListLineKeepsBothItemGroupAndDiscountGroup()
        {
            var line = new InvPriceListLine { _PriceList = "Std", _ItemGroup = "Værktøj", _DiscountGroup = "Rabat A" };

            var copy = (InvPriceListLine)StreamingManager.Clone(line);

            // Both groups must come back, each with its own value.
            Assert.Equal(("Værktøj", "Rabat A"), (copy._ItemGroup, copy._DiscountGroup));
        }
    }
}
