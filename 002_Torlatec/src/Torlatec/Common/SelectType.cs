namespace Torlatec.Common {
    /// <summary>
    /// Values are explicit; this mixes filter joins (And, Or) with paging and sorting steps, so new
    /// kinds need new numbers.
    /// </summary>
    public enum SelectType {
        And = 0,
        Or = 1,
        OrderBy = 2,
        Take = 3,
        Skip = 4,
        Distinct = 5,
        WhereClause = 6,
        GroupBy = 7,
        Parameter = 8,
        /// <summary>
        /// The last compare node type: node types at or below it (And, Or) are filter nodes.
        /// </summary>
        CompareOp = Or
    }
}
