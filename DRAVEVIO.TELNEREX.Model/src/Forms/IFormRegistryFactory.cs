using System;

namespace DRAVEVIO.TELNEREX.Model.Forms
{
    /// <summary>
    /// Creates form registries.
    /// </summary>
    public interface IFormRegistryFactory
    {
        /// <summary>
        /// Creates the registry kept at the given location.
        /// </summary>
        /// <param name="baseUri">The registry's location.</param>
        /// <returns>The registry.</returns>
        IFormRegistry Create(Uri baseUri);

        /// <summary>
        /// Creates the registry holding the given form.
        /// </summary>
        /// <param name="form">A form of the registry.</param>
        /// <returns>The registry.</returns>
        IFormRegistry Create(Form form);

        /// <summary>
        /// Creates the registry holding the form kept at the given location.
        /// </summary>
        /// <param name="formBaseUri">The location of a form of the registry.</param>
        /// <returns>The registry.</returns>
        IFormRegistry CreateFromFormBaseUri(Uri formBaseUri);
    }
}
