using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Log;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    /// <summary>
    /// PluginConfigurationSerializerManager is manager for configuration serializers. It reads 
    /// plugins from path and gives interface to fetch serializer for different file extensions.
    /// </summary>
    public class PluginConfigurationSerializerManager : PluginRegistry<IConfigurationSerializer>, IConfigurationSerializerManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pluginPath">Plugin path.</param>
        /// <param name="logger">The ILogger instance.</param>
        public PluginConfigurationSerializerManager(string pluginPath, ILogger logger)
            : base(pluginPath, logger)
        {

        }

        /// <summary>
        /// List of file extensions supported by IConfigurationSerializer plugins.
        /// </summary>
        public IEnumerable<IStreamFormat> SupportedStreamFormats
        {
            get
            {
                List<IStreamFormat> retVal = new List<IStreamFormat>();
                // The list is copied, so callers get a snapshot that does not change when the
                // plugin set changes.
                retVal.AddRange(this.Plugins.Select(s => s.SupportedStreamFormat));
                return retVal;
            }
        }
        
        #region IConfigurationSerializerManager Members

        /// <summary>
        ///  Gets the serializer for given format.
        /// </summary>
        /// <param name="streamFormat">Given format as file extension or name.</param>
        /// <returns>IConfigurationSerializer that support the given format.</returns>
        public IConfigurationSerializer GetSerializer(IStreamFormat streamFormat)
        {
            // With no format name, matching uses type and identifier only; with a name, the name
            // must also match exactly and case-sensitively.
            if (string.IsNullOrEmpty(streamFormat.StreamFormatName))
            {
                // SingleOrDefault throws InvalidOperationException when two plugins match, so each
                // type and extension pair must be served by one plugin only.
                return this.Plugins.SingleOrDefault(s => s.SupportedStreamFormat.StreamFormatType == streamFormat.StreamFormatType && s.SupportedStreamFormat.StreamFormatIdentifier.ToLower() == streamFormat.StreamFormatIdentifier.ToLower());
            }
            else
            {
                return this.Plugins.SingleOrDefault(s => s.SupportedStreamFormat.StreamFormatType == streamFormat.StreamFormatType && s.SupportedStreamFormat.StreamFormatIdentifier.ToLower() == streamFormat.StreamFormatIdentifier.ToLower() && s.SupportedStreamFormat.StreamFormatName == streamFormat.StreamFormatName);
            }
        }

        #endregion

        
    }
}
