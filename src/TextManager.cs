/*
 * Sets the user-interface culture of the current thread and loads the application's string
 * resources through a ResourceManager over Form1's assembly. One of the Create overloads must run
 * before GetString or ConcatString, because those dereference LocRM, which is null until then.
 */
using System.Globalization;
using System.Resources;
using System.Threading;
namespace IRConfigurator
{
    public static class TextManager
    {
        /// <summary>
        /// Windows language IDs whose low byte is the primary language; the LANG_ constants repeat
        /// those low bytes.
        /// </summary>
        private const ushort LANGID_GERMAN = 0x0C07;
        private const ushort LANGID_FRENCH = 0x040C;
        private const ushort LANGID_SPANISH = 0x040A;
        private const ushort LANGID_GBEN = 0x0809;
        private const byte LANG_GERMAN = 0x07;
        private const byte LANG_FRENCH = 0x0C;
        private const byte LANG_SPANISH = 0x0A;
        private static ResourceManager LocRM;

        static public void Create()
        {
            LocRM = new ResourceManager("IRConfigurator.Properties.Resources",typeof(Form1).Assembly);
        }
        static public void Create(ushort langid)
        {
            CultureInfo ci = new CultureInfo("en");

            // Only the primary-language byte decides the culture. For example, 0x0C07 masks to
            // 0x07 and selects German, while 0x0809 masks to 0x09 and falls back to "en".
            switch (langid & 0xff)
            {
                case LANG_FRENCH:
                    ci = new CultureInfo("fr-FR");
                    break;
                case LANG_GERMAN:
                    ci = new CultureInfo("de");
                    break;
                case LANG_SPANISH:
                    ci = new CultureInfo("es");
                    break;
                default:
                    break;
            }

            Thread.CurrentThread.CurrentUICulture = ci;
            LocRM = new ResourceManager("IRConfigurator.Properties.Resources", typeof(Form1).Assembly);
        }
        static public void Create(string landStr)
        {
            // An unknown culture name makes the CultureInfo constructor throw.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(landStr);
            LocRM = new ResourceManager("IRConfigurator.Properties.Resources", typeof(Form1).Assembly);
        }
        /// <summary>
        /// Maps the UI language back to an ID; any language other than French, Spanish or German
        /// yields LANGID_GBEN (0x0809).
        /// </summary>
        static public ushort GetCurrentLangID()
        {
            string currentCulture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            if (currentCulture == "fr")
                return LANGID_FRENCH;
            else if (currentCulture == "es")
                return LANGID_SPANISH;
            else if (currentCulture == "de")
                return LANGID_GERMAN;
            else
                return LANGID_GBEN;
        }
        static public string GetCurrentLanguage()
        {
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public static string GetString(string name)
        {
            return LocRM.GetString(name);
        }
        /// <summary>
        /// A missing resource yields null, which concatenation treats as empty, so only the part
        /// that was found is returned.
        /// </summary>
        public static string ConcatString(string name1, string name2)
        {
            string str1 = LocRM.GetString(name1);
            string str2 = LocRM.GetString(name2);

            return (str1 + str2);
        }
    }
}
