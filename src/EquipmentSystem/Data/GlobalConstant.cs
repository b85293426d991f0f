namespace EquipmentSystem.Data
{
    public static class GlobalConstant
    {
        /// <summary>
        /// Ten minutes in seconds: with no more upgrade time left than this, a cancel refunds only
        /// half, the cost divided by HalfMod.
        /// </summary>
        public const int TMinToSecInt = 600;

        public const int HalfMod = 2;
    }
}
