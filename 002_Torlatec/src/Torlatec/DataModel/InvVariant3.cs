/*
 * Third variant dimension: __VariantType 3 gives ClassId 263 and keeps its rows apart from other
 * dimensions in Equals.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariant3 : InvVariant, IdKeyName
    {
        public override byte __VariantType { get { return 3; }}
        public System.Type BaseEntityType() { return typeof(InvVariant3); }
    }
}
