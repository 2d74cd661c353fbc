/*
 * Tests the client session against the in-process server: login and logout, a refused password,
 * the full insert, query, update, read and delete cycle on debtors, and posting an inventory
 * journal. All of them rely on the seed data, which holds user "scanner", one company, debtor
 * "1000" and the counting journal.
 */
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.User;
using Xunit;
using ZenmeTor.Service;

namespace Stregkodescanner.Tests
{
    [Collection("server")]
    public class SessionTests
    {
        readonly ServerFixture fx;
        public SessionTests(ServerFixture fx) { this.fx = fx; }

        [Fact]
        public async Task LoginListsCompaniesAndLogsOut()
        {
            var session = await fx.Login();
            Assert.Equal("scanner", session.User._LoginId);

            var companies = await session.GetCompanies();
            // Single asserts that the seed user sees exactly one company.
            var company = await session.OpenCompany(companies.Single().RowId, true);
            Assert.Equal("Demo Lager ApS", company.Name);

            await session.LogOut();
            Assert.False(session.LoggedIn);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            var session = new Session(new TorlatecConnection(APITarget.Live, true));
            var err = await session.LoginAsync("scanner", "forkert", LoginType.API, Guid.Empty);
            Assert.Equal(ErrorCodes.UserOrPasswordIsWrong, err);
            Assert.False(session.LoggedIn);
        }

        [Fact]
        public async Task InsertQueryUpdateReadDelete()
        {
            var api = await fx.Api();
            // The debtor cache is loaded before the insert, and the lookup of T-CRUD afterwards
            // shows that Insert adds the new record to that already loaded cache.
            var cache = await api.CompanyEntity.LoadCache(typeof(Torlatec.DataModel.Debtor), api);
            Assert.NotNull(cache.Get("1000"));
            var debtor = new DebtorClient { Account = "T-CRUD", Name = "Test Kunde" };
            Assert.Equal(ErrorCodes.Succes, await api.Insert(debtor));
            Assert.NotEqual(0, debtor.RowId);
            Assert.Equal("Test Kunde", ((Torlatec.DataModel.Debtor)cache.Get("T-CRUD"))._Name);

            var found = await api.Query<DebtorClient>(new[] { PropValuePair.GenereteWhereElements("Account", "T-CRUD") });
            var loaded = Assert.Single(found);
            Assert.Equal("Test Kunde", loaded.Name);

            // Update receives the loaded record and a changed clone, so the original is left
            // unchanged for the call.
            var changed = (DebtorClient)StreamingManager.Clone(loaded);
            changed.Name = "Test Kunde ApS";
            Assert.Equal(ErrorCodes.Succes, await api.Update(loaded, changed));

            // A new object holding only the Account key is filled in by Read, which proves the
            // renamed value was stored on the server.
            var read = new DebtorClient { Account = "T-CRUD" };
            Assert.Equal(ErrorCodes.Succes, await api.Read(read));
            Assert.Equal("Test Kunde ApS", read.Name);

            Assert.Equal(ErrorCodes.Succes, await api.Delete(read));
            Assert.Empty(await api.Query<DebtorClient>(new[] { PropValuePair.GenereteWhereElements("Account", "T-CRUD") }));
        }

        [Fact]
        public async Task InventoryJournalIsPostedFromItsLines()
        {
            var api = await fx.Api();
            var journal = (await api.Query<InvJournalClient>()).Single(j => j.Journal == "Optællingsbogføring");
            var line = new InvJournalLineClient { Item = "102", Qty = -1, Text = "Test" };
            line.SetMaster(journal);
            line.Warehouse = "HOV";
            Assert.Equal(ErrorCodes.Succes, await api.Insert(line));

            var lines = await api.Query<InvJournalLineClient>(journal);
            Assert.Equal("102", Assert.Single(lines).Item);

            // The test reads InvTrans straight from the server's store for company 1, because
            // posting removes the journal lines and leaves only the transactions.
            var result = await new ZenmeTor.Inventory.PostingAPI(api).PostJournal(journal, DateTime.Now, "Test", null, null, 0, false, null, 0);
            Assert.Equal(ErrorCodes.Succes, result.Err);
            Assert.NotEqual(0, result.JournalPostedlId);
            Assert.Empty(await api.Query<InvJournalLineClient>(journal));
            var trans = fx.Server.Store.Table(1, "InvTrans").Cast<Torlatec.DataModel.InvTrans>();
            Assert.Contains(trans, t => t._Item == "102" && t._Qty == -1);
        }
    }
}
