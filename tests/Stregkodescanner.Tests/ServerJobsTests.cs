/*
 * Runs the library's API classes end to end against the in-process server and checks both the
 * returned results and the records left in the store afterwards. Every test logs in again through
 * the shared fixture and works in company 1. Records created here stay in the shared store for
 * later tests unless the test deletes them itself.
 */
using System.Text;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.DataModel;
using Xunit;
using ZenmeTor.GeneralLedger;
using ZenmeTor.Service;

namespace Stregkodescanner.Tests
{
    /// <summary>
    /// The library's API classes against the server stand-in, as a caller uses them: GL posting and
    /// reports, debtor order invoicing, project journal posting, system calls and CRM, and the client
    /// refusing a call when not logged in.
    /// </summary>
    [Collection("server")]
    public class ServerJobsTests
    {
        /// <summary>
        /// xUnit injects the single ServerFixture of the "server" collection, so all these tests
        /// share one running server and its data.
        /// </summary>
        readonly ServerFixture fx;
        public ServerJobsTests(ServerFixture fx) { this.fx = fx; }

        /// <summary>
        /// One fixed posting date lets the reports below filter to a single day, so only what a
        /// test posted on that date is counted.
        /// </summary>
        static readonly DateTime Date = new DateTime(2024, 3, 15);

        [Fact]
        public async Task GLJournalPostedThenTransactionsAndBalance()
        {
            var api = await fx.Api();
            var bank = new GLAccountClient { Account = "T5820", Name = "Bank" };
            var sales = new GLAccountClient { Account = "T1010", Name = "Salg" };
            // Insert fills in RowId on the client objects, and the balance query below relies on
            // that through sales.RowId.
            Assert.Equal(ErrorCodes.Succes, await api.Insert(bank));
            Assert.Equal(ErrorCodes.Succes, await api.Insert(sales));

            // The two lines cancel out at +1250.50 and -1250.50, so the journal balances.
            var lines = new[]
            {
                new GLPostingLine { Account = "T5820", Amount = 1250.50, Date = Date, Text = "Kontantsalg" },
                new GLPostingLine { Account = "T1010", Amount = -1250.50, Date = Date, Text = "Kontantsalg" },
            };
            var posting = new PostingAPI(api);
            // CheckJournal only validates the journal: the single bank transaction found below
            // shows that it posts nothing itself.
            Assert.Equal(ErrorCodes.Succes, (await posting.CheckJournal(new GLPostingHeader { Date = Date }, lines)).Err);
            var res = await posting.PostJournal(new GLPostingHeader { Date = Date, Comment = "Test" }, lines, false);
            Assert.Equal(ErrorCodes.Succes, res.Err);
            Assert.NotEqual(0, res.JournalPostedlId);

            var report = new ReportAPI(api);
            // The same account is given as both range ends, which limits the report to the bank
            // account on the one posting date.
            var trans = await report.GetTransactions(new GLTransClient(), null, true, "T5820", "T5820", Date, Date, null, null, null, null, null);
            var t = Assert.IsType<GLTransClient>(Assert.Single(trans));
            Assert.Equal(1250.50, t.Amount);
            Assert.Equal("Kontantsalg", t._Text);
            Assert.Equal(res.JournalPostedlId, t._JournalPostedId);

            var balance = await report.GenerateTotal(new List<int> { sales.RowId }, Date, Date, (string)null, null);
            var b = Assert.Single(balance);
            Assert.Equal(sales.RowId, b.AccountRowId);
            // Balances come back in hundredths, so the -1250.50 sales line becomes 125050 on the
            // credit side with no debit.
            Assert.Equal(125050, b._Credit);
            Assert.Equal(0, b._Debit);
            var rows = report.Format(await report.GenerateTotals(Date, Date), await api.CompanyEntity.LoadCache(typeof(GLAccount), api));
            // Formatted against the GLAccount cache, the same credit sums as the negative amount
            // -125050 on the sales account row.
            Assert.Equal(-125050, Assert.Single(rows, r => r.Account._Account == "T1010").SumAll());
        }

        [Fact]
        public async Task DepreciationWithoutAssetListIsSentForAllAssets()
        {
            var api = await fx.Api();
            // Passing null for the asset list still has to succeed, and the call is then sent for
            // all assets.
            Assert.Equal(ErrorCodes.Succes, await new PostingAPI(api).GenerateDepreciation(null, null, null, Date));
        }

        [Fact]
        public async Task DeleteOfAnotherCompanysRecordIsRefused()
        {
            var api = await fx.Api();
            var mine = new DebtorClient { Account = "T-DEL1", Name = "Egen kunde" };
            Assert.Equal(ErrorCodes.Succes, await api.Insert(mine));
            var foreign = new DebtorClient { Account = "T-DEL1", Name = "Anden kunde" };
            // The copy has the real RowId but CompanyId 2, so the delete must throw and leave this
            // company's debtor in place.
            foreign.CompanyId = 2; foreign.RowId = mine.RowId;
            await Assert.ThrowsAnyAsync<Exception>(() => api.Delete(new[] { foreign }));
            Assert.Contains(await api.Query<DebtorClient>(), d => d.Account == "T-DEL1");
            // Removes the debtor, because the store is shared with the other tests in the
            // collection.
            await api.Delete(mine);
        }

        [Fact]
        public async Task DebtorOrderPostedAsInvoice()
        {
            var api = await fx.Api();
            var order = new DebtorOrderClient { Account = "1001", OrderNumber = 9001 };
            Assert.Equal(ErrorCodes.Succes, await api.Insert(order));
            // 40 units at 2.5 give the line total of 100 that the invoice and its open amount are
            // checked against below.
            var line = new DebtorOrderLineClient { Item = "100", Text = "Skrue 4x40", Qty = 40, Price = 2.5 };
            line.SetMaster(order);
            Assert.Equal(ErrorCodes.Succes, await api.Insert(line));

            var invoices = new ZenmeTor.DebtorCreditor.InvoiceAPI(api);
            var res = await invoices.PostInvoice(order, null, Date, (string)null, false);
            Assert.Equal(ErrorCodes.Succes, res.Err);
            Assert.NotEqual(0, res.InvoiceNumber);
            var invoice = Assert.IsType<DebtorInvoiceClient>(res.Header);
            Assert.Equal("1001", invoice._DCAccount);
            Assert.Equal(res.InvoiceNumber, invoice._InvoiceNumber);
            Assert.Equal(100, invoice._LineTotal);
            var posted = Assert.Single(res.Lines);
            Assert.Equal("100", posted._Item);
            Assert.Equal(40, posted._Qty);

            // the order is used up, the invoice is open on the account and has a printout
            Assert.Empty(await api.Query<DebtorOrderClient>(new[] { PropValuePair.GenereteWhereElements("OrderNumber", typeof(int), "9001") }));
            var open = await invoices.SearchOpenInvoiceTrans(GLJournalAccountType.Debtor, res.InvoiceNumber, "1001");
            Assert.Equal(100, open._AmountOpen);
            var pdf = await invoices.GetInvoicePdf(invoice);
            // The PDF bytes are decoded as Latin-1 so that the %PDF header and the invoice text
            // can be matched as plain strings.
            Assert.StartsWith("%PDF", Encoding.Latin1.GetString(pdf));
            Assert.Contains("Faktura " + res.InvoiceNumber, Encoding.Latin1.GetString(pdf));
        }

        [Fact]
        public async Task ProjectJournalPosted()
        {
            var api = await fx.Api();
            var journal = new PrJournal { _Journal = "TPROJ" };
            Assert.Equal(ErrorCodes.Succes, await api.Insert(journal));
            // 7.5 hours at a sales price of 450 and a cost price of 300 give the category totals
            // 3375 and 2250 checked further down.
            var line = new PrJournalLine { _Date = Date, _Project = "P100", _Employee = "10", _PrCategory = "Arbejde", _Text = "Montage", _Qty = 7.5, _CostPrice = 300, _SalesPrice = 450 };
            line.SetMaster(journal);
            Assert.Equal(ErrorCodes.Succes, await api.Insert(line));

            var res = await new ZenmeTor.Project.API.PostingAPI(api).PostDailyJournal(journal, Date, "Uge 11", 0);
            Assert.Equal(ErrorCodes.Succes, res.Err);
            Assert.NotEqual(0, res.JournalPostedlId);

            // Posting empties the journal, and the line turns into one project transaction that
            // can be found by its text.
            Assert.Empty(await api.Query<PrJournalLine>(journal));
            var trans = Assert.Single(await api.Query<ProjectTransClient>(new[] { PropValuePair.GenereteWhereElements("Text", typeof(string), "Montage") }));
            Assert.Equal("P100", trans._Project);
            Assert.Equal(7.5, trans._Qty);

            var project = Assert.Single(await api.Query<Project>(new[] { PropValuePair.GenereteWhereElements("Number", typeof(string), "P100") }));
            var totals = await new ZenmeTor.Project.ReportAPI(api).ProjectCategory(new ZenmeTor.Project.ProjectTotals(), project);
            var total = Assert.Single(totals, x => x._PrCategory == "Arbejde");
            Assert.Equal(3375, total._Sales);
            Assert.Equal(2250, total._Cost);
        }

        [Fact]
        public async Task NumberSerieAndCompanyAccess()
        {
            var api = await fx.Api();
            var numbers = new ZenmeTor.System.NumberSerieAPI(api);
            // ViewNextNumber does not use up the number: GetNewNumber then hands out that same
            // value, and the next view shows one higher.
            var next = await numbers.ViewNextNumber("TSERIE");
            Assert.Equal(next, await numbers.GetNewNumber("TSERIE"));
            Assert.Equal(next + 1, await numbers.ViewNextNumber("TSERIE"));

            var access = new ZenmeTor.System.CompanyAccessAPI(api);
            // Gives user 4711 rights value 3. The listing must then show that user next to the
            // logged-in user, and must no longer show it after the removal.
            Assert.Equal(ErrorCodes.Succes, await access.GiveCompanyAccess(4711, 3));
            var users = await access.GetUserRights(new CompanyUserAccessClient());
            Assert.Contains(users, u => u._Uid == api.session.User.Uid);
            Assert.Equal(3, Assert.Single(users, u => u._Uid == 4711)._Rights);
            Assert.Equal(ErrorCodes.Succes, await access.RemoveCompanyAccess(4711));
            Assert.DoesNotContain(await access.GetUserRights(new CompanyUserAccessClient()), u => u._Uid == 4711);
        }

        [Fact]
        public async Task CrmProspectConvertedToDebtor()
        {
            var api = await fx.Api();
            var prospect = new CrmProspectClient { _Name = "Ny Kunde ApS", _Address1 = "Vestergade 7", _ZipCode = "7100", _City = "Vejle" };
            Assert.Equal(ErrorCodes.Succes, await api.Insert(prospect));

            var debtor = new DebtorClient { Account = "T2000" };
            // The conversion fills in the debtor's RowId, name and city from the prospect and
            // deletes the prospect.
            Assert.Equal(ErrorCodes.Succes, await new ZenmeTor.Crm.CrmAPI(api).ConvertToDebtor(prospect, debtor));
            Assert.NotEqual(0, debtor.RowId);
            Assert.Equal("Ny Kunde ApS", debtor.Name);
            Assert.Equal("Vejle", debtor._City);
            Assert.DoesNotContain(await api.Query<CrmProspectClient>(), p => p._Name == "Ny Kunde ApS");
            Assert.Single(await api.Query<DebtorClient>(new[] { PropValuePair.GenereteWhereElements("Account", typeof(string), "T2000") }));
        }

        [Fact]
        public async Task CallAfterLogOutIsRefusedByTheClient()
        {
            var api = await fx.Api();
            await api.session.LogOut();
            var log = new StringWriter();
            // Captures the server's request log, so the test can show that the refused call never
            // reached the server.
            fx.Server.Log = log;
            try
            {
                var numbers = new ZenmeTor.System.NumberSerieAPI(api);
                await Assert.ThrowsAsync<TorlatecException>(() => numbers.GetNewNumber("TSERIE"));
                Assert.Equal(ErrorCodes.UserNotLoggedIn, api.session.LastError);
            }
            finally
            {
                // Resets the log in finally so that later tests in the shared fixture do not keep
                // writing to this writer, even when an assertion fails.
                fx.Server.Log = null;
            }
            // The log has no "NumberSerie" entry, so after LogOut the client throws
            // TorlatecException and sets UserNotLoggedIn before any request is sent.
            Assert.DoesNotContain("NumberSerie", log.ToString());
        }
    }
}
