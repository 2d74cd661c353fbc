// Stand-in for the Android host: dialogs as plain objects. Show puts the dialog on its activity's window
// list (what the device prints and presses); Dismiss takes it off.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Context owner;
        internal string title;
        internal bool cancelable = true;
        internal View content;
        internal DialogFragment fragment;

        public Dialog(Context context)
        {
            owner = context;
        }

        public Window Window { get; } = new Window();

        internal bool IsShowing { get; private set; }

        public event EventHandler CancelEvent;

        public void SetTitle(string title)
        {
            this.title = title;
        }

        public void SetCancelable(bool flag)
        {
            cancelable = flag;
        }

        public void Show()
        {
            Host.ShowWindow(owner, this);
            IsShowing = true;
        }

        public void Dismiss()
        {
            Host.HideWindow(owner, this);
            IsShowing = false;
            if (fragment != null)
                Host.Later(fragment.DismissedByDialog);
        }

        // Back or a tap outside a cancelable dialog: the cancel handlers run, then the dialog closes.
        internal void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        internal string message;
        internal readonly Button[] buttons = new Button[3];   // positive, negative, neutral

        internal sealed class Button
        {
            internal string text;
            internal EventHandler<DialogClickEventArgs> handler;
        }

        protected AlertDialog(Context context) : base(context)
        {
        }

        public void SetMessage(string message)
        {
            this.message = message;
        }

        // Pressing a button runs its handler and closes the dialog.
        internal void Press(Button button)
        {
            // Closes the dialog before running the handler; Android calls the click listener first
            // and dismisses the dialog after it.
            Dismiss();
            button.handler?.Invoke(this, new DialogClickEventArgs());
        }

        public class Builder
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            /// <summary>
            /// Ignores attrId; Android's builder sets the dialog icon from that theme attribute.
            /// </summary>
            public Builder SetIconAttribute(int attrId) => this;

            public Builder SetTitle(string title)
            {
                dialog.SetTitle(title);
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.message = message;
                return this;
            }

            /// <summary>
            /// Ignores the flag; Android's builder applies it to the dialog background.
            /// </summary>
            public Builder SetInverseBackgroundForced(bool useInverseBackground) => this;

            public Builder SetCancelable(bool cancelable)
            {
                dialog.cancelable = cancelable;
                return this;
            }

            // A button with an empty text is not shown.
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(0, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(1, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(2, text, handler);

            Builder SetButton(int index, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons[index] = string.IsNullOrEmpty(text) ? null : new Button { text = text, handler = handler };
                return this;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }
    }
}
