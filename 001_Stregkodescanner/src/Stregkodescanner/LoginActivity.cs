using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using LanreNor.AndroidTools;
using Torlatec.Common;
using ZenmeTor.System;

namespace Stregkodescanner
{
    /// <summary>
    /// The start screen: log in, pick a company, then go on by the "Mode" setting. The offline
    /// entry starts the order flow without logging in, whatever the Mode. Back on the screen that
    /// follows logs out and returns here.
    /// </summary>
    [Activity(Label = "Stregkodescanner", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class LoginActivity : Activity
    {
        EditText edtUsername;
        EditText edtPassword;
        ListView companyList;
        Button btnStart;
        Button btnOrders;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.loginTitle);
            SetContentView(Resource.Layout.activity_login);

            // Dialogs are shown on the last added activity, Common.Login's included, so this
            // screen is added before anything else happens.
            DCDialog.AddActivity(this);
            TorlatecMobile.Initializer.InitSession();

            edtUsername = FindViewById<EditText>(Resource.Id.edtUsername);
            edtPassword = FindViewById<EditText>(Resource.Id.edtPassword);
            companyList = FindViewById<ListView>(Resource.Id.companyList);
            btnStart = FindViewById<Button>(Resource.Id.btnStart);
            btnOrders = FindViewById<Button>(Resource.Id.btnOrders);

            FindViewById<Button>(Resource.Id.btnLogin).Click += btnLogin_Click;
            FindViewById<Button>(Resource.Id.btnOffline).Click += btnOffline_Click;
            FindViewById<Button>(Resource.Id.btnSettings).Click += (sender, e) => StartActivity(typeof(SettingsActivity));
            companyList.ItemClick += CompanyList_ItemClick;
            btnStart.Click += (sender, e) => StartMode();
            btnOrders.Click += (sender, e) => StartActivity(typeof(OrderSelection));
        }

        /// <summary>
        /// Coming back after a logout, the company choice is hidden until the next login.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (TorlatecMobile.Initializer.session == null || !TorlatecMobile.Initializer.session.LoggedIn)
            {
                SetTitle(Resource.String.loginTitle);
                companyList.Visibility = ViewStates.Gone;
                btnStart.Visibility = ViewStates.Gone;
                btnOrders.Visibility = ViewStates.Gone;
            }
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            Common.OfflineMode = false;

            var loginResult = await Common.Login(edtUsername.Text, edtPassword.Text);
            if (loginResult != ErrorCodes.Succes)
            {
                await DCDialog.ShowDialog(Resources.GetText(Resource.String.loginFailed_Title), string.Format(Resources.GetText(Resource.String.loginFailed_Message), loginResult));
                return;
            }
            edtPassword.Text = string.Empty;

            await TorlatecMobile.Initializer.SetupCompanies();
            var companies = TorlatecMobile.Initializer.Companies ?? new Torlatec.DataModel.Company[0];

            companyList.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, companies.Select(i => i.Name).ToArray());
            companyList.Visibility = ViewStates.Visible;
            SetTitle(Resource.String.selectCompany);
        }

        /// <summary>
        /// The company is opened through the session (CrudAPI accepts no other company object),
        /// and its id is saved for the screens that open it again.
        /// </summary>
        private async void CompanyList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var company = TorlatecMobile.Initializer.Companies[e.Position];
            Common.SaveSetting("SelectedCompanyId", company.CompanyId.ToString());

            await TorlatecMobile.Initializer.SetCompany(company.CompanyId);
            Common.CApi = new CrudAPI(TorlatecMobile.Initializer.session, TorlatecMobile.Initializer.CurrentCompany);

            Title = TorlatecMobile.Initializer.CurrentCompany.Name;
            btnStart.Visibility = ViewStates.Visible;
            // Existing orders are only scanned into in order mode.
            btnOrders.Visibility = Common.GetSetting("Mode", "order") == "order" ? ViewStates.Visible : ViewStates.Gone;
        }

        private void btnOffline_Click(object sender, EventArgs e)
        {
            Common.OfflineMode = true;
            Common.OrderMode = "new";
            StartActivity(typeof(CustomerSelection));
        }

        void StartMode()
        {
            switch (Common.GetSetting("Mode", "order"))
            {
                case "inventoryCount":
                    StartActivity(typeof(InventoryJournalSelection));
                    break;
                case "project":
                    StartActivity(typeof(ProjectSelection));
                    break;
                default:
                    Common.OrderMode = "new";
                    StartActivity(typeof(CustomerSelection));
                    break;
            }
        }
    }
}
