/*
 * Subclass of DCLayoutGroup whose __SetupType returns 1 and whose BaseEntityType reports
 * DebtorLayoutGroup.
 */
using Torlatec.Common;
using System;

#nullable disable
namespace Torlatec.DataModel
{
    public class DebtorLayoutGroup : DCLayoutGroup, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        public override byte __SetupType() => 1;

        public Type BaseEntityType() => typeof (DebtorLayoutGroup);
    }
}
