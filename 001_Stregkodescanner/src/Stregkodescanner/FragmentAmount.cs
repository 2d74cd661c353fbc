/*
 * Dialog that asks for the quantity of a just-scanned product and reports it back through events.
 * Before showing it, the host sets ScanResult, and also invItems in inventory-count mode; the
 * dialog then shows the barcode and, when counting, the matching item name. Next and End both
 * validate the amount, raise their event with the parsed number and dismiss the dialog. Abort only
 * raises its event and leaves dismissal to the handler. AmountEventArgs carries the read-only
 * amount.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using ZenmeTor.DebtorCreditor;
using Stregkodescanner.AndroidAdapters;
using System.Linq;
using Torlatec.Common.Enums;
using ZenmeTor.Inventory;
using Stregkodescanner.AndroidTools.Controls;
using Android.Text;
using Android.Text.Method;
using Android.Runtime;
using Stregkodescanner.AndroidFixes;
using System.Threading.Tasks;
using LanreNor.AndroidTools;

namespace Stregkodescanner
{
    public class AmountEventArgs : EventArgs
    {
        private double _Amount;

        public double Amount
        {
            get
            {
                return _Amount;
            }
        }

        public AmountEventArgs(double lAmount)
        {
            _Amount = lAmount;
        }
    }
    public class AmountFragment : Android.App.DialogFragment
    {
         
        public InvItemClient[] invItems;

        public string ScanResult = string.Empty;

        private Button btnNext, btnEndScanning;
        public EditText txtAmount;
    
        /// <summary>
        /// These events are raised with Invoke and no null check, so the host must subscribe all
        /// three before any button is pressed.
        /// </summary>
        public event EventHandler<AmountEventArgs> OnEndClick;
        public event EventHandler<EventArgs> OnAbortClick;
        public event EventHandler<AmountEventArgs> OnNextClick;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
           

            View rootView = inflater.Inflate(Resource.Layout.fragment_productamount, container, false);
            txtAmount = rootView.FindViewById<EditText>(Resource.Id.txtAmount);
            var tbxBarcode = rootView.FindViewById<TextView>(Resource.Id.txtScanned);
            var txtProductName = rootView.FindViewById<TextView>(Resource.Id.txtProductItemName);
            btnEndScanning = rootView.FindViewById<Button>(Resource.Id.btnEndScanning);
            var btnAbort = rootView.FindViewById<Button>(Resource.Id.btnAbort);

            btnNext = rootView.FindViewById<Button>(Resource.Id.btnNext);

            // Restricts input to a decimal number; ValidateInput rejects text that double.Parse
            // below cannot read.
            txtAmount.KeyListener = new DecimalKeyListener();
            txtAmount.KeyPress += TxtAmount_KeyPress;


            // Appends the scanned code to the label text that comes from the layout.
            tbxBarcode.Text = tbxBarcode.Text + " " + ScanResult;
            // Reads the saved "Mode" setting, not Common.Mode; offline work is the order flow, with
            // no catalog.
            if (!Common.OfflineMode && Common.GetSetting("Mode") == "inventoryCount")
            {
                txtProductName.Visibility = ViewStates.Visible;

                // Requires exactly one item whose Item or EAN equals the scan; zero or several
                // matches throw.
                txtProductName.Text = invItems.Single(i => i.Item == ScanResult || i.EAN == ScanResult).Name;
            }


            btnEndScanning.Click += btnEndScanning_Click;
            btnAbort.Click += btnAbort_Click;
            btnNext.Click += btnNext_Click;
            // With Cancelable false, touching outside or the dialog's own back handling cannot
            // close it; leaving goes through the buttons or the key handler.
            Cancelable = false;
            Dialog.Window.SetSoftInputMode(SoftInput.StateVisible);

            return rootView;
        }

        private void TxtAmount_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Enter acts on key down only, so one press triggers Next once. Back runs End, which
            // still validates the amount. Other keys stay unhandled so the decimal key listener
            // receives them.
            if (e.KeyCode == Keycode.Enter)
            {
                if (e.Event.Action == KeyEventActions.Down)
                    btnNext.PerformClick();
            }
            else if (e.KeyCode == Keycode.Back)
                btnEndScanning.PerformClick();
            else
                e.Handled = false;
        }
        
        private async void btnEndScanning_Click(object sender, EventArgs e)
        {

            if(await ValidateInput())
                return;

            OnEndClick.Invoke(this, new AmountEventArgs(double.Parse(txtAmount.Text)));
            Dismiss();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            // Does not dismiss the dialog itself.
            OnAbortClick.Invoke(this, new EventArgs());
        }

        private async void btnNext_Click(object sender, EventArgs e)
        {

            if(await ValidateInput())
                return;
            
            OnNextClick.Invoke(this, new AmountEventArgs(double.Parse(txtAmount.Text)));

            Dismiss();
        }


        /// <summary>
        /// Stores the bundle as Arguments, but OnCreateView does not read from it; ScanResult and
        /// invItems must be set on the fragment directly.
        /// </summary>
        public static AmountFragment NewInstance(Bundle bundle)
        {
            AmountFragment fragment = new AmountFragment();
            fragment.Arguments = bundle;

            return fragment;
        }

        /// <summary>
        /// Returns true when the amount is invalid, so callers stop on true. The warning dialog is
        /// shown before it returns.
        /// </summary>
        private async Task<bool> ValidateInput()
        {
            if (!double.TryParse(txtAmount.Text, out _))
            {
                await DCDialog.ShowDialog(Resources.GetText(Resource.String.gotNoAmount), Resources.GetText(Resource.String.youNeedToEnterTheAmount));
                return true;
            }
                

            return false;
        }
    }
}
