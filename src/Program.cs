/*
 * Starts the application. With no argument it sets up text resources and opens the main form.
 * Otherwise, letters in the first argument either pick a query that returns a code as the exit
 * value or choose a language to load before the form opens.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace IRConfigurator
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                if (args == null || args.GetUpperBound(0) == -1)
                {
                    TextManager.Create();
                }
                else if (args.GetUpperBound(0) > -1)
                {
                    // Letters are matched as substrings in the order q, i, l, s, so an argument
                    // holding several of them takes the first match.
                    if (args[0].Contains("q") == true)
                    {
                        return TextManager.GetCurrentLangID();
                    }
                    else if (args[0].Contains("i") == true)
                    {
                        Version _ver = Assembly.GetExecutingAssembly().GetName().Version;
                        // Version 2.5 with language 9 gives (2<<8)+5 = 517, shifted to 0x02050000,
                        // plus 9.
                        int _resp = (_ver.Major << 8) + _ver.Minor;
                        _resp = _resp << 16;
                        return _resp += TextManager.GetCurrentLangID();
                    }
                    else if (args[0].Contains("l") == true)
                    {
                        // Skips two characters, so -l1033 gives 1033. A non-number throws, and the
                        // message is shown in a box.
                        string _param = args[0].Substring(2);
                        UInt16 _languageID = Convert.ToUInt16(_param);
                        TextManager.Create(_languageID);
                    }
                    else if (args[0].Contains("s") == true)
                    {
                        string _param = args[0].Substring(2);
                        UInt16 _languageID = Convert.ToUInt16(_param);
                        TextManager.Create(_languageID);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                // Runs on every path, including just before the q and i returns.
                TextManager.Create();
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());

            return 0;
        }
    }
}
