using System;

namespace DRAVEVIO.TELNEREX.Commons.DeviceRegistry
{
    /// <summary>
    /// Locations the device registry depends on.
    /// </summary>
    public interface IDeviceRegistryConfig
    {
        /// <summary>
        /// Gets the uri of where the streams containing the registry should be 
        /// located.
        /// </summary>
        /// <value>
        /// The base URI.
        /// </value>
        Uri RegistryLocationUri { get; }

        /// <summary>
        /// Gets the URI that contains the default device image file.
        /// </summary>
        /// <value>
        /// The default device image URI.
        /// </value>
        Uri DefaultDeviceImageUri { get; }
    }
}
