/*
 * Carries the outcome of posting a journal. A failure carries the error code plus counter,
 * account, error value and property. A success carries the posted journal id and, from version 2,
 * the invoice number. loadFields can also read a success holding simulated transactions with
 * optional account balances and closing lines, each optional array preceded by a boolean.
 * saveFields always writes the zero byte that selects the posted-id form. AccountPostingBalance
 * holds an account row id with its balance before posting and the amount posted.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;

namespace ZenmeTor.GeneralLedger
{
    /// <summary>
    /// Return value from Posting Journal.
    /// </summary>
    public class PostingResult : TorlatecStreamableEntity
    {
        public GLTrans[] SimulatedTrans;
        public AccountPostingBalance[] AccountBalance;
        public GLClosingSheetLine[] ClosingLines;
        public int JournalPostedlId;
        public int InvoiceNumber;
        public ErrorCodes Err;

        public int Counter;
        public string Account;
        public string ErrorProperty;
        public string ErrorValue;

        public int Version(int ClientAPIVersion)
        {
            // Client API below 84 gets version 1, which leaves InvoiceNumber out.
            return (ClientAPIVersion < 84) ? 1 : 2;
        }
        public int ClassId()
        {
            return 113;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum((int)this.Err);
            if (Err != ErrorCodes.Succeeded)
            {
                w.writeNum(Counter);
                Streaming.writeString(Account, w);
                Streaming.writeString(ErrorValue, w);
                Streaming.writeString(ErrorProperty, w);
            }
            else
            {
                // This zero byte is read back as the boolean at the else-if in loadFields,
                // steering it to the journal id instead of the simulated arrays.
                w.writeByte0();
                w.writeNum(JournalPostedlId);
                if (SaveVersion >= 2)
                    w.writeNum(InvoiceNumber);
            }
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion < 1 || SavedWithVersion > 2)
                VersionException.Exit(this, SavedWithVersion);
            // The error code comes first and decides which branch follows. Any value other than
            // Succeeded means the error detail strings come next.
            this.Err = (ErrorCodes)r.readNum();
            if (this.Err != ErrorCodes.Succeeded)
            {
                Counter = (int)r.readNum();
                Account = r.readString();
                ErrorValue = r.readString();
                ErrorProperty = r.readString();
            }
            else if (r.readBoolean())
            {
                // The reader's own type, when set, picks the element type for the transaction
                // array; otherwise GLTrans is used.
                var t = r.type ?? typeof(GLTrans);
                SimulatedTrans = (GLTrans[])r.ToArray(t);
                if (r.readBoolean())
                    AccountBalance = (AccountPostingBalance[])r.ToArray(typeof(AccountPostingBalance));
                if (r.readBoolean())
                    ClosingLines = (GLClosingSheetLine[])r.ToArray(typeof(GLClosingSheetLine));
            }
            else
            {
                JournalPostedlId = (int)r.readNum();
                if (SavedWithVersion >= 2)
                    InvoiceNumber = (int)r.readNum();
            }
        }
    }

    public class AccountPostingBalance : TorlatecStreamableEntity
    {
        public int AccountRowId;
        public double BalanceBefore, PostingAmount;

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 112;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            StreamingManager.writeNum(AccountRowId, w);
            Streaming.writeMoney(BalanceBefore, w);
            Streaming.writeMoney(PostingAmount, w);
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);
            AccountRowId = (int)r.readNum();
            BalanceBefore = Streaming.readMoney(r);
            PostingAmount = Streaming.readMoney(r);
        }

    }
}
