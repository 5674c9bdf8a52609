using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Util;

namespace DRAVEVIO.TELNEREX.Model
{
    /// <summary>
    /// Abstraction for a combination of the <see cref="Manufacturer"/>, <see cref="Name"/>,
    /// <see cref="Version"/>, <see cref="CommunicationProtocol"/> and <see cref="DeviceType"/>
    /// of the target device.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class.
        /// </summary>
        public Device()
        {
            // Starts with an empty list instead of null so callers can enumerate support files
            // without a null check.
            CapabilityDescriptionSupportFileUris = new Uri[0];
        }
        
        #region device properties
        /// <summary>
        /// DRAVEVIO device manufacturer, corresponds exactly to the
        /// DRAVEVIO PCM600 system values.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// DRAVEVIO device name, corresponds exactly to the
        /// DRAVEVIO PCM600 system values.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Free-form descriptio string.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The folder this device's configuration and capability description
        /// is to be found in.
        /// </summary>
        public string Folder { get; set; }
        
        /// <summary>
        /// Image representing this device for presentation purposes.
        /// </summary>
        public BitmapImage Image { get; set; }

        /// <summary>
        /// Type of the device.
        /// </summary>
        public DeviceType Type { get; set; }

        /// <summary>
        /// DRAVEVIO device version, corresponds exactly to the
        /// DRAVEVIO PCM600 system values.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// DRAVEVIO device communication protocol, corresponds exactly to the
        /// DRAVEVIO PCM600 system values.
        /// </summary>
        public string CommunicationProtocol { get; set; }

        /// <summary>
        /// Stream format name in which this device configurations exists, typically
        /// something like "Capability".
        /// </summary>
        public string CapabilityStreamFormatName { get; set; }

        /// <summary>
        /// File extension of the streamed file formatd in this device's
        /// <see cref="CapabilityStreamFormatName"/>, typically something
        /// like "xml".
        /// </summary>
        public string CapabilityStreamFormatExtension { get; set; }

        /// <summary>
        /// Container class representing the full contents of a <see cref="CapabilityStreamFormatName"/>
        /// stream of the device.
        /// </summary>
        public CapabilityDescription CapabilityDescription { get; set; }

        /// <summary>
        /// <see cref="Uri"/> to the main file of the capability description under the
        /// device model's folders. (e.q. REG650-D_IEC/ADE_REG650-D_IEC.cap.xml)
        /// </summary>
        public Uri CapabilityDescriptionFileUri { get; set; }

        /// <summary>
        /// List of <see cref="Uri"/> values referring to all capability description file system
        /// items, under the current device's device model.
        /// </summary>
        public IEnumerable<Uri> CapabilityDescriptionSupportFileUris { get; set; }

        /// <summary>
        /// Stream format name in which this device configurations exists, typically
        /// something like "Device Configuration".
        /// </summary>
        public string ConfigurationStreamFormatName { get; set; }
        
        /// <summary>
        /// File extension of the streamed file format in this device's
        /// <see cref="ConfigurationStreamFormatName"/>.
        /// </summary>
        public string ConfigurationStreamFormatExtension { get; set; }

        /// <summary>
        /// Order code <see cref="DRAVEVIO.TELNEREX.Model.OrderCode"/>.
        /// </summary>
        public OrderCode OrderCode { get; set; }

        #endregion
    }
}
