// Stand-in for the ArabicSupport plug-in: shaping and right-to-left order are that plug-in's own work; the text is
// returned as it is, which is enough for the catalog's Latin texts.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str) { return str; }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers) { return str; }
    }
}
