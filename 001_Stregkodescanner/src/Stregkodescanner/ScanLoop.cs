/*
 * Runs one scanning session as an activity. Online, it loads the item catalogue and, by the saved
 * mode, a sales order, a project journal or an inventory journal, then starts the first scan. Each
 * scan comes back through OnResume, which checks the code, can ask for a second scan as location,
 * and opens an amount dialog whose buttons call AddResult to add a line to both the list adapter
 * and the mode's model. The fields scannedItem, Common.ScanResult and backFromScan carry the scan
 * state between these callbacks. The exit button completes the model online, or mails the list
 * offline, before Back leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using LanreNor.AndroidTools;
using LanreNor.Torlatec;
using Stregkodescanner.Adapters;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using ZXing;
using ZXing.Common;
using Plugin.Permissions;
using Xamarin.Essentials;
using Android.Text.Method;
using Android.Graphics;
using AndroidX.AppCompat.App;
using Android.Graphics.Drawables;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Stregkodescanner
{
    /// <summary>
    /// Rotation and screen size changes are handled in place, so the activity is not recreated and
    /// OnCreate with its loading does not run again; the fields below keep their state.
    /// </summary>
    [Activity(Label = "Linjer", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ScanLoop : AppCompatActivity
    {
        /// <summary>
        /// Replaced by each LoadNonCompletedScans call; its Count decides whether leaving asks for
        /// confirmation.
        /// </summary>
        LinesAdapter ListAdapter;
        ListView listView1;

        AmountFragment amountFragment;
        HardwareScanFragment hardwareScanFragment;

        /// <summary>
        /// Set once a scan has been started or the hardware scan dialog is dismissed, and cleared
        /// when the amount dialog opens; OnResume handles a scan only while it is set.
        /// </summary>
        bool backFromScan = false;
        /// <summary>
        /// True until the first OnResume, which therefore never handles a scan, whatever
        /// backFromScan holds.
        /// </summary>
        bool firstScan = true;

        /// <summary>
        /// These settings are read when the activity object is constructed, so later changes take
        /// effect only in a new session.
        /// </summary>
        bool warehouseEnabled = Common.GetSetting("InventoryUseWarehouse", false);
        bool locationEnabled = Common.GetSetting("InventoryUseLocation", false);
        bool useScanHardware = Common.GetSetting("UseScanHardware", false);
        
        /// <summary>
        /// Lines carried over from an unfinished inventory count; only the inventoryCount branch of
        /// LoadAsync and the JSON import set it, so it stays null in the other modes.
        /// </summary>
        List<LineItem> existingLines = null;
        /// <summary>
        /// Whole item catalogue, queried only online; offline it stays null and every use of it is
        /// behind an OfflineMode check.
        /// </summary>
        InvItemClient[] invItems;
        string projectNumber;

        public SalesOrder order;
        public Project project;
        public InventoryJournal invJournal;

        TextView lblTotalPrice;
        ProgressDialog progressDialog;

        /// <summary>
        /// Compared against "order", "project" and "inventoryCount" in the switches below; any
        /// other value loads no model.
        /// </summary>
        string mode;

        /// <summary>
        /// Loading runs without being awaited. The non-cancelable progress dialog blocks input
        /// until LoadAsync dismisses it.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.scanTitle);
            SetContentView(Resource.Layout.ScanList);

            mode = Common.GetSetting("Mode", "order");
                        
            // Pairs with DCDialog.RemoveLastActivity in Back.
            LanreNor.AndroidTools.DCDialog.AddActivity(this);

            progressDialog = new ProgressDialog(this);
            progressDialog.SetTitle(Resources.GetString(Resource.String.loadDebtorMessage));
            progressDialog.SetMessage(Resources.GetString(Resource.String.loadDebtorMessage));
            progressDialog.SetCancelable(false);
            progressDialog.Show();

            LoadAsync();
        }

        private async Task LoadAsync()
        {
            // The camera scanner is set up only when no hardware scanner is used; hardware scans
            // go through HardwareScanFragment in Scan.
            if (!useScanHardware)
                Common.InitScan(Application, this);

            var btnScan = FindViewById<Button>(Resource.Id.btnScan);
            var btnExit = FindViewById<Button>(Resource.Id.btnExit);
            var btnShowInternalList = FindViewById<Button>(Resource.Id.btnShowInternalList);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.mainToolBar);
            lblTotalPrice = FindViewById<TextView>(Resource.Id.lblTotal);

            listView1 = FindViewById<ListView>(Resource.Id.listView1);
            var btnRemoveLine = listView1.FindViewById<Button>(Resource.Id.btnRemoveLine);

            progressDialog.SetMessage(Resources.GetString(Resource.String.loadingItemsMessage));
            // Offline, no catalogue or model is loaded, so order, project and invJournal stay null
            // and lines live only in the list adapter.
            if (!Common.OfflineMode)
            {
                // Queried before the mode switch because the inventory journal is handed the
                // catalogue and OnResume checks each scan against it.
                invItems = await Common.CApi.Query<InvItemClient>();
                switch (mode)
                {
                    case "order":
                        Torlatec.ClientTools.Localization.SetLocalizationStrings(null);
                        order = new SalesOrder(Common.CApi);

                        // "new" creates a header for the selected debtor, and "select" loads the
                        // order number from the intent (0 when the extra is missing); any other
                        // value leaves the order without a header or a load.
                        if (Common.OrderMode == "new")
                            order.CreateHeader(Common.SelectedDebtor, Common.SelectedDebtor.Account);
                        else if (Common.OrderMode == "select")
                            order.Load(Intent.GetIntExtra("OrderNumber", 0).ToString());

                        toolbar.Subtitle = string.Format("{0}: {1}", order.Debtor, order.OrderNo);
                        break;
                    case "project":
                        project = new Project(Common.CApi);
                        projectNumber = Intent.GetStringExtra("Project");
                        // With no project extra, a new journal is created. The number itself is
                        // kept for AddLine, which books each line against it.
                        if (projectNumber == null)
                            project.CreateJournal("Scanner", "Projekt");
                        else
                            project.Load("Scanner");

                        toolbar.Subtitle = project.projectName;
                        break;
                    case "inventoryCount":
                        invJournal = new InventoryJournal
                        {
                            items = invItems
                        };

                        // The backup list is taken before Load, and LoadNonCompletedScans replays
                        // it into the journal afterwards.
                        existingLines = invJournal.BackupItemList;
                        invJournal.Load(Intent.GetStringExtra("InventoryJournal"));
                        toolbar.Subtitle = Intent.GetStringExtra("InventoryJournalWarehouse");
                        progressDialog.SetMessage(Resources.GetString(Resource.String.loadingScansMessage));
                        break;
                }
            }
            // Runs in every mode and also offline, where existingLines is null and the list starts
            // empty.
            LoadNonCompletedScans();
            progressDialog.Dismiss();
            if (Common.OfflineMode)
                lblTotalPrice.Text = Resources.GetText(Resource.String.scanModeOffline);
            
            lblTotalPrice.Visibility = ViewStates.Visible;

            SetSupportActionBar(toolbar);
            
            // Handlers are attached only after loading, so until then the buttons have no handler.
            btnScan.Click += btnScan_ClickAsync;
            btnExit.Click += btnExit_Click;
            btnShowInternalList.Click += BtnShowInternalList_Click;

            // The first scan starts as soon as loading is done, without a button press.
            await Scan();
        }

        private void LoadNonCompletedScans()
        {
            // invJournal is not null inside this branch, because existingLines is only set in the
            // inventoryCount mode; an empty or null list skips the replay.
            if (existingLines != null && existingLines.Count() > 0)
            {
                // The journal is emptied first so the replay below does not add the backup lines a
                // second time.
                if (invJournal.LineCount > 0)
                    invJournal.ClearLines();

                // Warehouse and location are passed as a live scan passes them (see AddResult).
                var warehouse = warehouseEnabled && Intent.GetBooleanExtra("WarehouseFound", false) ? invJournal.JournalHeaderName : null;
                foreach (var item in invJournal.BackupItemList)
                    invJournal.AddLine(item.ProductNo, double.Parse(item.Amount), warehouse, warehouse != null && locationEnabled ? item.Location : null);

                lblTotalPrice.Text = invJournal.BackupItemList.Count.ToString();
            }

            // A new adapter and OnRemove subscription are made on each call; the adapter shows
            // existingLines, which is null outside inventory counts.
            ListAdapter = new LinesAdapter(this, existingLines);
            ListAdapter.OnRemove += ListAdapter_OnRemove;
            listView1.Adapter = ListAdapter;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Only the "DCScanAdmin" employee group gets the menu for exporting and importing the
            // backup list, and only online in inventory counts, the one mode with a backup list.
            if(!Common.OfflineMode && mode == "inventoryCount" && Common.Employee.Group== "DCScanAdmin")
            {
                MenuInflater.Inflate(Resource.Menu.editscan_menu, menu);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Both menu items open the same HardwareScanFragment and differ only in the OnCreated
        /// handler that fills it: one shows the backup list as JSON, the other waits for pasted
        /// JSON.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();

            switch(item.ItemId)
            {
                case Resource.Id.action_showInternalList:
                    hardwareScanFragment = HardwareScanFragment.NewInstance(null);
                    hardwareScanFragment.OnCreated += HardwareScanFragment_Show_OnCreated;
                    hardwareScanFragment.Show(ft, "HardwareScanFragment");

                    break;
                case Resource.Id.action_loadInternalList:
                    hardwareScanFragment = HardwareScanFragment.NewInstance(null);
                    hardwareScanFragment.OnCreated += HardwareScanFragment_Load_OnCreated;
                    hardwareScanFragment.Show(ft, "HardwareScanFragment");

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        void HardwareScanFragment_Load_OnCreated(object sender, EventArgs e)
        {
            hardwareScanFragment.txtScanned.Text = "Sæt JSON ind her:";
            hardwareScanFragment.edtBarcode.KeyPress += EdtBarcode_Load_KeyPress;
        }

        void HardwareScanFragment_Show_OnCreated(object sender, EventArgs e)
        {
            hardwareScanFragment.txtScanned.Text = "Kopier JSON her fra:";
            // Only reached from the admin menu, which exists only in online inventory counts, so
            // invJournal is set here.
            hardwareScanFragment.edtBarcode.Text = JsonConvert.SerializeObject(invJournal.BackupItemList);
        }

        void EdtBarcode_Load_KeyPress(object sender, View.KeyEventArgs e)
        {
            if(e.Event.KeyCode == Keycode.Enter)
            {
                // Enter replaces the whole backup list with the pasted JSON and replays it; text
                // that is not valid JSON makes JsonConvert throw here.
                invJournal.BackupItemList = JsonConvert.DeserializeObject<List<LineItem>>(hardwareScanFragment.edtBarcode.Text);
                existingLines = invJournal.BackupItemList;
                LoadNonCompletedScans();
            }
        }        
        

        /// <summary>
        /// With lines in the list, Back runs only on a YES answer; an empty list leaves at once.
        /// Back calls the base handler, so this override is not entered again.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (ListAdapter.Count > 0)
            {
                var exitWithoutCompleteing = await DCDialog.ShowDialog(Resources.GetText(Resource.String.exitConfirm_Title), Resources.GetText(Resource.String.exitConfirm_Message),
                                                           false, false,
                                                           DCDialog.MessageResult.YES,
                                                           DCDialog.MessageResult.NO,
                                                           DCDialog.MessageResult.NONE);

                if (exitWithoutCompleteing == DCDialog.MessageResult.YES)
                {
                    Back();
                }
            }
            else
                Back();

        }

        protected override async void OnResume()
        {
            base.OnResume();

            // Plain resumes, such as the one right after OnCreate, return here; only a resume
            // after a started scan goes on.
            if (!backFromScan || firstScan)
            {
                firstScan = false;
                return;
            }

            // A scan that produced no result leaves nothing to handle.
            if (Common.ScanResult == string.Empty || Common.ScanResult == null)
                return;

            // Checked only for the first scan of a pair and only online: the code must match an
            // item number or EAN in the catalogue. A location scan, with scannedItem already set,
            // is not checked.
            if (scannedItem == null && !Common.OfflineMode && !Array.Exists(invItems, f => f.Item == Common.ScanResult || f.EAN == Common.ScanResult))
            {
                await DCDialog.ShowDialog(Resources.GetText(Resource.String.notFoundStock_Title),
                                    string.Format(Resources.GetText(Resource.String.notFoundStock_Message), Common.ScanResult),
                                    false, false,
                                    DCDialog.MessageResult.OK,
                                    DCDialog.MessageResult.NONE,
                                    DCDialog.MessageResult.NONE);
                return;
            }

            // With locations on, the first scan is kept as the item and the user is asked for a
            // second scan, the location. backFromScan stays true, so the resume after that scan
            // returns here and, with scannedItem set, takes the else branch.
            if (locationEnabled && scannedItem == null)
            {
                scannedItem = Common.ScanResult;

                var okToScanLocationResult = await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanLocation_Title),
                                    Resources.GetText(Resource.String.scanLocation_Message),
                                    false, false,
                                    DCDialog.MessageResult.OK,
                                    DCDialog.MessageResult.ABORT,
                                    DCDialog.MessageResult.NONE);

                // ABORT returns but keeps scannedItem, so the next scan is taken as the location.
                if (okToScanLocationResult == DCDialog.MessageResult.ABORT)
                    return;

                // The argument is true here and asks StartScan for its location label; the
                // hardware path does not use it.
                await Scan(scannedItem != null);
            }
            else
            {
                // Any earlier amount dialog is removed before the new one is shown, so only one is
                // open at a time.
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                Fragment prev = FragmentManager.FindFragmentByTag("AmountFragment");
                if (prev != null)
                {
                    ft.Remove(prev);
                }

                ft.AddToBackStack(null);

                amountFragment = AmountFragment.NewInstance(null);
                amountFragment.invItems = invItems;
                amountFragment.OnEndClick += amountFragment_OnEndClick;
                amountFragment.OnAbortClick += amountFragment_OnAbortClick;
                amountFragment.OnNextClick += amountFragment_OnNextClick;
                // With a pair, the dialog gets the item code from scannedItem; otherwise it gets
                // the single scan in Common.ScanResult.
                amountFragment.ScanResult = scannedItem != null ? scannedItem : Common.ScanResult;
                amountFragment.Show(ft, "AmountFragment");

                // Cleared so later resumes do not open the dialog again until Scan sets the flag.
                backFromScan = false;
            }
        }

        /// <summary>
        /// Shows the names of all adapter lines, each ended by CRLF, in a dialog that is not
        /// awaited.
        /// </summary>
        void BtnShowInternalList_Click(object sender, EventArgs e)
        {
            var lines = string.Empty;
            foreach (var line in ListAdapter.GetAllLines())
            {
                lines += line.Name + "\r\n";
            }

            DCDialog.ShowDialog("Intern liste", lines, false, false, DCDialog.MessageResult.OK, DCDialog.MessageResult.NONE, DCDialog.MessageResult.NONE);
        }

        /// <summary>
        /// With an empty list this only offers to leave. Otherwise, after a confirmation, the
        /// session is mailed offline or completed on its model online; on a failure or a missing
        /// mail address the activity stays open with a message.
        /// </summary>
        async void btnExit_Click(object sender, EventArgs e)
        {
            if (ListAdapter.Count == 0)
            {
                var exitWithoutCompleting = await DCDialog.ShowDialog(Resources.GetText(Resource.String.exitConfirm_Title), Resources.GetText(Resource.String.exitConfirm_Message),
                                                               false, false,
                                                               DCDialog.MessageResult.YES,
                                                               DCDialog.MessageResult.NO,
                                                               DCDialog.MessageResult.NONE);

                if (exitWithoutCompleting == DCDialog.MessageResult.YES)
                {
                    Back();
                    return;
                }
                else
                    return;
            }

            var confirmExit = await DCDialog.ShowDialog(Resources.GetText(Resource.String.completeConfirm_Title), Resources.GetText(Resource.String.completeConfirm_Message),
                                                       false, false,
                                                       DCDialog.MessageResult.YES,
                                                       DCDialog.MessageResult.NO,
                                                       DCDialog.MessageResult.NONE);

            // Any answer other than NO goes on to completion.
            if (confirmExit == DCDialog.MessageResult.NO)
                return;

            if (Common.OfflineMode)
            {
                // Offline, the lines are sent as an HTML mail to the address in the OfflineToEmail
                // setting, and the activity closes right after handing off the mail intent.
                var email = new Intent(Intent.ActionSend);

                var offlineEmail = Common.GetSetting("OfflineToEmail");

                // Without the setting nothing is sent and the activity stays open with its lines.
                if (offlineEmail == null)
                {
                    await DCDialog.ShowDialog(Resources.GetText(Resource.String.missingOfflineEmailAddress_title), Resources.GetText(Resource.String.missingOfflineEmailAddress_body),
                                                     false, false,
                                                     DCDialog.MessageResult.OK,
                                                     DCDialog.MessageResult.NONE,
                                                     DCDialog.MessageResult.NONE);

                    return;
                }

                email.PutExtra(Intent.ExtraEmail, new[] { offlineEmail });
                email.PutExtra(Intent.ExtraSubject, Common.SelectedDebtor.Name);
                email.PutExtra(Intent.ExtraText, Android.Text.Html.FromHtml(Common.GenerateHTML(ListAdapter.GetAllLines())));
                email.SetType("text/html");

                StartActivity(email);
                Back();
            }
            else
            {
                // Only one of project, order and invJournal is set per mode, so the first non-null
                // one decides how the session is completed.
                if (project != null)
                {
                    var completionStatus = project.Complete();

                    // A successful Complete is still reported as a failure when project.loaded is
                    // false, and the activity stays open.
                    if (completionStatus == ErrorCodes.Succeeded)
                    {
                        if (project.loaded)
                            await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanCompleted_Title), Resources.GetText(Resource.String.scanCompleted_Project_Message));
                        else
                        {
                            await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanFailed_Title), Resources.GetText(Resource.String.scanFailed_ProjectNotLoaded_Message));
                            return;
                        }

                        Back();
                    }
                    else
                    {
                        // Both insert results are shown in the message, and the activity stays
                        // open.
                        await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanFailed_Title), string.Format(Resources.GetText(Resource.String.scanFailed_Project_Message), project.journalInsertRestult.ToString(), project.linesInsertResult.ToString()));
                    }
                }
                else if (order != null)
                {
                    // The argument is true for a loaded order ("select") and false otherwise.
                    if (order.Complete(Common.OrderMode == "select") == ErrorCodes.Succeeded)
                    {
                        if (Common.OrderMode == "new")
                            await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanCompleted_Title), Resources.GetText(Resource.String.scanCompleted_Completed_Message));
                        else if (Common.OrderMode == "select")
                            await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanCompleted_Title), Resources.GetText(Resource.String.scanCompleted_Updated_Message));
                        
                        Back();
                    }
                    else
                    {
                        await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanFailed_Title), string.Format(Resources.GetText(Resource.String.scanFailed_Message), order.orderInsertResult.ToString(), order.linesInsertResult.ToString()));
                        return;
                    }
                }
                else if (invJournal != null)
                {
                    // On success the saved BackupItemList setting is emptied before leaving; on
                    // failure the journal name and error code are shown and the activity stays
                    // open.
                    var journalResult = invJournal.Complete(true);
                    if (journalResult == ErrorCodes.Succeeded)
                    {
                        await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanCompleted_Title), Resources.GetText(Resource.String.scanCompleted_InventoryList));
                        Common.SaveSetting("BackupItemList", string.Empty);
                        Back();
                    }
                    else
                    {
                        await DCDialog.ShowDialog(Resources.GetText(Resource.String.scanFailed_Title), string.Format(Resources.GetText(Resource.String.scanFailed_InventoryList), invJournal.JournalHeaderName, journalResult.ToString()));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Item code of the first scan while a location scan is pending; null otherwise. AddResult
        /// and the abort handler reset it.
        /// </summary>
        string scannedItem;

        private async void btnScan_ClickAsync(object sender, EventArgs e)
        {
            await Scan();
        }

        /// <summary>
        /// After YES the scan pair is dropped and both dialogs close; NO keeps the amount dialog
        /// open.
        /// </summary>
        private async void amountFragment_OnAbortClick(object sender, EventArgs e)
        {
            var abortResult = await DCDialog.ShowDialog(Resources.GetText(Resource.String.abortScan_Title), Resources.GetText(Resource.String.abortScan_Message),
                           false, false,
                           DCDialog.MessageResult.YES,
                           DCDialog.MessageResult.NO,
                           DCDialog.MessageResult.NONE);

            if (abortResult == DCDialog.MessageResult.YES)
            {
                scannedItem = null;
                Common.ScanResult = null;
                amountFragment.Dismiss();
                hardwareScanFragment?.Dismiss();
            }
        }

        private void amountFragment_OnEndClick(object sender, AmountEventArgs e)
        {
            // With a pair, e.g. item "A1" then location "L3", this calls AddResult("A1", amount,
            // "L3"); with a single scan "A1" it calls AddResult("A1", amount, null).
            AddResult(scannedItem != null ? scannedItem : Common.ScanResult, e.Amount, scannedItem != null ? Common.ScanResult : null);
            
            UpdateTotalPrice();
        }

        /// <summary>
        /// Same as the end button, then the next scan starts at once.
        /// </summary>
        private async void amountFragment_OnNextClick(object sender, AmountEventArgs e)
        {
            AddResult(scannedItem != null ? scannedItem : Common.ScanResult, e.Amount, scannedItem != null ? Common.ScanResult : null);
            
            UpdateTotalPrice();

            await Scan();
        }

        /// <summary>
        /// Offline mode leaves the offline text on the label. The currency falls back to the
        /// company currency when there is no order or the order's currency is XXX. Unmapped
        /// currencies show their enum name as the symbol.
        /// </summary>
        private void UpdateTotalPrice()
        {
            if (Common.OfflineMode)
                return;

            // Inventory counts show the number of backup lines instead of a price.
            if (mode == "inventoryCount")
            {
                lblTotalPrice.Text = invJournal.BackupItemList.Count.ToString();
            }
            else
            {
                string currencySymbol;
                Currencies current;

                // Projects have no currency here, so with no order the company currency is always
                // used.
                if (order == null || (order != null && order.Currency == Currencies.XXX))
                    current = TorlatecMobile.Initializer.CurrentCompany._CurrencyId;
                else
                    current = order.Currency;

                switch (current)
                {
                    case Currencies.BMD:
                    case Currencies.CAD:
                    case Currencies.AUD:
                    case Currencies.NZD:
                    case Currencies.SGD:
                    case Currencies.USD:
                    case Currencies.HKD:
                    case Currencies.TWD:
                    case Currencies.GYD:
                    case Currencies.JMD:
                    case Currencies.LRD:
                    case Currencies.MXN:
                    case Currencies.ANG:
                    case Currencies.TTD:
                    case Currencies.XCD:
                    case Currencies.XDR:
                    case Currencies.BND:
                    case Currencies.FJD:
                    case Currencies.KYD:
                    case Currencies.TVD:
                    case Currencies.SRD:
                        currencySymbol = "$";
                        break;
                    case Currencies.EUR:
                        currencySymbol = "€";
                        break;
                    case Currencies.GBP:
                    case Currencies.GIP:
                    case Currencies.SHP:
                    case Currencies.FKP:
                    case Currencies.IMP:
                        currencySymbol = "£";
                        break;
                    case Currencies.DKK:
                    case Currencies.NOK:
                    case Currencies.SEK:
                    case Currencies.ISK:
                        currencySymbol = "kr";
                        break;
                    default:
                        currencySymbol = Enum.GetName(typeof(Currencies), current);
                        break;
                }

                // With PriceMode "sales" an order shows its sales price, otherwise its cost;
                // projects always show cost. N2 uses the current culture, e.g. cost 1234.5 in DKK
                // shows as "1,234.50 kr" under en-US.
                if (Common.GetSetting("PriceMode") == "sales" && order != null)
                    lblTotalPrice.Text = Resources.GetText(Resource.String.totalPriceLabel) + " " + order.TotalPrice.ToString("N2") + " " + currencySymbol;
                else if (order != null)
                    lblTotalPrice.Text = (Resources.GetText(Resource.String.totalPriceLabel) + " " + order.TotalCost.ToString("N2") + " " + currencySymbol);
                else if (project != null)
                    lblTotalPrice.Text = (Resources.GetText(Resource.String.totalPriceLabel) + " " + project.TotalCost.ToString("N2") + " " + currencySymbol);
            }
        }

        /// <summary>
        /// Adds one line to the list and, online, to the mode's model; only inventory counts use
        /// location. The warning dialogs here are not awaited.
        /// </summary>
        void AddResult(string result, double amount, string location = null)
        {
            if (Common.OfflineMode)
            {
                // Offline the line gets an empty name because there is no catalogue; the amount is
                // stored as text with format n0, so fractions are rounded in the list.
                var line = new LineItem {
                    ProductNo = result,
                    Amount = amount.ToString("n0"),
                    Name = string.Empty
                };
                ListAdapter.Add(line);
            }
            else
            {
                InvItemClient item;

                // Single needs exactly one catalogue entry whose item number or EAN equals the
                // code; no match or several matches throw. OnResume has already checked that at
                // least one exists.
                if (scannedItem != null)
                    item = invItems.Single(i => i.Item == scannedItem || i.EAN == scannedItem);
                else
                    item = invItems.Single(i => i.Item == Common.ScanResult || i.EAN == Common.ScanResult);

                // The list shows the amount rounded by n0, while the model calls below receive the
                // unrounded amount.
                var lineI = new LineItem {
                    ProductNo = result,
                    Amount = amount.ToString("n0"),
                    Name = item.Name,
                    Location = location };

                ListAdapter.Add(lineI);

                ErrorCodes logErrorCodePr, logErrorCodeJo;

                switch (mode)
                {
                    case "order":
                        // Order lines are stamped with the current time; the location is not used.
                        order.AddLine(DateTime.Now, result, amount, null);
                        break;
                    case "project":
                        logErrorCodePr = project.AddLine(result, amount, projectNumber);

                        // UserDoesNotExist shows a notice naming the login; the line stays in the
                        // list either way.
                        if (logErrorCodePr == ErrorCodes.UserDoesNotExist)
                        {
                            DCDialog.ShowDialog(Resources.GetString(Resource.String.noEmployeeTitle),
                                                string.Format(Resources.GetString(Resource.String.noEmployeeMessage), Common.CApi.session.LoginId),
                                                false, false,
                                                DCDialog.MessageResult.OK,
                                                DCDialog.MessageResult.NONE,
                                                DCDialog.MessageResult.NONE);
                        }

                        break;
                    case "inventoryCount":
                        // The journal header name is passed as warehouse only when warehouses are
                        // on and the intent says a warehouse was found; location also needs
                        // locations on.
                        var warehouseFound = Intent.GetBooleanExtra("WarehouseFound", false);
                        bool useLocation = warehouseEnabled && locationEnabled;

                        if (useLocation && warehouseFound)
                            logErrorCodeJo = invJournal.AddLine(result, amount, invJournal.JournalHeaderName, location);
                        else if (warehouseEnabled && warehouseFound)
                            logErrorCodeJo = invJournal.AddLine(result, amount, invJournal.JournalHeaderName);
                        else
                            logErrorCodeJo = invJournal.AddLine(result, amount, null);


                        // Other error codes from AddLine pass without notice.
                        if (logErrorCodeJo == ErrorCodes.LoginAlreadyLoggedIn)
                        {
                            DCDialog.ShowDialog(Resources.GetString(Resource.String.loginAlreadyLoggedInTitle),
                                                string.Format(Resources.GetString(Resource.String.loginAlreadyLoggedInMessage), Common.CApi.session.LoginId),
                                                false, false,
                                                DCDialog.MessageResult.OK,
                                                DCDialog.MessageResult.NONE,
                                                DCDialog.MessageResult.NONE);
                        }

                        break;
                }
            }

            // These are cleared so a later OnResume does not reuse the scan and the next scan
            // starts with an item again.
            scannedItem = null;
            Common.ScanResult = null;
        }

        /// <summary>
        /// Removes the line at the same position from the model, so list and model lines must keep
        /// the same order.
        /// </summary>
        private void ListAdapter_OnRemove(object sender, RemoveEventArgs e)
        {
                // Offline no model is loaded; the line is only in the list.
                if (mode == "order")
                    order?.RemoveAt(e.Position);
                else if (mode == "project")
                    project?.RemoteAt(e.Position);
                else if (mode == "inventoryCount")
                    invJournal?.RemoveAt(e.Position);

            // Inventory counts leave the count label unchanged here.
            if (mode != "inventoryCount")
                UpdateTotalPrice();

        }

        /// <summary>
        /// Dismissing a dialog fragment does not resume the activity, so OnResume is called
        /// directly, with backFromScan set, to run the same result handling.
        /// </summary>
        private void HardwareScanFragment_OnDismissEvent(object sender, EventArgs e)
        {
            backFromScan = true;
            OnResume();
        }

        /// <summary>
        /// Forwards permission results to Xamarin.Essentials so its own permission requests
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Starts one scan. The result arrives through OnResume, not through the return value,
        /// which is always true.
        /// </summary>
        private async Task<bool> Scan(bool showScanLocationLabel = false)
        {
            if (useScanHardware)
            {
                // A new HardwareScanFragment with fresh handlers is shown for each hardware scan;
                // its dismissal leads to OnResume through HardwareScanFragment_OnDismissEvent.
                var ft = FragmentManager.BeginTransaction();
                hardwareScanFragment = HardwareScanFragment.NewInstance(null);
                hardwareScanFragment.OnDismissEvent += HardwareScanFragment_OnDismissEvent;
                hardwareScanFragment.OnCreated += HardwareScanFragment_OnCreated;
                hardwareScanFragment.Show(ft, "HardwareScanFragment");
            }
            else
            {
                await Common.StartScan(this, showScanLocationLabel);
                // Marks that a scan was started, which lets the next OnResume handle its result.
                backFromScan = true;
            }

            return true;
        }

        private void HardwareScanFragment_OnCreated(object sender, EventArgs e)
        {
            hardwareScanFragment.edtBarcode.KeyPress += EdtBarcode_KeyPress;
        }

        private void EdtBarcode_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Back closes the scan dialog; every other key is left unhandled so it still reaches
            // the text field.
            if (e.KeyCode == Keycode.Back)
                hardwareScanFragment.Dismiss();
            else
                e.Handled = false;
        }

        /// <summary>
        /// Leaves through the base handler, skipping the confirmation in OnBackPressed, and
        /// unregisters the activity added in OnCreate.
        /// </summary>
        void Back()
        {
            DCDialog.RemoveLastActivity();
            lblTotalPrice.Visibility = ViewStates.Gone;
            base.OnBackPressed();
        }
    }
}
