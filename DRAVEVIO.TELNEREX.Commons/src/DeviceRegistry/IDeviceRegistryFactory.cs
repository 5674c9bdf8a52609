/*
 * Contract that builds a device registry rooted at a given base URI.
 */
using System;

namespace DRAVEVIO.TELNEREX.Commons.DeviceRegistry
{
    public interface IDeviceRegistryFactory
    {
        IDeviceRegistry Create(Uri baseUri);
    }
}
