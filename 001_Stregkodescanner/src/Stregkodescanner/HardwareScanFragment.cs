/*
 * Dialog that takes a barcode typed into an edit field by a hardware scanner that acts as a
 * keyboard. When Enter arrives, the text is stored in Common.ScanResult and the dialog dismisses
 * itself. OnDismiss then clears the field and raises OnDismissEvent, where the host can read the
 * result. OnCreated fires once the view fields exist, so the host may use edtBarcode or txtScanned
 * from it.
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
using Torlatec.Common.Enums;
using ZenmeTor.Inventory;
using Stregkodescanner.AndroidTools.Controls;
using LanreNor.AndroidTools;

namespace Stregkodescanner
{
	public class HardwareScanFragment : Android.App.DialogFragment
	{
        public InvItemClient[] invItems;

        public string ScanResult = string.Empty;
        public TextView txtScanned;
        public EditText edtBarcode;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            

            View rootView = inflater.Inflate(Resource.Layout.fragment_hardwarescan, container, false);
            edtBarcode = rootView.FindViewById<EditText>(Resource.Id.edtBarcode);
            edtBarcode.KeyPress += EdtBarcode_KeyPress;

            txtScanned = rootView.FindViewById<TextView>(Resource.Id.txtScanned);
            
			Dialog.Window.SetSoftInputMode(SoftInput.StateVisible);

			// Raised after the view fields are assigned, before the view is returned to be
			// attached.
			OnCreated?.Invoke(this, new EventArgs());

			return rootView;
        }

        public event EventHandler<EventArgs> OnDismissEvent;
        public event EventHandler<EventArgs> OnCreated;
        /// <summary>
        /// Clears the input before raising OnDismissEvent; the scanned value remains in
        /// Common.ScanResult.
        /// </summary>
        public override void OnDismiss(Android.Content.IDialogInterface dialog)
        {
            edtBarcode.Text = string.Empty;
            OnDismissEvent?.Invoke(this, new EventArgs());

            base.OnDismiss(dialog);
        }

        private void EdtBarcode_KeyPress(object sender, View.KeyEventArgs e)
        {
            if (e.Event.KeyCode == Keycode.Enter)
            {
                // Stores the scan in the shared Common field, not in this fragment's ScanResult.
                Common.ScanResult = edtBarcode.Text;
                 
                Dismiss();
            }

            
            
        }

        public static HardwareScanFragment NewInstance(Bundle bundle)
        {
            HardwareScanFragment fragment = new HardwareScanFragment();
            fragment.Arguments = bundle;

            return fragment;
        }
    }
}
