/*
 * Fills a list view with orders, one listview_sale_item row each, showing the order number, its
 * number type and the debtor name. Orders arrive one at a time through Add.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace Stregkodescanner.Adapters
{
    class OrderAdapter : BaseAdapter
    {
        private Context context;
        private List<OrderItem> orders = new List<OrderItem>();

        public OrderAdapter(Context context)
        {
            this.context = context;
        }

        public override int Count
        {
            get { return orders.Count(); }
        }

        /// <summary>
        /// Appends to the end. No change notification is raised here.
        /// </summary>
        public void Add(OrderItem orderItem)
        {
            orders.Add(orderItem);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return orders[position];
        }

        /// <summary>
        /// Every row reports id 0, so the ids do not distinguish rows.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if(view == null)
            {
                LayoutInflater li = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                // A new row is inflated only when no recycled one is given. Either way, all three
                // text views are overwritten below.
                view = li.Inflate(Resource.Layout.listview_sale_item, null);
            }

            var number = view.FindViewById<TextView>(Resource.Id.tvItemNumber);
            var numType = view.FindViewById<TextView>(Resource.Id.tvNumberType);
            var name = view.FindViewById<TextView>(Resource.Id.tvName);

            number.Text = orders[position].Number.ToString();
            numType.Text = orders[position].NumberType;
            name.Text = orders[position].DebtorName;
            return view;
        }
    }
}
