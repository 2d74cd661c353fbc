/*
 * Adds to the bank statement line its class id, a cent total of marked amounts, and a MultiMark
 * list. Each MultiMark entry holds the date, voucher, invoice, amount and journal references of
 * one linked posting.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.Collections.Generic;
using System;
namespace Torlatec.DataModel
{
    public class BankStatementLineToTrans
    {
        public DateTime Date;
        public int Voucher;
        public int JournalPostedId;
        public string Invoice;
        public int VoucherLine;
        public double Amount;
        public int JournalId;
        public int JourRowId;
    }
    public partial class BankStatementLine : TorlatecChildEntity
    {
        public const int CLASSID = 122;
        public long _SumMarkedCent;
        public List<BankStatementLineToTrans> MultiMark;
    }
}
