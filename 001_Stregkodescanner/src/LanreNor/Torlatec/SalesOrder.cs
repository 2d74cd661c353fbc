/*
 * Builds a debtor order in memory and writes it to the server in Complete. CreateHeader starts a
 * new header, while Load finds an existing one by account or order number, keeps a clone of it in
 * orders and reads its notes. AddLine resolves each item by number or EAN, prices it through the
 * FindPrices that LookupPrices loads, and applies pending custom line fields. Complete copies
 * HeaderParameters onto the header by reflection, inserts or updates it, gives every line its
 * order number and inserts the lines. orders[0] is the header that gets written: the same object
 * as orderHeader for a created order, and a clone for a loaded one.
 */
using ZenmeTor.DebtorCreditor;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using Torlatec.DataModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Torlatec.ClientTools.Util;

namespace LanreNor.Torlatec
{
    public class SalesOrder
    {
        CrudAPI CApi;
        FindPrices PriceLookup;

        DebtorOrderClient orderHeader;
        public ErrorCodes orderInsertResult;
        public ErrorCodes linesInsertResult;
        public ErrorCodes notesInsertResult;

        /// <summary>
        /// Read from orderHeader, so edits made to the clone in orders do not show here.
        /// </summary>
        public Currencies Currency { get { return orderHeader._Currency; } }
        /// <summary>
        /// Reads orders[0], so it throws ArgumentOutOfRangeException before CreateHeader or Load
        /// has added a header.
        /// </summary>
        public int OrderNo { get { return orders[0].OrderNumber; } }
        public string Debtor { get { return orders[0].Debtor?.Name; } }

        List<DebtorOrderClient> orders = new List<DebtorOrderClient>();
        List<DebtorOrderLineClient> orderLines = new List<DebtorOrderLineClient>();
        List<UserNotesClient> orderLinesNotes = new List<UserNotesClient>();
        string additionalCommentLines = string.Empty;


        /// <summary>
        /// Applied to the next line added and then cleared, so the fields must be set again before
        /// each AddLine.
        /// </summary>
        public List<KeyValuePair<string, string>> CustomLineFields = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Keys must be DebtorOrderClient property names; the values are converted to each
        /// property's type in Complete.
        /// </summary>
        public Dictionary<string, object> HeaderParameters = new Dictionary<string, object>();

        public SalesOrder(CrudAPI api)
        {
            CApi = api;
        }

        /* Initialize the order with a new masterId */
        public void CreateHeader(DebtorClient debtor, string account, string comment=null)
        {
            Localization.SetLocalizationStrings(null);

            orderHeader = new DebtorOrderClient()
            {
                Account = account,
                Lines = orderLines,
                PriceList = debtor.PriceList,
                Remark = comment ?? string.Empty
            };

            // Set before the checks below, so AddLine can still price lines when the debtor has no
            // price list; LookupPrices replaces it with a loaded instance.
            PriceLookup = new FindPrices(orderHeader, CApi);
            if (orderHeader.PriceList != null)
                LookupPrices();
            else if (debtor.PriceList != null)
            {
                orderHeader.PriceList = debtor.PriceList;
                LookupPrices();
            }

            // The company entity is the header's master, while each line uses the header as its
            // master.
            orderHeader.SetMaster(CApi.CompanyEntity);
            orders.Add(orderHeader);
        }

        /* Load a existing order based on the account (for appending lines) */
        public void Load(DebtorClient debtor, string commentToAppend=null)
        {
            if (orderHeader == null)
            {
                // Takes the first existing order for the account; the clone and remark steps below
                // depend on one being found.
                LoadHeader(nameof(DCOrder._DCAccount), debtor.Account);
            }

            // The remark is edited on the clone in orders, which is the object Complete writes,
            // and a CRLF is added even when commentToAppend is null.
            orders[0].Remark += commentToAppend + "\r\n";

            // previous order have pricelist dictates thie solsbehaviour next order
            if (orderHeader.PriceList != null)
                LookupPrices();
            else if (debtor.PriceList != null)
            {
                orderHeader.PriceList = debtor.PriceList;
                LookupPrices();
            }
            // load notes, so it can be added to serialized object.
            LoadNotes();
        }

        /* Load a existing order based on the order number (for appending lines) */
        public void Load(string orderNo)
        {
            if (orderHeader == null)
            {
                LoadHeader(nameof(DCOrder._OrderNumber), orderNo);
            }
            if (orderHeader.PriceList != null)
                LookupPrices();

            LoadNotes();
        }

        public void AddLine(DateTime date, string item, double quantity, string note = null)
        {
            var orderLine = new DebtorOrderLineClient()
            {
                Item = item,
                Qty = quantity
            };

            if (note != null)
            {
                orderLine.Note = note;
            }

            orderLine.SetMaster(orderHeader);
            orderLine._Storage = StorageRegister.Warehouse;

            // Covers loaded orders where neither the header nor the debtor had a price list, which
            // leave PriceLookup null.
            if (PriceLookup == null)
                LookupPrices();

            var where = new List<PropValuePair>
            {
                PropValuePair.GenereteWhereElements("_Item", item),
                PropValuePair.GenereteWhereElements("_EAN", item)
            };
            where.Last().Nodetype = SelectType.Or;
            // Matches item number or EAN like the project journal; the first hit gives the line its
            // item number and its price.
            var invItem = CApi.Query<InvItemClient>(where).Result.FirstOrDefault();
            // Falls back to the input text when no item matches, e.g. an unknown EAN stays on the
            // line as its item.
            orderLine.Item = invItem?.Item ?? item;

            PriceLookup.SetPriceFromItem(orderLine, invItem);

            foreach (var val in CustomLineFields)
            {
                orderLine.SetUserField(val.Key, val.Value);
            }
            CustomLineFields.Clear();

            orderLine.Date = date;

            orderLines.Add(orderLine);
        }

        public void RemoveLine(string item)
        {
            // Single throws when no line, or more than one line, has that item, so duplicate lines
            // have to be removed with RemoveAt.
            orderLines.Remove(orderLines.Single(i => i.Item == item));
        }

        /*
         * Removes a single line based on the position in the cloned lines list
         * NOTE: in order to actually delete the line(s) entered, you still have to complete().
         */
        public void RemoveAt(int position)
        {
            orderLines.RemoveAt(position);
        }

        /*
         * Complete the order on the API.
         */
        public ErrorCodes Complete(bool isUpdate=false)
        {
            if (HeaderParameters.Count > 0)
            {
                foreach (var param in HeaderParameters)
                {
                    // GetProperty returns null for a key that names no public property, and the
                    // next line then throws.
                    var prop = typeof(DebtorOrderClient).GetProperty(param.Key);
                    // ChangeType targets the underlying type of a nullable property, e.g. the
                    // string "5" for an int? property becomes 5.
                    prop.SetValue(orders[0], Convert.ChangeType(param.Value, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
                }
            }

            // Inserts a new order; an update instead passes the header read from the server and
            // the edited clone in orders[0].
            if(!isUpdate)
                orderInsertResult = CApi.Insert(orders).Result;
            else
            {
                if (additionalCommentLines.Length > 0)
                    orders[0].Remark = orderHeader?.ToString() + additionalCommentLines;
                orderInsertResult = CApi.Update(orderHeader, orders[0]).Result;
            }
            
            // Runs after the header is written, so every line, old or new, joins the inserted or
            // updated order.
            foreach (var line in orderLines)
                line._OrderNumber = orders[0]._OrderNumber;

            linesInsertResult = CApi.Insert(orderLines).Result;

            // notesInsertResult must also be Succeeded for the whole order to succeed.
            if (orderInsertResult == ErrorCodes.Succeeded && linesInsertResult == ErrorCodes.Succeeded && notesInsertResult == ErrorCodes.Succeeded)
            {
                return ErrorCodes.Succeeded;
            } else
            {
                return ErrorCodes.EmptyTransactionNotAllowed;
            }
        }

        /*---- Internals ----*/

        void LoadNotes()
        {
            // Each note is copied into a new object that keeps only text, creation time and user
            // name.
            orderLinesNotes = CApi.Query<UserNotesClient>(orderHeader)
                .Result
                .Select(i => new UserNotesClient { Text = i.Text, Created = i.Created, _UserName = i._UserName })
                .ToList();
        }

        void LookupPrices()
        {
            PriceLookup = new FindPrices(orderHeader, CApi);
            PriceLookup.UseCustomerPrices = true;
            // The price list is loaded before any line is priced.
            System.Threading.Tasks.Task.Run(() => PriceLookup.loadPriceList()).Wait();
        }
        void LoadHeader(string field, string value)
        {
            var where = new List<PropValuePair>();
            where.Add(PropValuePair.GenereteWhereElements(field, value));

            orderHeader = CApi.Query<DebtorOrderClient>(where).Result.FirstOrDefault();

            // The clone becomes orders[0], so remark and header parameter edits land on the copy
            // while orderHeader keeps the values read for Update.
            orders.Add((DebtorOrderClient)StreamingManager.Clone(orderHeader));
        }

        public double TotalPrice {
            get
            {
                double totalSum = 0;
                foreach (var line in orderLines)
                {
                    // Adds each line's Total; an order with no lines gives 0.
                    totalSum += line.Total;
                }

                return totalSum;
            }
        }

        public double TotalCost
        {
            get
            {
                double totalCost = 0;
                foreach (var line in orderLines)
                {
                    // Adds the line cost total, unlike Project.TotalCost, which multiplies unit
                    // cost by quantity.
                    totalCost += line._CostPriceLine;
                }

                return totalCost;
            }
        }
    }
}
