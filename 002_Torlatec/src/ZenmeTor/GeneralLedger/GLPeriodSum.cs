/*
 * Holds a debit and credit sum for one account, date and five dimension ids. It is loaded with
 * delta encoding against the previous row kept in the reader's clientParm. Debit and Credit are
 * always read. Every other field is read only when its flag bit is set, and is otherwise copied
 * from the previous row.
 */
using System;
using Torlatec.Common;
using Torlatec.DataModel;
using Torlatec.Common.Utility;

namespace ZenmeTor.GeneralLedger
{
    public class GLPeriodSum : TorlatecStreamableEntity
    {
        public double Debit, Credit;
        public DateTime Date;
        public int DimCombi, Account;
        public short Dim1, Dim2, Dim3, Dim4, Dim5;

        public int Version(int ClientAPIVersion)
        {
            return 1;
        }
        public int ClassId()
        {
            return 117;
        }
        public void saveFields(CustomWriter w, int SaveVersion)
        {
        }
        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            if (SavedWithVersion != 1) 
                throw new VersionException(this, SavedWithVersion);
            var p = r.clientParm as GLPeriodSum;
            // Bits 1, 2, 4, 8 and 16 mark Dim1 to Dim5, 32 the account and 64 the date. The first
            // row of a stream has no previous row to copy from, so it needs all seven bits set.
            int flags = r.readByte();
            Debit = Streaming.readMoney(r);
            Credit = Streaming.readMoney(r);
            if ((flags & 32) != 0)
                Account = (int)r.readNum();
            else
                Account = p.Account;
            if ((flags & 64) != 0)
                Date = Streaming.readSmallDate(r);
            else
                Date = p.Date;

            if ((flags & 1) != 0)
                Dim1 = StreamingManager.readShortId(r);
            else
                Dim1 = p.Dim1;

            if ((flags & 2) != 0)
                Dim2 = StreamingManager.readShortId(r);
            else
                Dim2 = p.Dim2;

            if ((flags & 4) != 0)
                Dim3 = StreamingManager.readShortId(r);
            else
                Dim3 = p.Dim3;

            if ((flags & 8) != 0)
                Dim4 = StreamingManager.readShortId(r);
            else
                Dim4 = p.Dim4;

            if ((flags & 16) != 0)
                Dim5 = StreamingManager.readShortId(r);
            else
                Dim5 = p.Dim5;

            r.clientParm = this;
        }
    }
}
