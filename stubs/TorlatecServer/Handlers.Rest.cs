// Part of the stand-in for the ERP server (see Program.cs).
using System;
using Torlatec.Common;

namespace TorlatecServer
{
    public static partial class Handlers
    {
        /// <summary>Number series: the last number handed out per (company, series).</summary>
        static readonly System.Collections.Generic.Dictionary<(int, string), long> numbers = new System.Collections.Generic.Dictionary<(int, string), long>();

        static void AddRest()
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
            Ok("4426a010-4918-4f27-8e47-94e8c5ec41e5", "NumberSerieAPI.CancelNumber", c =>
            {
                var key = (c.CompanyId, c.R.readString());
                var n = c.R.readNum();
                if (numbers.TryGetValue(key, out var last) && last == n)
                    numbers[key] = n - 1;
                return ErrorCodes.Succes;
            });
            Ok("4982fd77-6aed-447b-b846-b737eeba4617", "Project.PostingAPI.DeleteJournalLines", c => RemoveLines(c, ByField(c, "PrJournal", "Journal", c.R.readString()), "PrJournalLine"));
            Ok("00000000-0000-0000-0000-000000000000", "Project.ReportAPI.ProjectBudgetCreate/ProjectBudgetUpdatePrices");
            // Methods whose reply is only an ErrorCodes (or none): accepted as they come.
            foreach (var (g, n) in new[] {
                ("26d4c3a0-3094-47ea-a6c1-817af0aec165", "Crm.CrmAPI.CreateFollowUpMembers"),
                ("170d575b-3a17-4d1e-ad99-52e844ca0364", "Crm.CrmAPI.DeleteMembers"),
                ("21aff6d4-4953-47e4-9d15-b1c522566392", "Crm.CrmAPI.SendMail"),
                ("115a24fc-2770-4c61-8719-cc639312c2f5", "Crm.CrmAPI.SendMailTest"),
                ("07c9b5bf-2f14-408d-abb9-78ec3fecbcdf", "DebtorCreditor.InvoiceAPI.TestSMTP"),
                ("48cb75d5-314a-4666-80fc-a83804a509c3", "DebtorCreditor.InvoiceAPI.SendOIOUBLInvoice"),
                ("394bea17-5ba0-48f4-a29b-ab7efb9b9247", "DebtorCreditor.InvoiceAPI.ImportInvoice/ImportInvoices"),
                ("448d876e-25bb-4e96-bd30-33a393b05ce2", "DebtorCreditor.InvoiceAPI.UpdateNote"),
                ("485fa1ca-7c78-4b8a-b23b-c9c09448e1a9", "DebtorCreditor.InvoiceAPI.InvoiceAddCost"),
                ("62b3638d-1cdc-4f02-935c-7d27f8b32bc6", "DebtorCreditor.OrderAPI.JoinTwoOrders"),
                ("25c51e5a-4047-4d3c-b415-0f1d710d40e4", "DebtorCreditor.OrderAPI.MoveOrderLine"),
                ("3df5b4da-7873-4cd1-83e6-dfaafd51b5a3", "DebtorCreditor.OrderAPI.RecalcOrderPrices"),
                ("42760e61-6948-4825-adbf-78854240ba91", "DebtorCreditor.OrderAPI.Approve"),
                ("50183dd9-241e-4133-85aa-2ccc1ef7be20", "DebtorCreditor.ReportAPI.DebtorCollection"),
                ("29dfeea9-33e9-411f-97ad-a989045e3ccf", "DebtorCreditor.TransactionAPI.GeneratePayments"),
                ("0389450f-c8f0-4536-a3a1-01ac2438c071", "DebtorCreditor.TransactionAPI.CreatePaymentFilePBS"),
                ("7cc29348-3f4d-4a34-9308-08650cf12b1e", "DebtorCreditor.TransactionAPI.DeleteOldTransactions"),
                ("55c5405d-559d-4f02-af7f-3e4a246e3854", "Project.PostingAPI.DeletePostedJournal"),
                ("69500896-6c77-4b0c-9738-2a50ee2882e0", "Project.PostingAPI.EmployeeSetDates"),
                ("571f49a3-43dc-4893-b6bc-653aad18d536", "Project.PostingAPI.PostWIP"),
                ("637429ad-5aa3-456e-bc07-053c02a070fa", "Project.InvoiceAPI.MarkAsInvoiced"),
                ("dbd8788b-68f0-4234-9149-0f8983df09a6", "System.CompanyAPI.CopyBaseData"),
                ("6de68824-3f23-4fa4-b767-c3927ebb4453", "System.CompanyAPI.CreateCopy"),
                ("145d178a-1a43-41f3-a52d-0bdff8d567a2", "System.CompanyAPI.Undelete"),
                ("0bac6cd2-7b1a-46c9-bca0-82455e8e447a", "System.CompanyAPI.Activate"),
                ("723c07cb-6114-415a-9a8d-93f373dcada8", "System.CompanyAPI.RefreshCache"),
                ("1ccdc82e-6a32-444b-bbe8-720aa3075130", "System.CompanyAPI.SwapDoInvoice"),
                ("3ef94184-db3e-430e-a305-079ca102a5ae", "System.CompanyAPI.EraseCompany"),
                ("3a65948a-04d9-4451-92be-ab7365a8160d", "System.CompanyAPI.EraseAllTransactions"),
                ("6825ad03-6bd0-40da-b5bf-f04ef65dea59", "System.CompanyAPI.GDPRCleanup/GDPRTextCleanup"),
                ("6d3c0c09-55ca-4220-8ac0-f49ba010c29b", "System.CompanyAccessAPI.GiveNewUserAccess"),
                ("1149815c-3f19-4aec-80ee-7e9aa7bb5025", "System.EmailAPI.Send"),
                ("3146f873-7135-48fd-a473-ad649a75ff18", "System.EmployeeAPI.SetPasswordOnEmployee"),
                ("ffff9d3e-38bc-4302-bf1a-be780c4b6302", "System.UserAPI.CopyUserLayout"),
            })
                Ok(g, n);
        }
    }
}
