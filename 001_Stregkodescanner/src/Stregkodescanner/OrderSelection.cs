/*
 * Shows every sales order with its account and debtor name. A picked order's number goes to
 * ScanLoop with OrderMode set to "select", where LoginActivity's start button sets "new" for a
 * fresh order.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Stregkodescanner.Adapters;
using Torlatec.ClientTools.DataModel;

namespace Stregkodescanner
{
    /// <summary>
    /// Lists the sales orders; a pick scans more lines into that order.
    /// </summary>
    [Activity(Label = "Ordrer")]
    public class OrderSelection : Activity
    {
        ListView orderList;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.selectOrder);
            SetContentView(Resource.Layout.order_selection_layout);

            orderList = FindViewById<ListView>(Resource.Id.orderList);
            orderList.ItemClick += OrderList_ItemClick;

            // Both queries are unfiltered and awaited after the click handler is attached. The
            // list has no adapter, and so no rows to click, until both have returned.
            var orders = await Common.CApi.Query<DebtorOrderClient>();
            var debtors = await Common.CApi.Query<DebtorClient>();

            var ordersAdapter = new OrderAdapter(this);
            // Debtor names are matched by account with a linear search over all debtors for each
            // order; an order whose account matches no debtor gets a null DebtorName.
            foreach (var order in orders)
                ordersAdapter.Add(new OrderItem { Number = order.OrderNumber, NumberType = order.Account, DebtorName = debtors.FirstOrDefault(i => i.Account == order.Account)?.Name });

            orderList.Adapter = ordersAdapter;
        }

        private void OrderList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var selectedOrder = (OrderItem)orderList.GetItemAtPosition(e.Position);

            Common.OrderMode = "select";
            var scanLoopActivity = new Intent(this, typeof(ScanLoop));
            // ScanLoop reads the number with GetIntExtra, so it is put as an int.
            scanLoopActivity.PutExtra("OrderNumber", selectedOrder.Number);
            StartActivity(scanLoopActivity);
        }
    }
}
