/*
 * Builds a PCMCapabilityDescription from an XML capability file plus a text language file, and
 * refuses to write one. DeSerialize turns the first support stream into a key-to-text lookup,
 * loads the XML and stores three of the root's namespaces in private properties. It then turns the
 * chosen IED's Function objects into parameter groups and the tACT Private element's FB elements
 * into function block descriptions. The private helpers read those namespace properties, so they
 * depend on DeSerialize having set them first, and every call on one instance overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model.Configurability;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.SerializerLibrary.Properties;
using DRAVEVIO.TELNEREX.Util;
using System.ComponentModel.Composition;

namespace DRAVEVIO.TELNEREX.SerializerLibrary
{
	/// <summary>
	/// Exported through MEF under the ICapabilitySerializer contract.
	/// </summary>
	[Export(typeof(ICapabilitySerializer))]
	public class ApplicationDesignSerializer : ICapabilitySerializer
	{
		/// <summary>
		/// Set by DeSerialize from the root's "commonSA" prefix, default namespace and "tACT"
		/// prefix respectively.
		/// </summary>
		private XNamespace CommonSA { get; set; }
		private XNamespace SCL { get; set; }
		private XNamespace Tact {get;set;}

		public ILogger Logger { get; set; }

		public IStreamFormat SupportedStreamFormat
		{
			get
			{
				return new FileStreamFormat { FileExtension = "xml", FileFormatName = "Application Design file" };
			}
		}

		/// <summary>
		/// The language file is expected as the first stream passed to DeSerialize.
		/// </summary>
		public IEnumerable<IStreamFormat> SupportStreamFormats
		{
			get
			{
				return new IStreamFormat[] { new FileStreamFormat { FileExtension = "txt", FileFormatName = "Application Design language file" } };
			}
		}

		/// <summary>
		/// Always throws; this serializer only reads.
		/// </summary>
		public void Serialize(CapabilityDescription capabilityDescription, Stream capabilityStream, IEnumerable<Stream> supportStreams)
		{
			throw new NotSupportedException(Resources.exception_applicationDesignSerializationNotSupported);
		}

		public CapabilityDescription DeSerialize(Stream capabilityStream, IEnumerable<Stream> supportStreams)
		{
			if (capabilityStream == null)
			{
				throw new ArgumentNullException("capabilityStream");
			}
			if (supportStreams == null)
			{
				throw new ArgumentNullException("supportStreams");
			}
			// Only the first support stream is used; any further streams are ignored.
			if (!supportStreams.Any())
			{
				throw new ArgumentException(Resources.exception_expectedOneSupportStream);
			}

			Stream languageStream = supportStreams.First();

			Dictionary<string, string> languageDictionary = ParseLanguageStream(languageStream);

			// A caption or description id that is missing from the language file throws
			// ArgumentException naming the key, which aborts the whole deserialization.
			Func<string, string> stringLookup = key =>
			{
				string value = null;

				if (languageDictionary.TryGetValue(key, out value))
				{
					return value;
				}
				else
				{
					throw new ArgumentException(string.Format(Resources.exception_languageStreamDefinitionFormat, key));
				}
			};

			var document = XDocument.Load(capabilityStream);

			IDictionary<string, string> xmlNamespaces = GetXmlNamespaces(document);

			// Single throws if a prefix is absent from the root's in-scope namespaces; an empty
			// key is the default namespace.
			CommonSA = xmlNamespaces.Single(x => x.Key == "commonSA").Value;
			SCL = xmlNamespaces.Single(x => x.Key == "").Value;
			Tact = xmlNamespaces.Single(x => x.Key == "tACT").Value;

			IEnumerable<XElement> ieds = document.Root.Elements(SCL + "IED");
			// Exactly one IED must have a Private child typed DRAVEVIO_CommonSA_FBDescription, or
			// Single throws. Names are matched by local name, so any namespace on Private or type
			// is accepted here.
			XElement ied = ieds.Single(e => e.Elements().Any(child => child.Name.LocalName == "Private" && child.Attributes().Any(a => a.Name.LocalName == "type" && a.Value == "DRAVEVIO_CommonSA_FBDescription")));

			// The IED must also have exactly one Private child typed DRAVEVIO_PCMObjectTypeName.
			string pcmObjectTypeName = ied.Elements(SCL + "Private").Single(x => x.Attributes("type").Any(a => a.Value == "DRAVEVIO_PCMObjectTypeName")).Value;
			
			// "Parameters = { SubGroupings = ... }" assigns SubGroupings on the object Parameters
			// already holds rather than replacing it.
			return new PCMCapabilityDescription()
							 {
								 PCMObjectTypeName = pcmObjectTypeName, 
								 Parameters =
								 {
									 SubGroupings =
										 ReadAndParseParameters(ied, stringLookup)
								 },
								 FunctionBlocks = ReadAndParseFunctionBlocks(document)
							 };
		}

		/// <summary>
		/// Each commonSA Object with type "Function" yields one parameter group, in document order;
		/// objects of other types are skipped.
		/// </summary>
		private List<ParameterGroup> ReadAndParseParameters(XElement iedElement, Func<string, string> stringLookup)
		{
			XElement commonSaPrivateElement = iedElement.Elements(SCL + "Private").Single(x => x.Attributes("type").Any(a => a.Value == "DRAVEVIO_CommonSA_FBDescription"));
			IEnumerable<XElement> saObjectsElements = commonSaPrivateElement.Elements(CommonSA + "SAObjects");

			IEnumerable<XElement> objectsElements = saObjectsElements.Elements(CommonSA + "Object").Where(x => x.Attributes("type").Any(a => a.Value == "Function"));

			List<ParameterGroup> parameterGroups = new List<ParameterGroup>();

			foreach (XElement objectsElement in objectsElements)
			{
				parameterGroups.AddRange(ParseFunction(objectsElement, stringLookup));
			}

			return parameterGroups;
		}

		private IEnumerable<FunctionBlockDescription> ReadAndParseFunctionBlocks(XDocument doc)
		{
			var blocks = new List<FunctionBlockDescription>();
			// Exactly one Private element typed tACT must exist anywhere in the document, at any
			// depth.
			var tact = doc.Root.Descendants().Where(e => e.Name.LocalName == "Private" && e.Attribute("type").Value == "tACT").Single();
			var blockElements = tact.Elements(Tact + "FB");
			foreach (var fb in blockElements)
			{
				// Each FB needs guid, Name and Max attributes; Max is parsed with int.Parse under
				// the current culture.
				var block = new FunctionBlockDescription
							{
								Id = fb.Attribute("guid").Value,
								Name = fb.Attribute("Name").Value,
								Max = int.Parse(fb.Attribute("Max").Value),
								Inputs = this.ParseFunctionBlockIO<Input>(fb.Elements(Tact+"IN")),
								Outputs = this.ParseFunctionBlockIO<Output>(fb.Elements(Tact+"OUT"))
							};
				blocks.Add(block);
			}
			// Blocks are returned sorted by Name; blocks with equal names keep document order
			// because OrderBy is stable.
			return blocks.OrderBy(x => x.Name);
		}

		/// <summary>
		/// Shared by inputs and outputs; each element needs guid, Name, Pin and Type attributes,
		/// and Pin must parse as an int.
		/// </summary>
		private List<TIo> ParseFunctionBlockIO<TIo>(IEnumerable<XElement> ioElements) where TIo : AbstractIO, new()
		{
			List<TIo> ios = new List<TIo>();
			foreach (var ioElement in ioElements)
			{
				ios.Add(new TIo
				{
					Id = ioElement.Attribute("guid").Value,
					Name = ioElement.Attribute("Name").Value,
					Pin = int.Parse(ioElement.Attribute("Pin").Value),
					Type = ioElement.Attribute("Type").Value,
				});
			}
			return ios;
		}

		private IDictionary<string, string> GetXmlNamespaces(XDocument document)
		{
			XPathNavigator nav = document.CreateNavigator();
			// Only the first element, the root, is inspected, so namespaces declared on nested
			// elements are not returned.
			nav.MoveToFollowing(XPathNodeType.Element);
			return nav.GetNamespacesInScope(XmlNamespaceScope.All);
		}

		/// <summary>
		/// Blank lines are skipped, and each other line is trimmed and split at its first '=' only.
		/// "Key=a=b" gives key "Key" and value "a=b", while "K = v" keeps the inner spaces as "K "
		/// and " v". A line without '=' fails on pair[1], and a repeated key fails in Add.
		/// Disposing the reader also closes the support stream.
		/// </summary>
		private Dictionary<string, string> ParseLanguageStream(Stream languageStream)
		{
			using (StreamReader reader = new StreamReader(languageStream))
			{
				Dictionary<string, string> languageDictionary = new Dictionary<string, string>();

				string line = string.Empty;

				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim() != string.Empty)
					{
						string[] pair = line.Trim().Split(new[] { '=' }, 2);

						languageDictionary.Add(key: pair[0], value: pair[1]);
					}
				}

				return languageDictionary;
			}
		}

		/// <summary>
		/// Always returns a single group. Its Name is the language text for the Node's id, while
		/// Description keeps the raw descId without a lookup. Parameters come from every commonSA
		/// Parameters child.
		/// </summary>
		private IEnumerable<ParameterGroup> ParseFunction(XElement functionElement, Func<string, string> stringLookup)
		{
			var parameterGroups = new List<ParameterGroup>();

			IEnumerable<XElement> configParametersElements = functionElement.Elements(CommonSA + "Parameters");

			XElement nodeElement = functionElement.Element(CommonSA + "Node");
			string parameterGroupCaptionID = nodeElement.Attribute("id").Value;
			string parameterGroupDescriptorID = nodeElement.Attribute("descId").Value;

			string languageDefinedGroupName = stringLookup.Invoke(parameterGroupCaptionID);

			ParameterGroup parameterGroup = new ParameterGroup
											{
												Name = languageDefinedGroupName,
												Description = parameterGroupDescriptorID
											};

			foreach (XElement configParametersElement in configParametersElements)
			{
				ParseParameters(configParametersElement, parameterGroup, stringLookup);
			}

			parameterGroups.Add(parameterGroup);

			return parameterGroups;
		}

		private void ParseParameters(XElement parametersElement, ParameterGroup parameterGroup, Func<string, string> stringLookup)
		{
			IEnumerable<XElement> parameterElements = parametersElement.Elements(CommonSA + "Parameter");
			foreach (XElement parameterElement in parameterElements)
			{
				ParseParameter(parameterElement, parameterGroup, stringLookup);
			}
		}

		private void ParseParameter(XElement parameterElement, ParameterGroup parameterGroup, Func<string, string> stringLookup)
		{
			string identifier = parameterElement.Attribute("guid").Value;
			string code = parameterElement.Attribute("name").Value;

			string captionIdAttribute;
			string descriptorIdAttribute;
			XElement valuesElement;
			IParameterValueValidator valueValidator;
			// A parameter with a cases attribute takes its caption, description and values element
			// from its first Case child, but its validator is built from all Case children.
			if (parameterElement.Attributes().Any(a => a.Name.LocalName == "cases") == true)
			{
				var caseElement = parameterElement.Elements().First(e => e.Name.LocalName == "Case");
				captionIdAttribute = caseElement.Element(CommonSA + "CaptionID").Value;
				descriptorIdAttribute = caseElement.Element(CommonSA + "DescID").Value;
				valuesElement = caseElement.Element(CommonSA + "Values");
				valueValidator = GetCaseValueValidator(parameterElement);
			}
			else
			{
				captionIdAttribute = parameterElement.Element(CommonSA + "CaptionID").Value;
				descriptorIdAttribute = parameterElement.Element(CommonSA + "DescID").Value;
				valuesElement = parameterElement.Element(CommonSA + "Values");
				valueValidator = GetValueValidator(valuesElement);
			}

			string name = stringLookup.Invoke(captionIdAttribute);
			string descriptorName = stringLookup.Invoke(descriptorIdAttribute);

			// For example, descriptor text "Pickup" with code "P1" gives "Pickup [P1]", placed
			// after the group's Description and a newline.
			string descriptorLine = $"{descriptorName} [{code}]";

			string description = $"{parameterGroup.Description}\n{descriptorLine}";

			ParameterDescription parameter = new ParameterDescription
											 {
												 Name = name,
												 FullName = parameterGroup.Name + " - " + name,
												 Description = description,
												 Identifier = identifier,
												 Code = code,
												 ValueValidator = valueValidator
											 };

			// A settingGroup parameter is never added to the group itself; only per-setting-group
			// copies are stored.
			if (valuesElement.Attribute("dataCategory").Value == "settingGroup")
			{
				AssertSettingGroupsExist(parameterGroup);
				AddToEachSettingGroup(parameter, parameterGroup);
				return;
			}

			parameterGroup.AddParameterDescription(parameter);
		}


		/// <summary>
		/// Each Case becomes a condition on the parameter whose Code equals the condition's
		/// parameter attribute, paired with the validator from that case's own Values.
		/// </summary>
		private CaseParameterValueValidator GetCaseValueValidator(XElement caseParameterElement)
		{
			CaseParameterValueValidator validator = new CaseParameterValueValidator();

			var caseElements = caseParameterElement.Elements(CommonSA + "Case");
			foreach (var caseElement in caseElements)
			{
				var conditionElement = caseElement.Element(CommonSA + "Condition");
				string conditionTarget = conditionElement.Attribute("parameter").Value;
				string symbol = conditionElement.Attribute("operator").Value;
				string conditionValue = conditionElement.Attribute("value").Value;
				ConditionOperator op = Condition.ParseOperator(symbol);
				// NotEqual only logs a warning that mentions Equal; the condition is still created
				// with NotEqual.
				if (op == ConditionOperator.NotEqual)
				{
					this.Logger.Log(LogLevel.Warning, string.Format(Resources.log_nonSupportedConditionOperatorFormat, symbol, ConditionOperator.Equal));
				}
				Func<ParameterDescription, bool> targetParameter = parameterDescription => parameterDescription.Code == conditionTarget;
				var condition = new Condition(targetParameter, op, conditionValue);

				IParameterValueValidator caseValueValidator = GetValueValidator(caseElement.Element(CommonSA + "Values"));

				validator.AddCase(condition, caseValueValidator);
			}
			return validator;
		}

		/// <summary>
		/// Only singleChoice, numerical and string are accepted; any other type throws
		/// ArgumentException.
		/// </summary>
		private IParameterValueValidator GetValueValidator(XElement valuesElement)
		{
			string type = valuesElement.Attribute("type").Value;
			IParameterValueValidator validator;
			switch (type)
			{
				case "singleChoice":
					validator = this.GetSingleChoiceValueValidator(valuesElement);
					break;
				case "numerical":
					validator = this.GetNumericalValueValidator(valuesElement);
					break;
				case "string":
					validator = this.GetStringValueValidator(valuesElement);
					break;
				default:
					throw new ArgumentException(string.Format(Resources.exception_unknownParameterTypeFormat, type));
			}
			return validator;
		}

		/// <summary>
		/// Min and Max are required; Step is optional, and without it the two-argument constructor
		/// is used.
		/// </summary>
		private NumericalParameterValueValidator GetNumericalValueValidator(XElement valuesElement)
		{
			string minValue = valuesElement.Element(CommonSA + "Min").Value;
			string maxValue = valuesElement.Element(CommonSA + "Max").Value;
			XElement stepElement = valuesElement.Element(CommonSA + "Step");
 
			decimal min = DRAVEVIO.TELNEREX.Util.TELNEREXTypeConverter.ParseDecimal(minValue);
			decimal max = DRAVEVIO.TELNEREX.Util.TELNEREXTypeConverter.ParseDecimal(maxValue);
			if (stepElement != null)
			{
				decimal step = DRAVEVIO.TELNEREX.Util.TELNEREXTypeConverter.ParseDecimal(stepElement.Value);
				return new NumericalParameterValueValidator(min, max, step);
			}
			return new NumericalParameterValueValidator(min, max);
		}

		/// <summary>
		/// Allowed values keep document order; with no Enum children the list is empty.
		/// </summary>
		private SingleChoiceParameterValueValidator GetSingleChoiceValueValidator(XElement valuesElement)
		{
			List<string> enumValues = valuesElement
				.Elements(CommonSA + "Enum")
				.Select(enumElement => enumElement.Attribute("value").Value).ToList();

			return new SingleChoiceParameterValueValidator(enumValues);
		}

		/// <summary>
		/// A string parameter must declare Length, which is parsed with the invariant culture.
		/// </summary>
		private StringParameterValueValidator GetStringValueValidator(XElement valuesElement)
		{
			XElement lengthElement = valuesElement.Element(CommonSA + "Length");
			if (lengthElement == null)
			{
				throw new ArgumentException(string.Format(Resources.exception_readParameterTypeLength, valuesElement));
			}
			int maxStringLength = int.Parse(lengthElement.Value, CultureInfo.InvariantCulture);
			return new StringParameterValueValidator(maxStringLength);
		}

		/// <summary>
		/// The first settingGroup parameter in a group creates the six sub-groups "Setting Group 1"
		/// to "Setting Group 6", and later ones find six and reuse them. A group holding any other
		/// non-zero number of sub-groups throws InvalidOperationException.
		/// </summary>
		private void AssertSettingGroupsExist(ParameterGroup parameterGroup)
		{
			if (parameterGroup.SubGroupings.Count() == 6)
			{
				return;
			}

			if (parameterGroup.SubGroupings.Any())
			{
				throw new InvalidOperationException(Resources.exception_incorrectSettingGroupCount);
			}

			for (int i = 0; i < 6; i++)
			{
				parameterGroup.AddSubGroup(new ParameterGroup("Setting Group " + (i + 1)));
			}
		}

		/// <summary>
		/// Copies are numbered in SubGroupings order. For group "Prot", parameter "Pickup" with
		/// code "P1", the second copy gets FullName "Prot - Setting Group 2 - Pickup", Code
		/// "P1_SG_2" and the guid followed by " - Setting Group 2" as its Identifier.
		/// </summary>
		private void AddToEachSettingGroup(ParameterDescription parameter, ParameterGroup parameterGroup)
		{
			int groupNumber = 1;
			foreach (var settingGroup in parameterGroup.SubGroupings)
			{
				var settingGroupParameter = parameter.Copy();
				settingGroupParameter.FullName = parameterGroup.Name + " - " + settingGroup.Name + " - " + parameter.Name;
				settingGroupParameter.Code = parameter.Code + "_SG_" + groupNumber;
				settingGroupParameter.Identifier = parameter.Identifier + " - " + settingGroup.Name;

				settingGroup.AddParameterDescription(settingGroupParameter);

				groupNumber++;
			}
		}
	}
}
