/*
 * Lists the inventory journals of scan type for the selected company and labels each one with the
 * name of the warehouse whose key equals the journal's key. Tapping a journal either opens a scan
 * loop for it or, in post mode, turns its scanned lines into stock count adjustments and posts
 * them. OnCreate fills the list, and the toolbar menu toggles the PostModeEnabled flag that the
 * item click reads. PostAsync moves the scanned lines into a newly created journal and groups them
 * by item, and by warehouse and location when the settings ask for it. It compares each group's
 * total with on-hand stock, inserts the differences into a journal with a fixed name, and posts
 * that journal.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LanreNor.AndroidTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeTor.GeneralLedger;
using ZenmeTor.Inventory;
using Torlatec.Common;
using Torlatec.DataModel;
using Stregkodescanner.Adapters;
using Torlatec.ClientTools.DataModel;
using ZenmeTor.System;

namespace Stregkodescanner
{
    [Activity(Label = "InventoryCount")]
    public class InventoryJournalSelection : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Holds the scan-type journals loaded in OnCreate. It stays null in offline mode, and both
        /// the scan-loop lookup and PostAsync search it by Journal key.
        /// </summary>
        InvJournalClient[] journals;
        ListView journalsListView;
        AndroidX.AppCompat.Widget.Toolbar toolbar;

        /// <summary>
        /// Set only through the toolbar menu. False makes a tap open the scan loop, and true makes
        /// a tap post the tapped journal.
        /// </summary>
        bool PostModeEnabled = false;
        /// <summary>
        /// A new dialog is created for each posting tap. It is dismissed by PostAsync on each of
        /// its exits, or by the tap handler's catch.
        /// </summary>
        ProgressDialog postingProgressDialog;

        /// <summary>
        /// Because this is async void, the awaited queries finish after the framework has regained
        /// control. The toolbar is set up only after the journal list has loaded, or at once when
        /// offline.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetTitle(Resource.String.TeltInventoryCount);

            SetContentView(Resource.Layout.inventory_journal_selection_layout);
            // Pairs with RemoveLastActivity in OnBackPressed, which takes this activity off
            // DCDialog's list again.
            DCDialog.AddActivity(this);

            journalsListView = FindViewById<ListView>(Resource.Id.journalSelectionList);
            // Tap handling is attached before the list has an adapter, so no tap can arrive before
            // the journals are loaded.
            journalsListView.ItemClick += JournalsListView_ItemClick;

            // In offline mode no server query runs and the list never gets an adapter, so it stays
            // empty.
            if (!Common.OfflineMode)
            {
                // The company is set before the queries so they run against the chosen company.
                // int.Parse throws if the stored setting is not a whole number.
                await TorlatecMobile.Initializer.SetCompany(int.Parse(Common.GetSetting("SelectedCompanyId")));

                // Keeps only the journals whose TransType equals "DCScan".
                List<PropValuePair> filter = new List<PropValuePair>
                {
                    PropValuePair.GenereteWhereElements(nameof(InvJournalClient.TransType), "DCScan", CompareOperator.Equal)
                };

                journals = await Common.CApi.Query<InvJournalClient>(filter);

                // All warehouses are read in one query and matched in memory for each journal.
                var warehouses = await Common.CApi.Query<InvWarehouseClient>();

                var journalsAdapter = new InventoryJournalAdapter(this);

                foreach (var journal in journals)
                {
                    // SingleOrDefault gives null when no warehouse key matches, and it throws when
                    // two or more warehouses share the journal's key.
                    var warehouse = warehouses.SingleOrDefault(i => i.Warehouse == journal.Journal);

                    if (warehouse != null)
                    {
                        // Name holds the journal's KeyName and Number holds the warehouse's
                        // display name, not a number.
                        journalsAdapter.Add(new InventoryJournalItem { Name = journal.KeyName, Number = warehouse.Name });
                    }
                    else
                    {
                        // The NoWarehouse text also serves as a marker: the tap handler compares
                        // Number with it to set WarehouseFound.
                        journalsAdapter.Add(new InventoryJournalItem { Name = journal.KeyName, Number = Resources.GetText(Resource.String.NoWarehouse) });
                    }
                }

                journalsListView.Adapter = journalsAdapter;
            }

            // Assigned only after the awaits above; OnOptionsItemSelected reads this field to
            // switch the menu items and the subtitle.
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.topAppToolbar);
            SetSupportActionBar(toolbar);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The two options disable each other, so only the mode that is not active can be
            // picked. The subtitle shows the post-mode text, and it is empty in manual mode.
            switch (item.ItemId)
            {
                case Resource.Id.journalManualModeOption:
                    PostModeEnabled = false;
                    toolbar.Menu.FindItem(Resource.Id.journalPostModeOption).SetEnabled(true);
                    toolbar.Menu.FindItem(Resource.Id.journalManualModeOption).SetEnabled(false);
                    toolbar.Subtitle = string.Empty;
                    break;
                case Resource.Id.journalPostModeOption:
                    PostModeEnabled = true;
                    toolbar.Menu.FindItem(Resource.Id.journalPostModeOption).SetEnabled(false);
                    toolbar.Menu.FindItem(Resource.Id.journalManualModeOption).SetEnabled(true);
                    toolbar.Subtitle = Resources.GetText(Resource.String.journalPostMode);
                    break;
                default:
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The menu is inflated only for the admin group. For other employees no mode option
        /// exists, so PostModeEnabled stays false and every tap opens the scan loop.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (Common.Employee.Group == "DCScanAdmin")
            {
                MenuInflater.Inflate(Resource.Menu.toolbar, menu);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// When online, a dialog asks whether to quit and log out, and the log-out runs only on
        /// YES. Either way the activity is removed from DCDialog's list and then closes.
        /// </summary>
        public async override void OnBackPressed()
        {
            if (!Common.OfflineMode)
            {
                var result = await DCDialog.ShowDialog(Resources.GetText(Resource.String.QuitLogOutQuestion), Resources.GetText(Resource.String.LogoutWarning), false, false, DCDialog.MessageResult.YES, DCDialog.MessageResult.NO);
                if (result == DCDialog.MessageResult.YES)
                {
                    await TorlatecMobile.Initializer.session.LogOut();
                }
            }

            DCDialog.RemoveLastActivity();
            base.OnBackPressed();
        }

        private async void JournalsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The adapter returns the InventoryJournalItem built in OnCreate for that row.
            var selectedItem = (InventoryJournalItem)journalsListView.GetItemAtPosition(e.Position);

            if (PostModeEnabled)
            {
                postingProgressDialog = new ProgressDialog(this);
                postingProgressDialog.SetTitle(Resources.GetText(Resource.String.OvfpostingProgressTitle));
                postingProgressDialog.SetMessage(Resources.GetText(Resource.String.OvfpostingProgressTitle));
                postingProgressDialog.SetCancelable(false);
                postingProgressDialog.Show();

                // PostAsync dismisses the progress dialog on each of its exit paths; a failure
                // inside it is shown here, and the dialog dismissed, instead of being lost.
                try
                {
                    await PostAsync(selectedItem);
                }
                catch (Exception ex)
                {
                    await DCDialog.ShowDialog(Resources.GetText(Resource.String.OvfpostingErrorTitle), ex.Message, false, false, DCDialog.MessageResult.OK);
                    postingProgressDialog.Dismiss();
                }
            }
            else
            {
                var scanLoopActivity = new Intent(this, typeof(ScanLoop));
                // Single throws if no loaded journal, or more than one, has a Journal equal to the
                // item's Name.
                var inventoryJournal = journals.Single(i => i.Journal == selectedItem.Name).Journal;
                scanLoopActivity.PutExtra("InventoryJournal", inventoryJournal);
                scanLoopActivity.PutExtra("InventoryJournalWarehouse", selectedItem.Number);
                // True unless the label is the NoWarehouse text. A journal matched to a warehouse
                // named "Main" sends true.
                scanLoopActivity.PutExtra("WarehouseFound", selectedItem.Number != Resources.GetText(Resource.String.NoWarehouse));
                StartActivity(scanLoopActivity);
            }
        }

        /// <summary>
        /// The steps run in a fixed order. First the fixed-name journal must exist and be empty,
        /// and the tapped journal must have lines. Then a holding journal is created, the scanned
        /// lines are deleted and reinserted under it, and the adjustments are built into the
        /// fixed-name journal and posted. Checks that fail before the delete leave the scanned
        /// lines untouched.
        /// </summary>
        private async Task PostAsync(InventoryJournalItem journalItem)
        {
            // Gives null when no loaded journal has a Journal equal to the tapped item's Name.
            var countingJournal = journals.SingleOrDefault(i => i.Journal == journalItem.Name);

            // Adjustments are posted from the journal with this name. It must exist, its name must
            // be unique because SingleOrDefault throws on duplicates, and it must hold no lines.
            var countingJournalName = "Optællingsbogføring";
            List<PropValuePair> filter = new List<PropValuePair>
            {
                PropValuePair.GenereteWhereElements(nameof(InvJournalClient.Journal), countingJournalName, CompareOperator.Equal)
            };
            var optaellingsJournals = await Common.CApi.Query<InvJournalClient>(filter);

            var opt = optaellingsJournals.SingleOrDefault();

            if (opt == null)
            {
                await DCDialog.ShowDialog("Optællingsbogføringskladde", "Optællingsbogføringskladde \""+ countingJournalName + "\" findes ikke i Torlatec.\r\nOpret en med det navn.", false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            // Lines already in this journal would be posted together with the new adjustments, so
            // the run stops if any exist.
            var oldLines = await Common.CApi.Query<InvJournalLineClient>(opt);

            if (oldLines.Length > 0)
            {
                await DCDialog.ShowDialog("Der er allerede linjer i kladden", "Der er allerede linjer i kladden \""+ countingJournalName + "\".\r\nDen skal være tom for korrekt lagerjustering.", false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            // These are the scanned lines of the tapped journal; they are the only input for the
            // count.
            var lines = await Common.CApi.Query<InvJournalLineClient>(countingJournal);

            if (lines.Count() == 0)
            {
                await DCDialog.ShowDialog("Ingen linjer", "Der er ingen linjer i kladden " + countingJournal.Journal, false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            //Create filling counting journal
            var optaellingsJournal = new InvJournalClient
            {
                Journal = $"Optælling {DateTime.Now:dd-MM-yyyy HH:mm}",
                NumberSerie = "Lagerkl",
                DeleteLines = true,
                Blocked = true,
                _FixedMovement = InvMovementType.Counting
            };

            // Any result other than Succes stops the run before any scanned line is deleted. The
            // name includes time only down to the minute, so two runs in the same minute ask for
            // the same journal name.
            var createError = await Common.CApi.Insert(optaellingsJournal);

            if (createError != Torlatec.Common.ErrorCodes.Succes)
            {
                await DCDialog.ShowDialog("Kunne ikke oprette kladde", $"Kunne ikke oprette optællings-kladde: {createError}", false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            // The new journal is read back before it becomes the master of the moved lines.
            await Common.CApi.Read(optaellingsJournal);

            //Delete counting journal lines
            var deleteError = await Common.CApi.Delete(lines);

            // If the delete fails, no line has moved yet, and the newly created journal is left as
            // it is.
            if (deleteError != Torlatec.Common.ErrorCodes.Succes)
            {
                await DCDialog.ShowDialog("Fejl under linjeflytning", $"Kunne ikke slette linjerne fra {countingJournal.Journal}: {deleteError}", false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            //Create counting journal lines
            foreach (var line in lines)
            {
                // SetMaster points each line object at the new journal, so the insert below writes
                // these same objects again under that master.
                line.SetMaster(optaellingsJournal);
            }

            var createLinesError = await Common.CApi.Insert(lines);

            if (createLinesError != Torlatec.Common.ErrorCodes.Succes)
            {
                // The scanned lines were deleted above, so they are put back in the counting journal.
                foreach (var line in lines)
                    line.SetMaster(countingJournal);
                await Common.CApi.Insert(lines);
                await DCDialog.ShowDialog("Fejl under linjeflytning", $"Kunne ikke oprette linjer i {optaellingsJournal.Journal}: {createLinesError}", false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            //Converting stock count to summarized stock takeup
            var itemStorages = await Common.CApi.Query<InvItemStorageClient>();

            // Collects one adjustment line per group. Each one is mastered to the fixed-name
            // journal, not to the holding journal.
            var skCounting = new List<InvJournalLineClient>();
            // The sort puts the lines of one item, warehouse and location together, which the
            // grouping below relies on.
            var invJourLines = lines.OrderBy(i => i.Item);

            // The same two settings decide the sort keys here, the fields SetWarehouse copies and
            // the stock match in GetStorageForItem, so all three use the same grouping.
            if (Common.GetSetting("InventoryUseWarehouse", false))
                invJourLines = invJourLines.ThenBy(i => i.Warehouse);

            if (Common.GetSetting("InventoryUseLocation", false))
                invJourLines = invJourLines.ThenBy(i => i.Location);

            // The sorted array replaces lines, and the loop below walks it.
            lines = invJourLines.ToArray();

            // lastLine, the employee list and the running total carry the state of the open group
            // from one line to the next.
            InvJournalLineClient lastLine = null;
            var lastJournalLineEmployees = new List<string>();
            double amountOfItemCounted = 0;

            foreach (var line in lines)
            {
                // The first scanned line opens the first group. Later groups are opened when the
                // item, warehouse or location changes.
                if (skCounting.Count() == 0)
                {
                    skCounting.Add(new InvJournalLineClient());
                    // Warehouse and location are copied only as far as the settings allow. With
                    // both settings off, the adjustment line has neither.
                    SetWarehouse(skCounting.Last(), line.Warehouse, line.Location);

                    skCounting.Last().Item = line.Item;
                    skCounting.Last().Date = line.Date;
                    skCounting.Last()._MovementType = InvMovementType.Counting;
                    skCounting.Last().SetMaster(opt);
                }

                // A group closes when the item, warehouse or location changes, so each location is
                // adjusted to its own count.
                if (lastLine != null && (line.Item != lastLine.Item || line.Warehouse != lastLine.Warehouse || line.Location != lastLine.Location))
                {
                    // The previous group is finished before the new one starts, so the accumulated
                    // quantity and employees belong only to lastLine's item and location.
                    SetText_Qty_And_TypeCounting(lastLine, skCounting.Last(), itemStorages, lastJournalLineEmployees, ref amountOfItemCounted);

                    // A group whose count equals its stock gives 0 and is dropped. For example, 10
                    // counted against 10 on hand produces no adjustment line.
                    if (skCounting.Last().Qty == 0)
                    {
                        skCounting.Remove(skCounting.Last());
                    }

                    // The new group is not given a movement type here;
                    // SetText_Qty_And_TypeCounting sets it when the group closes.
                    skCounting.Add(new InvJournalLineClient());
                    skCounting.Last().Item = line.Item;
                    skCounting.Last().Date = line.Date;
                    SetWarehouse(skCounting.Last(), line.Warehouse, line.Location);
                    skCounting.Last().SetMaster(opt);
                }

                // Each employee is listed once per group, however many of the group's lines they
                // scanned.
                if (!lastJournalLineEmployees.Contains(line.Employee))
                    lastJournalLineEmployees.Add(line.Employee);

                // Quantities of the same group add up; scans of 4 and 8 of one item give 12.
                amountOfItemCounted += line.Qty;
                lastLine = line;
            }

            // Closes the last group, which the loop never reaches through an item change. Like the
            // other groups, its stock is looked up with the last scanned line.
            SetText_Qty_And_TypeCounting(lastLine, skCounting.Last(), itemStorages, lastJournalLineEmployees, ref amountOfItemCounted);

            //Insert converted journal lines
            var createConvertedLinesError = await Common.CApi.Insert(skCounting);

            // If this insert fails, the scanned lines stay in the holding journal and the
            // fixed-name journal is not posted.
            if (createConvertedLinesError != Torlatec.Common.ErrorCodes.Succes)
            {
                await DCDialog.ShowDialog("Indsættelsesfejl", "Fejl under indsættelse af linjer i ny optællingskladde", false, false, DCDialog.MessageResult.OK);
                postingProgressDialog.Dismiss();
                return;
            }

            //Post counting journal
            var postingApi = new ZenmeTor.Inventory.PostingAPI(Common.CApi);
            // Posts the fixed-name journal with the current time, passing the number of adjustment
            // lines as the last argument.
            var result = await postingApi.PostJournal(opt, DateTime.Now, null, null, null, 0, false, new GLTransClientTotal(), skCounting.Count());

            // When the lock fails, the fixed-name journal still holds the new lines. It must be
            // posted by hand, or the next run stops at the empty check.
            if (result.Err == ErrorCodes.LockFailed)
            {
                await DCDialog.ShowDialog(Resources.GetText(Resource.String.OvfpostingErrorTitle), "Serveren er optaget, hvorfor automatisk bogføring ikke er mulig lige nu.\r\nInden ny bogføring skal Optællingsbogføring-kladden manuelt bogføres i Torlatec.", false, false, DCDialog.MessageResult.OK);
            }
            else
            {
                // Every other result is shown by the name of its error code under the error title.
                await DCDialog.ShowDialog(Resources.GetText(Resource.String.OvfpostingErrorTitle), result.Err.ToString(), false, false, DCDialog.MessageResult.OK);
            }

            // Reached on both posting outcomes, so the dialog closes after the message is
            // answered.
            postingProgressDialog.Dismiss();
        }

        /// <summary>
        /// Turns one item's accumulated count into an adjustment, written onto the second argument.
        /// Qty is counted minus on-hand stock: counted 12 against 10 on hand gives +2, and
        /// counted 3 against 5 gives −2. With no storage row, the full counted amount becomes the
        /// adjustment. The employee list and the ref total are reset for the next group.
        /// </summary>
        private void SetText_Qty_And_TypeCounting(InvJournalLineClient scannedLine, InvJournalLineClient adjustmentLine, InvItemStorageClient[] itemStorages, List<string> employeesWhoHaveScanned, ref double accoumaltedQty)
        {
            // The group's last scanned line supplies the item, warehouse and location used to find
            // the stock row.
            var itemStorageForItem = GetStorageForItem(itemStorages, scannedLine);

            // Text becomes the comma-joined employee list, for example "e1,e2" for a group scanned
            // by two employees.
            adjustmentLine.Text = String.Join(',', employeesWhoHaveScanned);
            adjustmentLine.Qty = accoumaltedQty - (itemStorageForItem?.Qty ?? 0);
            adjustmentLine._MovementType = InvMovementType.Counting;

            // The total is reset through ref, so the caller's next group starts from 0.
            accoumaltedQty = 0;
            employeesWhoHaveScanned.Clear();
        }

        /// <summary>
        /// With warehouse only, just Warehouse is copied; with both settings on, Warehouse and
        /// Location are copied. Location on without warehouse copies nothing.
        /// </summary>
        private void SetWarehouse(InvJournalLineClient journalLine, string warehouse, string location)
        {
            if (Common.GetSetting("InventoryUseWarehouse", false) && !Common.GetSetting("InventoryUseLocation", false))
                journalLine.Warehouse = warehouse;
            else if (Common.GetSetting("InventoryUseWarehouse", false) && Common.GetSetting("InventoryUseLocation", false))
            {
                journalLine.Warehouse = warehouse;
                journalLine.Location = location;
            }
        }

        /// <summary>
        /// Follows the same rules as the journal-line overload. GetStorageForItem calls it only in
        /// its warehouse-only branch, so only Warehouse is set.
        /// </summary>
        private void SetWarehouse(InvItemStorageClient itemStorage, string warehouse, string location)
        {
            if (Common.GetSetting("InventoryUseWarehouse", false) && !Common.GetSetting("InventoryUseLocation", false))
                itemStorage.Warehouse = warehouse;
            else if (Common.GetSetting("InventoryUseWarehouse", false) && Common.GetSetting("InventoryUseLocation", false))
            {
                itemStorage.Warehouse = warehouse;
                itemStorage.Location = location;
            }
        }

        /// <summary>
        /// Finds the stock row to compare against, which depends on the warehouse and location
        /// settings. When several rows match, their Qty and QtyReserved are
        /// summed onto a clone of the first row instead of changing the queried rows.
        /// </summary>
        private InvItemStorageClient GetStorageForItem(InvItemStorageClient[] itemStorages, InvJournalLineClient journalLine)
        {
            InvItemStorageClient itemStorage;

            if (Common.GetSetting("InventoryUseWarehouse", false) && !Common.GetSetting("InventoryUseLocation", false))
            {
                // Picks the item's rows in the line's warehouse across all of their locations.
                var itemStoragesOnLocation = itemStorages.Where(i => i.Item == journalLine.Item && i.Warehouse == journalLine.Warehouse).ToArray();

                if (itemStoragesOnLocation.Count() == 0)
                    return null;

                // Rows with Qty 3 and 5 in one warehouse give a clone with Qty 8.
                if (itemStoragesOnLocation.Count() > 1)
                {
                    itemStorage = (InvItemStorageClient)StreamingManager.Clone(itemStoragesOnLocation[0]);
                    itemStorage._Qty = itemStoragesOnLocation.Sum(i => i._Qty);
                    itemStorage._QtyReserved = itemStoragesOnLocation.Sum(i => i._QtyReserved);
                    SetWarehouse(itemStorage, journalLine.Warehouse, null);
                }
                else
                    itemStorage = itemStoragesOnLocation[0];
            }
            else if (Common.GetSetting("InventoryUseWarehouse", false) && Common.GetSetting("InventoryUseLocation", false))
                itemStorage = itemStorages.SingleOrDefault(i => i.Item == journalLine.Item && i.Warehouse == journalLine.Warehouse && i.Location == journalLine.Location);
            else
            {
                // With neither setting on, the item's stock in every warehouse is counted.
                var itemStoragesOnLocation = itemStorages.Where(i => i.Item == journalLine.Item).ToArray();

                if (itemStoragesOnLocation.Count() == 0)
                    return null;

                if (itemStoragesOnLocation.Count() > 1)
                {
                    // Rows of the item in two warehouses with Qty 2 and 6 give a clone with Qty 8,
                    // which is the total compared with the count.
                    itemStorage = (InvItemStorageClient)StreamingManager.Clone(itemStoragesOnLocation[0]);
                    itemStorage._Qty = itemStoragesOnLocation.Sum(i => i._Qty);
                    itemStorage._QtyReserved = itemStoragesOnLocation.Sum(i => i._QtyReserved);
                }
                else
                    itemStorage = itemStoragesOnLocation[0];
            }

            // A null result makes the caller treat stock as 0, so the whole count becomes the
            // adjustment.
            return itemStorage;
        }
    }
}
