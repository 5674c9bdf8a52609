using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.Util
{
    /// <summary>
    /// Loads images embedded in the calling assembly.
    /// </summary>
    public static class ImageResourceLoader
    {
        /// <summary>
        /// Loads an image embedded in the calling assembly.
        /// </summary>
        /// <param name="resourcePath">Manifest name of the image, e.g. "Namespace.Resources.icon.png".</param>
        /// <returns>The loaded, frozen image.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage Load(string resourcePath)
        {
            var image = new BitmapImage();
            using (var stream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourcePath))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
    }
}
