// Part of the stand-in for the ERP server (see Program.cs).
using System;
using Torlatec.Common;

namespace TorlatecServer
{
    public static partial class Handlers
    {
        /// <summary>Number series: the last number handed out per (company, series).</summary>
        static readonly System.Collections.Generic.Dictionary<(int, string), long> numbers = new System.Collections.Generic.Dictionary<(int, string), long>();

        static void AddNumberSeries()
        {
            Num("0f481660-cbe6-481d-898d-6a32cd4a0170", "NumberSerieAPI.GetNewNumber/ViewNextNumber", c =>
            {
                var key = (c.CompanyId, c.R.readString());
                var view = c.R.readByte() != 0;
                numbers.TryGetValue(key, out var last);
                if (!view)
                    numbers[key] = last + 1;
                return last + 1;
            });
            Ok("4426a010-4918-4f27-8e47-94e8c5ec41e5", "NumberSerieAPI.CancelNumber/SetNumber", c =>
            {
                // n becomes the next number: always when set, when cancelled only if it was the last handed out
                var key = (c.CompanyId, c.R.readString());
                var n = c.R.readNum();
                if (c.R.readBoolean() || numbers.TryGetValue(key, out var last) && last == n)
                    numbers[key] = n - 1;
                return ErrorCodes.Succes;
            });
            Ok("55c5405d-559d-4f02-af7f-3e4a246e3854", "Project.PostingAPI.DeletePostedJournal", c => DeletePosted(c, "PrJournalPosted", (int)c.R.readNum(), "ProjectTrans", "PrJournalPostedId"));
            Ok("69500896-6c77-4b0c-9738-2a50ee2882e0", "Project.PostingAPI.EmployeeSetDates", c =>
            {
                var close = Torlatec.DataModel.Streaming.readSmallDate(c.R);
                var approve = Torlatec.DataModel.Streaming.readSmallDate(c.R);
                var emp = ByKey(c, "Employee", c.R.readString()) as Torlatec.DataModel.Employee;
                if (emp == null)
                    return ErrorCodes.CouldNotFind;
                emp._TMCloseDate = close;
                emp._TMApproveDate = approve;
                return ErrorCodes.Succes;
            });
            Ok("7cc29348-3f4d-4a34-9308-08650cf12b1e", "DebtorCreditor.TransactionAPI.DeleteOldTransactions", c =>
            {
                // the account's settled transactions dated before the date; open items stay
                var dcType = c.R.readByte();
                var account = c.R.readString();
                var before = Torlatec.DataModel.Streaming.readSmallDate(c.R);
                if (ByKey(c, dcType == 2 ? "Creditor" : "Debtor", account) == null)
                    return ErrorCodes.CouldNotFind;
                c.Table(TransTable(dcType)).RemoveAll(r => r is Torlatec.DataModel.DCTrans t && t._Account == account && t._Date < before && t._AmountOpen == 0);
                return ErrorCodes.Succes;
            });
            Ok("4982fd77-6aed-447b-b846-b737eeba4617", "Project.PostingAPI.DeleteJournalLines", c => RemoveLines(c, ByField(c, "PrJournal", "Journal", c.R.readString()), "PrJournalLine"));
            Ok("00000000-0000-0000-0000-000000000000", "Project.ReportAPI.ProjectBudgetCreate/ProjectBudgetUpdatePrices");
            // Methods whose reply is only an ErrorCodes (or none): accepted as they come.
            foreach (var (g, n) in new[] {
                ("21aff6d4-4953-47e4-9d15-b1c522566392", "Crm.CrmAPI.SendMail"),
                ("115a24fc-2770-4c61-8719-cc639312c2f5", "Crm.CrmAPI.SendMailTest"),
                ("07c9b5bf-2f14-408d-abb9-78ec3fecbcdf", "DebtorCreditor.InvoiceAPI.TestSMTP"),
                ("48cb75d5-314a-4666-80fc-a83804a509c3", "DebtorCreditor.InvoiceAPI.SendOIOUBLInvoice"),
                ("394bea17-5ba0-48f4-a29b-ab7efb9b9247", "DebtorCreditor.InvoiceAPI.ImportInvoice/ImportInvoices"),
                ("50183dd9-241e-4133-85aa-2ccc1ef7be20", "DebtorCreditor.ReportAPI.DebtorCollection"),
                ("29dfeea9-33e9-411f-97ad-a989045e3ccf", "DebtorCreditor.TransactionAPI.GeneratePayments"),
                ("0389450f-c8f0-4536-a3a1-01ac2438c071", "DebtorCreditor.TransactionAPI.CreatePaymentFilePBS"),
                ("571f49a3-43dc-4893-b6bc-653aad18d536", "Project.PostingAPI.PostWIP"),
                ("723c07cb-6114-415a-9a8d-93f373dcada8", "System.CompanyAPI.RefreshCache"),
            })
                Ok(g, n);
        }
    }
}
