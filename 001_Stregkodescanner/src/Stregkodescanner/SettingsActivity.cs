/*
 * Shows the stored settings, and the three on/off choices are toggled as buttons whose text reads
 * "label: Yes/No". Save writes everything and closes the screen. The three texts go through
 * Common.SaveSetting, while the booleans are written straight to the default shared preferences.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace Stregkodescanner
{
    /// <summary>
    /// The app settings. Mode, PriceMode and OfflineToEmail are stored as strings; the three
    /// switches as booleans, because ScanLoop and InventoryJournalSelection read them with
    /// GetBoolean. Nothing is stored until Save.
    /// </summary>
    [Activity(Label = "Indstillinger")]
    public class SettingsActivity : Activity
    {
        EditText edtMode;
        EditText edtPriceMode;
        EditText edtOfflineToEmail;
        Button btnUseScanHardware;
        Button btnInventoryUseWarehouse;
        Button btnInventoryUseLocation;

        /// <summary>
        /// Working copies of the switches; the buttons only flip these, and ShowSwitches redraws
        /// the button texts from them.
        /// </summary>
        bool useScanHardware;
        bool inventoryUseWarehouse;
        bool inventoryUseLocation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.settingsTitle);
            SetContentView(Resource.Layout.activity_settings);

            edtMode = FindViewById<EditText>(Resource.Id.edtMode);
            edtPriceMode = FindViewById<EditText>(Resource.Id.edtPriceMode);
            edtOfflineToEmail = FindViewById<EditText>(Resource.Id.edtOfflineToEmail);
            btnUseScanHardware = FindViewById<Button>(Resource.Id.btnUseScanHardware);
            btnInventoryUseWarehouse = FindViewById<Button>(Resource.Id.btnInventoryUseWarehouse);
            btnInventoryUseLocation = FindViewById<Button>(Resource.Id.btnInventoryUseLocation);

            // Mode defaults to "order", the same default LoginActivity uses, so an unset Mode
            // shows the mode that is actually applied.
            edtMode.Text = Common.GetSetting("Mode", "order");
            edtPriceMode.Text = Common.GetSetting("PriceMode", string.Empty);
            edtOfflineToEmail.Text = Common.GetSetting("OfflineToEmail", string.Empty);
            // Read with false as the default, so an unset switch starts as No.
            useScanHardware = Common.GetSetting("UseScanHardware", false);
            inventoryUseWarehouse = Common.GetSetting("InventoryUseWarehouse", false);
            inventoryUseLocation = Common.GetSetting("InventoryUseLocation", false);
            // Called once here so the buttons show the loaded values before any click.
            ShowSwitches();

            btnUseScanHardware.Click += (sender, e) => { useScanHardware = !useScanHardware; ShowSwitches(); };
            btnInventoryUseWarehouse.Click += (sender, e) => { inventoryUseWarehouse = !inventoryUseWarehouse; ShowSwitches(); };
            btnInventoryUseLocation.Click += (sender, e) => { inventoryUseLocation = !inventoryUseLocation; ShowSwitches(); };
            FindViewById<Button>(Resource.Id.btnSaveSettings).Click += btnSaveSettings_Click;
        }

        void ShowSwitches()
        {
            btnUseScanHardware.Text = SwitchText(Resource.String.settingUseScanHardware, useScanHardware);
            btnInventoryUseWarehouse.Text = SwitchText(Resource.String.settingInventoryUseWarehouse, inventoryUseWarehouse);
            btnInventoryUseLocation.Text = SwitchText(Resource.String.settingInventoryUseLocation, inventoryUseLocation);
        }

        /// <summary>
        /// The text is the label string, then ": ", then the YES or NO string.
        /// </summary>
        string SwitchText(int label, bool value)
        {
            return Resources.GetString(label) + ": " + Resources.GetString(value ? Resource.String.YES : Resource.String.NO);
        }

        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            // Mode is stored as typed, with no check. StartMode treats anything but
            // "inventoryCount" or "project" as the order flow, and the Orders button shows only
            // for exactly "order".
            Common.SaveSetting("Mode", edtMode.Text);
            Common.SaveSetting("PriceMode", edtPriceMode.Text);
            // An empty address is no address, which ScanLoop reports when an offline list is sent.
            Common.SaveSetting("OfflineToEmail", edtOfflineToEmail.Text == string.Empty ? null : edtOfflineToEmail.Text);

            // The switches go into the default shared preferences as booleans in one batch; Apply
            // commits them asynchronously.
            var editor = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(this).Edit();
            editor.PutBoolean("UseScanHardware", useScanHardware);
            editor.PutBoolean("InventoryUseWarehouse", inventoryUseWarehouse);
            editor.PutBoolean("InventoryUseLocation", inventoryUseLocation);
            editor.Apply();

            // Finish closes this screen, so the screen that started it is shown again.
            Finish();
        }
    }
}
