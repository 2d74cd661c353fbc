/*
 * Second variant dimension: __VariantType 2 gives ClassId 262 and keeps its rows apart from other
 * dimensions in Equals.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariant2 : InvVariant, IdKeyName
    {
        public override byte __VariantType { get { return 2; }}
        public System.Type BaseEntityType() { return typeof(InvVariant2); }
    }
}
