/*
 * Loads XML-serialized configuration objects with XmlSerializer and wraps any failure in an
 * InvalidOperationException that keeps the original exception as its inner exception.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DradeNor.Common
{
    public static class Support
    {
        /// <summary>
        /// Reads an XML configuration; a missing or malformed file throws a message naming the key
        /// and the path.
        /// </summary>
        public static T LoadConfig<T>(string path, string key)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception exception)
            {
                // XmlSerializer reports malformed XML through an exception whose inner exception
                // holds the parse detail, so both messages are joined when present.
                string detail = exception.InnerException == null ? exception.Message : exception.Message + " " + exception.InnerException.Message;
                throw new InvalidOperationException(string.Format("Cannot load the configuration of '{0}' from '{1}': {2}", key, path, detail), exception);
            }
        }

        public static T LoadConfig<T>(string folder, string fileName, string key)
        {
            return LoadConfig<T>(Path.Combine(folder, fileName), key);
        }
    }
}
