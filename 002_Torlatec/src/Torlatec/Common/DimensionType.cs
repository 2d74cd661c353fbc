/*
 * Five dimension slots stored in a byte, numbered 0 to 4.
 */
namespace Torlatec.Common {
    public enum DimensionType : byte {
        Dimension1 = 0,
        Dimension2 = 1,
        Dimension3 = 2,
        Dimension4 = 3,
        Dimension5 = 4
    }
}
