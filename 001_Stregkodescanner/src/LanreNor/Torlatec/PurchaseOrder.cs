/*
 * Builds a creditor order: CreateHeader inserts a new header at once, while Load and Exists pick
 * up an existing one by account or order number. One of these must come before AddLine, which
 * needs the FindPrices instance that LookupPrices builds from the current header and fills by
 * loading its price list. AddLine prices each line, stamps the custom user fields on it and keeps
 * it in memory until Complete inserts all lines in one call. The header and the insert results are
 * shared between these calls, and every API task is waited on synchronously.
 */
using ZenmeTor.DebtorCreditor;
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.ClientTools.DataModel;
using Torlatec.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torlatec.ClientTools.Util;

namespace LanreNor.Torlatec
{
    public class PurchaseOrder
    {
        CrudAPI CApi;
        FindPrices PriceLookup;

        CreditorOrderClient orderHeader;

        /// <summary>
        /// Reads the number of the header held, whether created, loaded or found by Exists.
        /// </summary>
        public int OrderNo { get { return orderHeader.OrderNumber; } }
        /// <summary>
        /// Holds the header only when CreateHeader built it; Complete uses an empty list to tell
        /// that the header was loaded, not created.
        /// </summary>
        List<CreditorOrderClient> orders = new List<CreditorOrderClient>();
        /// <summary>
        /// Filled by AddLine and inserted in one call by Complete.
        /// </summary>
        List<CreditorOrderLineClient> orderLines = new List<CreditorOrderLineClient>();

        public ErrorCodes orderInsertResult;
        public ErrorCodes linesInsertResult;

        /// <summary>
        /// Applied as user fields to every line added after they are set; unlike SalesOrder's line
        /// fields, the list is not cleared after each line.
        /// </summary>
        public List<KeyValuePair<string, string>> CustomFields = new List<KeyValuePair<string, string>>();

        public PurchaseOrder(CrudAPI api)
        {
            CApi = api;
        }

        /* Initialize the order with a new masterId */
        public void CreateHeader(CreditorClient creditor, string account)
        {
            // The creditor's price list is copied onto the header so that LookupPrices loads the
            // right list.
            orderHeader = new CreditorOrderClient()
            {
                Account = account,
                Lines = orderLines,
                PriceList = creditor.PriceList
            };

            orderHeader.SetMaster(creditor);
            LookupPrices();
            orders.Add(orderHeader);

            // The header is inserted here, not in Complete; the stored result is checked again
            // there.
            orderInsertResult = CApi.Insert(orders).Result;
        }

        /* Load a existing order based on the account (for appending lines) */
        public void Load(CreditorClient creditor)
        {
            if (orderHeader == null)
            {
                // Only the first order found for the account is taken; if none exists, orderHeader
                // stays null and the next line throws NullReferenceException.
                LoadHeader(nameof(CreditorOrderClient.Account), creditor.Account);
            }

            // The creditor's current price list replaces the loaded order's before prices are
            // loaded.
            orderHeader.PriceList = creditor.PriceList;
            LookupPrices();
        }

        /* Load a existing order based on the order number (for appending lines) */
        public void Load(string orderNo)
        {
            if (orderHeader == null)
            {
                // The order number string is passed as the query value for the OrderNumber field.
                LoadHeader(nameof(CreditorOrderClient.OrderNumber), orderNo);
            }

            LookupPrices();
        }

        public bool Exists(string creditorNo)
        {
            // Replaces any header already held with the first order for this creditor, or with
            // null; a following Load keeps this header and only refreshes prices.
            LoadHeader(nameof(CreditorOrderClient.Account), creditorNo);
            if (orderHeader != null)
                return true;
            else
                return false;
        }

        public void AddLine(string item, int quantity)
        {
            // PriceLookup is set only by LookupPrices, so AddLine must come after CreateHeader or
            // a Load.
            if (PriceLookup == null)
            {
                throw new Exception(
                    "The prices haven't been looked up. This is only possible if you haven't created an or loaded a order header before adding a line.");
            }

            var orderLine = new CreditorOrderLineClient
            {
                Item = item,
                Qty = quantity,
                OrderNumber = orderHeader.OrderNumber,
                Date = DateTime.Now
            };

            orderLine.SetMaster(orderHeader);
            orderLine._Storage = StorageRegister.Warehouse;


            var task = Task.Run(async () =>
            {
                // Fills the line's price from the loaded price list; the wait blocks until it is
                // done.
                await PriceLookup.GetCustomerPrice(orderLine, true);
            });
            task.Wait();


            foreach (var val in CustomFields)
            {
                orderLine.SetUserField(val.Key, val.Value);
            }

            orderLines.Add(orderLine);
        }

        /*
         * Complete the order on the API.
         */
        public ErrorCodes Complete()
        {
            // A loaded header needs no insert, so only a created header's insert result counts
            // here.
            if (orders.Count == 0)
                orderInsertResult = ErrorCodes.Succeeded;
            // All lines go in one insert after the header already exists on the server.
            linesInsertResult = CApi.Insert(orderLines).Result;

            // Any other combination returns EmptyTransactionNotAllowed, and the separate codes
            // stay readable in the public fields.
            if (orderInsertResult == ErrorCodes.Succeeded && linesInsertResult == ErrorCodes.Succeeded)
            {
                return ErrorCodes.Succeeded;
            }
            else
            {
                return ErrorCodes.EmptyTransactionNotAllowed;
            }
        }

        /*---- Internals ----*/

        void LookupPrices()
        {
            // A new FindPrices is built each time, tied to the current orderHeader with customer
            // prices enabled.
            PriceLookup = new FindPrices(orderHeader, CApi);
            PriceLookup.UseCustomerPrices = true;
            var task = Task.Run(async () =>
            {
                await PriceLookup.loadPriceList();
            });

            task.Wait();
        }

        void LoadHeader(string field, string value)
        {
            var where = new List<PropValuePair>();
            where.Add(PropValuePair.GenereteWhereElements(field, value));

            // Takes the first match or null; unlike SalesOrder, no copy of the header is kept.
            orderHeader = CApi.Query<CreditorOrderClient>(where).Result.FirstOrDefault();
        }
    }
}
