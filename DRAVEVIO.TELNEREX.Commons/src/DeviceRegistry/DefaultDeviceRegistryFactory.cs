/*
 * Creates device registries from a base URI. A file URI yields a FileSystemDeviceRegistry built
 * from a DefaultDeviceRegistryConfig of that URI and the image URI, sharing the capability reader
 * and logger given at construction. Any other kind of URI is rejected.
 */
using System;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Properties;

namespace DRAVEVIO.TELNEREX.Commons.DeviceRegistry
{
    public class DefaultDeviceRegistryFactory : IDeviceRegistryFactory
    {
        private readonly Uri _imageUri;
        private readonly ICapabilityFileReader _capabilityFileReader;
        private readonly ILogger _logger;

        public DefaultDeviceRegistryFactory(Uri imageUri, ICapabilityFileReader capabilityFileReader, ILogger logger)
        {
            _imageUri = imageUri;
            _capabilityFileReader = capabilityFileReader;
            _logger = logger;
        }

        public IDeviceRegistry Create(Uri baseUri)
        {
            if (baseUri == null)
            {
                throw new ArgumentNullException("baseUri");
            }

            if (baseUri.IsFile)
            {
                return new FileSystemDeviceRegistry(new DefaultDeviceRegistryConfig(baseUri, _imageUri), _capabilityFileReader, _logger);
            }

            throw new NotSupportedException(Resources.exception_unsupportedUriType);
        }
    }

}
