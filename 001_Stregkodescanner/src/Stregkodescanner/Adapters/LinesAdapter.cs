/*
 * Backs a swipeable list of product lines that show product number, name and amount, with a remove
 * button revealed by swiping. GenerateView builds a row and attaches its remove and open handlers
 * once. FillValues rebinds the row and stores its current position in Tag. The remove handler
 * reads that Tag, so it removes whichever line the row was last bound to, then raises OnRemove
 * with that position.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidSwipeLayout.Adapters;
using AndroidSwipeLayout;
using AndroidViewAnimations;
using System;

namespace Stregkodescanner.Adapters
{
    public class RemoveEventArgs : EventArgs
    {
        public int Position { get; set; }
    }

    internal class LinesAdapter : BaseSwipeAdapter
    {
        private readonly Activity _context;
        public event EventHandler<RemoveEventArgs> OnRemove;

        private List<LineItem> _lines = new List<LineItem>();

        /// <summary>
        /// A supplied list is kept by reference, so additions and removals here also change the
        /// caller's list.
        /// </summary>
        public LinesAdapter(Activity activity, List<LineItem> existingItems = null)
        {
            _context = activity;
            if (existingItems != null)
                _lines = existingItems;
        }

        public override int GetSwipeLayoutResourceId(int position)
        {
            return Resource.Id.swipe;
        }

        /// <summary>
        /// Returns null, so lines are read through GetLineItem or the indexer instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public LineItem GetLineItem(int position)
        {
            return _lines[position];
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void RemoveView(int position)
        {
            _lines.RemoveAt(position);
            NotifyDataSetChanged();
        }

        public LineItem this[int position]
        {
            get
            {
                return _lines[position];
            }
        }

        public override int Count
        {
            get
            {
                return _lines.Count;
            }
        }

        public void Add(LineItem item)
        {
            _lines.Add(item);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns the live backing list.
        /// </summary>
        public List<LineItem> GetAllLines()
        {
            return _lines;
        }

        public override View GenerateView(int position, ViewGroup parent)
        {
            var view = LayoutInflater.From(_context).Inflate(Resource.Layout.listview_sale_newitem, null);
            var swipeLayout = view.FindViewById<SwipeLayout>(GetSwipeLayoutResourceId(position));

            //getting reference to button removeBtn to handle removal of list_item after button click event
            var removeBtn = swipeLayout.FindViewById(Resource.Id.removeBtn);
            // Example: with three lines, tapping remove on a row whose Tag is 1 drops the second
            // line and leaves two. It then reports Position 1 and closes swipe item 1.
            removeBtn.Click += (object sender, System.EventArgs e) => {
                var pos = (int)view.Tag;
                _lines.RemoveAt(pos);
                NotifyDataSetChanged();
                RemoveEventArgs a = new RemoveEventArgs();
                a.Position = pos;
                OnRemove(this, a);
                CloseItem(pos);
            };

            swipeLayout.Opened += (object sender, SwipeLayout.OpenedEventArgs e) =>
            {
                // Each time a row is swiped open, the Tada animation plays on its trash icon,
                // starting after 100 ms and lasting 500 ms.
                YoYo.With(Techniques.Tada)
                    .Duration(500)
                    .Delay(100)
                    .PlayOn(e.Layout.FindViewById(Resource.Id.TrashIcon));
            };
            return view;
        }

        public override void FillValues(int position, View convertView)
        {
            // The remove handler reads this position back, so it has to be set on every bind.
            convertView.Tag = position;
            TextView num = convertView.FindViewById<TextView>(Resource.Id.num_product);
            TextView name = convertView.FindViewById<TextView>(Resource.Id.name_product);
            TextView qty = convertView.FindViewById<TextView>(Resource.Id.qty_product);

            num.Text = _lines[position].ProductNo;
            name.Text = _lines[position].Name;
            qty.Text = _lines[position].Amount.ToString();
        }
    }
}
