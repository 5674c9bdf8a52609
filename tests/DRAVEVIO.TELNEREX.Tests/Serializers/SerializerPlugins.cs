using System;
using System.IO;

namespace DRAVEVIO.TELNEREX.Tests.Serializers
{
    /// <summary>
    /// The plug-in folder the test build lays out (only the SerializerLibrary assembly, as in
    /// the program's Plugins folder) and a scratch folder for sample files.
    /// </summary>
    internal static class SerializerPlugins
    {
        public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "SerializerLibrary");

        private static readonly string Scratch = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "serializers-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Writes a sample file (UTF-8) and returns its path.
        /// </summary>
        public static string Write(string name, string text)
        {
            var path = Path.Combine(Scratch, name);
            File.WriteAllText(path, text.Replace("\r\n", "\n"));
            return path;
        }
    }
}
