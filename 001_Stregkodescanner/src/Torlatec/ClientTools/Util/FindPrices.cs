using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.System;

namespace Torlatec.ClientTools.Util
{
    /// <summary>
    /// Prices order and journal lines for one order's debtor or creditor. A line gets the item's
    /// prices (sales price 1 for sales, purchase price for purchases, cost price); with
    /// UseCustomerPrices and a loaded price list, the best matching price-list line then sets the
    /// price and discounts. Matching is by item, else discount group, else item group, within the
    /// line's valid dates and up to the line quantity (the largest quantity break wins).
    /// </summary>
    public class FindPrices
    {
        readonly DCOrder order;
        readonly CrudAPI api;
        InvPriceListLine[] priceLines;

        public bool UseCustomerPrices;

        public FindPrices(DCOrder order, CrudAPI api)
        {
            this.order = order;
            this.api = api;
        }

        bool IsPurchase { get { return order is CreditorOrder; } }

        /// <summary>
        /// Loads the lines of the order's price list, or of its account's price list when the order
        /// names none. Without a price list nothing is loaded and the item prices apply.
        /// </summary>
        public async Task loadPriceList()
        {
            var priceListName = order._PriceList;
            if (priceListName == null && order._DCAccount != null)
            {
                var accountWhere = new List<PropValuePair> { PropValuePair.GenereteWhereElements("Account", order._DCAccount, CompareOperator.Equal) };
                if (IsPurchase)
                    priceListName = (await api.Query<CreditorClient>(accountWhere)).FirstOrDefault()?._PriceList;
                else
                    priceListName = (await api.Query<DebtorClient>(accountWhere)).FirstOrDefault()?._PriceList;
            }
            if (priceListName == null)
                return;

            var where = new List<PropValuePair> { PropValuePair.GenereteWhereElements("Name", priceListName, CompareOperator.Equal) };
            InvPriceList priceList;
            if (IsPurchase)
                priceList = (await api.Query<CreditorPriceListClient>(where)).FirstOrDefault();
            else
                priceList = (await api.Query<DebtorPriceListClient>(where)).FirstOrDefault();
            if (priceList == null)
                return;

            var loaded = await priceList.LoadPrices(api);
            priceLines = loaded?.ToArray<InvPriceListLine>();
        }

        public void SetPriceFromItem(DCOrderLine line, InvItem item)
        {
            if (item == null)
                return;

            line._CostPrice = item._CostPrice;
            line._Price = IsPurchase ? (item._PurchasePrice != 0 ? item._PurchasePrice : item._CostPrice) : item._SalesPrice1;

            var match = FindLine(item, line._Qty, line._Date);
            if (match != null)
            {
                if (match._Price != 0)
                    line._Price = match._Price;
                line._DiscountPct = match._Pct;
                line._Discount = match._Discount;
            }
        }

        public void SetPriceFromItem(PrJournalLine line, InvItem item)
        {
            if (item == null)
                return;

            line._CostPrice = item._CostPrice;
            line._SalesPrice = item._SalesPrice1;

            var match = FindLine(item, line._Qty, line._Date);
            if (match != null)
            {
                var price = match._Price != 0 ? match._Price : line._SalesPrice;
                line._SalesPrice = Math.Round((price - match._Discount) * (100d - match._Pct) / 100d, 2);
            }
        }

        /// <summary>
        /// Prices a purchase line from its item, found by number or EAN; the line takes the item's
        /// number. A line that is not new keeps a price already on it.
        /// </summary>
        public async Task GetCustomerPrice(CreditorOrderLineClient line, bool IsNewLine)
        {
            if (!IsNewLine && line._Price != 0)
                return;

            var where = new List<PropValuePair> { PropValuePair.GenereteWhereElements("Item", line._Item, CompareOperator.Equal), PropValuePair.GenereteWhereElements("EAN", line._Item, CompareOperator.Equal) };
            where.Last().Nodetype = SelectType.Or;
            var item = (await api.Query<InvItemClient>(where)).FirstOrDefault();
            line._Item = item?._Item ?? line._Item;

            SetPriceFromItem(line, item);
        }

        InvPriceListLine FindLine(InvItem item, double qty, DateTime date)
        {
            if (!UseCustomerPrices || priceLines == null)
                return null;

            if (date == DateTime.MinValue)
                date = DateTime.Today;
            qty = Math.Abs(qty);

            var valid = priceLines.Where(p => p._Variant1 == null
                && (p._ValidFrom == DateTime.MinValue || p._ValidFrom <= date)
                && (p._ValidTo == DateTime.MinValue || p._ValidTo >= date)
                && p._Qty <= qty).ToArray();

            var found = valid.Where(p => p._Item != null && p._Item == item._Item);
            if (!found.Any() && item._DiscountGroup != null)
                found = valid.Where(p => p._Item == null && p._DiscountGroup == item._DiscountGroup);
            if (!found.Any() && item._Group != null)
                found = valid.Where(p => p._Item == null && p._DiscountGroup == null && p._ItemGroup == item._Group);

            return found.OrderByDescending(p => p._Qty).FirstOrDefault();
        }
    }
}
