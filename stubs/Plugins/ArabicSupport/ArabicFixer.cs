// Stand-in for ArabicSupport's ArabicFixer: letter shaping is a renderer's work, so the text comes back as it is.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            return str;
        }
    }
}
