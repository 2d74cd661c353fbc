// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.DebtorCreditor;

namespace TorlatecServer
{
    /// <summary>
    /// The debtor/creditor, project, system and CRM calls: invoices posted from order or project lines (stored
    /// invoice, its InvTrans and an open post), orders made from invoices, orders, offers and projects, orders
    /// joined, moved, priced and approved, settlements of open posts, project journal posting and totals, CRM
    /// campaign members, and the system lookups answered from the store.
    /// </summary>
    public static partial class Handlers
    {
        /// <summary>Per (company, key): server values, accountant rights, payment ids handed out and employee passwords.</summary>
        static readonly Dictionary<(int, string), object> values = new Dictionary<(int, string), object>();

        /// <summary>Marked InvTrans pairs: (company, item, marking id of the transaction) → marking id of the other.</summary>
        static readonly Dictionary<(int Company, string Item, long Trans), long> marks = new Dictionary<(int, string, long), long>();

        /// <summary>Settled pairs per company: (DC type, master RowId, settled RowId, amount moved to the master).</summary>
        static readonly List<(int Company, byte DCType, int Master, int Settle, double Amount)> settlements = new List<(int, byte, int, int, double)>();

        /// <summary>A reply record the library only reads (its saveFields is empty): class id and version of
        /// the library's class, the fields written in the order its loadFields reads them.</summary>
        class Wire : TorlatecStreamableEntity
        {
            readonly int classId, version;
            readonly Action<CustomWriter> save;

            public Wire(TorlatecStreamableEntity like, Action<CustomWriter> save)
            {
                classId = like.ClassId();
                version = like.Version(88);
                this.save = save;
            }

            public int ClassId() { return classId; }
            public int Version(int ClientAPIVersion) { return version; }
            public void saveFields(CustomWriter w, int SaveVersion) { save(w); }
            public void loadFields(CustomReader r, int SavedWithVersion) { }
        }

        static string OrderTable(byte dcType)
        {
            switch (dcType)
            {
                case 2: return "CreditorOrder";
                case 3: return "DebtorOffer";
                case 4: return "ProductionOrder";
                case 6: return "ProjectInvoiceProposal";
                default: return "DebtorOrder";
            }
        }

        static string InvoiceTable(byte dcType) { return dcType == 2 ? "CreditorInvoice" : "DebtorInvoice"; }
        static string TransTable(byte dcType) { return dcType == 2 ? "CreditorTrans" : "DebtorTrans"; }
        static byte Ledger(byte dcType) { return dcType == 2 ? (byte)2 : (byte)1; }

        static IEnumerable<T> Recs<T>(Call c, string table) { return c.Table(table).OfType<T>(); }

        static List<DCOrderLine> OrderLines(Call c, DCOrder order)
        {
            return Select(c, Entities.TableName(order) + "Line", new[] { order }).Cast<DCOrderLine>().OrderBy(l => l._LineNumber).ToList();
        }

        /// <summary>A line and its money: quantity × price less the discount.</summary>
        static double Amount(double qty, double price, double discountPct = 0, double discount = 0)
        {
            return Math.Round(qty * price * (1 - discountPct / 100) - discount, 2);
        }

        /// <summary>A new order of the table: the fields of "from" copied by name, the next order number (given by Store.Add), the lines stored under it.</summary>
        static DCOrder NewOrder(Call c, string table, TorlatecBaseEntity from, System.Collections.IEnumerable lines, Action<DCOrderLine> line = null)
        {
            var order = (DCOrder)Entities.Create(table, from);
            order._OrderNumber = 0;
            order._Created = DateTime.Now;
            c.Store.Add(c.CompanyId, order);
            return AddOrderLines(c, order, lines, line);
        }

        /// <summary>Stores the lines under the order (fields copied by name, numbered on after its last line) and sums its totals.</summary>
        static DCOrder AddOrderLines(Call c, DCOrder order, System.Collections.IEnumerable lines, Action<DCOrderLine> line = null)
        {
            var n = OrderLines(c, order).Select(l => l._LineNumber).DefaultIfEmpty(0).Max();
            foreach (var l in lines)
            {
                var ol = (DCOrderLine)Entities.Create(Entities.TableName(order) + "Line", l);
                ((TorlatecChildEntity)ol).SetMaster(order);
                ol._LineNumber = ++n;
                line?.Invoke(ol);
                c.Store.Add(c.CompanyId, (TorlatecBaseEntity)ol);
            }
            return Totals(c, order);
        }

        /// <summary>Sums the order's lines into its totals.</summary>
        static DCOrder Totals(Call c, DCOrder order)
        {
            var lines = OrderLines(c, order);
            order._Lines = lines.Count;
            order._TotalQty = lines.Sum(l => l._Qty);
            order._OrderTotal = lines.Sum(l => Amount(l._Qty, l._Price, l._DiscountPct, l._Discount));
            order._CostValue = lines.Sum(l => Math.Round(l._Qty * l._CostPrice, 2));
            return order;
        }

        /// <summary>
        /// Moves the stored lines of one order (all, or the one with that RowId) to the end of the other, RowIds
        /// kept, and sums both orders.
        /// </summary>
        static ErrorCodes MoveLines(Call c, DCOrder from, DCOrder to, int lineId = 0)
        {
            if (from == null || to == null)
                return ErrorCodes.CouldNotFind;
            if (from == to)
                return ErrorCodes.NoChange;
            var lines = OrderLines(c, from).Where(l => lineId == 0 || l.RowId == lineId).ToList();
            if (lineId != 0 && lines.Count == 0)
                return ErrorCodes.CouldNotFind;
            var n = OrderLines(c, to).Select(l => l._LineNumber).DefaultIfEmpty(0).Max();
            foreach (var l in lines)
            {
                var id = l.RowId;
                ((TorlatecChildEntity)l).SetMaster(to);
                Entities.SetRowId(l, id);
                l._LineNumber = ++n;
            }
            Totals(c, from);
            Totals(c, to);
            return ErrorCodes.Succes;
        }

        #region invoices
        /// <summary>
        /// The invoice of the lines: a stored invoice (the number asked for, else the next), its lines as InvTrans,
        /// and an open post on the account for its total under a new posted journal. Simulate stores nothing.
        /// </summary>
        static InvoicePostingResult Invoice(Call c, byte dcType, string account, DateTime date, string number, TorlatecBaseEntity from, List<InvTrans> lines, bool simulate, bool pdf)
        {
            var inv = (DCInvoice)Entities.Create(InvoiceTable(dcType), from);
            inv._DCAccount = account;
            inv._Date = date == DateTime.MinValue ? DateTime.Today : date;
            inv._InvoiceNumber = long.TryParse(number, out var nr) && nr != 0 ? nr : Recs<DCInvoice>(c, InvoiceTable(dcType)).Select(i => i._InvoiceNumber).DefaultIfEmpty(0).Max() + 1;
            inv._Simulation = simulate;
            var line = 0;
            foreach (var t in lines)
            {
                t._MovementType = Ledger(dcType);
                t._DCAccount = account;
                t._Date = inv._Date;
                t._InvoiceNumber = (int)inv._InvoiceNumber;
                t._LineNumber = ++line;
            }
            inv._LineTotal = lines.Sum(t => Amount(t._Qty, t._Price, t._DiscountPct, t._Discount));
            inv._CostValue = lines.Sum(t => t._CostValueCent) / 100d;
            var res = new InvoicePostingResult { Err = ErrorCodes.Succes, InvoiceNumber = (int)inv._InvoiceNumber, Header = inv, Lines = lines.ToArray() };
            if (!simulate)
            {
                c.Store.Add(c.CompanyId, inv);
                var posted = NewPosted(c, "GLDailyJournalPosted", "Faktura " + inv._InvoiceNumber, 0, lines.Select(t => t._Date).ToList());
                res.JournalPostedlId = inv._JournalPostedId = Entities.GetRowId(posted);
                foreach (var t in lines)
                {
                    t._InvoiceRowId = inv.RowId;
                    t._JournalPostedId = inv._JournalPostedId;
                    c.Store.Add(c.CompanyId, t);
                }
                var open = (DCTrans)Entities.Create(TransTable(dcType));
                open._Account = account;
                open._Date = open._DueDate = inv._Date;
                open._Invoice = inv._InvoiceNumber;
                open._Amount = open._AmountOpen = dcType == 2 ? -inv._LineTotal : inv._LineTotal;
                open._Open = open._IsDCInvoice = true;
                open._Text = "Faktura " + inv._InvoiceNumber;
                open._JournalPostedId = inv._JournalPostedId;
                open._InvoiceGuid = Document.GetGuid(c.CompanyId, inv.RowId);
                c.Store.Add(c.CompanyId, (TorlatecBaseEntity)open);
            }
            if (pdf)
                res.pdf = Pdf(c, inv, lines);
            return res;
        }

        /// <summary>
        /// The stand-in is no renderer: the "PDF" of an invoice is a minimal one-page PDF whose text lists the
        /// stored invoice (number, date, account, lines and total).
        /// </summary>
        static byte[] Pdf(Call c, DCInvoice inv, IEnumerable<InvTrans> lines)
        {
            var text = new List<string> { c.Store.GetCompany(c.CompanyId)?._Name, "Faktura " + inv._InvoiceNumber + "  " + inv._Date.ToString("yyyy-MM-dd"), "Konto " + inv._DCAccount };
            text.AddRange(lines.Select(l => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} x {3:0.00}", l._Item, l._Text, l._Qty, l._Price)));
            text.Add(string.Format(CultureInfo.InvariantCulture, "I alt {0:0.00}", inv._LineTotal));
            return Pdf(text);
        }

        static byte[] Pdf(IEnumerable<string> lines)
        {
            var content = new StringBuilder("BT /F1 11 Tf 50 800 Td 14 TL\n");
            foreach (var l in lines)
                content.Append('(').Append((l ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            content.Append("ET");
            var objs = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + Encoding.Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream" };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets)
                pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// SmallDate, num ShowOption, num order RowId, byte DC type, [order when RowId 0], (true + lines | 0),
        /// s invoice number, bool send e-mail, byte layout, (s e-mails + bool | 0), (true + documents | 0),
        /// num n + n order RowIds. The sent lines, else the stored lines of the order(s), are invoiced; posted
        /// lines leave the order and an emptied order is removed.
        /// </summary>
        static object PostOrderInvoice(Call c)
        {
            var date = Streaming.readSmallDate(c.R);
            var option = (int)c.R.readNum();
            var orderId = (int)c.R.readNum();
            var dcType = c.R.readByte();
            var table = OrderTable(dcType);
            var order = orderId == 0 ? (DCOrder)c.ReadRecord(table) : (DCOrder)ByRowId(c, table, orderId);
            var sent = c.R.readBoolean() ? c.ReadList<DCOrderLine>(table + "Line").ToList() : null;
            var number = c.R.readString();
            c.R.readBoolean();
            c.R.readByte();
            if (c.R.readString() != null)
                c.R.readBoolean();
            if (c.R.readBoolean())
                c.R.ToArray(Entities.RecordType("TableAddOnData"));
            var orders = new List<DCOrder>();
            if (order != null)
                orders.Add(order);
            for (var n = c.R.readNum(); n > 0; n--)
            {
                var o = (DCOrder)ByRowId(c, table, c.R.readNum());
                if (o != null)
                    orders.Add(o);
            }
            if (order == null)
                return ErrorCodes.CouldNotFind;
            var stored = orders.Where(o => Entities.GetRowId(o) != 0).SelectMany(o => OrderLines(c, o)).ToList();
            var lines = sent ?? stored;
            if ((option & 32) != 0)
                lines = lines.Where(l => l._QtyDelivered != 0).ToList();
            if (lines.Count == 0)
                return ErrorCodes.NoLinesFound;
            var simulate = (option & 1) != 0;
            var trans = lines.Select(l =>
            {
                var t = (InvTrans)Entities.Create("InvTrans", l);
                if ((option & 32) != 0)
                    t._Qty = l._QtyDelivered;
                t._OrderNumber = order._OrderNumber;
                t._CostValueCent = CostCent(c, l._Item, t._Qty, l._CostPrice != 0 ? l._CostPrice : (double?)null);
                return t;
            }).ToList();
            // a number asked for that an invoice has already is refused: no invoice number is given twice
            number = number ?? order._InvoiceNumber;
            if (long.TryParse(number, out var nr) && nr != 0 && Recs<DCInvoice>(c, InvoiceTable(dcType)).Any(i => i._InvoiceNumber == nr && (dcType != 2 || i._DCAccount == order._DCAccount)))
                return ErrorCodes.InvoiceWasUsed;
            var res = Invoice(c, dcType == 2 ? (byte)2 : (byte)1, order._DCAccount, date, number, order, trans, simulate, (option & 16) != 0);
            if (!simulate)
            {
                RemovePosted(c, stored, lines);
                foreach (var o in orders.Where(o => Entities.GetRowId(o) != 0))
                    if (OrderLines(c, o).Count == 0)
                        c.Store.Remove(c.CompanyId, o);
                    else
                        Totals(c, o);
            }
            return c.Object(res);
        }

        /// <summary>byte DC type, num RowId (invoice number with flag 4), s account, SmallDate, s e-mails, byte flags.</summary>
        static DCInvoice FindInvoice(Call c, out byte flags)
        {
            var dcType = c.R.readByte();
            var id = c.R.readNum();
            var account = c.R.readString();
            var date = Streaming.readSmallDate(c.R);
            c.R.readString();
            flags = c.R.readByte();
            var byNumber = (flags & 4) != 0;
            return Recs<DCInvoice>(c, InvoiceTable(dcType)).FirstOrDefault(i => byNumber ? i._InvoiceNumber == id && (account == null || i._DCAccount == account) : i.RowId == id);
        }

        static List<InvTrans> InvoiceLines(Call c, DCInvoice inv)
        {
            return Recs<InvTrans>(c, "InvTrans").Where(t => t._InvoiceRowId == inv.RowId && t._MovementType == inv.__DCType()).OrderBy(t => t._LineNumber).ToList();
        }

        /// <summary>Send (C3/C5): the invoice is marked sent now. Bytes (C1): its PDF.</summary>
        static object SendInvoice(Call c)
        {
            var inv = FindInvoice(c, out var flags);
            if (inv == null)
                return ErrorCodes.CouldNotFind;
            if (c.Op.EndsWith("1"))
                return Pdf(c, inv, InvoiceLines(c, inv));
            inv._SendTime = DateTime.Now;
            return ErrorCodes.Succes;
        }

        /// <summary>The open post an open-post id names (its RowId), as the DCTransOpen the client reads.</summary>
        static DCTransOpen Open(DCTrans t)
        {
            var o = (DCTransOpen)Entities.Create(t.__DCType() == 2 ? "CreditorTransOpen" : "DebtorTransOpen");
            o.Trans = t;
            o._AmountOpen = t._AmountOpen;
            o._AmountOpenCur = t._AmountOpenCur;
            o._DueDate = t._DueDate;
            return o;
        }

        /// <summary>Open posts of the ledger whose invoice number matches (exact, or a pattern with * ? #).</summary>
        static IEnumerable<DCTrans> SearchOpen(Call c, string invoice, byte dcType, string account)
        {
            var pattern = "^" + System.Text.RegularExpressions.Regex.Escape(invoice ?? "").Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]") + "$";
            return Recs<DCTrans>(c, TransTable(dcType)).Where(t => t._AmountOpen != 0 && (account == null || t._Account == account)
                && (System.Text.RegularExpressions.Regex.IsMatch(t._Invoice.ToString(CultureInfo.InvariantCulture), pattern) || System.Text.RegularExpressions.Regex.IsMatch(t._Account + "_" + t._Invoice, pattern)));
        }
        #endregion

        #region settlements
        static DCTrans TransById(Call c, byte dcType, long id)
        {
            return Recs<DCTrans>(c, TransTable(dcType)).FirstOrDefault(t => Entities.GetRowId(t) == id);
        }

        /// <summary>The open amounts of the settled posts move onto the master; a post with nothing open is closed.</summary>
        static ErrorCodes Settle(Call c, byte dcType, DCTrans master, IEnumerable<DCTrans> settles)
        {
            if (master == null)
                return ErrorCodes.CouldNotFind;
            foreach (var s in settles.Where(s => s != null && s != master))
            {
                var amount = s._AmountOpen;
                master._AmountOpen = Math.Round(master._AmountOpen + amount, 2);
                s._SettleAmount += amount;
                s._AmountOpen = 0;
                s._Open = false;
                settlements.Add((c.CompanyId, dcType, Entities.GetRowId(master), Entities.GetRowId(s), amount));
            }
            master._Open = master._AmountOpen != 0;
            return ErrorCodes.Succes;
        }

        /// <summary>Undoes the settlements that pass the test.</summary>
        static ErrorCodes ReOpen(Call c, byte dcType, Func<(int Company, byte DCType, int Master, int Settle, double Amount), bool> test)
        {
            var undo = settlements.Where(s => s.Company == c.CompanyId && s.DCType == dcType && test(s)).ToList();
            foreach (var s in undo)
            {
                var m = TransById(c, dcType, s.Master);
                var t = TransById(c, dcType, s.Settle);
                if (m != null) { m._AmountOpen = Math.Round(m._AmountOpen - s.Amount, 2); m._Open = m._AmountOpen != 0; }
                if (t != null) { t._AmountOpen = Math.Round(t._AmountOpen + s.Amount, 2); t._SettleAmount -= s.Amount; t._Open = t._AmountOpen != 0; }
                settlements.Remove(s);
            }
            return undo.Count > 0 ? ErrorCodes.Succes : ErrorCodes.CouldNotFind;
        }

        /// <summary>Settles every open post of the account against the first.</summary>
        static ErrorCodes CloseAll(Call c, byte dcType, string account)
        {
            var open = Recs<DCTrans>(c, TransTable(dcType)).Where(t => t._Account == account && t._AmountOpen != 0).OrderBy(t => t._Date).ToList();
            return open.Count == 0 ? ErrorCodes.NoLinesFound : Settle(c, dcType, open[0], open.Skip(1));
        }

        /// <summary>The marking id of the InvTrans of that date and line (InvTrans._MarkingId).</summary>
        static long InvTransRef(DateTime date, int line)
        {
            return new InvTrans { _Date = date, _LineNumber = line }._MarkingId;
        }

        static InvTrans InvTransByRef(Call c, string item, long r)
        {
            return Recs<InvTrans>(c, "InvTrans").FirstOrDefault(t => t._Item == item && t._MarkingId == r);
        }

        /// <summary>s item, SmallDate, num line, num marking id of the other transaction (0 = remove the mark).</summary>
        static ErrorCodes MarkInvTrans(Call c)
        {
            var t = FindInvTrans(c);
            var other = c.R.readNum();
            if (t == null || (other != 0 && InvTransByRef(c, t._Item, other) == null))
                return ErrorCodes.CouldNotFind;
            var key = (c.CompanyId, t._Item, t._MarkingId);
            if (other == 0)
                marks.Remove(key);
            else
                marks[key] = other;
            return ErrorCodes.Succes;
        }

        #endregion

        #region project
        /// <summary>The project's transactions (in the period, of the category) that are neither invoiced nor on an order.</summary>
        static List<ProjectTrans> OpenProjectTrans(Call c, string project, DateTime from, DateTime to, string category = null)
        {
            return Recs<ProjectTrans>(c, "ProjectTrans").Where(t => (project == null || t._Project == project) && InRange(t._Date, from, to)
                && (category == null || t._PrCategory == category) && t._InvoicedOn == 0 && !t._Invoiced && t._SendToOrder == 0).ToList();
        }

        /// <summary>num line, SmallDate, s project (0 = same as before) … until num 0: the project transactions named.</summary>
        static List<ProjectTrans> ReadProjectTransKeys(Call c)
        {
            var lst = new List<ProjectTrans>();
            string project = null;
            for (var line = (int)c.R.readNum(); line != 0; line = (int)c.R.readNum())
            {
                var date = Streaming.readSmallDate(c.R);
                project = c.R.readString() ?? project;
                var t = Recs<ProjectTrans>(c, "ProjectTrans").FirstOrDefault(x => x._LineNumber == line && x._Date.Date == date.Date && x._Project == project);
                if (t != null)
                    lst.Add(t);
            }
            return lst;
        }

        static InvTrans ProjectInvTrans(ProjectTrans p)
        {
            var t = (InvTrans)Entities.Create("InvTrans", p);
            t._Price = p._SalesPrice;
            t._CostValueCent = (long)Math.Round(p._CostPrice * p._Qty * 100);
            return t;
        }

        /// <summary>Invoices the project transactions to the project's debtor and marks them invoiced.</summary>
        static object ProjectInvoice(Call c, string project, DateTime date, bool simulate, List<ProjectTrans> trans, List<InvTrans> extra = null)
        {
            var proj = ByField(c, "Project", "Number", project);
            if (proj == null)
                return ErrorCodes.CouldNotFind;
            var lines = trans.Select(ProjectInvTrans).Concat(extra ?? new List<InvTrans>()).ToList();
            if (lines.Count == 0)
                return ErrorCodes.NoLinesFound;
            var res = Invoice(c, 1, S(proj, "DCAccount"), date, null, null, lines, simulate, false);
            if (!simulate)
                foreach (var t in trans)
                {
                    t._InvoicedOn = res.InvoiceNumber;
                    t._Invoice = res.InvoiceNumber;
                }
            return c.Object(res);
        }

        /// <summary>
        /// num journal (employee) RowId, SmallDate, s comment, byte kind (0 check, 1 post, 2 employee lines),
        /// bool simulation, num LinesToPost, then byte 0 or the employee's lines. The journal's lines (or those
        /// sent) become ProjectTrans under a new PrJournalPosted and leave the journal.
        /// </summary>
        static object PostProjectJournal(Call c)
        {
            var id = c.R.readNum();
            var date = Streaming.readSmallDate(c.R);
            var comment = c.R.readString();
            var kind = c.R.readByte();
            var simulate = c.R.readBoolean();
            var linesToPost = (int)c.R.readNum();
            List<PrJournalLine> lines, stored = new List<PrJournalLine>();
            if (kind == 2)
            {
                var emp = ByRowId(c, "Employee", id);
                if (emp == null)
                    return ErrorCodes.CouldNotFind;
                lines = c.ReadList<PrJournalLine>("PrJournalLine").ToList();
                foreach (var l in lines.Where(l => l._Employee == null))
                    l._Employee = S(emp, "Number");
            }
            else
            {
                var journal = ByRowId(c, "PrJournal", id);
                if (journal == null)
                    return ErrorCodes.CouldNotFind;
                stored = Select(c, "PrJournalLine", new[] { journal }).Cast<PrJournalLine>().ToList();
                lines = linesToPost > 0 ? stored.Take(linesToPost).ToList() : stored;
            }
            if (lines.Count == 0)
                return ErrorCodes.NoLinesFound;
            if (simulate)
                return c.Simulated(new TorlatecStreamableEntity[0]);
            if (kind == 0)
                return c.Posted(0);
            var trans = lines.Select(l =>
            {
                var t = (ProjectTrans)Entities.Create("ProjectTrans", l);
                if (t._Date == DateTime.MinValue)
                    t._Date = date == DateTime.MinValue ? DateTime.Today : date;
                if (t._Text == null)
                    t._Text = comment;
                return t;
            }).ToList();
            var voucher = Recs<ProjectTrans>(c, "ProjectTrans").Select(t => t._Voucher).DefaultIfEmpty(0).Max() + 1;
            var line = Recs<ProjectTrans>(c, "ProjectTrans").Select(t => t._LineNumber).DefaultIfEmpty(0).Max();
            var posted = NewPosted(c, "PrJournalPosted", comment, voucher, trans.Select(t => t._Date).ToList());
            foreach (var t in trans)
            {
                t._Voucher = voucher;
                t._LineNumber = ++line;
                t._PrJournalPostedId = Entities.GetRowId(posted);
                c.Store.Add(c.CompanyId, t);
            }
            RemovePosted(c, stored, lines);
            return c.Posted(Entities.GetRowId(posted));
        }
        #endregion

        /// <summary>Tables of transactions and what they make: postings, open posts, invoices, posted journals, stock.</summary>
        static bool IsTrans(string table)
        {
            return table.EndsWith("Trans") || table.EndsWith("TransOpen") || table.EndsWith("Invoice") || table.EndsWith("Posted") || table == "InvItemStorage";
        }

        /// <summary>
        /// With the user's password: clears the call's company's tables that pass the test, with the settlements and
        /// marks made in it, and with company removes the company itself.
        /// </summary>
        static ErrorCodes Erase(Call c, string password, Func<string, bool> which, bool company)
        {
            var comp = c.Store.GetCompany(c.CompanyId);
            if (comp == null)
                return ErrorCodes.CouldNotFind;
            if (password != c.Store.Password)
                return ErrorCodes.UserOrPasswordIsWrong;
            foreach (var t in c.Store.TableNames(comp.RowId).Where(which))
                c.Store.Table(comp.RowId, t).Clear();
            settlements.RemoveAll(x => x.Company == comp.RowId);
            foreach (var k in marks.Keys.Where(k => k.Company == comp.RowId).ToList())
                marks.Remove(k);
            if (company)
                c.Store.Companies.Remove(comp);
            return ErrorCodes.Succes;
        }

        /// <summary>
        /// Copies company from's records of the tables that pass the test into company to with their RowIds; a record whose
        /// key to already has is left out, one whose RowId it has gets a new one.
        /// </summary>
        static void CopyTables(Call c, int from, int to, Func<string, bool> which)
        {
            foreach (var t in c.Store.TableNames(from).Where(which))
            {
                var into = c.Store.Table(to, t);
                foreach (var r in c.Store.Table(from, t).Where(r => !(r is IdKey k) || !into.Any(x => (x as IdKey)?.KeyStr == k.KeyStr)).ToList())
                {
                    var (rec, id) = (Entities.Create(t, r), Entities.GetRowId(r));
                    if (!Entities.HasRowId(rec) || into.Any(x => Entities.GetRowId(x) == id))
                        c.Store.Add(to, rec);
                    else
                    {
                        Entities.SetRowId(rec, id);
                        rec.CompanyId = to;
                        into.Add(rec);
                    }
                }
            }
        }

        /// <summary>The user's stored access to the call's company (made when there is none), given those rights.</summary>
        static CompanyUserAccess Access(Call c, int uid, long rights)
        {
            var a = Recs<CompanyUserAccess>(c, "CompanyUserAccess").FirstOrDefault(x => x._Uid == uid);
            if (a == null)
                c.Store.Add(c.CompanyId, a = (CompanyUserAccess)Entities.Create("CompanyUserAccess"));
            a._Uid = uid;
            a._Rights = rights;
            if (uid == c.Store.User.Uid) a._Name = c.Store.User._Name;
            return a;
        }

        static void AddDebtorCreditor()
        {
            #region DebtorCreditor InvoiceAPI
            Add("790d8350-6ae3-489f-8a0b-8f3927d66721", "DebtorCreditor.InvoiceAPI.PostInvoice/PostInvoicePDF/PostProjectOrder", PostOrderInvoice);
            Add("4a4f17f8-62ce-4d29-b095-5138e1969056", "DebtorCreditor.InvoiceAPI.SendInvoice/GetInvoicePdf", SendInvoice);
            Ok("284b8e40-2451-4931-a361-3dbc4f8fc816", "DebtorCreditor.InvoiceAPI.MarkSendInvoice(OIO)", c =>
            {
                var inv = FindInvoice(c, out var flags);
                if (inv == null) return ErrorCodes.CouldNotFind;
                if ((flags & 1) != 0) inv._SendTimeOIO = DateTime.Now;
                else inv._SendTime = DateTime.Now;
                return ErrorCodes.Succes;
            });
            Ok("448d876e-25bb-4e96-bd30-33a393b05ce2", "DebtorCreditor.InvoiceAPI.UpdateNote", c =>
            {
                // byte DC type, s account, num line, num invoice RowId, SmallDate, s note: the note of that invoice line
                var dcType = c.R.readByte();
                var account = c.R.readString();
                var line = (int)c.R.readNum();
                var id = (int)c.R.readNum();
                Streaming.readSmallDate(c.R);
                var t = Recs<InvTrans>(c, "InvTrans").FirstOrDefault(x => x._InvoiceRowId == id && x._LineNumber == line && (dcType == 0 || x._MovementType == dcType) && (account == null || x._DCAccount == account));
                if (t == null) return ErrorCodes.CouldNotFind;
                t._Note = c.R.readString();
                return ErrorCodes.Succes;
            });
            Ok("485fa1ca-7c78-4b8a-b23b-c9c09448e1a9", "DebtorCreditor.InvoiceAPI.InvoiceAddCost", c =>
            {
                // s account, num creditor invoice RowId, SmallDate, cost lines: each amount goes onto the cost of the
                // invoice's lines of its item (no item: all its lines), shared by quantity
                var account = c.R.readString();
                var id = c.R.readNum();
                Streaming.readSmallDate(c.R);
                var costs = c.ReadList<CreditorOrderCostLine>("CreditorOrderCostLine");
                var inv = Recs<DCInvoice>(c, "CreditorInvoice").FirstOrDefault(i => i.RowId == id && i._DCAccount == account);
                if (inv == null) return ErrorCodes.CouldNotFind;
                var lines = InvoiceLines(c, inv);
                Func<CreditorOrderCostLine, List<InvTrans>> on = k => lines.Where(t => k._Item == null || t._Item == k._Item).ToList();
                if (costs.Any(k => on(k).Sum(t => t._Qty) == 0)) return ErrorCodes.NoLinesFound;
                foreach (var k in costs)
                    foreach (var t in on(k))
                        t._CostValueCent += (long)Math.Round(k._Amount * t._Qty / on(k).Sum(x => x._Qty) * 100);
                inv._CostValue = lines.Sum(t => t._CostValueCent) / 100d;
                return ErrorCodes.Succes;
            });
            Add("0d2039e1-7c01-4df1-b7ac-0b0a972da114", "DebtorCreditor.InvoiceAPI.GetInvoicePdf(Guid)", c =>
            {
                var key = Document.GetDocument(c.R.readBytes(16));
                if (key == null) return ErrorCodes.CouldNotFind;
                c.CompanyId = key.CompanyId;
                var inv = Recs<DCInvoice>(c, "DebtorInvoice").Concat(Recs<DCInvoice>(c, "CreditorInvoice")).FirstOrDefault(i => i.RowId == key.RowId);
                return inv == null ? (object)ErrorCodes.CouldNotFind : Pdf(c, inv, InvoiceLines(c, inv));
            });
            Add("658bff78-3872-45d6-890b-4b88a5034a1e", "DebtorCreditor.InvoiceAPI.SearchOpenInvoice", c =>
            {
                var t = SearchOpen(c, c.R.readString(), c.R.readByte(), null).FirstOrDefault();
                if (t == null) return ErrorCodes.CouldNotFind;
                var w = c.W();
                w.write(Entities.GetRowId(t).ToString(CultureInfo.InvariantCulture));
                return Call.Bytes(w);
            });
            Add("77c023f4-2371-4493-bb17-62337c122bb9", "DebtorCreditor.InvoiceAPI.SearchOpenInvoiceTrans", c =>
            {
                var t = SearchOpen(c, c.R.readString(), c.R.readByte(), c.R.readString()).FirstOrDefault();
                return t == null ? (object)ErrorCodes.CouldNotFind : c.Object(Open(t));
            });
            Add("34e4550e-7e31-488b-bfcf-11fdc547dd46", "DebtorCreditor.InvoiceAPI.GetInvoiceLines", c =>
            {
                var dcType = c.R.readByte();
                var account = c.R.readString();
                var id = c.R.readNum();
                var inv = Recs<DCInvoice>(c, InvoiceTable(dcType)).FirstOrDefault(i => i.RowId == id && (account == null || i._DCAccount == account));
                if (inv == null) return ErrorCodes.CouldNotFind;
                var w = c.W();
                w.ToStream(InvoiceLines(c, inv), true);
                w.write(false); // no grouped-line block
                return Call.Bytes(w);
            });
            Add("39287684-692b-4c0d-a571-94c357cc086e", "DebtorCreditor.InvoiceAPI.GetMessage", c =>
            {
                var type = (DebtorEmailType)c.R.readByte();
                var lang = (Language)c.R.readByte();
                var msgs = Recs<DebtorMessage>(c, "DebtorMessage").Where(m => m._MessageType == type).ToList();
                return ObjectOrNotFound(c, msgs.FirstOrDefault(m => m._Language == lang) ?? msgs.FirstOrDefault());
            });
            Add("1db4aa4c-5743-4848-a361-35f19fbc591e", "DebtorCreditor.InvoiceAPI.GetEmailSetup", c =>
            {
                c.R.readByte();
                c.R.readByte();
                var name = c.R.readString();
                var setups = Recs<DebtorEmailSetup>(c, "DebtorEmailSetup").ToList();
                return ObjectOrNotFound(c, name == null ? setups.FirstOrDefault() : setups.FirstOrDefault(s => s._NameInEmail == name));
            });
            #endregion

            #region DebtorCreditor OrderAPI
            Num("d1a0f01f-948c-4349-9f02-06732c3da74c", "DebtorCreditor.OrderAPI.ConvertOfferToOrder", c =>
            {
                var offer = (DCOrder)ByRowId(c, "DebtorOffer", c.R.readNum());
                var keep = c.R.readBoolean();
                if (offer == null)
                    return (long)ErrorCodes.CouldNotFind;
                var order = NewOrder(c, "DebtorOrder", offer, OrderLines(c, offer));
                if (!keep)
                {
                    RemoveLines(c, offer, "DebtorOfferLine");
                    c.Store.Remove(c.CompanyId, offer);
                }
                else
                    offer._RelatedOrder = order._OrderNumber;
                return (long)order._OrderNumber << 32;
            });
            Ok("62b3638d-1cdc-4f02-935c-7d27f8b32bc6", "DebtorCreditor.OrderAPI.JoinTwoOrders", c =>
            {
                // num order to delete, num order it joins, byte DC type: the lines move, the first order goes
                var del = c.R.readNum();
                var into = c.R.readNum();
                var table = OrderTable(c.R.readByte());
                var from = (DCOrder)ByRowId(c, table, del);
                var res = MoveLines(c, from, (DCOrder)ByRowId(c, table, into));
                if (res == ErrorCodes.Succes)
                    c.Store.Remove(c.CompanyId, from);
                return res;
            });
            Ok("25c51e5a-4047-4d3c-b415-0f1d710d40e4", "DebtorCreditor.OrderAPI.MoveOrderLine", c =>
            {
                var from = c.R.readNum();
                var to = c.R.readNum();
                var line = (int)c.R.readNum();
                var table = OrderTable(c.R.readByte());
                return MoveLines(c, (DCOrder)ByRowId(c, table, from), (DCOrder)ByRowId(c, table, to), line);
            });
            Ok("3df5b4da-7873-4cd1-83e6-dfaafd51b5a3", "DebtorCreditor.OrderAPI.RecalcOrderPrices", c =>
            {
                // byte DC type, order RowIds until 0 (an empty list is the 0 alone): the lines take their item's prices
                var dcType = c.R.readByte();
                var orders = new List<DCOrder>();
                for (var id = dcType == 0 ? 0 : c.R.readNum(); id != 0; id = c.R.readNum())
                    orders.Add((DCOrder)ByRowId(c, OrderTable(dcType), id));
                if (orders.Contains(null)) return ErrorCodes.CouldNotFind;
                foreach (var l in orders.SelectMany(o => OrderLines(c, o)))
                    if (ByField(c, "InvItem", "Item", l._Item) is InvItem item)
                    {
                        l._Price = dcType == 2 ? item._PurchasePrice : item._SalesPrice1;
                        l._CostPrice = item._CostPrice;
                    }
                orders.ForEach(o => Totals(c, o));
                return ErrorCodes.Succes;
            });
            Ok("42760e61-6948-4825-adbf-78854240ba91", "DebtorCreditor.OrderAPI.Approve", c =>
            {
                var id = c.R.readNum();
                var order = (DCOrder)ByRowId(c, OrderTable(c.R.readByte()), id);
                if (order == null) return ErrorCodes.CouldNotFind;
                order._Approved = true;
                order._ApprovedDate = DateTime.UtcNow;
                return ErrorCodes.Succes;
            });
            Add("78fc53a8-5edc-4406-b933-d7e8740a70e2", "DebtorCreditor.OrderAPI.CreateOrderFromInvoice", c =>
            {
                var id = c.R.readNum();
                var dcType = c.R.readByte();
                var offer = c.R.readBoolean();
                var options = c.R.readByte();
                var account = c.R.readString();
                var inv = Recs<DCInvoice>(c, InvoiceTable(dcType)).FirstOrDefault(i => i.RowId == id);
                if (inv == null) return ErrorCodes.CouldNotFind;
                var invert = (options & (int)CreditOrderOption.InvertSign) != 0;
                var order = NewOrder(c, offer ? "DebtorOffer" : OrderTable(Ledger(dcType)), inv, InvoiceLines(c, inv), l => { if (invert) l._Qty = -l._Qty; });
                order._DCAccount = account ?? inv._DCAccount;
                order._InvoiceNumber = null; // the copy is invoiced under a new number
                return c.Object(order);
            });
            Add("68fc53a6-5edc-4406-b933-d7e8740a70d1", "DebtorCreditor.OrderAPI.CreateOrderFromOrder", c =>
            {
                var id = c.R.readNum();
                var from = (DCOrder)ByRowId(c, OrderTable(c.R.readByte()), id);
                var toType = c.R.readByte();
                var invert = c.R.readBoolean();
                var account = c.R.readString();
                if (from == null) return ErrorCodes.CouldNotFind;
                var order = NewOrder(c, OrderTable(toType), from, OrderLines(c, from), l => { if (invert) l._Qty = -l._Qty; });
                order._DCAccount = account ?? from._DCAccount;
                order._RelatedOrder = from._OrderNumber;
                return c.Object(order);
            });
            Add("730b2395-8e91-40ae-a8ec-8fa21b3c55a7", "DebtorCreditor.OrderAPI.CreateOrderFromDocument", c =>
            {
                var doc = ByRowId(c, "Document", c.R.readNum());
                var offer = c.R.readBoolean();
                if (doc == null) return ErrorCodes.CouldNotFind;
                var order = NewOrder(c, offer ? "DebtorOffer" : "CreditorOrder", null, new TorlatecBaseEntity[0]);
                order._DocumentRef = Entities.GetRowId(doc);
                order._DCAccount = S(doc, "Creditor");
                return c.Object(order);
            });
            Add("41c8b0a7-0f70-4654-8e82-c046fe5cc28a", "DebtorCreditor.OrderAPI.GetMarkedInvTrans", c =>
            {
                var item = c.R.readString();
                long r;
                if (c.R.readBoolean())
                {
                    // the transaction marked against this one (MarkInvTransAgainstInvTrans), either way round
                    var self = InvTransRef(Streaming.readSmallDate(c.R), (int)c.R.readNum());
                    r = marks.TryGetValue((c.CompanyId, item, self), out var m) ? m
                        : marks.Where(v => v.Key.Company == c.CompanyId && v.Key.Item == item && v.Value == self).Select(v => v.Key.Trans).FirstOrDefault();
                }
                else
                    r = c.R.readNum();
                return ObjectOrNotFound(c, InvTransByRef(c, item, r));
            });
            Add("4ebbb3c0-1524-4cc2-a918-290ab74e4adc", "DebtorCreditor.OrderAPI.GetMarkedOrderLine", c =>
            {
                var item = c.R.readString();
                var dcType = c.R.readByte();
                var r = c.R.readNum();
                var other = dcType == 2 ? "DebtorOrderLine" : "CreditorOrderLine";
                return ObjectOrNotFound(c, (TorlatecBaseEntity)c.Table(other).OfType<DCOrderLine>().FirstOrDefault(l => l._Item == item && ((long)l.OrderRowId << 32) + l.RowId == r));
            });
            Num("2d4bce2c-1090-4233-ac1e-314eb5d5cd38", "DebtorCreditor.OrderAPI.MarkedOrderLineAgainstOrderLine/InvTrans", c =>
            {
                var item = c.R.readString();
                var dcType = c.R.readByte();
                var orderId = (int)c.R.readNum();
                var lineId = (int)c.R.readNum();
                var cost = StreamingManager.readMoney(c.R) / 1000;
                var line = c.Table(OrderTable(dcType) + "Line").OfType<DCOrderLine>().FirstOrDefault(l => l.RowId == lineId && l.OrderRowId == orderId);
                if (line == null)
                    return (long)ErrorCodes.CouldNotFind;
                if (c.R.readByte() == 0)
                {
                    var orderId2 = (int)c.R.readNum();
                    var lineId2 = (int)c.R.readNum();
                    if (orderId2 == 0)
                    {
                        Entities.Set(line, "_OrderRefLine", 0L);
                        return 0;
                    }
                    var line2 = c.Table(dcType == 2 ? "DebtorOrderLine" : "CreditorOrderLine").OfType<DCOrderLine>().FirstOrDefault(l => l.RowId == lineId2 && l.OrderRowId == orderId2);
                    if (line2 == null)
                        return (long)ErrorCodes.CouldNotFind;
                    Entities.Set(line2, "_OrderRefLine", ((long)orderId << 32) + lineId);
                    Entities.Set(line, "_OrderRefLine", ((long)orderId2 << 32) + lineId2);
                    if (cost != 0) line._CostPrice = cost;
                    return ((long)orderId2 << 32) + lineId2;
                }
                c.R.seek(-1, System.IO.SeekOrigin.Current);
                var d = Streaming.readSmallDate(c.R);
                var n = (int)c.R.readNum();
                var r = InvTransRef(d, n);
                if (InvTransByRef(c, item, r) == null)
                    return (long)ErrorCodes.CouldNotFind;
                Entities.Set(line, "_CostRefTrans", r);
                if (cost != 0) line._CostPrice = cost;
                return r;
            });
            #endregion

            #region DebtorCreditor ReportAPI / TransactionAPI
            foreach (var (g, n, by) in new[] { ("dfe4550e-e931-488b-bfcf-10fdc547dd64", "GetTransactionsClosed", false), ("e12f9825-c0dc-4625-938b-485673631bfe", "GetTransactionsClosedBy", true) })
                Add(g, "DebtorCreditor.ReportAPI." + n, c =>
                {
                    var dcType = c.R.readByte();
                    c.R.readString();
                    var id = (int)c.R.readNum();
                    var other = settlements.Where(s => s.Company == c.CompanyId && s.DCType == dcType && (by ? s.Settle : s.Master) == id).Select(s => by ? s.Master : s.Settle);
                    return c.List(other.Select(o => TransById(c, dcType, o)).Where(t => t != null).ToList());
                });
            Add("6fd9906d-7e3e-485a-b68e-48ed46e96b5e", "DebtorCreditor.ReportAPI.GetTransWithPrimo/DebtorAccountStatement(PDF)", c =>
            {
                var dcType = c.R.readByte();
                var fromAcc = c.R.readString();
                var toAcc = c.R.readString();
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var kind = c.R.readByte();
                var flags = c.R.readByte();
                var group = c.R.readString();
                c.R.readByte();
                var where = c.ReadWhere();
                var accounts = c.Table(kind == 0 && dcType == 2 ? "Creditor" : "Debtor").Where(a => KeyInRange(S(a, "Account"), fromAcc, toAcc) && (group == null || S(a, "Group") == group)).Select(a => S(a, "Account")).ToList();
                var table = kind == 0 ? TransTable(dcType) : "DebtorTrans";
                var trans = Entities.Filter(c.Table(table), where).OfType<DCTrans>().Where(t => accounts.Contains(t._Account) && ((flags & 1) == 0 || t._AmountOpen != 0)
                    && ((flags & 2) == 0 || t._DueDate <= DateTime.Today)).ToList();
                var rows = new List<DCTrans>();
                foreach (var acc in trans.GroupBy(t => t._Account))
                {
                    var before = acc.Where(t => from != DateTime.MinValue && t._Date < from).ToList();
                    if (before.Count > 0)
                    {
                        var primo = (DCTrans)Entities.Create(table);
                        primo._Account = acc.Key;
                        primo._Date = from;
                        primo._Primo = true;
                        primo._Amount = Math.Round(before.Sum(t => t._Amount), 2);
                        primo._AmountOpen = Math.Round(before.Sum(t => t._AmountOpen), 2);
                        rows.Add(primo);
                    }
                    rows.AddRange(acc.Where(t => InRange(t._Date, from, to) && !before.Contains(t)));
                }
                if (kind == 2)
                    return Pdf(new[] { c.Store.GetCompany(c.CompanyId)?._Name, "Kontoudtog " + fromAcc }.Concat(rows.Select(t => string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd} {1} {2:0.00}", t._Date, t._Text, t._Amount))));
                return c.UList(rows.Cast<TorlatecStreamableEntity>());
            });
            Add("315f97b5-0715-46fb-86a6-a48c04bd3843", "DebtorCreditor.ReportAPI.GetPaymentTrans", c =>
            {
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                c.R.readByte();
                var where = c.ReadWhere();
                var open = Recs<DCTrans>(c, "CreditorTrans").Where(t => t._AmountOpen != 0 && InRange(t._DueDate, from, to)).Select(Open).ToList();
                return c.UList(Entities.Filter(open.Cast<TorlatecBaseEntity>(), where).Cast<TorlatecStreamableEntity>());
            });
            Ok("7cc29348-af4d-4a34-9308-08650cf12b1f", "DebtorCreditor.TransactionAPI.Settle", c =>
            {
                var dcType = c.R.readByte();
                c.R.readString();
                DCTrans master = null;
                var settles = new List<DCTrans>();
                for (var m = c.R.readNum(); m != 0; m = c.R.readByte() != 0 ? c.R.readNum() : 0)
                {
                    master = TransById(c, dcType, m);
                    settles.Add(TransById(c, dcType, c.R.readNum()));
                }
                return Settle(c, dcType, master, settles);
            });
            Ok("1fa2548a-005e-4376-b9e2-b85333f4853f", "DebtorCreditor.TransactionAPI.CloseAll", c =>
            {
                // CloseAll sends the account's RowId, Settle (over 500 pairs) the account string
                var dcType = c.R.readByte();
                var start = c.R.position;
                var id = c.R.readNum();
                if (c.R.position == c.R.length)
                {
                    var acc = ByRowId(c, dcType == 2 ? "Creditor" : "Debtor", id);
                    return acc == null ? ErrorCodes.CouldNotFind : CloseAll(c, dcType, S(acc, "Account"));
                }
                c.R.seek(start, System.IO.SeekOrigin.Begin);
                return CloseAll(c, dcType, c.R.readString());
            });
            Ok("fb6bd8eb-1792-4e51-92dc-0f905ad1a843", "DebtorCreditor.TransactionAPI.ReOpen", c =>
            {
                var dcType = c.R.readByte();
                c.R.readString();
                var m = (int)c.R.readNum();
                var s = (int)c.R.readNum();
                return ReOpen(c, dcType, x => x.Master == m && x.Settle == s);
            });
            Ok("7988efc1-068c-4719-a824-a41c20340833", "DebtorCreditor.TransactionAPI.ReOpenAll", c =>
            {
                var dcType = c.R.readByte();
                c.R.readBoolean();
                var acc = ByRowId(c, dcType == 2 ? "Creditor" : "Debtor", c.R.readNum());
                if (acc == null) return ErrorCodes.CouldNotFind;
                var ids = Recs<DCTrans>(c, TransTable(dcType)).Where(t => t._Account == S(acc, "Account")).Select(t => Entities.GetRowId(t)).ToList();
                return ReOpen(c, dcType, x => ids.Contains(x.Master));
            });
            Add("63b5dc18-3e0b-461d-81c7-deb34259721b", "DebtorCreditor.TransactionAPI.CreatePaymentMessage", c =>
            {
                var w = c.W();
                foreach (DCTransOpen o in c.R.ToArray(typeof(CreditorTransOpen)))
                    w.write(string.Format(CultureInfo.InvariantCulture, "{0} {1}", o.Trans?._InvoiceAN ?? o.Trans?._Invoice.ToString(CultureInfo.InvariantCulture), o.Trans?._Account).Trim());
                return Call.Bytes(w);
            });
            Num("206eed3c-6e09-4696-b073-d95a4221b039", "DebtorCreditor.TransactionAPI.GetPaymentId", c =>
            {
                var key = (c.CompanyId, "PaymentId");
                var first = (values.TryGetValue(key, out var last) ? (long)last : 0) + 1;
                values[key] = first - 1 + Math.Max(1, c.R.readNum());
                return first;
            });
            #endregion

            #region Project
            Add("6cd94189-1c31-4b0b-8e02-aa0fec60bcc4", "Project.PostingAPI.CheckJournal/PostDailyJournal/PostEmpJournal", PostProjectJournal);
            Add("78361972-1b87-400f-af4e-bc4d8f745f32", "Project.PostingAPI.GenerateInvoiceBase", c =>
            {
                var project = c.R.readString();
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var sums = OpenProjectTrans(c, project, from, to).GroupBy(t => (t._Project, t._PrCategory, t._Employee, t._Item)).Select(g =>
                {
                    var s = (ProjectTransSum)Entities.Create("ProjectTransSum");
                    s._Project = g.Key.Item1; s._PrCategory = g.Key.Item2; s._Employee = g.Key.Item3; s._Item = g.Key.Item4;
                    s._Qty = g.Sum(t => t._Qty);
                    s._Cost = Math.Round(g.Sum(t => t._Qty * t._CostPrice), 2);
                    s._Sales = Math.Round(g.Sum(t => t._Qty * t._SalesPrice), 2);
                    s._Purchase = Math.Round(g.Sum(t => t._Qty * t._PurchasePrice), 2);
                    return s;
                });
                return c.UList(sums.ToList());
            });
            Add("7e7ec450-06eb-4668-b577-ec76a1de3e4f", "Project.InvoiceAPI.PostOnAccountInvoice", c =>
            {
                var date = Streaming.readSmallDate(c.R);
                var simulate = c.R.readBoolean();
                var project = c.R.readString();
                var category = c.R.readString();
                return ProjectInvoice(c, project, date, simulate, OpenProjectTrans(c, project, DateTime.MinValue, DateTime.MinValue, category));
            });
            Add("29832b52-583c-4c96-9a29-f29c9188fad9", "Project.InvoiceAPI.PostInvoice", c =>
            {
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var project = c.R.readString();
                var category = c.R.readString();
                var date = Streaming.readSmallDate(c.R);
                var option = c.R.readByte();
                var sent = c.R.readBoolean() ? c.R.ToArray(typeof(ProjectTrans)).Cast<ProjectTrans>().ToList() : null;
                var trans = sent?.Select(s => Recs<ProjectTrans>(c, "ProjectTrans").FirstOrDefault(t => t._LineNumber == s._LineNumber && t._Date.Date == s._Date.Date && t._Project == s._Project) ?? s).ToList()
                    ?? OpenProjectTrans(c, project, from, to, category);
                return ProjectInvoice(c, project, date, (option & 1) != 0, trans);
            });
            Add("2ddd13a9-231b-4cb4-94e5-30a4144b135b", "Project.InvoiceAPI.CreateZeroInvoice", c =>
            {
                Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var project = c.R.readString();
                var category = c.R.readString();
                var date = Streaming.readSmallDate(c.R);
                c.R.readBoolean();
                var simulate = c.R.readBoolean();
                var adjustment = c.R.readString();
                var employee = c.R.readString();
                var trans = OpenProjectTrans(c, project, DateTime.MinValue, to);
                // the transactions and one line taking their total back: an invoice of 0
                var adj = (InvTrans)Entities.Create("InvTrans");
                adj._Qty = 1;
                adj._Price = -Math.Round(trans.Sum(t => t._Qty * t._SalesPrice), 2);
                adj._PrCategory = adjustment ?? category;
                adj._Employee = employee;
                adj._Project = project;
                adj._Text = "Nulfaktura";
                return ProjectInvoice(c, project, date, simulate, trans, new List<InvTrans> { adj });
            });
            Add("1a9df930-1b34-4cbf-a4a6-cedc4b72fde8", "Project.InvoiceAPI.CreateOrderFromProject", c =>
            {
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var project = c.R.readString();
                var category = c.R.readString();
                var proj = ByField(c, "Project", "Number", project);
                if (proj == null) return ErrorCodes.CouldNotFind;
                var trans = OpenProjectTrans(c, project, from, to);
                // the request names no order type: what is made from a project is the project's invoice proposal
                var order = NewOrder(c, "ProjectInvoiceProposal", null, trans, l => l._Price = l._SalesPrice);
                order._DCAccount = S(proj, "DCAccount");
                order._Project = project;
                foreach (var t in trans)
                    t._SendToOrder = order._OrderNumber;
                return c.Object(order);
            });
            Ok("637429ad-5aa3-456e-bc07-053c02a070fa", "Project.InvoiceAPI.MarkAsInvoiced", c =>
            {
                var proj = ByRowId(c, "Project", c.R.readNum());
                var trans = ReadProjectTransKeys(c);
                if (proj == null || trans.Count == 0) return ErrorCodes.CouldNotFind;
                foreach (var t in trans)
                    t._Invoiced = true;
                return ErrorCodes.Succes;
            });
            Add("0f95395c-52af-435b-9312-d4b6766523e3", "Project.InvoiceAPI.RegenerateOrderFromProject", c =>
            {
                var id = c.R.readNum();
                var order = (DCOrder)ByRowId(c, OrderTable(c.R.readByte()), id);
                var excluded = ReadProjectTransKeys(c);
                var included = ReadProjectTransKeys(c);
                if (order == null) return ErrorCodes.CouldNotFind;
                var lineTable = Entities.TableName(order) + "Line";
                foreach (var t in excluded)
                {
                    t._SendToOrder = 0;
                    c.Table(lineTable).RemoveAll(l => Entities.MatchesMaster(l, order) && S(l, "Project") == t._Project && S(l, "Text") == t._Text && Convert.ToDouble(Entities.Get(l, "_Qty")) == t._Qty);
                }
                AddOrderLines(c, order, included, l => l._Price = l._SalesPrice);
                foreach (var t in included)
                    t._SendToOrder = order._OrderNumber;
                return c.Object(order);
            });
            Add("685d20b2-1c1d-4852-a7fe-9a7b2e8f7d2a", "Project.InvoiceAPI.GetTransNotOnOrder", c =>
            {
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var project = c.R.readString();
                var task = c.R.readString();
                var workspace = c.R.readString();
                return c.UList(OpenProjectTrans(c, project, from, to).Where(t => (task == null || t._Task == task) && (workspace == null || t._WorkSpace == workspace)).ToList());
            });
            Add("5c8bceda-4ee9-4a74-98ba-4e6c26343d88", "Project.ReportAPI.GetTrans", c =>
            {
                c.R.readByte();
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var byType = c.R.readByte() == 1;
                var fromProj = c.R.readString();
                var toProj = c.R.readString();
                Func<string, CategoryType> catType = k => (ByKey(c, "PrCategory", k) as PrCategory)?._CatType ?? default(CategoryType);
                var like = new ZenmeTor.Project.ProjectTotals();
                var rows = Recs<ProjectTrans>(c, "ProjectTrans").Where(t => KeyInRange(t._Project, fromProj, toProj) && InRange(t._Date, from, to))
                    .GroupBy(t => (t._Project, Category: byType ? null : t._PrCategory, Type: catType(t._PrCategory)))
                    .Select(g => new Wire(like, w =>
                    {
                        StreamingManager.writeMoney(g.Sum(t => t._Qty), w);
                        StreamingManager.writeMoney(Math.Round(g.Sum(t => t._Qty * t._CostPrice), 2), w);
                        StreamingManager.writeMoney(Math.Round(g.Sum(t => t._Qty * t._SalesPrice), 2), w);
                        Streaming.writeString(g.Key.Item1, w);
                        Streaming.writeString(g.Key.Category, w);
                        w.writeByte((byte)g.Key.Type);
                    }));
                return c.UList(rows.ToList());
            });
            #endregion

            #region Inventory reports
            Add("c9e295f4-c8dd-4bfe-b807-2278cb289ab4", "Inventory.ReportAPI.ItemStat/ItemAccountStat/AccountStat", c =>
            {
                // code 0: account and date, 1: account, 2: item, 3: item and account; a row id 0 means all
                c.R.readByte();
                var from = Streaming.readSmallDate(c.R);
                var to = Streaming.readSmallDate(c.R);
                var item = ByRowId(c, "InvItem", c.R.readNum());
                var account = ByRowId(c, "Debtor", c.R.readNum());
                var code = c.R.readByte();
                var byDate = code == 0 && item == null;
                var byItem = code >= 2 || item != null;
                var byAccount = code != 2;
                var like = new ZenmeTor.Inventory.Statistick();
                var rows = Recs<InvTrans>(c, "InvTrans").Where(t => InRange(t._Date, from, to) && (item == null || t._Item == S(item, "Item"))
                        && (account == null || t._DCAccount == S(account, "Account")) && (!byAccount || t._DCAccount != null))
                    .GroupBy(t => (Date: byDate ? t._Date.Date : DateTime.MinValue, Item: byItem ? t._Item : null, Account: byAccount ? t._DCAccount : null))
                    .Select(g => new Wire(like, w =>
                    {
                        w.write(g.Sum(t => t._MovementType == 1 ? -t._Qty : t._Qty));
                        Streaming.writeMoney(g.Sum(t => t._CostValueCent) / 100d, w);
                        Streaming.writeMoney(g.Where(t => t._MovementType == 1).Sum(t => Amount(t._Qty, t._Price, t._DiscountPct, t._Discount)), w);
                        var flags = (byDate ? 1 : 0) | (byItem ? 2 : 0) | (byAccount ? 4 : 0);
                        w.writeByte((byte)flags);
                        if (flags == 1) Streaming.writeSmallDate(g.Key.Date, w);
                        if (byItem) Streaming.writeString(g.Key.Item, w);
                        if (byAccount) Streaming.writeString(g.Key.Account, w);
                    }));
                return c.List(rows.ToList());
            });
            Add("5c5e7d5c-24ba-4036-a6e9-664f3174b46e", "Inventory.ReportAPI.GetSeriaBatchInBOM", c =>
            {
                // the transactions posted with the named one (same date and line) and the serial/batch numbers of their items
                var item = c.R.readString();
                var date = Streaming.readSmallDate(c.R);
                var line = (int)c.R.readNum();
                var res = Recs<InvTrans>(c, "InvTrans").Where(t => t._Date.Date == date.Date && t._LineNumber == line && t._Item != item)
                    .Select(t => new ZenmeTor.System.TorlatecMasterDetail { Master = t, Details = c.Table("InvSerieBatch").Where(b => S(b, "Item") == t._Item).ToArray() });
                return c.UList(res.ToList());
            });
            #endregion

            #region System
            Add("5301e558-b560-4d14-b362-d0cd0b483f59", "System.CompanyAPI.ReadAttachment", c => ReadByKey(c, "TableAddOnData"));
            Ok("3aced2f1-7f5d-4690-9ee9-a25c24f8b3be", "System.CompanyAPI.SetServerValue", c =>
            {
                var id = (int)c.R.readNum();
                values[(id != 0 ? id : c.CompanyId, "ServerValue")] = c.R.readString();
                return ErrorCodes.Succes;
            });
            Add("41c85e96-4e9d-43cb-adf6-9a3974c89bc5", "System.CompanyAPI.GetServerValue", c =>
            {
                var id = (int)c.R.readNum();
                var w = c.W();
                w.write(values.TryGetValue((id != 0 ? id : c.CompanyId, "ServerValue"), out var v) ? (string)v : null);
                return Call.Bytes(w);
            });
            Ok("6de68824-3f23-4fa4-b767-c3927ebb4453", "System.CompanyAPI.CreateCopy", c =>
            {
                var from = c.Store.GetCompany((int)c.R.readNum());
                var copy = c.R.readByte();
                var name = c.R.readString();
                if (from == null)
                    return ErrorCodes.CouldNotFind;
                if (string.IsNullOrWhiteSpace(name))
                    return ErrorCodes.KeyIsEmpty;
                if (c.Store.Companies.Any(x => string.Equals(x._Name, name, StringComparison.OrdinalIgnoreCase)))
                    return ErrorCodes.KeyExists;
                var comp = new Company { RowId = c.Store.Companies.Max(x => x.RowId) + 1 };
                Entities.CopyByName(from, comp);
                comp._Name = name;
                comp._OwnerUid = c.Store.User.Uid;
                comp._Created = DateTime.Today;
                comp._Deleted = comp._Deactivated = DateTime.MinValue;
                c.Store.Companies.Add(comp);
                // base data always; transactions, physical vouchers and attachments when copy has bit 1, 2 or 4
                Func<string, int> part = t => IsTrans(t) ? 1 : t.StartsWith("Document") ? 2 : t == "TableAddOnData" ? 4 : 0;
                CopyTables(c, from.RowId, comp.RowId, t => part(t) == 0 || (copy & part(t)) != 0);
                return ErrorCodes.Succes;
            });
            Ok("dbd8788b-68f0-4234-9149-0f8983df09a6", "System.CompanyAPI.CopyBaseData", c =>
            {
                var (from, to, what) = (c.Store.GetCompany((int)c.R.readNum()), c.Store.GetCompany((int)c.R.readNum()), c.R.readNum());
                if (from == null || to == null)
                    return ErrorCodes.CompanyDoesNotExist;
                // the mask's bits: dimensions, transaction types, number series, payments, journals, groups, chart of accounts, VAT, project
                Func<string, long> bit = t => t.StartsWith("GLDimType") ? 1 : t == "GLTransType" ? 2 : t == "NumberSerie" ? 4 : t == "PaymentTerm" || t.EndsWith("PaymentFormat") ? 8
                    : t.EndsWith("Journal") ? 0x10 : t.EndsWith("Group") ? 0x20 : t == "GLAccount" ? 0x40 : t.StartsWith("GLVat") ? 0x80 : t == "PrCategory" || t == "PrType" || t == "PrStandard" ? 0x100 : 0;
                CopyTables(c, from.RowId, to.RowId, t => (bit(t) & what) != 0);
                return ErrorCodes.Succes;
            });
            // Delete/Undelete and Deactivate/Activate: the bool sent is true to clear the company's date, false to set it
            foreach (var (g, n, field, already) in new[] { ("145d178a-1a43-41f3-a52d-0bdff8d567a2", "Delete/Undelete", "_Deleted", ErrorCodes.RecordIsAlreadyDeleted),
                ("0bac6cd2-7b1a-46c9-bca0-82455e8e447a", "Deactivate/Activate", "_Deactivated", ErrorCodes.CompanyIsDeactivated) })
                Ok(g, "System.CompanyAPI." + n, c =>
                {
                    var clear = c.R.readBoolean();
                    var comp = c.Store.GetCompany(c.CompanyId);
                    if (comp == null)
                        return ErrorCodes.CouldNotFind;
                    if (!clear && D(comp, field) != DateTime.MinValue)
                        return already;
                    Entities.Set(comp, field, clear ? DateTime.MinValue : DateTime.Today);
                    return ErrorCodes.Succes;
                });
            Ok("1ccdc82e-6a32-444b-bbe8-720aa3075130", "System.CompanyAPI.SwapDoInvoice", c =>
            {
                var comp = c.Store.GetCompany(c.CompanyId);
                if (comp == null)
                    return ErrorCodes.CouldNotFind;
                comp._DoInvoice = !comp._DoInvoice;
                return ErrorCodes.Succes;
            });
            Ok("3ef94184-db3e-430e-a305-079ca102a5ae", "System.CompanyAPI.EraseCompany", c => Erase(c, c.R.readString(), t => true, true));
            Ok("3a65948a-04d9-4451-92be-ab7365a8160d", "System.CompanyAPI.EraseAllTransactions", c => Erase(c, c.R.readString(), IsTrans, false));
            Add("6825ad03-6bd0-40da-b5bf-f04ef65dea59", "System.CompanyAPI.GDPRCleanup/GDPRTextCleanup", c =>
            {
                // One request id: GDPRCleanup calls C3 and reads an error code, GDPRTextCleanup calls C1 and reads a
                // count and that many numbers. The cleanup is the host's own work: none is done here, so the count is 0,
                // with a 0 after it since the client takes a one-byte reply for an error code.
                if (c.Op != "C1")
                    return ErrorCodes.Succes;
                var w = c.W();
                w.writeNum(0);
                w.writeByte0();
                return Call.Bytes(w);
            });
            Ok("ffff9d3e-38bc-4302-bf1a-be780c4b6302", "System.UserAPI.CopyUserLayout", c =>
                // the store keeps one user, so the only layout there is to copy is the user's own: nothing changes
                string.Equals(c.R.readString(), c.Store.User._LoginId, StringComparison.OrdinalIgnoreCase) ? ErrorCodes.Succes : ErrorCodes.UserDoesNotExist);
            Ok("3146f873-7135-48fd-a473-ad649a75ff18", "System.EmployeeAPI.SetPasswordOnEmployee", c =>
            {
                // on the user's own employee in the company; Employee has no field for it, so it is kept in values
                var password = c.R.readString();
                var u = c.Store.User;
                var emp = Recs<Employee>(c, "Employee").FirstOrDefault(e => e._Uid == u.Uid || string.Equals(e._UserLogidId, u._LoginId, StringComparison.OrdinalIgnoreCase));
                if (string.IsNullOrEmpty(password))
                    return ErrorCodes.FieldCannotBeBlank;
                if (emp == null)
                    return ErrorCodes.CouldNotFind;
                values[(c.CompanyId, "EmployeePassword " + emp._Number)] = password;
                return ErrorCodes.Succes;
            });
            Ok("1149815c-3f19-4aec-80ee-7e9aa7bb5025", "System.EmailAPI.Send", c =>
            {
                // the mail goes to the store's outbox and the log, through a stored e-mail setup (CompanySMTP)
                var setup = c.R.readString();
                var m = new ZenmeTor.System.EmailAPI.EmailContent { To = c.R.readString(), CC = c.R.readString(), Bcc = c.R.readString(), Subject = c.R.readString(), Body = c.R.readString(), BodyIsHtml = c.R.readBoolean() };
                var files = new List<ZenmeTor.System.EmailAPI.EmailAttachment>();
                for (var i = c.R.readNum(); i > 0; i--)
                    files.Add(new ZenmeTor.System.EmailAPI.EmailAttachment { Attachment = StreamingManager.readBytes(c.R), Extension = (FileextensionsTypes)c.R.readByte(), Name = c.R.readString() });
                m.Attachments = files;
                if (string.IsNullOrWhiteSpace(m.To))
                    return ErrorCodes.NoEmail;
                if (ByKey(c, "CompanySMTP", setup) == null)
                    return ErrorCodes.CouldNotFind;
                c.Store.Outbox.Add(m);
                c.Server.Log?.WriteLine("outbox: " + setup + " to " + m.To + ": " + m.Subject + " [" + string.Join(", ", files.Select(f => f.Name)) + "]");
                return ErrorCodes.Succes;
            });
            Ok("5d1139a6-6bad-40c9-92f1-eada557b6e8f", "System.CompanyAccessAPI.GiveAccountantAccess", c =>
            {
                var pid = c.R.readNum();
                values[(c.CompanyId, "AccountantRights")] = pid == 0 ? 0L : c.R.readNum();
                return ErrorCodes.Succes;
            });
            Num("3fe4c32c-0784-4934-8a80-d2b805ca3cb5", "System.CompanyAccessAPI.GetAccountantRights", c => values.TryGetValue((c.CompanyId, "AccountantRights"), out var r) ? (long)r : 0L);
            Ok("9e6de018-3053-43d6-8a7d-4ae0a54b1074", "System.CompanyAccessAPI.TransferOwnershipOfCompany", c =>
            {
                var uid = (int)c.R.readNum();
                var comp = c.Store.GetCompany(c.CompanyId);
                if (comp == null || (uid != c.Store.User.Uid && !Recs<CompanyUserAccess>(c, "CompanyUserAccess").Any(a => a._Uid == uid)))
                    return ErrorCodes.CouldNotFind;
                comp._OwnerUid = uid;
                return ErrorCodes.Succes;
            });
            Ok("61e39170-0acd-45ba-9e3e-e4060f66e566", "System.CompanyAccessAPI.Give/Remove/DenyCompanyAccess", c =>
            {
                var uid = (int)c.R.readNum();
                var rights = c.R.readNum();
                var method = c.R.readByte();
                var flags = (short)c.R.readNum();
                var menu = c.R.readByte();
                var t = c.Table("CompanyUserAccess");
                var a = t.OfType<CompanyUserAccess>().FirstOrDefault(x => x._Uid == uid);
                if (method != 1)
                    return a != null && t.Remove(a) ? ErrorCodes.Succes : ErrorCodes.CouldNotFind;
                a = Access(c, uid, rights);
                a._Menu = menu;
                Entities.Set(a, "_Flags", flags);
                return ErrorCodes.Succes;
            });
            Ok("6d3c0c09-55ca-4220-8ac0-f49ba010c29b", "System.CompanyAccessAPI.GiveNewUserAccess", c =>
            {
                // the user found by login id, e-mail or name gets the permission level on every task (ViewAll is level 1 on each)
                var search = c.R.readString();
                var level = c.R.readByte();
                var u = c.Store.User;
                if (string.IsNullOrEmpty(search) || !new[] { u._LoginId, u._Email, u._Name }.Contains(search, StringComparer.OrdinalIgnoreCase))
                    return ErrorCodes.UserDoesNotExist;
                Access(c, u.Uid, level * Torlatec.Common.User.AccessLevel.ViewAll);
                return ErrorCodes.Succes;
            });
            foreach (var (g, n, requests) in new[] { ("6e40d93a-34b2-4df8-8137-7326c4f9f237", "GetUserRights", false), ("2d4e2c6f-2c0d-4834-83d5-6bc31d8f4ede", "GetUserRequests", true) })
                Add(g, "System.CompanyAccessAPI." + n, c =>
                {
                    var lst = Recs<CompanyUserAccess>(c, "CompanyUserAccess").Where(a => a._IsRequest == requests).ToList();
                    if (!requests && !lst.Any(a => a._Uid == c.Store.User.Uid))
                        lst.Insert(0, new CompanyUserAccess { _Uid = c.Store.User.Uid, _Name = c.Store.User._Name, _Rights = Torlatec.Common.User.AccessLevel.FullAccess });
                    return c.List(lst);
                });
            Add("45a2acac-548f-4e99-8334-517187a1cba8", "System.UtilityAPI.LookupCVR", c =>
            {
                c.R.readByte();
                var cvr = c.R.readString();
                var comp = c.Store.Companies.FirstOrDefault(x => S(x, "Id") == cvr);
                var rec = (TorlatecBaseEntity)comp ?? new[] { "Debtor", "Creditor", "CrmProspect" }.SelectMany(c.Table).FirstOrDefault(r => S(r, "LegalIdent") == cvr);
                if (rec == null) return ErrorCodes.CouldNotFind;
                var info = new Torlatec.ClientTools.CompanyInfo
                {
                    vat = cvr,
                    life = new Torlatec.ClientTools.Life { name = S(rec, "Name") },
                    address = new Torlatec.ClientTools.AddressCompany { street = S(rec, "Address1"), zipcode = S(rec, "ZipCode"), cityname = S(rec, "City") },
                };
                return c.Object(info);
            });
            Add("667f8641-6511-4315-8bf5-7026846d0d17", "System.UtilityAPI.LookupCity/LookupCityAndAddress", c =>
            {
                // city, street and zip code of a stored address with that zip code (and house number, when sent)
                c.R.readByte();
                var zip = c.R.readString();
                var house = c.R.readString();
                var recs = new[] { "Debtor", "Creditor", "CrmProspect" }.SelectMany(c.Table).Concat(c.Store.Companies).Where(r => S(r, "ZipCode") == zip && !string.IsNullOrEmpty(S(r, "City"))).ToList();
                Func<TorlatecBaseEntity, bool> hasHouse = r => house != null && (S(r, "Address1") ?? "").Split(' ').Contains(house);
                var rec = recs.FirstOrDefault(hasHouse) ?? recs.FirstOrDefault();
                if (rec == null) return ErrorCodes.CouldNotFind;
                var w = c.W();
                w.write(S(rec, "City"));
                w.write(hasHouse(rec) ? string.Join(" ", S(rec, "Address1").Split(' ').TakeWhile(p => p != house)) : null);
                w.write(zip);
                return Call.Bytes(w);
            });
            #endregion

            #region Crm
            Ok("170d575b-3a17-4d1e-ad99-52e844ca0364", "Crm.CrmAPI.DeleteMembers", c =>
            {
                var campaign = ByRowId(c, "CrmCampaign", c.R.readNum());
                if (campaign == null) return ErrorCodes.CouldNotFind;
                c.Table("CrmCampaignMember").RemoveAll(m => ((CrmCampaignMember)m)._Campaign == Entities.GetRowId(campaign));
                return ErrorCodes.Succes;
            });
            Ok("26d4c3a0-3094-47ea-a6c1-817af0aec165", "Crm.CrmAPI.CreateFollowUpMembers", c =>
            {
                // num campaign RowId, the follow-up: one like it for each member of the campaign
                var campaign = ByRowId(c, "CrmCampaign", c.R.readNum());
                var like = c.ReadRecord("CrmFollowUp");
                if (campaign == null) return ErrorCodes.CouldNotFind;
                var members = Recs<CrmCampaignMember>(c, "CrmCampaignMember").Where(m => m._Campaign == Entities.GetRowId(campaign)).ToList();
                if (members.Count == 0) return ErrorCodes.NoLinesFound;
                foreach (var m in members)
                {
                    var f = (CrmFollowUp)Entities.Create("CrmFollowUp", like);
                    f._Campaign = Entities.GetRowId(campaign);
                    f._Account = m._Account;
                    f._DCType = m._DCType;
                    f._Created = DateTime.Now;
                    c.Store.Add(c.CompanyId, f);
                }
                return ErrorCodes.Succes;
            });
            Add("7b18d130-2f29-468d-a757-a3348942e0ba", "Crm.CrmAPI.ConvertToDebtor", c =>
            {
                var prospect = ByRowId(c, "CrmProspect", c.R.readNum());
                var debtor = c.ReadRecord("Debtor");
                if (prospect == null) return ErrorCodes.CouldNotFind;
                // what the request leaves empty comes from the prospect
                var blank = Entities.Create("Debtor");
                foreach (var f in Entities.Fields(debtor.GetType()).Where(f => f.Name != "_RowId" && f.Name != "_CompanyId" && Equals(f.GetValue(debtor), f.GetValue(blank))))
                {
                    var pv = Entities.Get(prospect, f.Name);
                    if (pv != null)
                        try { f.SetValue(debtor, Entities.Convert(pv, f.FieldType)); } catch (Exception) { }
                }
                if (c.Store.Find(c.CompanyId, debtor) != null)
                    return ErrorCodes.RecordExists;
                c.Store.Add(c.CompanyId, debtor);
                c.Store.Remove(c.CompanyId, prospect);
                return c.Object(debtor);
            });
            #endregion
        }
    }
}
