using System.Collections.Generic;

namespace Torlatec.DataModel
{
    /// <summary>
    /// Orders the combinations of a standard variant by their line numbers, first variant first,
    /// then by the variant codes where the line numbers are equal.
    /// </summary>
    public class InvStandardVariantCombiSort : IComparer<InvStandardVariantCombi>
    {
        public int Compare(InvStandardVariantCombi x, InvStandardVariantCombi y)
        {
            var c = x._LineNumber1.CompareTo(y._LineNumber1);
            if (c != 0) return c;
            c = x._LineNumber2.CompareTo(y._LineNumber2);
            if (c != 0) return c;
            c = x._LineNumber3.CompareTo(y._LineNumber3);
            if (c != 0) return c;
            c = x._LineNumber4.CompareTo(y._LineNumber4);
            if (c != 0) return c;
            c = x._LineNumber5.CompareTo(y._LineNumber5);
            if (c != 0) return c;
            c = string.CompareOrdinal(x._Variant1, y._Variant1);
            if (c != 0) return c;
            c = string.CompareOrdinal(x._Variant2, y._Variant2);
            if (c != 0) return c;
            c = string.CompareOrdinal(x._Variant3, y._Variant3);
            if (c != 0) return c;
            c = string.CompareOrdinal(x._Variant4, y._Variant4);
            if (c != 0) return c;
            return string.CompareOrdinal(x._Variant5, y._Variant5);
        }
    }
}
