// Stand-in for the engine's WWW: reads a local file (a plain path or a file:// address) at once.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class WWW
    {
        private readonly byte[] data = new byte[0];
        private readonly string failure;

        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring("file://".Length) : url;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public bool isDone => true;

        public byte[] bytes => data;

        public string error => failure;

        // Spaces as '+', other reserved characters as lower-case %xx, as the engine writes them.
        public static string EscapeURL(string s)
        {
            string encoded = WebUtility.UrlEncode(s) ?? "";
            return Regex.Replace(encoded, "%[0-9A-F]{2}", m => m.Value.ToLowerInvariant());
        }
    }
}
