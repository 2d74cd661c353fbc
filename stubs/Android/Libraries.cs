// Stand-in for the Android host: Xamarin.Essentials, ZXing.Mobile (the camera), AndroidSwipeLayout and
// AndroidViewAnimations, as far as the app calls them.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None = 1,
        Internet = 4,
    }

    public static class Connectivity
    {
        // Set by the device ("net on|off").
        internal static NetworkAccess access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => access;
    }

    public static class Platform
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace ZXing.Mobile
{
    // The camera scanner. Scan opens the camera over the current activity; the task ends with the barcode the
    // device user presents (its Text), or null when the user goes back. The activity resumes afterwards.
    public class MobileBarcodeScanner
    {
        public static void Initialize(Application app)
        {
        }

        public string TopText { get; set; }

        public Task<ZXing.Result> Scan() => Host.OpenCamera(this);
    }
}

namespace AndroidSwipeLayout
{
    public class SwipeLayout : ViewGroup
    {
        public event EventHandler<OpenedEventArgs> Opened;

        // The user swipes the row open.
        internal void Open()
        {
            Opened?.Invoke(this, new OpenedEventArgs(this));
        }

        public class OpenedEventArgs : EventArgs
        {
            internal OpenedEventArgs(SwipeLayout layout)
            {
                Layout = layout;
            }

            public SwipeLayout Layout { get; }
        }
    }
}

namespace AndroidSwipeLayout.Adapters
{
    public abstract class BaseSwipeAdapter : BaseAdapter
    {
        public abstract int GetSwipeLayoutResourceId(int position);

        public abstract View GenerateView(int position, ViewGroup parent);

        public abstract void FillValues(int position, View convertView);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? GenerateView(position, parent);
            FillValues(position, view);
            return view;
        }

        // Swipes the row closed; an open row is not kept here, so there is nothing to close.
        public void CloseItem(int position)
        {
        }
    }
}

namespace AndroidViewAnimations
{
    public enum Techniques
    {
        Tada,
    }

    public static class YoYo
    {
        public static AnimationComposer With(Techniques technique) => new AnimationComposer();

        public sealed class AnimationComposer
        {
            public AnimationComposer Duration(long duration) => this;

            public AnimationComposer Delay(long delay) => this;

            public void PlayOn(View target)
            {
            }
        }
    }
}
