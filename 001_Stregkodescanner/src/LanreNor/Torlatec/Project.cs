/*
 * Builds a project journal on the client and saves it through the shared CrudAPI. CreateJournal
 * starts a new header or Load reads an existing one, and AddLine collects lines in memory.
 * Complete inserts the header and then the lines. AddLine finds each item by item number or EAN,
 * takes the current employee from the cached Employee property, and prices the line from the
 * customer price list of the project's debtor account. The insert results stay in public fields
 * after Complete, which folds them into Succeeded or EmptyTransactionNotAllowed, and every API
 * task is waited on so each call runs synchronously.
 */
using ZenmeTor.System;
using Torlatec.Common;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using Torlatec.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.ClientTools.Util;

namespace LanreNor.Torlatec
{
    public class Project
    {
        CrudAPI CApi;

        /// <summary>
        /// Null until a header is created or loaded, and also null when Load found no journal with
        /// that name.
        /// </summary>
        public string projectName { get { return journalHeader?.Journal; } }

        ProjectJournalClient journalHeader;
        List<ProjectJournalLineClient> lines = new List<ProjectJournalLineClient>();
        /// <summary>
        /// Both results start as EmptyTransactionNotAllowed, so a journal that was never completed
        /// does not read as successful; LoadHeader and Complete overwrite them.
        /// </summary>
        public ErrorCodes linesInsertResult = ErrorCodes.EmptyTransactionNotAllowed;
        public ErrorCodes journalInsertRestult = ErrorCodes.EmptyTransactionNotAllowed;
        /// <summary>
        /// True only after LoadHeader has run; CreateJournal sets it back to false.
        /// </summary>
        public bool loaded = false;

        /// <summary>
        /// Cache for the Employee property, filled on the first successful lookup and kept for the
        /// object's lifetime.
        /// </summary>
        EmployeeClient employee = null;

        public Project(CrudAPI api)
        {
            CApi = api;
        }

        public void CreateJournal(string name, string numberSerie)
        {
            Localization.SetLocalizationStrings(null);

            // Replaces any header held before, including a loaded one; lines already in the list
            // stay and are attached to this header in Complete.
            journalHeader = new ProjectJournalClient { Journal = name, _NumberSerie = numberSerie };
            loaded = false;
        }

        public ErrorCodes AddLine(string item, double quantity, string projectNumber)
        {
            // Checked first, so no item query or price lookup runs for a login with no matching
            // employee record.
            if (Employee == null)
            {
                return ErrorCodes.UserDoesNotExist;
            }

            // Find the price.
            var where = new List<PropValuePair>
            {
                // Both conditions test the same input, so a scanned barcode and a typed item
                // number both find the item once the second is turned into an OR below.
                PropValuePair.GenereteWhereElements("_Item", item),
                PropValuePair.GenereteWhereElements("_EAN", item)
            };
            where.Last().Nodetype = SelectType.Or;
            // When neither the item number nor the EAN matches, invItem is null and reading it
            // throws.
            var invItem = CApi.Query<InvItem>(where).Result.FirstOrDefault();

            // Warehouse and location come from the item record, and PrCategory is the same fixed
            // value for every line.
            lines.Add(new ProjectJournalLineClient
            {
                Date = DateTime.Now,
                Item = invItem._Item,
                Qty = quantity,
                Project = projectNumber,
                Employee = Employee.Number,
                PrCategory = "20",
                Warehouse = invItem._Warehouse,
                Location = invItem._Location
            });

            // Each call builds a new FindPrices, reads the project again and reloads the price
            // list before pricing the line just added.
            var priceLookup = SetPriceLookup(lines.Last());
            priceLookup.SetPriceFromItem(lines.Last(), invItem);

            return ErrorCodes.Succeeded;
        }

        /// <summary>
        /// Reads the project named by the line's Project field to get its debtor account, then
        /// loads that account's customer price list into a FindPrices built on a temporary
        /// DebtorOrder, blocking until the load finishes.
        /// </summary>
        FindPrices SetPriceLookup(ProjectJournalLineClient rec)
        {
            var project = new global::Torlatec.DataModel.Project { _Number = rec.Project };
            CApi.Read(project).Wait();

            // project was just constructed and is never null here, so this guard never returns.
            if (project == null) return null;

            var order = new DebtorOrder { _DCAccount = project._DCAccount };
            var priceLookup = new FindPrices(order, CApi) { UseCustomerPrices = true };
            System.Threading.Tasks.Task.Run(() => priceLookup.loadPriceList()).Wait();

            return priceLookup;
        }

        /// <summary>
        /// Does nothing when a header is already held, so a journal created or loaded earlier is
        /// not replaced.
        /// </summary>
        public void Load(string journalName)
        {
            if (journalHeader == null)
            {
                LoadHeader(nameof(ProjectJournalClient.Journal), journalName);
            }
        }

        /*
         * Removes a single line based on the position in the cloned lines list
         * NOTE: in order to actually delete the line(s) entered, you still have to complete().
         */
        public void RemoteAt(int position)
        {
            // The position is zero-based in the order lines were added; a position out of range
            // throws ArgumentOutOfRangeException.
            lines.RemoveAt(position);
        }

        /*
         * Complete the order on the API.
         */
        public ErrorCodes Complete()
        {
            var journalHeaders = new List<ProjectJournalClient>();
            journalHeaders.Add(journalHeader);

            // RecordExists is accepted below, so completing a journal that already exists still
            // succeeds when its lines insert.
            journalInsertRestult = CApi.Insert(journalHeaders).Result;

            // Lines get the journal as master whether it was just inserted or already exists.
            foreach (var line in lines)
            {
                line.SetMaster(journalHeaders[0]);
            }

            // Lines are inserted even when the header insert failed; the combined result below
            // reports that failure.
            linesInsertResult = CApi.Insert(lines).Result;

            if ((journalInsertRestult == ErrorCodes.Succeeded || journalInsertRestult == ErrorCodes.RecordExists) && linesInsertResult == ErrorCodes.Succeeded)
                return ErrorCodes.Succeeded;
            else
                return ErrorCodes.EmptyTransactionNotAllowed;
        }

        public double TotalCost
        {
            get
            {
                double totalCost = 0;
                foreach (var line in lines)
                {
                    // Unit cost times quantity per line, e.g. cost 12.5 and Qty 4 add 50; an empty
                    // list gives 0.
                    totalCost += (line._CostPrice * line.Qty);
                }

                return totalCost;
            }
        }
        void LoadHeader(string field, string value)
        {
            var where = new List<PropValuePair>();
            where.Add(PropValuePair.GenereteWhereElements(field, value));

            // FirstOrDefault leaves journalHeader null when no journal matches.
            journalHeader = CApi.Query<ProjectJournalClient>(where).Result.FirstOrDefault();
            // Marked Succeeded, and loaded set to true, whether or not a journal was found.
            journalInsertRestult = ErrorCodes.Succeeded;
            loaded = true;
        }

        public EmployeeClient Employee
        {
            get
            {
                if (employee == null)
                {
                    // Reads all employees and filters them in memory by the session user's login
                    // id; if none matches, employee stays null and the query runs again on the
                    // next access.
                    employee = CApi.Query<EmployeeClient>()
                        .Result
                        .FirstOrDefault(i => i.UserLoginId == CApi.session.User._LoginId);
                }

                return employee;
            }
        }
    }
}
