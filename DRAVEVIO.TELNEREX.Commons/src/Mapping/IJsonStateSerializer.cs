using DRAVEVIO.TELNEREX.Model.Mapping;
using Newtonsoft.Json.Linq;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Indicates that JSON serializing is supported.
    /// </summary>
    public interface IJsonStateSerializer
    {
        /// <summary>
        /// Returns the object-specific settings placed under "settings" in the editor JSON.
        /// </summary>
        JObject GetSettings(IMappingObject mappingObject);
    }
}
