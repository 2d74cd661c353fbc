namespace Torlatec.Common {
    /// <summary>
    /// Value type of a filter (PropValuePair.type). 0 is left for types PropValuePair does not map.
    /// </summary>
    public enum FilterType : byte {
        Text = 1,
        Double = 2,
        Integer = 3,
        Long = 4,
        Date = 5,
        Boolean = 6
    }
}
