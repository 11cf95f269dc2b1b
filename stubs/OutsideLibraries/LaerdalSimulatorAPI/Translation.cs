// Stand-in for the simulator maker's SDK (not served by any registry): its translation of log ids into
// text. It has none of the maker's translation tables, so it builds readable text from the ids and fields
// it is given: the last part of a dotted id, with underscores as spaces.
using System.Globalization;
using System.Linq;
using LaerdalSimulatorAPI.SessionLog;

namespace LaerdalSimulatorAPI
{
    public static class Translation
    {
        private static CultureInfo language = CultureInfo.InvariantCulture;

        /// <summary>
        /// Numbers in later texts are written for this culture.
        /// </summary>
        public static void SetLanguage(CultureInfo culture)
        {
            language = culture;
        }

        public static string TranslateEvent(string eventId, NameValueType[] arguments)
        {
            string text = Readable(eventId);
            if (arguments != null && arguments.Length > 0)
            {
                text += " (" + string.Join(", ", arguments.Select(a => a.Name + " = " + a.Value)) + ")";
            }
            return text;
        }

        public static string TranslateEventValue(string eventId, string value)
        {
            return ReadableValue(value);
        }

        /// <summary>
        /// For example "Adrenaline 1 mg (BOLUS)". The dose text is preferred; without it the ISO dose
        /// number is used.
        /// </summary>
        public static string TranslateDrug(DrugEventType drug)
        {
            string text = Readable(drug.DrugId);
            if (!string.IsNullOrEmpty(drug.DoseAndUnit))
            {
                text += " " + drug.DoseAndUnit;
            }
            else if (drug.Dose_ISOSpecified)
            {
                text += " " + drug.Dose_ISO.ToString(language);
            }
            if (!string.IsNullOrEmpty(drug.RouteEnumId))
            {
                text += " (" + Readable(drug.RouteEnumId) + ")";
            }
            return text;
        }

        /// <summary>
        /// The feedback text with each "{Name}" replaced by the argument's value.
        /// </summary>
        public static string TranslateFeedback(InstructorFeedbackType feedback)
        {
            string text = feedback.Feedback?.Value ?? "";
            if (feedback.Arguments != null)
            {
                foreach (NameValueType argument in feedback.Arguments)
                {
                    text = text.Replace("{" + argument.Name + "}", argument.Value);
                }
            }
            return text;
        }

        /// <summary>
        /// The last two parts of the parameter id, for example "HeartRate Value" for
        /// "A.B.HeartRate.Value".
        /// </summary>
        public static string TranslateResponse(string paramId)
        {
            string[] parts = (paramId ?? "").Split('.');
            return string.Join(" ", parts.Skip(parts.Length - 2 > 0 ? parts.Length - 2 : 0)).Replace('_', ' ');
        }

        public static string TranslateResponseValue(string paramId, string value)
        {
            return ReadableValue(value);
        }

        /// <summary>
        /// A number is written for the language's culture; other values get spaces for underscores.
        /// </summary>
        private static string ReadableValue(string value)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(language);
            }
            return (value ?? "").Replace('_', ' ');
        }

        private static string Readable(string id)
        {
            if (id == null)
            {
                return "";
            }
            return id.Substring(id.LastIndexOf('.') + 1).Replace('_', ' ');
        }
    }
}
