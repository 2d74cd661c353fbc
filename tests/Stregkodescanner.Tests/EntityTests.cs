/*
 * Single entity classes are checked in memory. The tests cover stream round trips, copying between
 * a client class and its record, derived totals, unit conversion, currency decimals and a master
 * link. No server is involved.
 */
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.DataModel;
using Xunit;

namespace Stregkodescanner.Tests
{
    public class EntityTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so Startup.OnLoad runs before every one.
        /// </summary>
        public EntityTests() { Startup.OnLoad(); }

        [Fact]
        public void RecordRoundTripsThroughTheStream()
        {
            var user = new User { Uid = 7, _LoginId = "lager", _Name = "Lager Jensen", _DefaultCompany = 1, _Created = new DateTime(2026, 1, 2), _AutoSave = true };

            // Clone writes the user to the stream and reads it back into a new object.
            var copy = (User)StreamingManager.Clone(user);

            Assert.Equal(7, copy.Uid);
            Assert.Equal("lager", copy._LoginId);
            Assert.Equal("Lager Jensen", copy._Name);
            Assert.Equal(1, copy._DefaultCompany);
            // Only the date part of _Created is compared.
            Assert.Equal(new DateTime(2026, 1, 2), copy._Created.Date);
            Assert.True(copy._AutoSave);
        }

        [Fact]
        public void ClientClassStreamsAsItsRecordWithTheSameClassId()
        {
            var line = new DebtorOrderLineClient { Item = "A100", Qty = 3, Price = 100, Note = "hylde 4" };
            var record = new DebtorOrderLine();

            // Copies the client line into a plain record, which must carry the same class id as
            // the client class.
            StreamingManager.Copy(0, line, record);

            Assert.Equal(line.ClassId(), record.ClassId());
            Assert.Equal("A100", record._Item);
            Assert.Equal(3, record._Qty);
            Assert.Equal(100, record._Price);
            Assert.Equal("hylde 4", record._Note);
        }

        [Fact]
        public void OrderLineTotalsAreComputedFromTheLine()
        {
            var line = new DebtorOrderLineClient { Qty = 2, Price = 100, DiscountPct = 5 };
            line._Discount = 10;
            line._CostPrice = 40.125;

            Assert.Equal(171, line.Total);
            // The cost of the line is Qty × _CostPrice: 2 × 40.125 = 80.25.
            Assert.Equal(80.25, line._CostPriceLine);
        }

        [Fact]
        public void TransactionNetAmountTakesTheEndDiscountOffTheLineAmount()
        {
            var trans = new InvTransClient { _Price = 100, _Qty = 2, _EndDiscountPct = 10 };

            // 100 × 2 = 200, and taking off 10 % leaves 180.
            Assert.Equal(180, trans._AmountNet);
        }

        [Fact]
        public void LengthUnitsConvertByPowersOfTen()
        {
            // The result is the factor between the two units: kilo 10³ over hecto 10² gives 10,
            // and mega 10⁶ over deca 10¹ gives 100000.
            Assert.Equal(10, InvUnitGroup.ConvertStaticUnits(ItemUnit.km, ItemUnit.Hecto));
            Assert.Equal(100000, InvUnitGroup.ConvertStaticUnits(ItemUnit.Mega, ItemUnit.Deca));
        }

        [Fact]
        public void YenHasNoDecimals()
        {
            Assert.False(CurrencyUtil.HasDecimals(Currencies.JPY));
            Assert.True(CurrencyUtil.HasDecimals(Currencies.DKK));
        }

        [Fact]
        public void BatchLinkTakesTheRowIdOfItsBatch()
        {
            var open = new InvSerieBatchOpen();
            // SetMaster takes RowId 5 and item "100" from the batch into the open-batch link.
            open.SetMaster(new InvSerieBatch { RowId = 5, _Item = "100" });

            Assert.Equal((5, "100"), (open._InvSerieBatchRowId, open._Item));
        }
    }
}
