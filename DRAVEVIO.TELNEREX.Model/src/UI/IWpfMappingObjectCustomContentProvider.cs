using System.Linq;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.UI
{
    /// <summary>
    /// Defines a type that provides a way to extend automation mapping object's UI with additional content.
    /// </summary>
    public interface IWpfMappingObjectCustomContentProvider
    {
        /// <summary>
        /// Gets the additional content to an automation mapping object's UI to the left from the name of the automation object.
        /// </summary>
        /// <param name="mappingObject">The automation object for which the additional content should be provided</param>
        /// <returns>The additional content to be placed into the automation object's UIs</returns>
        object GetContent(IMappingObject mappingObject);

        /// <summary>
        /// Gets the additional content to an automation mapping object's UI header to the left from the name of the automation object.
        /// </summary>
        /// <param name="mappingObject">The automation object for which the additional content should be provided</param>
        /// <returns>The additional content to be placed into the automation object's header UIs</returns>
        object GetAdditionalHeaderContent(IMappingObject mappingObject);
    }  
}
