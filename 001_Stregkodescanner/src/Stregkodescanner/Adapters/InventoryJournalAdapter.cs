/*
 * Feeds a list view with inventory journals, each shown as a two-line row with the name on top and
 * the number below. Items are appended through Add and read back by position.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace Stregkodescanner.Adapters
{
    class InventoryJournalAdapter : BaseAdapter
    {
        private Context context;
        /// <summary>
        /// Starts empty and grows only through Add.
        /// </summary>
        private List<InventoryJournalItem> journals = new List<InventoryJournalItem>();
        public InventoryJournalAdapter(Context context)
        {
            this.context = context;
        }

        public override int Count
        {
            get { return journals.Count(); }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return journals[position];
        }
        /// <summary>
        /// Appends to the end without raising a change notification.
        /// </summary>
        public void Add(InventoryJournalItem orderItem)
        {
            journals.Add(orderItem);
        }
        public override long GetItemId(int position)
        {
            return 0;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                LayoutInflater li = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                // A row is inflated only when no recycled one is passed in. The casts below assume
                // that any recycled row came from this same layout.
                view = (TwoLineListItem)li.Inflate(Android.Resource.Layout.SimpleListItem2, null);
            }

            var tv1 = ((TwoLineListItem)view).Text1;
            var tv2 = ((TwoLineListItem)view).Text2;

            tv1.Text = journals[position].Name;
            tv2.Text = journals[position].Number;
            return view;
        }
    }
}
