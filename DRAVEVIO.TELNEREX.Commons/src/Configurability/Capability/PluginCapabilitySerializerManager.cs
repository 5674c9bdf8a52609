/*
 * Selects capability serializers from the plugins loaded by the PluginRegistry base, keyed by
 * stream format. SupportedStreamFormats and GetSerializer both read Plugins, so whichever is
 * called first triggers the lazy plugin load from the plugin path. GetSerializer also gives the
 * manager's logger to a serializer that has none.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Log;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Capability
{
    public class PluginCapabilitySerializerManager : PluginRegistry<ICapabilitySerializer>, ICapabilitySerializerManager
    {
        private readonly ILogger _logger;

        public PluginCapabilitySerializerManager(string pluginPath, ILogger logger)
            : base(pluginPath, logger)
        {
            _logger = logger;
        }

        public IEnumerable<IStreamFormat> SupportedStreamFormats
        {
            get
            {
                var formats = new List<IStreamFormat>();
                formats.AddRange(Plugins.Select(s => s.SupportedStreamFormat));
                return formats;
            }
        }

        public ICapabilitySerializer GetSerializer(IStreamFormat streamFormat)
        {
            // Type and name must match exactly, while the identifier is compared after
            // lowercasing, so "Xml" and "xml" match. SingleOrDefault returns null when nothing
            // matches and throws if two plugins match.
            var serializer = Plugins
                .SingleOrDefault(s => s.SupportedStreamFormat.StreamFormatType == streamFormat.StreamFormatType
                                      && s.SupportedStreamFormat.StreamFormatIdentifier.ToLower() == streamFormat.StreamFormatIdentifier.ToLower()
                                      && s.SupportedStreamFormat.StreamFormatName == streamFormat.StreamFormatName);
            if (serializer != null)
            {
                if (serializer.Logger == null)
                    serializer.Logger = _logger;
            }
            
            return serializer;
        }
    }
}
