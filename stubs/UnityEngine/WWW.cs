// Stand-in for Unity's WWW (the engine is not here): only its URL escaping.
using System.Net;

namespace UnityEngine
{
    /// <summary>
    /// Web helpers.
    /// </summary>
    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
