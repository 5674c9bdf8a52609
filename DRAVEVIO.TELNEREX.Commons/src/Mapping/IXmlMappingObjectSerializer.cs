using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Mapping object serializers are used to serialize mapping objects. It
    /// is expected that the mapping objects are serialized into an XML
    /// fragment that will look typically something like this:
    /// 
    /// <MappingObject MappingObjectTypeName="Type.Name" RefId="Object Identified">
    ///     Data that is specific to the mapping object implementation is contained in this 
    ///     element. This data is then used by the serialized to store state that is needed
    ///     to restore the mapping object.
    /// </MappingObject>
    /// </summary>
    public interface IXmlMappingObjectSerializer
    {
        /// <summary>
        /// Each implementation must produce an element that its own IsMappingObjectElement
        /// recognizes, so that DeserializeMappingObject can later claim it.
        /// </summary>
        XElement SerializeMappingObject(IMappingObject mappingObject);

        /// <summary>
        /// parent is the mapping that the restored object belongs to; type parameters are resolved
        /// again through the resolver.
        /// </summary>
        IMappingObject DeserializeMappingObject(XElement mappingObjectElement, ITypeParameterResolver typeParameterResolver, IMapping parent);

        /// <summary>
        /// Used to choose which serializer handles a given element.
        /// </summary>
        bool IsMappingObjectElement(XElement element);
    }
}
