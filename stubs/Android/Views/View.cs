// Stand-in for the Android host: views as plain objects (id, text, visibility, click and key events).
using System;
using System.Collections.Generic;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8,
    }

    public enum Keycode
    {
        Back = 4,
        Enter = 66,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 4,
    }

    public class KeyEvent : Java.Lang.Object
    {
        internal KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    public class Window : Java.Lang.Object
    {
        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }

    public class WindowManagerBadTokenException : InvalidOperationException
    {
        public WindowManagerBadTokenException(string message) : base(message)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        internal int id;
        internal string idName;
        internal ViewGroup parent;

        public ViewStates Visibility { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public event EventHandler Click;

        public event EventHandler<KeyEventArgs> KeyPress;

        internal bool HasClick => Click != null;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        // A key on this view: the KeyPress handlers see it first; true when one of them kept it handled.
        internal bool DispatchKey(Keycode code)
        {
            if (KeyPress == null)
                return false;
            // Only a down event is delivered, whereas Android sends a down event and then an up
            // event to the same listener.
            var e = new KeyEventArgs(true, code, new KeyEvent(KeyEventActions.Down, code));
            KeyPress(this, e);
            return e.Handled;
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id != 0 && this.id == id ? this : null;

        internal virtual IEnumerable<View> Children => Array.Empty<View>();

        public class KeyEventArgs : EventArgs
        {
            internal KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            public bool Handled { get; set; }

            public Keycode KeyCode { get; }

            public KeyEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> children = new List<View>();

        internal void AddView(View child)
        {
            // A child that already has a parent is accepted here and stays listed in its old group
            // too, whereas Android throws IllegalStateException in that case.
            child.parent = this;
            children.Add(child);
        }

        internal override View FindViewTraversal(int id)
        {
            var self = base.FindViewTraversal(id);
            if (self != null)
                return self;
            foreach (var child in Children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal override IEnumerable<View> Children => children.ToArray();
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6,
    }
}
