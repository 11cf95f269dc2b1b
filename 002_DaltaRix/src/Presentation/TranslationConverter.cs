using DaltaRix.Resources;
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace DaltaRix.Presentation
{
    /// <summary>
    /// Converter to translate text from resources
    /// </summary>
    public class TranslationConverter : IMultiValueConverter
    {
        /// <summary>
        /// This method returns a translated string from resources indicated by given enum value in param values
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return null;
            }

            // Non-string values are keyed by their ToString text, such as enum names.
            string valueString = values[0] is string ? (string)values[0] : values[0]?.ToString();

            if (valueString == null)
            {
                return null;
            }

            string translation;

            switch (values.Length)
            {
                case 1:
                    // With one value the key is looked up directly, and the key itself is returned
                    // when no resource exists.
                    translation = Texts.ResourceManager.GetString(valueString);
                    return translation == null ? valueString : translation;

                // With two values the second is a string identifier used as key prefix.
                case 2:
                    if (values[1] is string)
                    {
                        string identifier = (string)values[1];
                        // Example: identifier "Menu" and value "A:B" give the key "Menu_A_B".
                        string classValue = identifier + "_" + valueString.Replace(':', '_');
                        translation = Texts.ResourceManager.GetString(classValue);

                        // A missing key (null) or a result equal to the key counts as not found.
                        if (translation == null || translation == classValue)
                        {
                            translation = Texts.ResourceManager.GetString(identifier + valueString);
                        }

                        if (translation == null || translation == identifier + valueString)
                        {
                            translation = Texts.ResourceManager.GetString(valueString);
                        }

                        return translation;
                    }
                    else
                    {
                        return null;
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Not implemented in this converter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns an empty array, so nothing flows back to the sources.
            return new object[] { };
        }
    }
}
