using System;
using Torlatec.Common;
using Torlatec.DataModel;
using ZenmeTor.GeneralLedger;

namespace ZenmeTor.DebtorCreditor
{
    /// <summary>
    /// Reply of invoice posting: the ledger posting result, followed (on success) by the posted
    /// invoice, its inventory lines and the invoice PDF when one was asked for.
    /// It keeps the class id and versions of PostingResult. Layout after the PostingResult fields,
    /// only when Err is Succeeded:
    ///   bool  invoice present -> object DCInvoice, then bool lines present -> list InvTrans
    ///   bytes pdf (0 byte = none)
    /// The concrete invoice and line classes come from the reader's clientParm (InvoiceTypes);
    /// without it DebtorInvoice and InvTrans are built.
    /// </summary>
    public class InvoicePostingResult : PostingResult, TorlatecStreamableEntity
    {
        /// <summary>
        /// The ledger part of the result (this object); callers set ledgerRes.Err on failure.
        /// </summary>
        public PostingResult ledgerRes { get { return this; } }

        public DCInvoice Header;
        public InvTrans[] Lines;
        public byte[] pdf;

        public new void saveFields(CustomWriter w, int SaveVersion)
        {
            base.saveFields(w, SaveVersion);
            if (Err != ErrorCodes.Succeeded)
                return;
            if (Header != null)
            {
                w.write(true);
                w.ToStream(Header);
                if (Lines != null)
                {
                    w.write(true);
                    w.ToStream(Lines, false);
                }
                else
                    w.writeByte0();
            }
            else
                w.writeByte0();
            StreamingManager.writeBytes(pdf, w);
        }

        public new void loadFields(CustomReader r, int SavedWithVersion)
        {
            base.loadFields(r, SavedWithVersion);
            if (Err != ErrorCodes.Succeeded)
                return;
            var types = r.clientParm as InvoiceTypes;
            if (r.readBoolean())
            {
                Header = (DCInvoice)r.ToObject(types?.DCInvoiceType ?? typeof(DebtorInvoice));
                if (r.readBoolean())
                    Lines = (InvTrans[])r.ToArray(types?.InvTransType ?? typeof(InvTrans));
            }
            pdf = StreamingManager.readBytes(r);
        }
    }
}
