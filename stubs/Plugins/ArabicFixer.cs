// Stand-in for the ArabicSupport plug-in: the text is returned as it is; shaping is the renderer's part.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str) { return str; }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers) { return str; }
    }
}
