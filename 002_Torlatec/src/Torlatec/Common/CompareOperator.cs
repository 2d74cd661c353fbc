/*
 * Comparison operators with explicit values 0 to 13, including range checks and the sort
 * directions Ascending and Descending.
 */
namespace Torlatec.Common {
    public enum CompareOperator {
        Equal = 0,
        NotEqual = 1,
        GreaterThan = 2,
        GreaterThanOrEqual = 3,
        LessThan = 4,
        LessThanOrEqual = 5,
        BitWiseAnd = 6,
        StartsWith = 7,
        EndsWith = 8,
        Contains = 9,
        Ascending = 10,
        Descending = 11,
        Between = 12,
        NotBetween = 13
    }
}
