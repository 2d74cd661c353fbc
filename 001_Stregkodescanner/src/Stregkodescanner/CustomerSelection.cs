/*
 * Activity where the user picks the customer (debtor) for a scan session and then moves on to
 * ScanLoop. Online, it selects the company saved under "SelectedCompanyId", loads every debtor
 * into Common.Debitors and offers their names in an autocomplete box; the typed name must then
 * match a loaded debtor exactly. Offline, any typed name becomes a new local DebtorClient. When
 * online, Back asks whether to log out.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Android.Content;

using Torlatec.ClientTools.DataModel;
using System.Linq;
using LanreNor.AndroidTools;
using Stregkodescanner.AndroidAdapters;

namespace Stregkodescanner
{
	[Android.App.Activity(Label = "Valg af kunde", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
	public class CustomerSelection : Android.App.Activity
	{

		AutoCompleteTextView autocompleteTextView;
		TextView lblTotalPrice;
		Button btnGoToLines;
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			// Set our view from the "main" layout resource
			base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.selectCustomer);

            SetContentView(Resource.Layout.activity_customerselection);
			Android.Widget.Toolbar toolbar = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolbar);
			SetActionBar(toolbar);

			if (!Common.OfflineMode)
			{
				// int.Parse throws if the setting is missing or is not a number. The company is
				// set before debtors are queried so the query runs against that company.
				var companyId = int.Parse(Common.GetSetting("SelectedCompanyId"));
				await TorlatecMobile.Initializer.SetCompany(companyId);
			}
            // Registers this activity with DCDialog; both paths in OnBackPressed call
            // RemoveLastActivity before leaving, which keeps the two calls paired.
            LanreNor.AndroidTools.DCDialog.AddActivity(this);
            
            btnGoToLines = FindViewById<Button>(Resource.Id.btnGoToLines);
			lblTotalPrice = FindViewById<TextView>(Resource.Id.lblTotalPrice);
			autocompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.autocomplete);

			btnGoToLines.Click += btnGoToLines_Click;

			autocompleteTextView.EditorAction += AutocompleteTextView_EditorAction;

			if (Common.OfflineMode)
			{
				lblTotalPrice.Text = "Offline";
				lblTotalPrice.Visibility = ViewStates.Visible;
			}
			else
			{
				// Loading runs on a thread-pool thread because GetDebitorNames blocks on .Result.
				// Null names are dropped before the adapter is filled.
				string[] DEBTOR_NAMES = await System.Threading.Tasks.Task.Run(() => GetDebitorNames());

				var autoCompleteAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, DEBTOR_NAMES.Where(i => i != null).ToArray());
				autocompleteTextView.Adapter = autoCompleteAdapter;
			}
		}

		private void AutocompleteTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			e.Handled = false;

			// Pressing Done on the keyboard acts like the button; other actions stay unhandled so
			// the default behaviour applies.
			if (e.ActionId == Android.Views.InputMethods.ImeAction.Done) {
				btnGoToLines.PerformClick();
				e.Handled = true;
			}
		}

		public override async void OnBackPressed()
		{
			if (!Common.OfflineMode)
            {
				var result = await DCDialog.ShowDialog(Resources.GetText(Resource.String.logOut), Resources.GetText(Resource.String.doYouWanToLogOut), false, false, DCDialog.MessageResult.YES, DCDialog.MessageResult.NO);
				// Choosing NO leaves the user on this screen and still logged in.
				if (result == DCDialog.MessageResult.YES)
				{
					await TorlatecMobile.Initializer.session.LogOut();
					DCDialog.RemoveLastActivity();
					base.OnBackPressed();
				}
			}
			else
			{
				DCDialog.RemoveLastActivity();
				base.OnBackPressed();
			}
		}
		
		private async void btnGoToLines_Click(object sender, EventArgs e)
		{

			// Only a fully empty box is rejected. Whitespace goes on to the name check or, when
			// offline, becomes the debtor name.
			if(autocompleteTextView.Text == string.Empty)
            {
				await DCDialog.ShowDialog(Resources.GetText(Resource.String.noDebtorSelected), Resources.GetText(Resource.String.pleaseSelectADebtor), false, false, DCDialog.MessageResult.OK, DCDialog.MessageResult.NONE);
				return;
            }

			if (Common.OfflineMode)
            {
				var offlineDebtor = new DebtorClient();
				offlineDebtor.Name = autocompleteTextView.Text;
				Common.SelectedDebtor = offlineDebtor;
				StartActivity(typeof(ScanLoop));
			}
			else
            {
				// Matching is by exact name. The first debtor with that name is selected.
				if (Array.Exists(Common.Debitors, i => i.Name == autocompleteTextView.Text))
				{
					Common.SelectedDebtor = Common.Debitors.First(i => i.Name == autocompleteTextView.Text);
					StartActivity(typeof(ScanLoop));
				}
				else
					await DCDialog.ShowDialog(Resources.GetText(Resource.String.warning), string.Format(Resources.GetText(Resource.String.customerNotFound), autocompleteTextView.Text), false, false, DCDialog.MessageResult.OK, DCDialog.MessageResult.NONE);
			}
			
		}

		private string[] GetDebitorNames()
		{
			
			// Also stores the full debtor array in Common.Debitors, which btnGoToLines_Click
			// searches later.
			Common.Debitors = Common.CApi.Query<DebtorClient>().Result; //Henter kunder
			return Common.Debitors.Select(i => i.Name).ToArray();
			
		}
	}
}
