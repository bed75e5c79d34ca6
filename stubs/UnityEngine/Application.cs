// Stand-in for Unity's Application (the engine is not here). There is no browser: OpenURL prints.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Scene loading, the data folder, the system language and opening addresses.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The working folder.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Directory.GetCurrentDirectory(); }
        }

        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
        }

        /// <summary>
        /// The named scene replaces the current one at the start of the next frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingScene = name;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }
}
