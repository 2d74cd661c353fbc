// The library's example: logs in to the server named by TORLATEC_URL, opens the first company, inserts a
// debtor and queries it back with a filter, then posts an inventory journal line and prints what came back.
//   TORLATEC_URL=http://127.0.0.1:<port>/ dotnet run --project 002_Torlatec/example
// The login is the server stand-in's seed user (TORLATEC_USER / TORLATEC_PASSWORD override it).
using System;
using System.Linq;
using System.Threading.Tasks;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.User;
using ZenmeTor.Service;
using ZenmeTor.System;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 when login fails and 0 after the whole run; nothing here catches, so an
        /// exception from any server call ends Main with that exception.
        /// </summary>
        public static async Task<int> Main()
        {
            // The environment values win over the built-in seed login; an unset variable gives
            // null, so the ?? fallback applies.
            var user = Environment.GetEnvironmentVariable("TORLATEC_USER") ?? "scanner";
            var password = Environment.GetEnvironmentVariable("TORLATEC_PASSWORD") ?? "scan123";
            // Only echoes the URL setting; when it is unset, null joins as empty and the line
            // reads "Server: " with nothing after it.
            Console.WriteLine("Server: " + Environment.GetEnvironmentVariable(TorlatecConnection.UrlSetting));

            var session = new Session(new TorlatecConnection(APITarget.Live, true));
            var err = await session.LoginAsync(user, password, LoginType.API, Guid.Empty);
            Console.WriteLine("Login " + user + ": " + err);
            // Any code other than Succes ends the run here, before companies are read, so no
            // logout is attempted on this path.
            if (err != ErrorCodes.Succes)
                return 1;

            var companies = await session.GetCompanies();
            foreach (var c in companies)
                Console.WriteLine("Company " + c.RowId + ": " + c.Name);
            // Opens the first company returned, so the run relies on the list holding at least
            // one.
            var comp = await session.OpenCompany(companies[0].RowId, true);
            Console.WriteLine("Opened: " + comp.Name);

            var api = new CrudAPI(session, comp);
            // The account is EX plus the local time, so a run at 14:03:07 inserts EX140307; two
            // runs within the same second use the same account.
            var debtor = new DebtorClient { Account = "EX" + DateTime.Now.ToString("HHmmss"), Name = "Example Kunde ApS" };
            err = await api.Insert(debtor);
            // RowId is read from the same object after Insert, so it shows whatever the insert
            // left on it.
            Console.WriteLine("Insert debtor " + debtor.Account + ": " + err + ", RowId " + debtor.RowId);

            // Filter syntax as a user types it: "EX*" = starts with EX.
            var found = await api.Query<DebtorClient>(new[] { PropValuePair.GenereteWhereElements("Account", typeof(string), "EX*") });
            Console.WriteLine("Query Account EX*: " + found.Length + " debtor(s)");
            foreach (var d in found)
                Console.WriteLine("  " + d.Account + " " + d.Name + " (RowId " + d.RowId + ")");

            // First() throws InvalidOperationException when no journal has TransType DCScan.
            var journal = (await api.Query<InvJournalClient>(new[] { PropValuePair.GenereteWhereElements("TransType", "DCScan") })).First();
            var line = new InvJournalLineClient { Item = "100", Qty = 5, Text = "Example count" };
            line.SetMaster(journal);
            line.Warehouse = "HOV";
            line.Location = "A1";
            err = await api.Insert(line);
            Console.WriteLine("Journal " + journal.Journal + ": line inserted: " + err);

            var result = await new ZenmeTor.Inventory.PostingAPI(api).PostJournal(journal, DateTime.Now, "Example", null, null, 0, false, null, 0);
            Console.WriteLine("Post journal: " + result.Err + ", posted journal id " + result.JournalPostedlId);
            // Passing the journal as the query argument reads its lines, so this count shows what
            // remains in it after posting.
            var left = await api.Query<InvJournalLineClient>(journal);
            // Every storage row is fetched and then filtered to item 100 on the client side.
            var stock = (await api.Query<InvItemStorageClient>()).Where(s => s.Item == "100");
            Console.WriteLine("Lines left in journal: " + left.Length);
            foreach (var s in stock)
                Console.WriteLine("Stock item " + s.Item + " " + s.Warehouse + "/" + s.Location + ": " + s.Qty);

            // Only reached when login succeeded.
            await session.LogOut();
            Console.WriteLine("Logged out");
            return 0;
        }
    }
}
