using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.Commons.DeviceRegistry
{
    /// <summary>
    /// Persistent store of known devices.
    /// </summary>
    public interface IDeviceRegistry
    {
        /// <summary>
        /// Gets all devices in the registry.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Device> GetAll();

        /// <summary>
        /// Returns all the devices with the specified device type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IEnumerable<Device> GetByType(DeviceType type);

        /// <summary>
        /// Returns the device with the specified name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Device GetByName(string name);

        /// <summary>
        /// Removes the device from the registry.
        /// </summary>
        /// <param name="device"></param>
        void Remove(Device device);

        /// <summary>
        /// Adds the device to the registry or updates the device in the registry with the information in the device object.
        /// </summary>
        /// <param name="device"></param>
        void Save(Device device);
        
        /// <summary>
        /// Loads the image that a device refers to by URI.
        /// </summary>
        BitmapImage ReadDeviceImage(Uri imageUri);
    }
}
