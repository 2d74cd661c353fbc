// Prints what the device shows: the top activity's title and subtitle, its views with an id (text fields and
// labels with their text, lists with numbered rows), its options menu, any open dialog or fragment, the
// camera, intents handed to other apps, and exceptions the app did not catch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
    static class Screen
    {
        internal static string Render(string message, bool idle, ref int intentsShown)
        {
            var sb = new StringBuilder();
            if (message != null)
                sb.Append("? ").AppendLine(message);
            lock (Host.Sync)
            {
                foreach (var ex in Host.Crashes)
                    sb.Append("!! ").Append(ex.GetType().Name).Append(": ").Append(ex.Message).Append(Where(ex)).AppendLine();
                Host.Crashes.Clear();
            }
            if (!idle)
                sb.AppendLine("(still busy)");

            var top = Host.Top;
            if (top == null)
                sb.AppendLine("== (no activity: the app is closed) ==");
            else
            {
                var subtitle = (top.actionBar ?? FindToolbar(top.content))?.Subtitle;
                sb.Append("== ").Append(top.Title);
                if (!string.IsNullOrEmpty(subtitle))
                    sb.Append(" | ").Append(subtitle);
                sb.AppendLine(" ==");
                Views(sb, top.content, "");

                var items = top.optionsMenu?.items;
                if (items != null && items.Count > 0)
                    sb.Append("menu: ").AppendLine(string.Join(", ", items.Select(i => $"{i.idName} \"{i.title}\"" + (i.enabled ? "" : " (disabled)"))));

                List<Dialog> windows;
                lock (Host.Sync)
                    windows = top.windows.ToList();
                foreach (var window in windows)
                    Window(sb, window);
            }

            var camera = Host.Camera;
            if (camera != null)
            {
                sb.AppendLine("-- camera: waiting for a barcode (scan <barcode>, back to cancel) --");
                if (!string.IsNullOrEmpty(camera.TopText))
                    sb.Append("  ").AppendLine(camera.TopText);
            }

            List<Intent> sent;
            lock (Host.Sync)
                sent = Host.Sent.Skip(intentsShown).ToList();
            intentsShown += sent.Count;
            foreach (var intent in sent)
            {
                sb.Append("-- sent to another app: ").Append(intent.Action).Append(intent.Type != null ? " (" + intent.Type + ")" : "").AppendLine(" --");
                foreach (var extra in intent.extras)
                    sb.Append("  ").Append(extra.Key).Append(": ").AppendLine(Indent(extra.Value is string[] list ? string.Join(", ", list) : extra.Value?.ToString(), "    "));
            }
            return sb.ToString();
        }

        static void Window(StringBuilder sb, Dialog window)
        {
            if (window.fragment != null)
            {
                sb.Append("-- ").Append(window.fragment.GetType().Name).AppendLine(" --");
                Views(sb, window.content, "");
                return;
            }
            var dialog = window as AlertDialog;
            sb.AppendLine(window is ProgressDialog ? "-- progress --" : "-- dialog --");
            if (!string.IsNullOrEmpty(window.title))
                sb.Append("  title: ").AppendLine(window.title);
            if (!string.IsNullOrEmpty(dialog?.message))
                sb.Append("  message: ").AppendLine(Indent(dialog.message, "    "));
            var buttons = dialog?.buttons.Where(b => b != null).Select(b => "[" + b.text + "]").ToList();
            if (buttons != null && buttons.Count > 0)
                sb.Append("  buttons: ").AppendLine(string.Join(" ", buttons));
        }

        static void Views(StringBuilder sb, View view, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            if (view is ListView list)
            {
                var rows = list.Rows;
                sb.Append(indent).Append(view.idName ?? "(list)").Append(" [ListView] ").Append(rows.Count).AppendLine(rows.Count == 1 ? " row" : " rows");
                for (int i = 0; i < rows.Count; i++)
                    sb.Append(indent).Append("  ").Append(i).Append(": ").AppendLine(string.Join(" | ", Texts(rows[i])));
                return;
            }
            if (view is TextView text && view.idName != null)
            {
                sb.Append(indent).Append(view.idName).Append(" [").Append(view.GetType().Name).Append("] \"").Append(Escape(text.Text)).Append('"');
                if (text.Text.Length == 0 && text.hint != null)
                    sb.Append(" (hint: ").Append(text.hint).Append(')');
                sb.AppendLine();
                if (view is AutoCompleteTextView auto)
                {
                    var suggestions = auto.Suggestions();
                    for (int i = 0; i < suggestions.Count; i++)
                        sb.Append(indent).Append("  ~").Append(i).Append(": ").AppendLine(suggestions[i]);
                }
            }
            foreach (var child in view.Children)
                Views(sb, child, indent);
        }

        static IEnumerable<string> Texts(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            if (view is TextView text)
                yield return Escape(text.Text);
            foreach (var child in view.Children)
                foreach (var t in Texts(child))
                    yield return t;
        }

        static IActionBarView FindToolbar(View view)
        {
            if (view == null)
                return null;
            if (view is IActionBarView bar)
                return bar;
            return view.Children.Select(FindToolbar).FirstOrDefault(t => t != null);
        }

        static string Escape(string text) => text.Replace("\r", "").Replace("\n", "\\n");

        static string Indent(string text, string indent) => text == null ? "" : text.Replace("\r", "").TrimEnd('\n').Replace("\n", "\n" + indent);

        // The innermost frame of the app's own code.
        static string Where(Exception ex)
        {
            var frame = new System.Diagnostics.StackTrace(ex, true).GetFrames()
                .FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly.GetName().Name == "Stregkodescanner");
            if (frame == null)
                return "";
            var method = frame.GetMethod();
            var file = frame.GetFileName();
            return $" (at {method.DeclaringType?.Name}.{method.Name}" + (file != null ? $", {System.IO.Path.GetFileName(file)}:{frame.GetFileLineNumber()}" : "") + ")";
        }
    }
}
