using Torlatec.Common;
using System;
using Torlatec.DataModel;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Class serves as 'Table' for Creditor<br/>
    /// Note: Accessing properties on this class can be slow - so for performance use it only for 'MASTER FILES'
    /// </summary>
    public class CreditorTrans : DCTrans, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Type 2 marks creditor records, the type DCPreviousAddress resolves to Creditor.
        /// </summary>
        override public byte __DCType() { return 2; }

        public Type BaseEntityType() { return typeof(CreditorTrans); }
    }

    /// <summary>
    /// Class serves as 'Table' for Debtor<br/>
    /// Note: Accessing properties on this class can be slow - so for performance use it only for 'MASTER FILES'
    /// </summary>
    public class DebtorTrans : DCTrans, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// Type 1 marks debtor records. DCPreviousAddress also reads a stored 0 as 1.
        /// </summary>
        override public byte __DCType() { return 1; }

        public Type BaseEntityType() { return typeof(DebtorTrans); }
    }
}
