/*
 * Stores a capability description as an XML tree and reads it back. Serialize builds a
 * CapabilityDescription root element, nests one ParameterGroup element for each group and its
 * sub-groups, and adds a Parameter element with five child elements for each parameter
 * description. DeSerialize walks the same shape in reverse, filling the root group from root-level
 * Parameter elements and rebuilding nested groups recursively. Support streams are never produced
 * or read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;

namespace DRAVEVIO.TELNEREX.SerializerLibrary
{
    /// <summary>
    /// The export lets composition discover this class as one of the available capability
    /// serializers.
    /// </summary>
    [Export(typeof(ICapabilitySerializer))]
    public class CustomCapabilitySerializer : ICapabilitySerializer
    {
        public IStreamFormat SupportedStreamFormat
        {
            get
            {
                // Shares the xml extension with any other exported serializer of that extension;
                // selection between them happens outside this class.
                return new FileStreamFormat { FileExtension = "xml", FileFormatName = "TELNEREX capability file" };
            }
        }

        public DRAVEVIO.TELNEREX.Commons.Log.ILogger Logger { get; set; }

        /// <summary>
        /// An empty array here matches Serialize and DeSerialize, which both ignore their
        /// supportStreams argument.
        /// </summary>
        public IEnumerable<IStreamFormat> SupportStreamFormats { get { return new IStreamFormat[] { }; } }

        public void Serialize(CapabilityDescription capabilityDescription, Stream capabilityStream, IEnumerable<Stream> supportStreams)
        {
            if (capabilityDescription == null)
            {
                throw new ArgumentNullException("capabilityDescription");
            }

            if (capabilityStream == null)
            {
                throw new ArgumentNullException("capabilityStream");
            }

            // The whole tree is built in memory before Save, so an exception while reading the
            // description leaves the stream untouched.
            XDocument doc = new XDocument();
            XElement capabilityDescriptionElement = new XElement("CapabilityDescription");
            doc.Add(capabilityDescriptionElement);

            // Add parameter groups
            foreach (ParameterGroup parameterGroup in capabilityDescription.Parameters.SubGroupings)
            {
                AddParameterGroupElement(capabilityDescriptionElement, parameterGroup);
            }

            // Add the root group's own parameters, which DeSerialize reads from the root
            AddParameterElements(capabilityDescriptionElement, capabilityDescription.Parameters.ParameterDescriptions);

            doc.Save(capabilityStream);
        }

        private void AddParameterGroupElement(XElement parentElement, ParameterGroup parameterGroup)
        {
            // create group node
            XElement groupElement = new XElement("ParameterGroup", new XAttribute("name", parameterGroup.Name));
            parentElement.Add(groupElement);

            // Create sub-groups
            foreach (ParameterGroup subGroup in parameterGroup.SubGroupings)
            {
                // Recursion follows the group nesting to any depth, and ReadParameterGroups
                // rebuilds it the same way.
                AddParameterGroupElement(groupElement, subGroup);
            }

            // Create parameter nodes
            AddParameterElements(groupElement, parameterGroup.ParameterDescriptions);
        }

        private void AddParameterElements(XElement parentElement, IList<ParameterDescription> parameterDescriptions)
        {
            foreach (ParameterDescription parameter in parameterDescriptions)
            {
                // A null property gives an empty element, which reads back as an empty string; for
                // Code and FullName, ParseParameter then substitutes another field.
                XElement parameterElement = new XElement("Parameter",
                    new XElement("Identifier", parameter.Identifier),
                    new XElement("Code", parameter.Code),
                    new XElement("Name", parameter.Name),
                    new XElement("FullName", parameter.FullName),
                    new XElement("Description", parameter.Description));

                parentElement.Add(parameterElement);
            }
        }

        public CapabilityDescription DeSerialize(Stream capabilityStream, IEnumerable<Stream> supportStreams)
        {
            if (capabilityStream == null)
            {
                throw new ArgumentNullException("capabilityStream");
            }

            // Malformed XML makes Load throw, but the root element's name is not checked, so any
            // root with the expected children is accepted.
            XDocument readDoc = XDocument.Load(capabilityStream);

            CapabilityDescription capability = new CapabilityDescription();

            // Root-level Parameter elements become the capability's own parameters, and top-level
            // ParameterGroup elements are then attached as its sub-groups.
            ReadAndParseParameters(readDoc.Root, capability.Parameters);
            foreach (ParameterGroup parameterGroup in ReadParameterGroups(readDoc.Root))
            {
                capability.Parameters.AddSubGroup(parameterGroup);
            }

            return capability;
        }

        private List<ParameterGroup> ReadParameterGroups(XElement parentElement)
        {
            var groupElements = parentElement.Elements("ParameterGroup");
            return groupElements.Select(groupElement =>
            {
                // The name attribute is required, because a group element without it makes the
                // Value access throw.
                var parameterGroup = new ParameterGroup(groupElement.Attribute("name").Value);
                ReadAndParseParameters(groupElement, parameterGroup);
                // Child groups are fully built, including their own parameters and sub-groups,
                // before being attached to this group.
                ReadParameterGroups(groupElement).ForEach(parameterGroup.AddSubGroup);
                return parameterGroup;
            }).ToList();
        }

        private void ReadAndParseParameters(XElement groupElement, ParameterGroup parameterGroup)
        {
            var parameterNodes = groupElement.Elements("Parameter");
            // Only direct Parameter children are read here, so parameters inside nested groups are
            // left to their own group's call.
            foreach (ParameterDescription parameter in parameterNodes.Select(ParseParameter))
            {
                parameterGroup.AddParameterDescription(parameter);
            }
        }

        private ParameterDescription ParseParameter(XElement parameterElement)
        {
            string identifier = ReadChildElementData(parameterElement, "Identifier");
            string code = ReadChildElementData(parameterElement, "Code");
            string name = ReadChildElementData(parameterElement, "Name");
            string fullName = ReadChildElementData(parameterElement, "FullName");
            string description = ReadChildElementData(parameterElement, "Description");

            // For example, Identifier "VOL" with an empty Code and Name "Volume" with no FullName
            // gives Code "VOL" and FullName "Volume"; Name and Description are kept as read, even
            // when empty.
            return new ParameterDescription()
            {
                Identifier = identifier,
                Name = name,
                FullName = string.IsNullOrEmpty(fullName) ? name : fullName,
                Description = description,
                Code = string.IsNullOrEmpty(code) ? identifier : code
            };
        }

        private static string ReadChildElementData(XElement parent, string elementName)
        {
            XElement childElement = parent.Element(elementName);
            // A missing child element reads as an empty string rather than null, which the
            // fallbacks above rely on.
            return childElement != null ? childElement.Value : string.Empty;
        }
    }
}
