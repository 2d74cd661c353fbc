/*
 * Debtor variant of the shared group record; type code 1 makes DCGroup look up DebtorGroup in the
 * cache and read the debtor price list and layout group tables.
 */
using System;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.DataModel
{
    public class DebtorGroup : DCGroup, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId, IdKeyName
    {
        internal override byte __DCType() { return 1; } // DebtorGroup

        public System.Type BaseEntityType()
        {
            return typeof(DebtorGroup);
        }
    }
}
