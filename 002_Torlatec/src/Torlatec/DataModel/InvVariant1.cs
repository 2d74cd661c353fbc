/*
 * First variant dimension: __VariantType 1 gives ClassId 261 and keeps its rows apart from other
 * dimensions in Equals.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariant1 : InvVariant, IdKeyName
    {
        public override byte __VariantType { get { return 1; }}
        public System.Type BaseEntityType() { return typeof(InvVariant1); }
    }
}
