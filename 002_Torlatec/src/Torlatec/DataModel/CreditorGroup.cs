/*
 * Creditor variant of the shared debtor/creditor group record; its type code 2 steers DCGroup's
 * cache lookup, class id and key tables.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class CreditorGroup : DCGroup, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        internal override byte __DCType() { return 2; } // CreditorGroup

        public System.Type BaseEntityType() { return typeof(CreditorGroup); }
    }
}
