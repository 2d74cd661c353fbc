/*
 * Subclass of DCLayoutGroup whose __SetupType returns 2 and whose BaseEntityType reports
 * CreditorLayoutGroup.
 */
using Torlatec.Common;
using System;

#nullable disable
namespace Torlatec.DataModel
{
    public class CreditorLayoutGroup : DCLayoutGroup, TorlatecBaseEntity, TorlatecStreamableEntity, IdKey, IRowId
    {
        public override byte __SetupType() => 2;

        public Type BaseEntityType() => typeof (CreditorLayoutGroup);
    }
}
