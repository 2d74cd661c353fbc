using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.DataModel;
using Xunit;

namespace Stregkodescanner.Tests
{
    /// <summary>
    /// The order, offline, scanner and settings jobs of the app, run on the device against the server stand-in.
    /// </summary>
    [Collection("server")]
    public class AppOrderTests
    {
        readonly ServerFixture fx;
        public AppOrderTests(ServerFixture fx) { this.fx = fx; }

        /// <summary>
        /// Reads company 1's tables straight from the Store, not through the API. Store.Table
        /// creates an empty list when the table is missing, so these never return null. Store.Add
        /// appends, so new records come last.
        /// </summary>
        List<DebtorOrder> Orders() => fx.Server.Store.Table(1, "DebtorOrder").OfType<DebtorOrder>().ToList();
        List<DebtorOrderLine> Lines() => fx.Server.Store.Table(1, "DebtorOrderLine").OfType<DebtorOrderLine>().ToList();

        [Fact]
        public async Task NewOrderForACustomerIsStoredWithItsLines()
        {
            var device = fx.LoggedInDevice();
            int orders = Orders().Count;

            // Each Run goes on from the screen the previous Run left. Here an unknown customer
            // name is rejected before any scanning.
            var screen = ServerFixture.Run(device, "tap btnStart", "type autocomplete Ukendt", "tap btnGoToLines");
            Assert.Contains("Kunden Ukendt findes ikke.", screen);

            screen = ServerFixture.Run(device, "press OK", "type autocomplete Nielsen VVS", "tap btnGoToLines", "scan 999");
            Assert.Contains("Stregkoden 999 findes ikke i varekartoteket.", screen);

            screen = ServerFixture.Run(device, "press OK", "tap btnScan", "scan 5701234000017", "tap btnNext");
            Assert.Contains("Du skal indtaste et antal.", screen);

            // Three items are scanned, and then the row at index 1 (Hammer, barcode 101) is
            // removed. The next asserts expect barcode 102 to move up to index 1.
            screen = ServerFixture.Run(device, "press OK", "type txtAmount 2", "tap btnNext",
                "scan 101", "type txtAmount 3", "tap btnNext",
                "scan 102", "type txtAmount 1", "tap btnEndScanning",
                "tap removeBtn 1");
            Assert.Contains("0: 5701234000017 | Skrue 4x40 | 2", screen);
            Assert.Contains("1: 102 | Boremaskine | 1", screen);
            Assert.DoesNotContain("Hammer", screen);
            Assert.Contains("Total: 502.20", screen);

            screen = ServerFixture.Run(device, "tap btnShowInternalList");
            Assert.Contains("Skrue 4x40", screen);

            screen = ServerFixture.Run(device, "press OK", "tap btnExit", "press YES");
            Assert.Contains("Ordren er oprettet.", screen);

            // Skip(orders) leaves only orders added during this test, and there must be exactly
            // one.
            var order = Assert.Single(Orders().Skip(orders));
            // The order is stored under an account number, 1002, rather than under the typed name
            // "Nielsen VVS".
            Assert.Equal("1002", order._DCAccount);
            var api = await fx.Api();
            // Reads the order back through the library API, which checks the server's query path
            // as well as the Store. The stored order's _OrderNumber is the value Store.Add gave
            // it, one more than the table's highest.
            var stored = Assert.Single(await api.Query<DebtorOrderClient>(new[] { PropValuePair.GenereteWhereElements("OrderNumber", order._OrderNumber, CompareOperator.Equal) }));
            // Lines come back in scan order. Barcode 5701234000017 is stored as item "100", and
            // the removed Hammer (101) is absent.
            Assert.Equal(new[] { ("100", 2d), ("102", 1d) },
                (await api.Query<DebtorOrderLineClient>(stored)).Select(l => (l.Item, l.Qty)).ToArray());
        }

        [Fact]
        public async Task CustomerWhoseNameIsSharedCanStillBePicked()
        {
            var api = await fx.Api();
            // Two customers with the same name are inserted through the API. The finally block
            // deletes them so later tests in the shared Store never see the duplicate.
            var twins = new[] { new DebtorClient { Account = "1010", Name = "Larsen Tømrer" }, new DebtorClient { Account = "1011", Name = "Larsen Tømrer" } };
            Assert.Equal(ErrorCodes.Succes, await api.Insert(twins));
            try
            {
                var device = fx.LoggedInDevice();
                var screen = ServerFixture.Run(device, "tap btnStart", "type autocomplete Larsen Tømrer", "tap btnGoToLines");
                // Reaching the scan screen headed with the name shows that the shared name did not
                // block picking a customer.
                Assert.Contains("== Scan varer | Larsen Tømrer", screen);
            }
            finally
            {
                await api.Delete(twins);
            }
        }

        [Fact]
        public void LinesAreAddedToAnExistingOrder()
        {
            var device = fx.LoggedInDevice();
            int orders = Orders().Count, lines = Lines().Count;

            var screen = ServerFixture.Run(device, "tap btnOrders");
            // Order 1 for account 1000 must already exist in the Store before this test runs.
            Assert.Contains("0: 1 | 1000 | Hansen Byg A/S", screen);

            screen = ServerFixture.Run(device, "pick orderList 0", "scan 100", "type txtAmount 4", "tap btnEndScanning", "tap btnExit", "press YES");
            Assert.Contains("Ordren er opdateret.", screen);

            // Adding to an existing order must not create a new order. Exactly one new line is
            // expected, and it belongs to order number 1.
            Assert.Equal(orders, Orders().Count);
            var line = Assert.Single(Lines().Skip(lines));
            Assert.Equal((1, "100", 4d), (line._OrderNumber, line._Item, line._Qty));
        }

        [Fact]
        public void ExitOnAnEmptyListLeavesWithoutCompleting()
        {
            var device = fx.LoggedInDevice();
            int orders = Orders().Count;

            // Going back from the scan screen with nothing scanned and then tapping exit asks
            // whether to leave without saving.
            var screen = ServerFixture.Run(device, "tap btnStart", "type autocomplete Jensen El", "tap btnGoToLines", "back", "tap btnExit");
            Assert.Contains("Vil du afslutte uden at gemme?", screen);

            screen = ServerFixture.Run(device, "press YES");
            Assert.Contains("== Vælg kunde ==", screen);
            // After YES the app is back on customer selection with no dialog open and no order
            // stored.
            Assert.DoesNotContain("-- dialog --", screen);
            Assert.Equal(orders, Orders().Count);
        }

        [Fact]
        public void OfflineListIsMailedOnlyWithAnAddressSet()
        {
            // Uses a fresh device that is never logged in. With "net off" the offline flow must
            // work with no server.
            var device = new AndroidDevice.Device();
            device.Start();

            var screen = ServerFixture.Run(device, "net off", "tap btnOffline", "type autocomplete Bygmester Ole", "tap btnGoToLines",
                "scan ABC-1", "type txtAmount 5", "tap btnEndScanning", "tap btnExit", "press YES");
            // The item column is empty because offline barcodes are not looked up. Without an
            // address set, the list is not mailed.
            Assert.Contains("0: ABC-1 |  | 5", screen);
            Assert.Contains("Der er ikke angivet en e-mailadresse til offline-lister i indstillingerne.", screen);

            // Sets the offline address in settings and builds a second list. ABC-2 is then
            // removed, so only ABC-1 - 5 must reach the mail.
            screen = ServerFixture.Run(device, "press OK", "back", "press YES", "back",
                "tap btnSettings", "type edtOfflineToEmail kontor@example.com", "tap btnSaveSettings",
                "tap btnOffline", "type autocomplete Bygmester Ole", "tap btnGoToLines",
                "scan ABC-1", "type txtAmount 5", "tap btnNext", "scan ABC-2", "type txtAmount 1", "tap btnEndScanning",
                "tap removeBtn 1", "tap btnExit", "press YES");
            // The mail is checked through the intent extras the device records: recipient from the
            // settings and subject from the customer name.
            Assert.Contains("android.intent.extra.EMAIL: kontor@example.com", screen);
            Assert.Contains("android.intent.extra.SUBJECT: Bygmester Ole", screen);
            Assert.Contains("ABC-1 - 5", screen);
            Assert.DoesNotContain("ABC-2", screen);
        }

        [Fact]
        public void HardwareScannerInputMakesTheOrder()
        {
            // Steps passed to LoggedInDevice run after login, here to turn on hardware-scanner
            // input before the test's own steps.
            var device = fx.LoggedInDevice("tap btnSettings", "tap btnUseScanHardware", "tap btnSaveSettings");
            int lines = Lines().Count;

            var screen = ServerFixture.Run(device, "tap btnStart", "type autocomplete Jensen El", "tap btnGoToLines");
            Assert.Contains("-- HardwareScanFragment --", screen);

            // Enter on the barcode field moves on to the amount field. Back on the amount field
            // still keeps the line, as the next assert shows 2 Hammers.
            screen = ServerFixture.Run(device, "type edtBarcode 5701234000031", "key edtBarcode Enter", "type txtAmount 1", "key txtAmount Enter",
                "type edtBarcode 101", "key edtBarcode Enter", "type txtAmount 2", "key txtAmount Back");
            Assert.Contains("1: 101 | Hammer | 2", screen);
            Assert.DoesNotContain("camera", screen);

            screen = ServerFixture.Run(device, "tap btnExit", "press YES");
            Assert.Contains("Ordren er oprettet.", screen);
            // Lines are stored in entry order: barcode 5701234000031 as item "102" with qty 1,
            // then item "101" with qty 2.
            Assert.Equal(new[] { ("102", 1d), ("101", 2d) },
                Lines().Skip(lines).Select(l => (l._Item, l._Qty)).ToArray());
        }

        [Fact]
        public void SalesPriceModeShowsTheSalesTotal()
        {
            var device = fx.LoggedInDevice("tap btnSettings", "type edtPriceMode sales", "tap btnSaveSettings");

            var screen = ServerFixture.Run(device, "tap btnStart", "type autocomplete Jensen El", "tap btnGoToLines",
                "scan 100", "type txtAmount 2", "tap btnEndScanning");
            // In sales-price mode, a total of 5.00 for 2 of item 100 implies a unit price of 2.50.
            Assert.Contains("Total: 5.00", screen);
        }

        [Fact]
        public void EachItemGetsItsOwnLocationScan()
        {
            // With locations on, a location is scanned after each item. The prompt must appear
            // again for the second item, so the first item's location is not reused.
            var device = fx.LoggedInDevice("tap btnSettings", "tap btnInventoryUseLocation", "tap btnSaveSettings");

            var screen = ServerFixture.Run(device, "tap btnStart", "type autocomplete Jensen El", "tap btnGoToLines",
                "scan 100", "press OK", "scan A-01", "type txtAmount 1", "tap btnNext", "scan 101");
            Assert.Contains("Scan nu varens lokation.", screen);

            screen = ServerFixture.Run(device, "press OK", "scan A-02", "type txtAmount 1", "tap btnEndScanning");
            Assert.Contains("1: 101 | Hammer | 1", screen);
        }

        [Fact]
        public void BackFromTheCustomerScreenLogsOut()
        {
            var device = fx.LoggedInDevice();

            // Back from customer selection asks to log out. NO keeps the customer screen, and YES
            // returns to login.
            var screen = ServerFixture.Run(device, "tap btnStart", "back");
            Assert.Contains("Vil du logge ud?", screen);

            screen = ServerFixture.Run(device, "press NO");
            Assert.Contains("== Vælg kunde ==", screen);

            screen = ServerFixture.Run(device, "back", "press YES");
            Assert.Contains("== Log ind ==", screen);
            // The customer screen's start button must be gone after logging out.
            Assert.DoesNotContain("btnStart", screen);
        }
    }
}
