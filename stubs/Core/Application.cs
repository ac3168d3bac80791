// Stand-in for the engine's Application: data folders set by the host, URLs printed, quit flagged, screenshots.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "data");
        internal static bool quitRequested;

        /// <summary>
        /// Both paths return the same folder here, while in Unity persistentDataPath (writable user
        /// data) and dataPath (the game's own data) are separate locations.
        /// </summary>
        public static string persistentDataPath => dataFolder;

        public static string dataPath => dataFolder;

        public static string streamingAssetsPath => dataFolder + "/StreamingAssets";

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // Only prints the URL to the console, where Unity would open it in the browser or
            // handler for its scheme.
            Console.Out.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            // Only raises a flag and nothing stops, whereas Unity's Quit shuts the player down.
            quitRequested = true;
        }

        // There is no renderer: the file is a blank 1x1 PNG. A relative name is under persistentDataPath.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            // superSize is ignored here, while Unity uses it to scale up the resolution of the
            // screenshot.
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, BlankPng());
        }

        private static byte[] BlankPng()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            // 1x1, 8 bits, RGBA, no interlace.
            WriteChunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
            // The zlib stream of one stored block: filter byte 0 and a transparent pixel.
            byte[] row = { 0, 0, 0, 0, 0 };
            uint adler = Adler32(row);
            byte[] zlib =
            {
                0x78, 0x01, 0x01, 5, 0, 0xFA, 0xFF, 0, 0, 0, 0, 0,
                (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler
            };
            WriteChunk(png, "IDAT", zlib);
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            WriteUInt(s, (uint)data.Length);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            WriteUInt(s, Crc32(body));
        }

        private static void WriteUInt(Stream s, uint v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static uint Adler32(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (byte x in data)
            {
                a = (a + x) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }
    }
}
