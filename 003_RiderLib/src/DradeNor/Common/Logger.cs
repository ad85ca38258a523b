using System;
using System.Collections.Generic;
using System.IO;

namespace DradeNor.Common
{
    /// <summary>
    /// Writes lines to one log file per tag type. A tag whose file was never set up logs nothing.
    /// </summary>
    public static class Logger
    {
        public class GlobalLoggerTag
        {
        }

        private static readonly Dictionary<Type, string> files = new Dictionary<Type, string>();

        public static void Setup<TTag>(string path)
        {
            lock (files)
            {
                files[typeof(TTag)] = path;
            }
        }

        public static void Log<TTag>(string message)
        {
            lock (files)
            {
                if (files.TryGetValue(typeof(TTag), out string path))
                {
                    File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
            }
        }

        public static void QuickLog(string message)
        {
            Log<GlobalLoggerTag>(message);
        }
    }
}
