namespace Torlatec.Common
{
    /// <summary>
    /// Maximum lengths of string fields, used in StringLength attributes and as read limits.
    /// </summary>
    public static class StringLength
    {
        public const int size12 = 12;
        public const int size20 = 20;
        public const int size30 = 30;
        public const int size40 = 40;
        public const int size50 = 50;
        public const int size60 = 60;
        public const int size100 = 100;
        public const int size1500 = 1500;
    }
}
