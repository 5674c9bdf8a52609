/*
 * Writes a tree of mappings to XML and rebuilds it. Serialize stamps the executing assembly's
 * version on the root and then recurses. Each mapping becomes a "Mapping" element holding nested
 * mapping elements, elements from the injected object serializer, and a trailing "Connections"
 * element. Deserialize reads the version, rebuilds each level through the mapping factory, and
 * then reconnects connectors by id within that level. Errors from the recursive rebuild are logged
 * and rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Commons.Properties;
using DRAVEVIO.TELNEREX.Model.Mapping;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Handles serialization and deserialization of mappings.
    /// </summary>
    [Export(typeof(IXmlMappingSerializer))]
    public class XmlMappingSerializer : IXmlMappingSerializer
    {
        /// <summary>
        /// This name is used both for writing mapping elements and for telling nested mappings
        /// apart from other child elements when reading.
        /// </summary>
        private const string MAPPING_XML_NAME = "Mapping";

        private readonly IXmlMappingObjectSerializer _xmlMappingObjectSerializer;
        /// <summary>
        /// Given the parent mapping, this returns a new mapping for one level of the tree.
        /// </summary>
        private readonly Func<IMapping, IMapping> _mappingPartFactory;
        private readonly ILogger _logger;

        [ImportingConstructor]
        public XmlMappingSerializer(IXmlMappingObjectSerializer xmlMappingObjectSerializer, Func<IMapping, IMapping> mappingPartFactory, ILogger logger)
        {
            _xmlMappingObjectSerializer = xmlMappingObjectSerializer;
            _mappingPartFactory = mappingPartFactory;
            _logger = logger;
        }

        #region Serialize

        /// <param name="mapping">The mapping to serialize.</param>
        /// <param name="mappingRoot">
        /// Xml element representing the project containing the mapping.
        /// The serialized mapping is added to this element.
        /// </param>
        public void Serialize(IMapping mapping, XElement mappingRoot)
        {
            // The version goes on the caller's root element, not on the Mapping element, and
            // Deserialize reads it from that same root.
            mappingRoot.Add(new XAttribute("CreatedByVersion", Assembly.GetExecutingAssembly().GetName().Version));

            SerializeMapping(mapping, mappingRoot);
        }

        private void SerializeMapping(IMapping mapping, XElement parent)
        {
            _logger.Log(LogLevel.Debug, string.Format("Serializing mapping with name {0}", mapping.UiName));

            // Only the Inputs of this level's direct objects contribute connections; nested
            // mappings are objects here too, so their inputs count at this level.
            var connections = new List<IConnection>();
            
            // Convert the mapping
            var mappingElement = new XElement(MAPPING_XML_NAME, 
                new XAttribute("Id", mapping.Id),
                new XAttribute("name", mapping.UiName));
            foreach (var mappingObject in mapping.MappingObjects)
            {
                foreach (var connector in mappingObject.Inputs)
                {
                    connections.AddRange(connector.InputConnections);
                }
                
                if (mappingObject is IMapping)
                {
                    // A nested mapping is written inside this element before this level's
                    // Connections element is added.
                    SerializeMapping((IMapping) mappingObject, mappingElement);
                }
                else
                {
                    var mappingObjectElement = _xmlMappingObjectSerializer.SerializeMappingObject(mappingObject);
                    mappingElement.Add(mappingObjectElement);
                }
            }

            // Save connections
            // All inputs have a counterpart output. Only save connections from inputs.
            mappingElement.Add(SerializeConnections(connections));
            // Connections is appended after all object elements, so each level's objects come
            // first.
            parent.Add(mappingElement);
        }

        private XElement SerializeConnections(IEnumerable<IConnection> connections)
        {
            _logger.Log(LogLevel.Debug, "Serializing the connections");

            var connectionsElement = new XElement("Connections");
            foreach (var connection in connections)
            {
                connectionsElement.Add(SerializeConnection(connection));
            }
            return connectionsElement;
        }

        /// <summary>
        /// Both connector ids are written; on reading, both must be found among the connectors of
        /// the same level's direct objects.
        /// </summary>
        private XElement SerializeConnection(IConnection connection)
        {
            // All connections are input connections -> source == input
            return new XElement("Connection", 
                new XAttribute("SourceConnectorId", connection.Source.Id), 
                new XAttribute("DestinationConnectorId", connection.Destination.Id));
        }
        #endregion

        #region deserialization

        /// <summary>
        /// Deserializes the given xml element to a mapping object.
        /// </summary>
        /// <param name="mappingRoot">The mapping xml element. <code>mappingRoot.Name</code> should be equal to "Mapping".</param>
        /// <param name="parent">The parent mapping.</param>
        /// <param name="typeParameterResolver">The type parameter resolver.</param>
        /// <returns>The deserialized object.</returns>
        public IMapping Deserialize(XElement mappingRoot, ITypeParameterResolver typeParameterResolver, IMapping parent)
        {
            // Get the version info
            var version = Version.Parse(mappingRoot.Attribute("CreatedByVersion").Value);

            // The version is parsed outside the try block, so a missing or malformed attribute
            // throws without being logged.
            var mappingElement = mappingRoot.Element(MAPPING_XML_NAME);

            try
            {
                var mapping = DeserializeMapping(mappingElement, typeParameterResolver, parent);
                // Only the outermost mapping gets CreatedByVersion; nested levels are left
                // untouched.
                mapping.CreatedByVersion = version;
                return mapping;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, Resources.log_errorDeserializingMapping, e);
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        private IMapping DeserializeMapping(XElement mappingElement, ITypeParameterResolver typeParameterResolver, IMapping parent)
        {
            // Get id
            string id = mappingElement.Attribute("Id").Value;
            string name = mappingElement.Attribute("name").Value;

            _logger.Log(LogLevel.Debug, string.Format("Starting to deserialize mapping with name: {0}", name));
            
            // Restore every mapping object and mapping (nested level)
            var mapping =  _mappingPartFactory(parent);
            // new Guid throws FormatException for an id that isn't a valid GUID string.
            mapping.Id = new Guid(id);
            mapping.UiName = name;

            var mappingSubElements = mappingElement.Elements();

            foreach (var mappingSubElement in mappingSubElements)
            {
                // Nested mappings are checked first; other children go to the object serializer,
                // and any element neither side recognises, such as Connections, is skipped here.
                if (mappingSubElement.Name == MAPPING_XML_NAME)
                {
                    var restoredMapping = DeserializeMapping(mappingSubElement, typeParameterResolver, mapping);
                    // The restored child mapping is added as an object of this level, so its
                    // connectors join this level's lookup.
                    mapping.MappingObjects.Add(restoredMapping);
                }
                else if (_xmlMappingObjectSerializer.IsMappingObjectElement(mappingSubElement))
                {
                    var mappingObjectData = _xmlMappingObjectSerializer.DeserializeMappingObject(mappingSubElement, typeParameterResolver, mapping);
                    mapping.MappingObjects.Add(mappingObjectData);
                }
            }

            // Get necessary mappings
            DeserializeConnections(mappingElement, mapping);
            
            return mapping;
        }


        private void DeserializeConnections(XElement mappingElement, IMapping mapping)
        {
            // The lookup holds the inputs and outputs of direct objects only, and Dictionary.Add
            // throws ArgumentException if two connectors share an id.
            var connectorLookup = new Dictionary<Guid, IConnector>();
            // Go through the mapping and create a lookup dictionary on connectors
            foreach (var mappingObject in mapping.MappingObjects)
            {
                foreach (var connector in mappingObject.Inputs)
                {
                    connectorLookup.Add(connector.Id, connector);
                }
                foreach (var connector in mappingObject.Outputs)
                {
                    connectorLookup.Add(connector.Id, connector);
                }
            }

            _logger.Log(LogLevel.Debug, "Deserializing the connections");

            // Establish connections
            var connections = mappingElement.Element("Connections").Elements("Connection");
            // ToList forces DeserializeConnection to run for every element, because Select alone
            // is deferred.
            var restoredConnections = connections.Select(c => DeserializeConnection(c, connectorLookup)).ToList();
        }

        private IConnection DeserializeConnection(XElement connectionElement, Dictionary<Guid, IConnector> connectorDictionary)
        {
            // An id that isn't among this level's connectors makes the dictionary indexer below
            // throw KeyNotFoundException.
            var sourceId = new Guid(connectionElement.Attribute("SourceConnectorId").Value);
            var destinationId = new Guid(connectionElement.Attribute("DestinationConnectorId").Value);
            // All connections are input connections -> source == input
            return new SimpleConnection(connectorDictionary[sourceId], connectorDictionary[destinationId]);
        }

        #endregion

    }
}
