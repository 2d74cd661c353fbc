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

        public string Text
        {
            get => text;
            set => text = value ?? string.Empty;
        }

        public IKeyListener KeyListener { get; set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        internal bool HasEditorAction => EditorAction != null;

        internal void PerformEditorAction(ImeAction action)
        {
            EditorAction?.Invoke(this, new EditorActionEventArgs(true, action));
        }

        public class EditorActionEventArgs : EventArgs
        {
            internal EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }
        }
    }

    public class Button : TextView
    {
    }

    public class EditText : TextView
    {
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
        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        BaseAdapter adapter;
        readonly List<View> rows = new List<View>();
        bool dirty;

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

        /// <summary>
        /// With no adapter this throws, and a negative position goes to the adapter, whereas
        /// Android answers null in both cases.
        /// </summary>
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
                        // Every adapter position gets a row view here, whereas Android builds
                        // views only for the rows on screen.
                        for (int i = 0; i < count; i++)
                        {
                            var row = adapter.GetView(i, i < rows.Count ? rows[i] : null, this);
                            row.parent = this;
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
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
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
        public TwoLineListItem()
        {
            // The two text views get only names and no numeric ids, so FindViewById with the
            // framework text1 or text2 id finds nothing here, unlike Android.
            Text1 = new TextView { idName = "text1" };
            Text2 = new TextView { idName = "text2" };
            AddView(Text1);
            AddView(Text2);
        }

        public TextView Text1 { get; }

        public TextView Text2 { get; }
    }

    public class Toolbar : ViewGroup, IActionBarView
    {
        public string Subtitle { get; set; }

        public IMenu Menu { get; } = new Android.Views.Menu();
    }
}
