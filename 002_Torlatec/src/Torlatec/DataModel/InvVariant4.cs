/*
 * Fourth variant dimension: __VariantType 4 gives ClassId 264 and keeps its rows apart from other
 * dimensions in Equals.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariant4 : InvVariant, IdKeyName
    {
        public override byte __VariantType { get { return 4; }}
        public System.Type BaseEntityType() { return typeof(InvVariant4); }
    }
}
