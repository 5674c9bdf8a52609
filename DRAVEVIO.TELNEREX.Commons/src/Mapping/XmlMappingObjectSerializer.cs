using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Commons.Properties;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Writes a mapping object as a MappingObject element and restores it through the mapping
    /// object type registry:
    /// 
    /// <MappingObject MappingObjectTypeName="Type.Name" RefId="guid" UiName="" Description="" Location="x,y">
    ///     <TypeParameter Type="Parameter.Class.Name" Id=""><Hint Type="" Value=""/></TypeParameter>
    ///     <Input Name="" Id="guid"/>
    ///     <Output Name="" Id="guid"/>
    ///     <State>text, or Setting Key="" Value="" elements</State>
    /// </MappingObject>
    /// </summary>
    public class XmlMappingObjectSerializer : IXmlMappingObjectSerializer
    {
        private const string ELEMENT_MAPPING_OBJECT = "MappingObject";
        private const string ELEMENT_TYPE_PARAMETER = "TypeParameter";
        private const string ELEMENT_HINT = "Hint";
        private const string ELEMENT_INPUT = "Input";
        private const string ELEMENT_OUTPUT = "Output";
        private const string ELEMENT_STATE = "State";
        private const string ELEMENT_SETTING = "Setting";
        private const string ATTR_TYPE_NAME = "MappingObjectTypeName";
        private const string ATTR_REF_ID = "RefId";
        private const string ATTR_UI_NAME = "UiName";
        private const string ATTR_DESCRIPTION = "Description";
        private const string ATTR_LOCATION = "Location";
        private const string ATTR_TYPE = "Type";
        private const string ATTR_ID = "Id";
        private const string ATTR_NAME = "Name";
        private const string ATTR_KEY = "Key";
        private const string ATTR_VALUE = "Value";

        private readonly IMappingObjectTypeRegistry _mappingObjectTypeRegistry;
        private readonly ILogger _logger;

        /// <summary>
        /// Creates a new instance of <see cref="XmlMappingObjectSerializer"/>.
        /// </summary>
        /// <param name="mappingObjectTypeRegistry">Registry the mapping object types are restored from.</param>
        /// <param name="logger">Logger.</param>
        public XmlMappingObjectSerializer(IMappingObjectTypeRegistry mappingObjectTypeRegistry, ILogger logger)
        {
            _mappingObjectTypeRegistry = mappingObjectTypeRegistry;
            _logger = logger;
        }

        /// <summary>
        /// Writes the type name, identity, connector Ids, type parameters and state of the object.
        /// </summary>
        public XElement SerializeMappingObject(IMappingObject mappingObject)
        {
            _logger.Log(LogLevel.Debug, string.Format("Serializing mapping object {0}", mappingObject.UiName));

            var type = mappingObject.MappingObjectType;
            var element = new XElement(ELEMENT_MAPPING_OBJECT,
                new XAttribute(ATTR_TYPE_NAME, type.GetType().FullName),
                new XAttribute(ATTR_REF_ID, mappingObject.Id),
                mappingObject.UiName == null ? null : new XAttribute(ATTR_UI_NAME, mappingObject.UiName),
                mappingObject.Description == null ? null : new XAttribute(ATTR_DESCRIPTION, mappingObject.Description),
                new XAttribute(ATTR_LOCATION, mappingObject.Location.ToString(CultureInfo.InvariantCulture)));

            var parameterizedType = type as IParameterizedMappingObjectType;
            if (parameterizedType != null)
            {
                element.Add(parameterizedType.Parameters.Where(p => p != null).Select(p => new XElement(ELEMENT_TYPE_PARAMETER,
                    new XAttribute(ATTR_TYPE, p.GetType().FullName),
                    new XAttribute(ATTR_ID, p.Id),
                    (p.ResolvingHints ?? new Hint[0]).Select(h => new XElement(ELEMENT_HINT, new XAttribute(ATTR_TYPE, h.Type), new XAttribute(ATTR_VALUE, h.Value ?? string.Empty))))));
            }

            element.Add(mappingObject.Inputs.Select(c => SerializeConnector(ELEMENT_INPUT, c)));
            element.Add(mappingObject.Outputs.Select(c => SerializeConnector(ELEMENT_OUTPUT, c)));
            element.Add(SerializeState(mappingObject));
            return element;
        }

        private static XElement SerializeConnector(string elementName, IConnector connector)
        {
            return new XElement(elementName, new XAttribute(ATTR_NAME, connector.Name ?? string.Empty), new XAttribute(ATTR_ID, connector.Id));
        }

        /// <summary>
        /// The state goes through the type's state serializer when it has one. Otherwise string
        /// states and string dictionaries (the settings of the script types) are written as they
        /// are; any other state is not saved.
        /// </summary>
        private static XElement SerializeState(IMappingObject mappingObject)
        {
            var stateSerializer = mappingObject.MappingObjectType as IMappingObjectStateSerializer;
            var settings = mappingObject.State as IDictionary<string, string>;
            if (stateSerializer != null && mappingObject.State != null)
            {
                return new XElement(ELEMENT_STATE, stateSerializer.SerializeState(mappingObject.State));
            }
            if (settings != null)
            {
                return new XElement(ELEMENT_STATE, settings.Select(s => new XElement(ELEMENT_SETTING, new XAttribute(ATTR_KEY, s.Key), new XAttribute(ATTR_VALUE, s.Value ?? string.Empty))));
            }
            return mappingObject.State is string ? new XElement(ELEMENT_STATE, mappingObject.State) : null;
        }

        /// <summary>
        /// Resolves the type parameters, creates the object through its type and restores its
        /// identity, state and connector Ids. The state is restored before the connector Ids,
        /// because some types create their connectors from the state.
        /// </summary>
        public IMappingObject DeserializeMappingObject(XElement mappingObjectElement, ITypeParameterResolver typeParameterResolver, IMapping parent)
        {
            var typeName = mappingObjectElement.Attribute(ATTR_TYPE_NAME).Value;
            _logger.Log(LogLevel.Debug, string.Format("Deserializing mapping object of type {0}", typeName));

            var parameters = mappingObjectElement.Elements(ELEMENT_TYPE_PARAMETER)
                .Select(p => typeParameterResolver.Resolve(p.Attribute(ATTR_TYPE).Value, p.Attribute(ATTR_ID).Value,
                    p.Elements(ELEMENT_HINT).Select(h => new Hint
                    {
                        Type = (HintType) Enum.Parse(typeof(HintType), h.Attribute(ATTR_TYPE).Value),
                        Value = h.Attribute(ATTR_VALUE).Value
                    }).ToList()))
                .ToArray();
            var type = parameters.Length > 0
                ? _mappingObjectTypeRegistry.GetParametrizedMappingObjectType(typeName, parameters)
                : _mappingObjectTypeRegistry.GetMappingObjectType(typeName);
            if (type == null)
            {
                _logger.Log(LogLevel.Error, string.Format("Unknown mapping object type {0}", typeName));
                throw new InvalidOperationException(Resources.exception_deserializationUnknownMapping);
            }

            var mappingObject = type.CreateMappingObject(parent);
            mappingObject.Id = new Guid(mappingObjectElement.Attribute(ATTR_REF_ID).Value);
            mappingObject.UiName = (string) mappingObjectElement.Attribute(ATTR_UI_NAME);
            mappingObject.Description = (string) mappingObjectElement.Attribute(ATTR_DESCRIPTION);
            mappingObject.Location = Point.Parse(mappingObjectElement.Attribute(ATTR_LOCATION).Value);

            var stateElement = mappingObjectElement.Element(ELEMENT_STATE);
            if (stateElement != null)
            {
                mappingObject.State = DeserializeState(stateElement, mappingObject);
            }

            RestoreConnectorIds(mappingObjectElement.Elements(ELEMENT_INPUT), mappingObject.Inputs);
            RestoreConnectorIds(mappingObjectElement.Elements(ELEMENT_OUTPUT), mappingObject.Outputs);
            return mappingObject;
        }

        /// <summary>
        /// Settings are read back into a dictionary when the new object starts with one.
        /// </summary>
        private static object DeserializeState(XElement stateElement, IMappingObject mappingObject)
        {
            var stateSerializer = mappingObject.MappingObjectType as IMappingObjectStateSerializer;
            if (stateSerializer != null)
            {
                return stateSerializer.DeserializeState(stateElement.Value);
            }
            if (mappingObject.State is IDictionary<string, string>)
            {
                return stateElement.Elements(ELEMENT_SETTING).ToDictionary(s => s.Attribute(ATTR_KEY).Value, s => s.Attribute(ATTR_VALUE).Value);
            }
            return stateElement.Value;
        }

        /// <summary>
        /// Connectors are matched by name; a saved connector the object no longer has is skipped.
        /// </summary>
        private static void RestoreConnectorIds(IEnumerable<XElement> connectorElements, IEnumerable<IConnector> connectors)
        {
            foreach (var connectorElement in connectorElements)
            {
                var connector = connectors.FirstOrDefault(c => c.Name == connectorElement.Attribute(ATTR_NAME).Value);
                if (connector != null)
                {
                    connector.Id = new Guid(connectorElement.Attribute(ATTR_ID).Value);
                }
            }
        }

        /// <summary>
        /// Recognizes the MappingObject elements this serializer writes.
        /// </summary>
        public bool IsMappingObjectElement(XElement element)
        {
            return element.Name == ELEMENT_MAPPING_OBJECT && element.Attribute(ATTR_TYPE_NAME) != null;
        }
    }
}
