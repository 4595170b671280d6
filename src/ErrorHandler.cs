using System;

namespace ElroRel
{
    /// <summary>
    /// Reports errors in the status bar of the main form, which clears them after ten seconds.
    /// Before Init the text goes to the console only.
    /// </summary>
    class ErrorHandler
    {
        private static MainForm mainForm;

        public static void Init(MainForm form)
        {
            mainForm = form;
        }

        /// <summary>
        /// Module and user errors: the text of the key, with or without "Tk:", filled with args.
        /// </summary>
        public static void ShowError(String key, params object[] args)
        {
            Show(String.Format(Txt.GetToken(key.StartsWith("Tk:") ? key : "Tk:" + key), args));
        }

        public static void ClearError()
        {
            Show("");
        }

        /// <summary>
        /// Faults in the .dat and language files; the key may also be a plain text.
        /// </summary>
        public static void ShowSystemError(String key)
        {
            Show(Txt.GetText(key));
        }

        public static void ShowSystemError(String key, String place)
        {
            Show(place + ": " + Txt.GetText(key));
        }

        public static void ShowSystemError(String key, String filename, int lineNr)
        {
            ShowErrorPlain(Txt.GetText(key), filename, lineNr);
        }

        /// <summary>
        /// Uses no text from Txt, so it also serves faults in reading the language file itself.
        /// </summary>
        public static void ShowErrorPlain(String message, String filename, int lineNr)
        {
            Show(filename + " (" + lineNr + "): " + message);
        }

        private static void Show(String text)
        {
            if (text.Length > 0)
            {
                Console.Error.WriteLine(text);
            }
            if (mainForm != null)
            {
                mainForm.SetError(text);
            }
        }
    }
}
