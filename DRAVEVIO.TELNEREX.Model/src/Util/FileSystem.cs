using System;
using System.IO;

namespace DRAVEVIO.TELNEREX.Util
{
    /// <summary>
    /// File system helpers.
    /// </summary>
    public static class FileSystem
    {
        /// <summary>
        /// Makes a path relative to a folder, so that combining the folder with the result gives
        /// the path again.
        /// </summary>
        /// <param name="fromPath">The folder the result is relative to.</param>
        /// <param name="toPath">The path to make relative.</param>
        public static string MakeRelativePath(string fromPath, string toPath)
        {
            var fromUri = new Uri(fromPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
            var relative = Uri.UnescapeDataString(fromUri.MakeRelativeUri(new Uri(toPath)).ToString());
            return relative.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Copies a folder with its files and subfolders.
        /// </summary>
        /// <param name="sourceDir">The folder to copy.</param>
        /// <param name="targetDir">The folder to copy to; created if missing.</param>
        /// <param name="overwrite">True to overwrite files already in the target folder.</param>
        public static void CopyDirectory(string sourceDir, string targetDir, bool overwrite)
        {
            Directory.CreateDirectory(targetDir);
            foreach (var file in Directory.GetFiles(sourceDir))
            {
                File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), overwrite);
            }
            foreach (var dir in Directory.GetDirectories(sourceDir))
            {
                CopyDirectory(dir, Path.Combine(targetDir, Path.GetFileName(dir)), overwrite);
            }
        }
    }
}
