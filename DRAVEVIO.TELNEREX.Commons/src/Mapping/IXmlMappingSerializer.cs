using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Serializers the mapping data to an XML location.
    /// </summary>
    public interface IXmlMappingSerializer
    {
        /// <summary>
        /// Serializes a mapping into the root element specified.
        /// </summary>
        /// <param name="mapping"></param>
        /// <param name="mappingRoot"></param>
        void Serialize(IMapping mapping, XElement mappingRoot);

        /// <summary>
        /// Deserializes the mapping structure from the root element. 
        /// </summary>
        /// <param name="mappingRoot"></param>
        /// <param name="typeParameterResolver"></param>
        /// <param name="parent"></param>
        IMapping Deserialize(XElement mappingRoot, ITypeParameterResolver typeParameterResolver, IMapping parent);
    }
}
