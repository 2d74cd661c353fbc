/*
 * Holds the app's shared static state and helpers: the API handle, offline flag, mode strings,
 * last scan result, loaded debtors and the chosen debtor, which activities read and write
 * directly. Login and logout go through TorlatecMobile.Initializer.session, and the Employee
 * property looks up the employee record for the current session user via CApi. Settings are stored
 * as strings and booleans in Android's default shared preferences. InitScan must run before
 * StartScan, because it creates the scanner overlay that StartScan uses. The class also builds an
 * HTML list from an email template asset and reads the device's Wi-Fi MAC address and hostname.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;

namespace Stregkodescanner
{
	class Common
	{
		public static Torlatec.Common.ErrorCodes LoginStatus = Torlatec.Common.ErrorCodes.Succes;
        public static ZenmeTor.System.CrudAPI CApi;
        public static bool OfflineMode = false;
		public static string OrderMode = "new";
		public static string Mode = "order";
		/// <summary>
		/// Last scanned code; HardwareScanFragment writes it here when Enter is pressed.
		/// </summary>
		public static string ScanResult = string.Empty;
		/// <summary>
		/// Filled by CustomerSelection, which loads debtors only when not in offline mode; null
		/// until then.
		/// </summary>
		public static Torlatec.ClientTools.DataModel.DebtorClient[] Debitors = null;
		public static Torlatec.ClientTools.DataModel.DebtorClient SelectedDebtor;
        const Torlatec.Common.User.LoginType AppType = Torlatec.Common.User.LoginType.StregkodescannerApp;
        static Guid TorlatecAppId = new Guid("00000000-0000-0000-0000-000000000000");

		static ScanOverlay scanner = null;

		static Torlatec.ClientTools.DataModel.EmployeeClient employee;
		public static Torlatec.ClientTools.DataModel.EmployeeClient Employee
		{
			get
			{
				// The employee is cached per login and queried again when nothing is cached or the
				// cached record belongs to another login id, so switching users refreshes it.
				// Query(...).Result blocks the calling thread until the server answers. If no
				// employee matches, null is cached and the next access queries again.
				if (employee == null || (employee != null && employee.UserLoginId != CApi.session.User._LoginId))
				{
					employee = CApi.Query<Torlatec.ClientTools.DataModel.EmployeeClient>().Result.FirstOrDefault(i => i.UserLoginId == CApi.session.User._LoginId);
				}
				return employee;
			}
		}


		/// <summary>
		/// Returns NoInternetConnection before any network call, and UserOrPasswordIsWrong
		/// without calling the server when either field is null or empty.
		/// </summary>
		public static async Task<Torlatec.Common.ErrorCodes> Login(string username, string password)
        {
			if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
				return Torlatec.Common.ErrorCodes.NoInternetConnection;

			// Every branch below overwrites this initial value, so Succes comes back only when
			// LoginAsync itself reports it.
			Torlatec.Common.ErrorCodes err = Torlatec.Common.ErrorCodes.Succes;
			if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
			{
				try
				{
					err = await TorlatecMobile.Initializer.session.LoginAsync(username, password, AppType, TorlatecAppId);
				}
				catch (Exception ex)
				{
					// Exceptions are shown to the user, and the caller then receives Exception.
					await LanreNor.AndroidTools.DCDialog.ShowDialog(Android.App.Application.Context.Resources.GetText(Resource.String.warning), ex.Message);
					err = Torlatec.Common.ErrorCodes.Exception;
				}
			}
			else
				err = Torlatec.Common.ErrorCodes.UserOrPasswordIsWrong;

			return err;
		}
		public static void Logout()
		{
			TorlatecMobile.Initializer.session.LogOut();
		}

		public static void SaveSetting(string name, string value)
		{
			// Apply updates the in-memory preferences at once and writes them to disk in the
			// background.
			var prefs = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			var editor = prefs.Edit();
			editor.PutString(name, value);
			editor.Apply();
		}

		public static string GetSetting(string name)
		{
			var prefs = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			return prefs.GetString(name, null);
		}

		public static string GetSetting(string name, string defaultValue)
		{
			var prefs = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			return prefs.GetString(name, defaultValue);
		}

		/// <summary>
		/// A default must be passed, because .Value on a null bool? throws
		/// InvalidOperationException; the parameter's null default cannot be used as it stands.
		/// </summary>
		public static bool GetSetting(string name, bool? defaultValue = null)
		{
			var prefs = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			return prefs.GetBoolean(name, defaultValue.Value);
		}

		public static void DeleteSetting(string name)
		{
			var prefs = AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			var editor = prefs.Edit();
			editor.Remove(name);
			editor.Apply();
		}
		static int REQUEST_CAMERA = 1;
		/// <summary>
		/// Camera permission is requested with code REQUEST_CAMERA in both branches, and the answer
		/// arrives later in the activity's permission callback. The call does not wait for that
		/// answer, so the scanner is initialized and created whether or not permission is granted.
		/// </summary>
		public static void InitScan(Android.App.Application app, Android.App.Activity activity)
		{
			if (AndroidX.Core.App.ActivityCompat.ShouldShowRequestPermissionRationale(activity, Android.Manifest.Permission.Camera))
			{
				var requiredPermissions = new[] { Android.Manifest.Permission.Camera };
				AndroidX.Core.App.ActivityCompat.RequestPermissions(activity, requiredPermissions, REQUEST_CAMERA);
			}
			else
			{
				// Camera permission has not been granted yet. Request it directly.
				AndroidX.Core.App.ActivityCompat.RequestPermissions(activity, new[] { Android.Manifest.Permission.Camera }, REQUEST_CAMERA);
			}


			ZXing.Mobile.MobileBarcodeScanner.Initialize(app);
			scanner = new ScanOverlay();
		}

		/// <summary>
		/// Throws NullReferenceException if InitScan has not yet created scanner.
		/// </summary>
		public static async Task StartScan(Android.Content.Context context, bool showScanLocationLabel = false)
		{
			await scanner.ScanAsync(context, showScanLocationLabel);
		}

		public static string GenerateHTML(System.Collections.Generic.List<LineItem> list)
		{
			var streamReader = new System.IO.StreamReader(Android.App.Application.Context.Assets.Open("email.html"));
			var htmlString = streamReader.ReadToEnd();

			var html = new HtmlAgilityPack.HtmlDocument();
			html.LoadHtml(htmlString);

			// The first element with class "rows" is the row template, and the element with id
			// "list" receives the rows; both must exist in email.html.
			var templateNode = html.DocumentNode.SelectSingleNode("//*[@class=\"rows\"]");
			var parentNode = html.DocumentNode.SelectSingleNode("//*[@id=\"list\"]");

			foreach (var obj in list)
			{
				// Each row is a copy of the template with "ProductNo - Amount" appended; for
				// example, product 4711 with amount 3 gives "4711 - 3". The template is removed
				// afterwards, so an empty list produces an empty container.
				var row = templateNode.Clone();
				row.AppendChild(html.CreateTextNode(obj.ProductNo + " - " + obj.Amount.ToString()));
				parentNode.AppendChild(row);
			}
			templateNode.Remove();

			return html.DocumentNode.OuterHtml;
		}

		public static string GetMacAddress()
        {
			var macAdr = "";
			System.Net.NetworkInformation.NetworkInterface[] networkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
			foreach(var networkInterface in networkInterfaces)
            {
				// Only interfaces whose name contains "wlan", in any case, are considered. The
				// first one with a usable address is used, and an empty string is returned if none
				// has one.
				if (!networkInterface.Name.ToLower().Contains("wlan"))
				{
					continue;
				}

				var macAdress = networkInterface.GetPhysicalAddress();
				var addressBytes = macAdress.GetAddressBytes();
				if (addressBytes == null)
				{
					continue;
				}
					
				var macAdressString = BitConverter.ToString(addressBytes);
				if (string.IsNullOrWhiteSpace(macAdressString))
				{
					continue;
				}
					
				// BitConverter produces uppercase hex pairs joined by '-'. For example, bytes 0A
				// 1B 2C become "0A-1B-2C", which this line turns into "0A:1B:2C".
				macAdr = macAdressString.Trim().ToUpper().Replace("-", ":");
				break;
			}
			return macAdr;
		} 

		public static string GetHostname()
        {
			// Reads the "net.hostname" system property by calling Build.getString(String) through
			// reflection. Accessible is set before Invoke so the call is allowed even if the
			// method is not public, and the null target works because the method is static.
			Java.Lang.Class buildClass = Java.Lang.Class.ForName("android.os.Build");
			Java.Lang.Reflect.Method declaredMethod = buildClass
				.GetDeclaredMethod("getString", new Java.Lang.Class[] {
									Java.Lang.Class.FromType(typeof(Java.Lang.String))});
			declaredMethod.Accessible = true;

			var value = declaredMethod.Invoke(null, new Java.Lang.Object[] { "net.hostname" });
			return value.ToString();
		}
	}
}
