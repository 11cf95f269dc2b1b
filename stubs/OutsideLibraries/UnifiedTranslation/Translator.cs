// Stand-in for the maker's UnifiedTranslation library: its text translator. The maker's translation tables are not
// here, so no key is found, and a key that is not found comes back unchanged (the callers take an answer equal to the
// key as "not found").
using System.Globalization;

namespace UnifiedTranslation
{
    public static class Translator
    {
        /// <summary>
        /// No tables: gives the key back. The callers pass false for the flag.
        /// </summary>
        public static string Translate(string key, bool flag)
        {
            return key;
        }

        /// <summary>
        /// No tables: gives the key back whatever the culture.
        /// </summary>
        public static string TranslatePresentation(string key, CultureInfo culture)
        {
            return key;
        }
    }
}
