using System;
using System.Threading.Tasks;
using ZenmeTor.Service;
using Torlatec.Common;
using Torlatec.DataModel;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace ZenmeTor.DebtorCreditor
{
    public class TransactionAPI : BaseAPI
    {
        static global::System.Guid TransCloseGuid = new Guid("7cc29348-af4d-4a34-9308-08650cf12b1f");
        static global::System.Guid TransOpenGuid = new Guid("fb6bd8eb-1792-4e51-92dc-0f905ad1a843");

        public TransactionAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity)
        {

        }

        public TransactionAPI(BaseAPI api) : base(api)
        {

        }

        public Task<ErrorCodes> Settle(DCTransOpen master, DCTransOpen settle)
        {
            return Settle(master, new DCTransOpen[] { settle });
        }


        /// <summary>
        /// Every settle entry must be on the master's account, or a TorlatecException is thrown
        /// after part of the request is already written.
        /// </summary>
        public Task<ErrorCodes> Settle(DCTransOpen master, IEnumerable<DCTransOpen> settles)
        {
            CheckCompany(master);
            DCTrans MTrans = master.Trans;
            CheckCompany(MTrans);

            StreamingManagerReuse reuse;
            // Over 500 entries, the listed pairs are not sent: the request goes to the close-all
            // guid with only the ledger type and account, so every matching entry on the account
            // is settled.
            if (settles.Count() > 500)
            {
                reuse = InitCall(new Guid("1fa2548a-005e-4376-b9e2-b85333f4853f")); // Max 500 i a call
                reuse.write(master.__DCType());
                reuse.write(MTrans._Account);
                return CallErrorCode(reuse);
            }

            reuse = InitCall(TransCloseGuid);
            reuse.write(master.__DCType());
            reuse.write(MTrans._Account);
            bool first = true;
            foreach (var settle in settles)
            {
                CheckCompany(settle);
                DCTrans STrans = settle.Trans;
                CheckCompany(STrans);

                if (MTrans._Account != STrans._Account)
                    throw new TorlatecException("Error: Account numbers are different");

                // Pairs are written with a 1 byte between them, and a final 0 byte ends the list;
                // for three settles that is pair,1,pair,1,pair,0.
                if (first)
                    first = false;
                else
                    reuse.writeByte(1);
                reuse.writeNum(MTrans.RowId);
                reuse.writeNum(STrans.RowId);
            }
            // An empty settles list sends only this terminating 0 byte.
            reuse.writeByte0();
            return CallErrorCode(reuse);
        }

        public Task<ErrorCodes> ReOpen(DCTrans master, DCTrans settle)
        {
            CheckCompany(master);
            CheckCompany(settle);

            // Both entries must belong to the same account, or a TorlatecException is thrown before
            // any call is made.
            if (master._Account != settle._Account)
                throw new TorlatecException("Error: Account numbers are different");

            var reuse = InitCall(TransOpenGuid);
            reuse.write(master.__DCType());
            reuse.write(master._Account);
            reuse.writeNum(master.RowId);
            reuse.writeNum(settle.RowId);
            return CallErrorCode(reuse);
        }

        /// <summary>
        /// Reverses all closings of transactions for the account
        /// </summary>
        /// <param name="master">DC Account</param>
        /// <param name="ForceOpen">
        /// false: Use with transactions imported from another year, then we only reopen transactions where the year are the same as the opened year. 
        /// If false use this for underdeck 
        /// true: Opens all transactions that have been closed. If true use this for all account types except underdeck.
        /// </param>
        /// <returns> </returns>
        public Task<ErrorCodes> ReOpenAll(DCAccount master, bool ForceOpen)
        {
            CheckCompany(master);
            // The field order is ledger type, then ForceOpen, then account row id; the server
            // reads them by position.
            var reuse = InitCall(new Guid("7988efc1-068c-4719-a824-a41c20340833"));
            reuse.write(master.__DCType());
            reuse.write(ForceOpen);
            reuse.writeNum(master.RowId);
            return CallErrorCode(reuse);
        }

        /// <summary>
        /// Closes all transactions that is in the same currency and have the same balance. 
        /// Of the newest year, a transaction with the opposite balance that matches the total deb balance is sufficient.
        /// </summary>
        /// <param name="master">Debtor or creditor account</param>
        /// <returns></returns>
        public Task<ErrorCodes> CloseAll(DCAccount master)
        {
            CheckCompany(master);
            // Uses the same guid as the over-500 path in Settle, but sends the account row id here
            // where Settle sends the account string.
            var reuse = InitCall(new Guid("1fa2548a-005e-4376-b9e2-b85333f4853f"));
            reuse.write(master.__DCType());
            reuse.writeNum(master.RowId);
            return CallErrorCode(reuse);
        }

        /// <summary>
        /// This functions generates payments to uses bank-payment for debitors. 
        /// Payments are generated from debitor transactions that are marked to be paid as cash-payment.   
        /// The dispather api must be used to create a file of the payments. 
        /// </summary>
        /// <returns></returns>
        public Task<ErrorCodes> GeneratePayments()
        {
            var reuse = InitCall(new Guid("29dfeea9-33e9-411f-97ad-a989045e3ccf"));
            return CallErrorCode(reuse);
        }

        ///<sumarry>
        /// Create a payment file for the selected transactions.
        /// <para>
        /// If the transactions have attached a bank account on each line, this is used. Otherwise a default bank account takes from the customer.
        /// If more payments to the same account is create, the det are merged if doMergePayment is true, otherwise created as is.
        /// If the subscription does not support the selected format an error code is returned.
        /// </paraa>
        ///<sumarry>
        /// <param name="trans">Selected bank transactions for payment</param>
        /// <param name="debPaymFormat">The format of the paymentfile</param>
        /// <param name="doMergePayment"> Merge payment to the same account</param>
        /// <returns></returns>
        public Task<ErrorCodes> CreatePaymentFilePBS(IEnumerable<DCTransOpen> trans, DebtorPaymentFormat debPaymFormat, bool doMergePayment)
        {
            var reuse = InitCall(new Guid("0389450f-c8f0-4536-a3a1-01ac2438c071"));
            reuse.ToStream(trans, false);
            reuse.writeNum(debPaymFormat.RowId);
            reuse.write(doMergePayment);
            return CallErrorCode(reuse);
        }

        public Task<ErrorCodes> DeleteOldTransactions(DCAccount Account, DateTime OlderThan)
        {
            // Entries older than OlderThan on this one account are deleted; the account is sent by
            // its account string, not its row id.
            var reuse = InitCall(new Guid("7CC29348-3F4D-4A34-9308-08650CF12B1E"));
            reuse.write(Account.__DCType());
            reuse.write(Account._Account);
            Streaming.writeSmallDate(OlderThan, reuse);
            return CallErrorCode(reuse);
        }
        

        public Task<List<string>> CreatePaymentMessage(IEnumerable<DCTransOpen> trans)
        {
            var reuse = InitCall(new Guid("63B5DC18-3E0B-461D-81C7-DEB34259721B"));
            reuse.ToStream(trans, false);
            var retTask = new TaskCompletionSource<List<string>>(TaskCreationOptions.None);
            var t = Call(reuse);
            t.ContinueWith(delegate (Task<byte[]> e)
            {
                if (e.IsFaulted)
                { _LastError = ErrorCodes.Exception; retTask.TrySetResult(null); return; }
                List<string> arr;
                var retByte = unpack(e.Result);
                if (retByte != null)
                {
                    // Exactly one string is read for each item in trans, so trans is enumerated a
                    // second time and must give the same count as when it was written.
                    var reader = StreamingManagerReuse.Create(CompanyId, 0, retByte);
                    arr = new List<string>();
                    foreach (var item in trans)
                        arr.Add(reader.readString());
                    // The reader is released only after the loop, so the strings are all read
                    // first.
                    reader.Release();
                }
                else
                    arr = null;

                retTask.TrySetResult(arr);
            });
            return retTask.Task;
        }

        /// <summary>
        /// Get a unique payment id for a number of payments
        /// </summary>
        /// <param name="Increment">Number of payments</param>
        /// <returns>The first id in the series</returns>
        public Task<long> GetPaymentId(int Increment)
        {
            var reuse = InitCall(new Guid("206EED3C-6E09-4696-B073-D95A4221B039"));
            // The reply is the first id of a block of Increment ids; for example, with Increment 5
            // and a reply of 100, ids 100 to 104 are reserved.
            reuse.writeNum(Increment);
            return CallLong(reuse);
        }
    }
}
