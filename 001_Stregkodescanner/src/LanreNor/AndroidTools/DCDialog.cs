/*
 * Shows an Android alert dialog on the most recently registered activity and returns a task that
 * completes with the result tied to the button the user pressed. Callers keep a static list of
 * activities current with AddActivity, RemoveLastActivity and ClearActivities, so at least one
 * activity must be added before ShowDialog runs. The dialog is built on the calling thread, but
 * showing it is posted to the main looper.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Stregkodescanner;

namespace LanreNor.AndroidTools
{
    public class DCDialog
    {
        /// <summary>
        /// Handler tied to the main looper, created on first use and then reused for every posted
        /// action.
        /// </summary>
        static Handler s_handler;

        /// <summary>
        /// Shows a dialog on current activity with a specified:
        /// Title, Message, and Buttons
        /// </summary>
        public static Task<MessageResult> ShowDialog(string Title, string Message, bool SetCancelable = false, bool SetInverseBackgroundForced = false, MessageResult PositiveButton = MessageResult.OK, MessageResult NegativeButton = MessageResult.NONE, MessageResult NeutralButton = MessageResult.NONE, int IconAttribute = Android.Resource.Attribute.AlertDialogIcon)
        {
            // Button clicks complete this source with SetResult, while cancel uses TrySetResult,
            // so cancel does not throw if a result is already set.
            var tcs = new TaskCompletionSource<MessageResult>();

            // The dialog attaches to the last added activity; an empty list throws here.
            AlertDialog.Builder dialog = new AlertDialog.Builder(GetLastActivity());
            dialog.SetIconAttribute(IconAttribute);

            dialog.SetTitle(Title);
            dialog.SetMessage(Message);

            dialog.SetInverseBackgroundForced(SetInverseBackgroundForced);
            dialog.SetCancelable(SetCancelable);
            // A button left at NONE gets an empty label instead of a lookup of the text "NONE".
            dialog.SetPositiveButton(PositiveButton != MessageResult.NONE ? Localization.GetString(PositiveButton.ToString()) : string.Empty, (senderAlert, args) =>
            {
                tcs.SetResult(PositiveButton);
            });

            dialog.SetNegativeButton(NegativeButton != MessageResult.NONE ? Localization.GetString(NegativeButton.ToString()) : string.Empty, (e, f) =>
            {
                tcs.SetResult(NegativeButton);
            });

            dialog.SetNeutralButton(NeutralButton != MessageResult.NONE ? Localization.GetString(NeutralButton.ToString()) : string.Empty, (e, f) =>
            {
                tcs.SetResult(NeutralButton);
            });

            BeginInvokeOnMainThread(() =>
            {
                AlertDialog shown = dialog.Show();
                // A cancel, possible only when SetCancelable is true, completes the task with
                // NONE.
                shown.CancelEvent += (s, e) => tcs.TrySetResult(MessageResult.NONE);
            });

            return tcs.Task;
        }

        static private void BeginInvokeOnMainThread(Action action)
        {

            // A new handler is made only when none exists or the cached one is not on the main
            // looper.
            if (s_handler == null || s_handler.Looper != Looper.MainLooper)
            {
                s_handler = new Handler(Looper.MainLooper);
            }
            s_handler.Post(action);


        }

        static List<Activity> ActivityStack = new List<Activity>();

        public static Activity GetLastActivity()
        {
            // With an empty list the index is -1, which throws ArgumentOutOfRangeException.
            return ActivityStack[ActivityStack.Count - 1];
        }

        public static void AddActivity(Activity activity)
        {
            ActivityStack.Add(activity);
        }

        public static void RemoveLastActivity()
        {
            // Removes the newest entry; an empty list throws, as in GetLastActivity.
            ActivityStack.RemoveAt(ActivityStack.Count - 1);
        }

        public static void ClearActivities()
        {
            ActivityStack.Clear();
        }

        /// <summary>
        /// NONE marks an absent button in ShowDialog.
        /// </summary>
        public enum MessageResult
        {
            /// <summary>
            /// Zero value, so it is also the default of the enum.
            /// </summary>
            NONE = 0,
            OK = 1,
            CANCEL = 2,
            ABORT = 3,
            RETRY = 4,
            IGNORE = 5,
            YES = 6,
            NO = 7
        }
    }
}
