namespace EquipmentSystem.Data
{
    public static class GlobalConstant
    {
        /// <summary>
        /// One minute in seconds: with no more upgrade time left than this, a cancel refunds only
        /// half, the cost divided by HalfMod, as a forge or research cancel does.
        /// </summary>
        public const int TMinToSecInt = 60;

        public const int HalfMod = 2;
    }
}
