// Stand-in for the engine's log, UnityEngine.Debug: one line each on standard output, with the level.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write("Exception", null);
                return;
            }
            string site = exception.TargetSite == null ? "" : " (at " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
            Write("Exception", exception.GetType().Name + ": " + exception.Message + site);
        }

        private static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Line breaks become " | " so each message stays on one line; Unity keeps the text as
            // given.
            Console.Out.WriteLine("[" + level + "] " + text.Replace("\r", "").Replace("\n", " | "));
        }
    }
}
