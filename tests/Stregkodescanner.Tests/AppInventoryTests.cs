/*
 * Scripted device steps, such as taps, typed text, scans, picks and dialog presses, are run
 * through ServerFixture.Run, which returns the screen text after the last step. The tests then
 * check that text, the server store's records for company 1 or the same data read back through the
 * API. One fixture is shared by the whole "server" collection, so records left by one test stay
 * for the next. For that reason, totals are read from the journals rather than assumed. Archive
 * journals are cleared before a post. The leftover adjustment line and the stopped server are
 * undone in finally blocks.
 */
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.DataModel;
using Xunit;

namespace Stregkodescanner.Tests
{
    /// <summary>
    /// The project, inventory-count, posting and backup jobs of the app, run on the device stand-in
    /// against the server stand-in, and the purchase-order helper driven as a caller would.
    /// </summary>
    [Collection("server")]
    public class AppInventoryTests
    {
        /// <summary>
        /// Shared with every test in the collection, so each test must leave the server running and
        /// the adjustment journal empty.
        /// </summary>
        readonly ServerFixture fx;
        public AppInventoryTests(ServerFixture fx) { this.fx = fx; }

        /// <summary>
        /// Opens settings, switches to inventory counting, turns on the warehouse and location
        /// steps and saves. After each scan the device then asks for an OK and a location scan
        /// before the amount. Count below leaves those two steps off.
        /// </summary>
        static readonly string[] CountWithWarehouseAndLocation =
            { "tap btnSettings", "type edtMode inventoryCount", "tap btnInventoryUseWarehouse", "tap btnInventoryUseLocation", "tap btnSaveSettings" };
        static readonly string[] Count = { "tap btnSettings", "type edtMode inventoryCount", "tap btnSaveSettings" };

        /// <summary>
        /// Single throws unless exactly one journal has the name, and the lines are then queried
        /// with that journal as master.
        /// </summary>
        async Task<InvJournalLineClient[]> JournalLines(string journal)
        {
            var api = await fx.Api();
            return await api.Query<InvJournalLineClient>((await api.Query<InvJournalClient>()).Single(j => j.Journal == journal));
        }

        /// <summary>
        /// Sums every storage record of company 1 that matches all three keys, so a place without
        /// records reads as 0.
        /// </summary>
        double Stock(string item, string warehouse, string location)
        {
            return fx.Server.Store.Records<InvItemStorage>(1).Where(s => s._Item == item && s._Warehouse == warehouse && s._Location == location).Sum(s => s._Qty);
        }

        // The archive journal of a post is named by the minute, so that of an earlier post is cleared first.
        void ClearArchiveJournals() => fx.Server.Store.Table(1, "InvJournal").RemoveAll(j => ((InvJournal)j)._Journal.StartsWith("Optælling "));

        [Fact]
        public async Task ProjectJournalIsStoredOnExit()
        {
            var device = fx.LoggedInDevice("tap btnSettings", "type edtMode project", "tap btnSaveSettings");

            // The exit message is read before "press OK" dismisses it, because Run returns the
            // screen as it stands after its last step.
            var screen = ServerFixture.Run(device, "tap btnStart", "pick projectList 0", "scan 5701234000024", "type txtAmount 4", "tap btnEndScanning", "tap btnExit", "press YES");
            Assert.Contains("Linjerne er gemt i projektkladden", screen);
            ServerFixture.Run(device, "press OK");

            // Reads the store directly, so the line is checked as saved and not as the API returns
            // it.
            Assert.Contains(fx.Server.Store.Records<PrJournalLine>(1), l => l._Journal == "Scanner" && l._Project == "P100" && l._Item == "101"
                && l._Qty == 4 && l._Employee == "10" && l._CostPrice == 80 && l._SalesPrice == 149);

            // A new journal made by the helper holds its line.
            var api = await fx.Api();
            // CreateJournal, AddLine and Complete run in this order. Barcode 5701234000017 gives
            // item 100 here, as in the count test.
            var project = new LanreNor.Torlatec.Project(api);
            project.CreateJournal("NEW", null);
            project.AddLine("5701234000017", 3, "P100");
            Assert.Equal(ErrorCodes.Succeeded, project.Complete());
            // Assert.Single also fails if the journal holds more than one line.
            var line = Assert.Single(await api.Query<ProjectJournalLineClient>((await api.Query<ProjectJournalClient>()).Single(j => j.Journal == "NEW")));
            Assert.Equal(("100", 3d), (line.Item, line.Qty));
        }

        [Fact]
        public async Task InventoryCountWithWarehouseAndLocationIsStoredAndTheBackupCleared()
        {
            var device = fx.LoggedInDevice(CountWithWarehouseAndLocation);

            // Journal 1 of the selection list stores its lines in the journal "HOV". The scan,
            // "press OK" and the location scan follow the order set by
            // CountWithWarehouseAndLocation.
            var screen = ServerFixture.Run(device, "tap btnStart", "pick journalSelectionList 1", "scan 5701234000017", "press OK", "scan A1",
                "type txtAmount 7", "tap btnEndScanning", "tap btnExit", "press YES");
            Assert.Contains("Optællingen er gemt i kladden", screen);
            ServerFixture.Run(device, "press OK");

            Assert.Contains(await JournalLines("HOV"), l => l.Item == "100" && l.Warehouse == "HOV" && l.Location == "A1" && l.Qty == 7 && l.Employee == "10");

            // Opening the journal again restores nothing.
            screen = ServerFixture.Run(device, "pick journalSelectionList 1", "back");
            Assert.Contains("listView1 [ListView] 0 rows", screen);
        }

        [Fact]
        public async Task PostingACountAdjustsTheStockToTheCountedQuantity()
        {
            var device = fx.LoggedInDevice(CountWithWarehouseAndLocation);
            // Counts item 101 twice, 9 at A1 and then, after btnNext, 5 at B2, and saves both
            // lines.
            ServerFixture.Run(device, "tap btnStart", "pick journalSelectionList 1", "scan 101", "press OK", "scan A1",
                "type txtAmount 9", "tap btnNext", "scan 101", "press OK", "scan B2", "type txtAmount 5", "tap btnEndScanning", "tap btnExit", "press YES", "press OK");
            // Taken from the journal and not from the typed amounts, because lines from earlier
            // tests in the shared journal are posted too.
            var counted = (await JournalLines("HOV")).Where(l => l.Item == "101" && l.Warehouse == "HOV" && l.Location == "A1").Sum(l => l.Qty);
            var countedB2 = (await JournalLines("HOV")).Where(l => l.Item == "101" && l.Warehouse == "HOV" && l.Location == "B2").Sum(l => l.Qty);
            // Read before posting. The counting transaction must move the stock by counted −
            // before: 9 counted against 4 in stock gives +5.
            var before = Stock("101", "HOV", "A1");
            ClearArchiveJournals();

            // "wait" lets the posting finish before the screen is read.
            var screen = ServerFixture.Run(device, "menu journalPostModeOption", "pick journalSelectionList 1", "wait");
            Assert.Contains("Succeeded", screen);
            ServerFixture.Run(device, "press OK");

            Assert.Contains(fx.Server.Store.Records<InvTrans>(1), t => t._Item == "101" && t._Warehouse == "HOV" && t._Location == "A1"
                && t._MovementType == (byte)InvMovementType.Counting && t._Qty == counted - before && t._Text == "10");
            Assert.Equal((counted, countedB2), (Stock("101", "HOV", "A1"), Stock("101", "HOV", "B2")));
            // Posting empties both the count journal and the adjustment journal it posts through.
            Assert.Empty(await JournalLines("HOV"));
            Assert.Empty(await JournalLines("Optællingsbogføring"));
        }

        [Fact]
        public async Task PostingWithoutWarehouseSettingsCountsTheStockOfEveryWarehouse()
        {
            var device = fx.LoggedInDevice(Count);
            ServerFixture.Run(device, "tap btnStart", "pick journalSelectionList 1", "scan 102", "type txtAmount 6", "tap btnEndScanning", "tap btnExit", "press YES", "press OK");
            var counted = (await JournalLines("HOV")).Where(l => l.Item == "102").Sum(l => l.Qty);
            // A local function, so it reads the current total across every warehouse and location
            // each time it is called: once before posting and once after.
            double Total() => fx.Server.Store.Records<InvItemStorage>(1).Where(s => s._Item == "102").Sum(s => s._Qty);
            var before = Total();
            ClearArchiveJournals();

            var screen = ServerFixture.Run(device, "menu journalPostModeOption", "pick journalSelectionList 1", "wait");
            Assert.Contains("Succeeded", screen);

            // Without warehouse settings, a count of 6 against 10 in stock gives one transaction
            // of −4.
            Assert.Contains(fx.Server.Store.Records<InvTrans>(1), t => t._Item == "102" && t._Qty == counted - before);
            Assert.Equal(counted, Total());
        }

        [Fact]
        public void TheBackupIsExportedAsJsonAndLoadedBack()
        {
            var device = fx.LoggedInDevice(Count);
            // Ends scanning without exiting, so the line stays only in the device's backup.
            ServerFixture.Run(device, "tap btnStart", "pick journalSelectionList 0", "scan 100", "type txtAmount 5", "tap btnEndScanning");

            var screen = ServerFixture.Run(device, "menu action_showInternalList");
            // Location is null because these settings leave the location step off.
            Assert.Contains("[{\"ProductNo\":\"100\",\"Amount\":\"5\",\"Name\":\"Skrue 4x40\",\"Location\":null}]", screen);

            // The loaded list replaces the current one: two rows, with item 100 gone, each shown
            // as index, item, name and amount.
            screen = ServerFixture.Run(device, "key edtBarcode Enter", "menu action_loadInternalList",
                "type edtBarcode [{\"ProductNo\":\"101\",\"Amount\":\"2\",\"Name\":\"Hammer\"},{\"ProductNo\":\"102\",\"Amount\":\"1\",\"Name\":\"Boremaskine\"}]",
                "key edtBarcode Enter");
            Assert.Contains("listView1 [ListView] 2 rows", screen);
            Assert.Contains("0: 101 | Hammer | 2", screen);
            Assert.Contains("1: 102 | Boremaskine | 1", screen);
        }

        [Fact]
        public void PostingAJournalWithoutLinesIsRefused()
        {
            var device = fx.LoggedInDevice(Count);

            // Journal 0 of the list is "Scanning", and with no lines there the post is refused
            // before it reaches the server.
            var screen = ServerFixture.Run(device, "tap btnStart", "menu journalPostModeOption", "pick journalSelectionList 0", "wait");
            Assert.Contains("Der er ingen linjer i kladden Scanning", screen);
        }

        [Fact]
        public void PostingWhileTheServerIsUnreachableShowsTheFailure()
        {
            var device = fx.LoggedInDevice(Count);
            // The posting menu opens while the server still runs, so only the post itself meets
            // the stopped server.
            ServerFixture.Run(device, "tap btnStart", "menu journalPostModeOption");
            fx.Server.Stop();
            try
            {
                var screen = ServerFixture.Run(device, "pick journalSelectionList 1", "wait");
                Assert.Contains("title: Bogføring af optælling", screen);
                screen = ServerFixture.Run(device, "press OK");
                // After the failure dialog is closed, no progress indicator may remain on screen.
                Assert.DoesNotContain("-- progress --", screen);
            }
            finally
            {
                // Restarted on the same port even when an assert fails, so later tests in the
                // collection reach it.
                fx.Server.Start(fx.Server.Port);
            }
        }

        [Fact]
        public async Task PostingIsRefusedWhileTheAdjustmentJournalHoldsLines()
        {
            var api = await fx.Api();
            var opt = (await api.Query<InvJournalClient>()).Single(j => j.Journal == "Optællingsbogføring");
            // A line left in the adjustment journal must block the post. ErrorCodes.Succes is the
            // value Insert returns on success.
            var leftover = new InvJournalLineClient { Item = "102", Qty = 1 };
            leftover.SetMaster(opt);
            Assert.Equal(ErrorCodes.Succes, await api.Insert(leftover));
            try
            {
                var device = fx.LoggedInDevice(Count);
                var screen = ServerFixture.Run(device, "tap btnStart", "menu journalPostModeOption", "pick journalSelectionList 1", "wait");
                Assert.Contains("Der er allerede linjer i kladden", screen);
            }
            finally
            {
                // Removes every line of the adjustment journal, so later posting tests are not
                // refused.
                await api.Delete(await api.Query<InvJournalLineClient>(opt));
            }
        }

        [Fact]
        public void LeavingTheCountWithoutLoggingOutKeepsLaterDialogsShowing()
        {
            var device = fx.LoggedInDevice(Count);
            // "press NO" stays in the count, and the second back with "press YES" leaves it while
            // still logged in.
            ServerFixture.Run(device, "tap btnStart", "back", "press NO", "tap btnStart", "back", "press YES");

            var screen = ServerFixture.Run(device, "type edtPassword forkert", "tap btnLogin");
            // The login error still shows as a dialog after leaving the count this way.
            Assert.Contains("UserOrPasswordIsWrong", screen);
        }

        [Fact]
        public async Task PurchaseOrderForACreditorIsStoredWithPricedLines()
        {
            var api = await fx.Api();
            var creditor = (await api.Query<CreditorClient>()).Single(c => c.Account == "2000");

            // CreateHeader, AddLine and Complete run in this order, and OrderNo is read afterwards
            // to find the stored header and line.
            var order = new LanreNor.Torlatec.PurchaseOrder(api);
            order.CreateHeader(creditor, creditor.Account);
            order.AddLine("101", 3);
            Assert.Equal(ErrorCodes.Succeeded, order.Complete());

            Assert.Contains(fx.Server.Store.Records<CreditorOrder>(1), o => o._OrderNumber == order.OrderNo && o._DCAccount == "2000");
            // The price 80 matches the cost price that the project line of item 101 gets above.
            Assert.Contains(fx.Server.Store.Records<CreditorOrderLine>(1), l => l._OrderNumber == order.OrderNo && l._Item == "101" && l._Qty == 3 && l._Price == 80);
        }
    }
}
