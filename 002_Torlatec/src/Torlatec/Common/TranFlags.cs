namespace Torlatec.Common {
    /// <summary>
    /// Bits of a transaction's short _Flags, as constants so they can be and-ed with the field
    /// directly. DebitAsPositiveNumber is bit 128, the bit InvTrans passes to GLVat.Round (see
    /// InvTrans._RoundTo100).
    /// </summary>
    public static class TranFlags {
        public const short DebitAsPositiveNumber = 128;
    }
}
