using System;
using System.Collections.Generic;

namespace Torlatec.Common
{
    /// <summary>
    /// The shared case-insensitive (ordinal) string comparer for dictionaries and lookups.
    /// </summary>
    public static class StringNoCaseCompare
    {
        public static IEqualityComparer<string> GetCompare()
        {
            return StringComparer.OrdinalIgnoreCase;
        }
    }
}
