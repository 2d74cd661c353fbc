/*
 * Fifth variant dimension: __VariantType 5 gives ClassId 265 and keeps its rows apart from other
 * dimensions in Equals.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;

#nullable enable

namespace Torlatec.DataModel
{
    public class InvVariant5 : InvVariant, IdKeyName
    {
        public override byte __VariantType { get { return 5; }}
        public System.Type BaseEntityType() { return typeof(InvVariant5); }
    }
}
