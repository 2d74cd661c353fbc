namespace Torlatec.Common {
    /// <summary>
    /// Bits of a number serie's _Flags byte.
    /// </summary>
    public enum SeriesFlags : byte {
        Blocked = 1,
        Manual = 2,
        Continuous = 4,
        KeepAbortedNumbers = 8,
        InUse = 16,
        GenerateKey = 32
    }
}
