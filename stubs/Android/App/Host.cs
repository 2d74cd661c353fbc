// Stand-in for the Android host: the state of the device the app runs on (activity stack, open windows,
// the camera, intents sent to other apps, crashes). The device program drives it; the app never sees it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.App
{
    internal static class Host
    {
        internal static readonly object Sync = new object();

        // Where the main looper runs posted work; null runs it at once.
        internal static SynchronizationContext MainContext;

        internal static Application App = new Application();
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<Intent> Sent = new List<Intent>();
        internal static readonly List<Exception> Crashes = new List<Exception>();

        internal static ZXing.Mobile.MobileBarcodeScanner Camera;
        static TaskCompletionSource<ZXing.Result> cameraResult;

        internal static void Reset()
        {
            lock (Sync)
            {
                Activities.Clear();
                Sent.Clear();
                Crashes.Clear();
                Camera = null;
                cameraResult = null;
            }
            App = new Application();
            SharedPreferences.Reset();
            Xamarin.Essentials.Connectivity.access = Xamarin.Essentials.NetworkAccess.Internet;
        }

        internal static Activity Top
        {
            get { lock (Sync) return Activities.LastOrDefault(); }
        }

        internal static void Post(Action action)
        {
            var context = MainContext;
            if (context == null)
                action();
            else
                context.Post(_ => action(), null);
        }

        // What main-thread work now running has put off until it ends, as Android's message queue does.
        [ThreadStatic] static List<Action> later;

        internal static void Later(Action action)
        {
            if (later != null)
                later.Add(action);
            else
                Post(action);
        }

        // Runs a piece of main-thread work (a command, a posted callback), then what it put off.
        internal static void RunMain(Action work)
        {
            var outer = later;
            later = new List<Action>();
            try
            {
                work();
                for (int i = 0; i < later.Count; i++)
                    later[i]();
            }
            finally
            {
                later = outer;
            }
        }

        internal static void ReportCrash(Exception ex)
        {
            lock (Sync)
                Crashes.Add(ex);
        }

        internal static void StartActivity(Intent intent)
        {
            if (intent.component == null)
            {
                // No activity of this app: the intent goes to another app (mail etc.).
                lock (Sync)
                    Sent.Add(intent);
                return;
            }

            var activity = (Activity)Activator.CreateInstance(intent.component);
            activity.Intent = intent;
            lock (Sync)
                Activities.Add(activity);
            activity.OnCreate(null);
            if (!activity.finished && Top == activity)
                activity.OnResume();
        }

        internal static void Finish(Activity activity)
        {
            Activity resumed;
            lock (Sync)
            {
                if (activity.finished)
                    return;
                bool wasTop = Activities.LastOrDefault() == activity;
                activity.finished = true;
                activity.windows.Clear();
                Activities.Remove(activity);
                resumed = wasTop && Camera == null ? Activities.LastOrDefault() : null;
            }
            resumed?.OnResume();
        }

        internal static Task<ZXing.Result> OpenCamera(ZXing.Mobile.MobileBarcodeScanner scanner)
        {
            TaskCompletionSource<ZXing.Result> previous;
            var result = new TaskCompletionSource<ZXing.Result>();
            lock (Sync)
            {
                previous = cameraResult;
                Camera = scanner;
                cameraResult = result;
            }
            previous?.TrySetResult(null);
            return result.Task;
        }

        // The camera closes with a decoded barcode, or null when cancelled (back).
        internal static void CloseCamera(ZXing.Result result)
        {
            TaskCompletionSource<ZXing.Result> pending;
            lock (Sync)
            {
                pending = cameraResult;
                Camera = null;
                cameraResult = null;
            }
            pending?.TrySetResult(result);
        }

        internal static void ShowWindow(Context owner, Dialog dialog)
        {
            var activity = owner as Activity;
            lock (Sync)
            {
                if (activity == null || activity.finished)
                    throw new Android.Views.WindowManagerBadTokenException("Unable to add window -- token is not valid; is your activity running?");
                if (!activity.windows.Contains(dialog))
                    activity.windows.Add(dialog);
            }
        }

        internal static void HideWindow(Context owner, Dialog dialog)
        {
            lock (Sync)
                (owner as Activity)?.windows.Remove(dialog);
        }
    }
}
