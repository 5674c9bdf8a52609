using System;
using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Stores and loads a configuration mapping as a package.
    /// </summary>
    public interface IMappingPackageManager
    {
        /// <summary>
        /// Saves the package to the uri.
        /// </summary>
        /// <param name="configurationMapping"></param>
        /// <param name="packageUri"></param>
        void Save(ConfigurationMapping configurationMapping, Uri packageUri);

        /// <summary>
        /// Opens the package from the uri provided.
        /// </summary>
        /// <param name="packageUri"></param>
        /// <returns></returns>
        ConfigurationMapping Open(Uri packageUri);

        /// <summary>
        /// Opens the specified package dir.
        /// </summary>
        /// <param name="packageDir">The package dir.</param>
        /// <returns></returns>
        ConfigurationMapping Open(string packageDir);
    }
}
