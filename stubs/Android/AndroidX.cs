// Stand-in for the Android host: the AndroidX members the app calls.
using Android.App;
using Android.Content;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            actionBar = toolbar;
            InvalidateOptionsMenu();
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup, IActionBarView
    {
        public string Subtitle { get; set; }

        public IMenu Menu { get; } = new Android.Views.Menu();
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Always false in this stub; Android returns true when the user has denied the permission
        /// before and can still be asked.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;

        // The device grants every permission; the answer arrives later, like after the permission dialog.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var granted = new Android.Content.PM.Permission[permissions.Length];
            Host.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, granted));
        }
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Get("default");
    }
}
