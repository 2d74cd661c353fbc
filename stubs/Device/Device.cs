// The device the app runs on: starts the app's MainLauncher activity on the Android stand-in, carries out
// the user's commands and renders the screen. Used by the console program and, in-process, by tests:
//   var device = new Device();  device.Start();  string screen = device.Run("tap btnGoToLines");
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidSwipeLayout;
using Xamarin.Essentials;

namespace AndroidDevice
{
    public sealed class Device
    {
        const string Help =
            "show | tap <id> [row] | type <id> <text…> | key <id> <Enter|Back> | pick <id> <row> | menu <id> | " +
            "press <button> | scan <barcode> | back | net <on|off> | wait [ms] | quit";

        readonly Assembly app;
        readonly DeviceSynchronizationContext context = new DeviceSynchronizationContext();
        int intentsShown;

        // How long the app must stay idle before the screen is printed, and how long a command may take.
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(50);
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        public bool Quit { get; private set; }

        public Device()
        {
            app = Assembly.Load(new AssemblyName("Stregkodescanner"));
            Host.Reset();
            ResourceTable.Register(app);
            Host.MainContext = context;
            context.Crash = Host.ReportCrash;
            Watch.Start();
        }

        // Starts the app like tapping its icon (its activity marked [Activity(MainLauncher = true)]); returns the first screen.
        public string Start()
        {
            return Execute(() =>
            {
                var launcher = app.GetTypes().FirstOrDefault(t => typeof(Android.App.Activity).IsAssignableFrom(t)
                    && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher == null)
                    return "no activity with [Activity(MainLauncher = true)] in the app";
                Host.StartActivity(new Intent(Host.App, launcher));
                return null;
            }, Quiet);
        }

        // Carries out one command line; returns the screen printed after it.
        public string Run(string line)
        {
            var words = (line ?? string.Empty).Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : "show";
            string arg = words.Length > 1 ? words[1] : null;
            string rest = words.Length > 2 ? words[2] : null;
            string tail = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;

            switch (command)
            {
                case "show":
                    return Execute(() => null, Quiet);
                case "tap":
                    return Execute(() => Tap(arg, rest), Quiet);
                case "type":
                    return Execute(() => TypeText(arg, (line.Trim().Split(' ', 3).ElementAtOrDefault(2)) ?? string.Empty), Quiet);
                case "key":
                    return Execute(() => Key(arg, rest), Quiet);
                case "pick":
                    return Execute(() => Pick(arg, rest), Quiet);
                case "menu":
                    return Execute(() => ChooseMenu(arg), Quiet);
                case "press":
                    return Execute(() => Press(tail), Quiet);
                case "scan":
                    return Execute(() => Scan(arg), Quiet);
                case "back":
                    return Execute(Back, Quiet);
                case "net":
                    return Execute(() => Net(arg), Quiet);
                case "wait":
                    var quiet = TimeSpan.FromMilliseconds(int.TryParse(arg, out var ms) ? ms : 1000);
                    return Execute(() => null, quiet, TimeSpan.FromSeconds(60) + quiet);
                case "quit":
                    Quit = true;
                    return "bye\n";
                default:
                    return "? commands: " + Help + "\n";
            }
        }

        // Runs a command as app code runs on the main thread, waits until the app is idle, prints the screen.
        string Execute(Func<string> command, TimeSpan quiet, TimeSpan? timeout = null)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                string message = null;
                try
                {
                    Host.RunMain(() => message = command());
                }
                catch (Exception ex)
                {
                    // An exception the command lets escape is only recorded, and the app keeps
                    // running; on Android an uncaught exception on the main thread ends the app's
                    // process.
                    Host.ReportCrash(ex);
                }
                bool idle = WaitIdle(quiet, timeout ?? Timeout);
                if (!idle)
                {
                    // Lets a failed fire-and-forget task show itself.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                if (CreateOptionsMenu())
                    idle = WaitIdle(quiet, timeout ?? Timeout);
                return Screen.Render(message, idle, ref intentsShown);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        bool WaitIdle(TimeSpan quiet, TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            TimeSpan? idleSince = null;
            while (clock.Elapsed < timeout)
            {
                if (IsIdle())
                {
                    idleSince ??= clock.Elapsed;
                    if (clock.Elapsed - idleSince.Value >= quiet)
                        return true;
                }
                else
                    idleSince = null;
                Thread.Sleep(5);
            }
            return false;
        }

        // Nothing posted is waiting, no request is on the wire, no progress dialog is on top, and every async
        // void method still running waits for the user (a dialog, a fragment or the camera is open).
        bool IsIdle()
        {
            if (context.Pending > 0 || Watch.Requests > 0)
                return false;
            lock (Host.Sync)
            {
                var top = Host.Top;
                if (top != null && top.windows.LastOrDefault() is ProgressDialog)
                    return false;
                bool awaitingUser = Host.Camera != null || (top != null && top.windows.Count > 0);
                return context.Operations == 0 || awaitingUser;
            }
        }

        // Android builds the options menu when the activity is first shown and after its action bar changes.
        bool CreateOptionsMenu()
        {
            var top = Host.Top;
            if (top == null || top.menuCreated)
                return false;
            top.menuCreated = true;
            var menu = (Android.Views.Menu)top.actionBar?.Menu ?? new Android.Views.Menu();
            menu.items.Clear();
            try
            {
                top.OnCreateOptionsMenu(menu);
            }
            catch (Exception ex)
            {
                Host.ReportCrash(ex);
            }
            top.optionsMenu = menu;
            return true;
        }

        // The views the user can reach now: the open dialog fragment's, else the activity's.
        View Surface(out string refusal)
        {
            refusal = null;
            var top = Host.Top;
            if (top == null)
            {
                refusal = "the app is closed";
                return null;
            }
            if (Host.Camera != null)
            {
                refusal = "the camera is open: scan <barcode> or back";
                return null;
            }
            Dialog window;
            lock (Host.Sync)
                window = top.windows.LastOrDefault();
            if (window is ProgressDialog)
                refusal = "busy: a progress dialog is open";
            else if (window is AlertDialog)
                refusal = "a dialog is open: press one of its buttons";
            else if (window != null)
                return window.content;
            else
                return top.content;
            return null;
        }

        View Find(string id, string row, out string refusal)
        {
            var surface = Surface(out refusal);
            if (surface == null)
                return null;
            if (id == null)
            {
                refusal = "which view? (its id name)";
                return null;
            }
            var matches = new List<(View view, int row)>();
            Collect(surface, id, -1, matches);
            if (row != null)
            {
                if (!int.TryParse(row, out var r))
                {
                    refusal = "row must be a number";
                    return null;
                }
                matches = matches.Where(m => m.row == r).ToList();
            }
            if (matches.Count == 0)
            {
                refusal = $"no view '{id}'" + (row != null ? $" in row {row}" : "") + " on this screen";
                return null;
            }
            return matches.OrderBy(m => m.row >= 0).First().view;
        }

        static void Collect(View view, string id, int row, List<(View, int)> matches)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            if (view.idName == id)
                matches.Add((view, row));
            if (view is ListView list)
            {
                var rows = list.Rows;
                for (int i = 0; i < rows.Count; i++)
                    Collect(rows[i], id, i, matches);
            }
            else
                foreach (var child in view.Children)
                    Collect(child, id, row, matches);
        }

        string Tap(string id, string row)
        {
            var view = Find(id, row, out var refusal);
            if (view == null)
                return refusal;
            // A view in a swipe row is reached by swiping the row open first.
            for (var parent = view.parent; parent != null; parent = parent.parent)
                if (parent is SwipeLayout swipe)
                {
                    swipe.Open();
                    break;
                }
            if (!view.HasClick)
                return $"'{id}' does nothing when tapped";
            view.PerformClick();
            return null;
        }

        string TypeText(string id, string text)
        {
            var view = Find(id, null, out var refusal);
            if (view == null)
                return refusal;
            if (view is not EditText edit)
                return $"'{id}' is not a text field";
            edit.Type(text);
            if (edit is AutoCompleteTextView auto)
                auto.dropDownDismissed = false;
            return null;
        }

        string Key(string id, string name)
        {
            if (!Enum.TryParse<Keycode>(name, true, out var code))
                return "key must be Enter or Back";
            var view = Find(id, null, out var refusal);
            if (view == null)
                return refusal;
            if (view.DispatchKey(code))
                return null;
            // Not kept by a key handler: Enter is the keyboard's Done action, Back goes to the window.
            if (code == Keycode.Enter && view is TextView text && text.HasEditorAction)
                text.PerformEditorAction(ImeAction.Done);
            else if (code == Keycode.Back)
                return BackToWindow(false);
            return null;
        }

        string Pick(string id, string row)
        {
            if (!int.TryParse(row, out var position))
                return "pick <id> <row>";
            var view = Find(id, null, out var refusal);
            if (view == null)
                return refusal;
            if (view is AutoCompleteTextView auto)
            {
                var suggestions = auto.Suggestions();
                if (position < 0 || position >= suggestions.Count)
                    return $"'{id}' has no suggestion {position}";
                auto.Text = suggestions[position];
                auto.dropDownDismissed = true;
                return null;
            }
            if (view is not ListView list)
                return $"'{id}' is not a list";
            if (position < 0 || position >= list.Rows.Count)
                return $"'{id}' has no row {position}";
            list.PerformItemClick(position);
            return null;
        }

        string ChooseMenu(string id)
        {
            Surface(out var refusal);
            if (refusal != null)
                return refusal;
            var top = Host.Top;
            if (top.windows.Count > 0)
                return "close the open window first";
            CreateOptionsMenu();
            var item = top.optionsMenu?.items.FirstOrDefault(i => i.idName == id);
            if (item == null)
                return $"no menu item '{id}'";
            if (!item.enabled)
                return $"menu item '{id}' is disabled";
            top.OnOptionsItemSelected(item);
            return null;
        }

        string Press(string name)
        {
            var top = Host.Top;
            AlertDialog dialog;
            lock (Host.Sync)
                dialog = top?.windows.LastOrDefault() as AlertDialog;
            if (dialog == null || dialog is ProgressDialog)
                return "no dialog with buttons is open";
            if (Host.Camera != null)
                return "the camera is open: scan <barcode> or back";
            var buttons = dialog.buttons.Where(b => b != null).ToList();
            string localized = null;
            try { localized = ResourceTable.String(name ?? string.Empty); } catch (Resources.NotFoundException) { }
            var button = buttons.FirstOrDefault(b => string.Equals(b.text, name, StringComparison.CurrentCultureIgnoreCase))
                ?? buttons.FirstOrDefault(b => localized != null && b.text == localized)
                ?? (name?.ToLowerInvariant() switch
                {
                    "positive" => dialog.buttons[0],
                    "negative" => dialog.buttons[1],
                    "neutral" => dialog.buttons[2],
                    _ => null,
                });
            if (button == null)
                return $"the dialog has no button '{name}' (buttons: {string.Join(", ", buttons.Select(b => b.text))})";
            dialog.Press(button);
            return null;
        }

        string Scan(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
                return "scan <barcode>";
            if (Host.Camera != null)
            {
                // Every camera scan reaches the app as a CODE_128 result whose raw bytes are the
                // text's UTF-8 encoding and which has no result points; a real ZXing scan reports
                // the format and raw bytes it actually decoded.
                Host.CloseCamera(new ZXing.Result(barcode, Encoding.UTF8.GetBytes(barcode), null, ZXing.BarcodeFormat.CODE_128));
                ResumeAfterCamera();
                return null;
            }
            // A hardware scanner types the code into the focused field and ends with Enter.
            var top = Host.Top;
            Dialog window;
            lock (Host.Sync)
                window = top?.windows.LastOrDefault();
            var field = FirstEditText(window?.content);
            if (field == null)
                return "nothing is scanning (no camera open, no scan field focused)";
            field.Type(barcode);
            if (!field.DispatchKey(Keycode.Enter) && field.HasEditorAction)
                field.PerformEditorAction(ImeAction.Done);
            return null;
        }

        static EditText FirstEditText(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return null;
            if (view is EditText edit)
                return edit;
            foreach (var child in view.Children)
            {
                var found = FirstEditText(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        // When the camera closes, the scan result reaches the app first; then the activity under it resumes.
        void ResumeAfterCamera()
        {
            WaitIdle(Quiet, Timeout);
            var top = Host.Top;
            if (top != null && Host.Camera == null)
                top.OnResume();
        }

        string Back()
        {
            if (Host.Top == null)
                return "the app is closed";
            if (Host.Camera != null)
            {
                Host.CloseCamera(null);
                ResumeAfterCamera();
                return null;
            }
            return BackToWindow(true);
        }

        // The back key: to the top window (its focused field first), else the activity.
        string BackToWindow(bool toFocusedField)
        {
            var top = Host.Top;
            if (top == null)
                return "the app is closed";
            Dialog window;
            lock (Host.Sync)
                window = top.windows.LastOrDefault();
            if (window == null)
            {
                top.OnBackPressed();
                return null;
            }
            if (toFocusedField && FirstEditText(window.content) is EditText field && field.DispatchKey(Keycode.Back))
                return null;
            if (!window.cancelable)
                return "the window cannot be cancelled";
            if (window.fragment != null)
                window.fragment.Dismiss();
            else
                window.Cancel();
            return null;
        }

        string Net(string state)
        {
            if (state != "on" && state != "off")
                return "net <on|off>";
            // The command sets the network state directly; Xamarin.Essentials gives the app no
            // setter, because its Connectivity.NetworkAccess reports the device's actual
            // connection.
            Connectivity.access = state == "on" ? NetworkAccess.Internet : NetworkAccess.None;
            return "internet " + state;
        }

        // Counts HTTP requests on the wire (HttpClient's activities), so waiting covers server round trips.
        static class Watch
        {
            static int requests;
            static ActivityListener listener;

            internal static int Requests => Volatile.Read(ref requests);

            internal static void Start()
            {
                lock (typeof(Watch))
                {
                    if (listener != null)
                        return;
                    listener = new ActivityListener
                    {
                        ShouldListenTo = source => source.Name == "System.Net.Http",
                        Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                        ActivityStarted = _ => Interlocked.Increment(ref requests),
                        ActivityStopped = _ => Interlocked.Decrement(ref requests),
                    };
                    ActivitySource.AddActivityListener(listener);
                    TaskScheduler.UnobservedTaskException += (_, e) => Host.ReportCrash(e.Exception.InnerExceptions.Count == 1 ? e.Exception.InnerException : e.Exception);
                }
            }
        }
    }
}
