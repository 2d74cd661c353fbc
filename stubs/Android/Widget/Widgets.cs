// Stand-in for the Android host: widgets as plain objects. A ListView keeps one row view per adapter
// position (GetView with the row's previous view, like recycling), rebuilt after NotifyDataSetChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        internal string hint;
        string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get => text;
            set => text = value ?? string.Empty;
        }

        public IKeyListener KeyListener { get; set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        internal bool HasEditorAction => EditorAction != null;

        internal bool PerformEditorAction(ImeAction action)
        {
            var e = new EditorActionEventArgs(true, action, null);
            EditorAction?.Invoke(this, e);
            return EditorAction != null && e.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        // Typing: a digits key listener drops the characters it does not accept.
        internal void Type(string typed)
        {
            if (KeyListener is DigitsKeyListener digits)
            {
                var accepted = digits.GetAcceptedChars();
                typed = new string(typed.Where(c => accepted.Contains(c)).ToArray());
            }
            Text = typed;
        }
    }

    public class AutoCompleteTextView : EditText
    {
        internal bool dropDownDismissed;

        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public BaseAdapter Adapter { get; set; }

        // The suggestions shown for the typed text (from 2 characters, any word starting with it).
        internal List<string> Suggestions()
        {
            var result = new List<string>();
            if (Adapter == null || dropDownDismissed || Text.Length < 2)
                return result;
            for (int i = 0; i < Adapter.Count; i++)
            {
                var item = Adapter.GetItem(i)?.ToString() ?? string.Empty;
                if (item.StartsWith(Text, StringComparison.CurrentCultureIgnoreCase)
                    || item.Split(' ').Any(w => w.StartsWith(Text, StringComparison.CurrentCultureIgnoreCase)))
                    result.Add(item);
            }
            return result;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        BaseAdapter adapter;
        readonly List<View> rows = new List<View>();
        bool dirty;

        public ListView(Context context) : base(context)
        {
        }

        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                    adapter.changed -= OnChanged;
                adapter = value;
                if (adapter != null)
                    adapter.changed += OnChanged;
                lock (rows)
                {
                    rows.Clear();
                    dirty = true;
                }
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public Java.Lang.Object GetItemAtPosition(int position) => adapter.GetItem(position);

        void OnChanged()
        {
            lock (rows)
                dirty = true;
        }

        internal IReadOnlyList<View> Rows
        {
            get
            {
                lock (rows)
                {
                    if (dirty)
                    {
                        dirty = false;
                        int count = adapter?.Count ?? 0;
                        for (int i = 0; i < count; i++)
                        {
                            var row = adapter.GetView(i, i < rows.Count ? rows[i] : null, this);
                            row.Parent = this;
                            if (i < rows.Count)
                                rows[i] = row;
                            else
                                rows.Add(row);
                        }
                        if (rows.Count > count)
                            rows.RemoveRange(count, rows.Count - count);
                    }
                    return rows.ToArray();
                }
            }
        }

        internal override IEnumerable<View> Children => Rows;

        internal void PerformItemClick(int position)
        {
            var view = Rows[position];
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, adapter.GetItemId(position)));
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event Action changed;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged()
        {
            changed?.Invoke();
        }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly IList objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            this.context = context;
            resource = textViewResourceId;
            this.objects = objects;
        }

        public override int Count => objects.Count;

        public override Java.Lang.Object GetItem(int position) => objects[position] as Java.Lang.Object ?? new Java.Lang.Object { value = objects[position] };

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = (TextView)(convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false));
            view.Text = objects[position]?.ToString();
            return view;
        }
    }

    public class TwoLineListItem : ViewGroup
    {
        public TwoLineListItem(Context context) : base(context)
        {
            Text1 = new TextView(context) { idName = "text1" };
            Text2 = new TextView(context) { idName = "text2" };
            AddView(Text1);
            AddView(Text2);
        }

        public TextView Text1 { get; }

        public TextView Text2 { get; }
    }

    public class Toolbar : ViewGroup, IActionBarView
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public string Subtitle { get; set; }

        public IMenu Menu { get; } = new Android.Views.Menu();
    }
}
