using System;

namespace DRAVEVIO.TELNEREX.Commons.DeviceRegistry
{
    /// <summary>
    /// Device registry locations given at construction.
    /// </summary>
    public class DefaultDeviceRegistryConfig : IDeviceRegistryConfig
    {
        /// <summary>
        /// Creates a new instance of <see cref="DefaultDeviceRegistryConfig"/>.
        /// </summary>
        /// <param name="registryLocationUri">Location of the registry.</param>
        /// <param name="defaultDeviceImageUri">Image used for devices that have none.</param>
        public DefaultDeviceRegistryConfig(Uri registryLocationUri, Uri defaultDeviceImageUri)
        {
            RegistryLocationUri = registryLocationUri;
            DefaultDeviceImageUri = defaultDeviceImageUri;
        }

        /// <summary>
        /// Gets the uri of where the streams containing the registry are located.
        /// </summary>
        public Uri RegistryLocationUri { get; private set; }

        /// <summary>
        /// Gets the URI that contains the default device image file.
        /// </summary>
        public Uri DefaultDeviceImageUri { get; private set; }
    }
}
