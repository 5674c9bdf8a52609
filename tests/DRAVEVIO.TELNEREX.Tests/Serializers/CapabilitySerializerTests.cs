/*
 * Reads capability files through CapabilityFileReader in three formats: CNF text, the XML
 * capability format, and an application-design XML that needs a language text file as its support
 * file. Each fixture is written to disk with SerializerPlugins.Write, and the returned path goes
 * to the reader. TestLogger collects the warnings the plug-ins log. The tests check the parameter
 * tree each format yields, its parent links, the messages for malformed input and the list of
 * supported formats.
 */
using System;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Serializers
{
    /// <summary>
    /// Capability files read as the program does: CapabilityFileReader over the serializer
    /// manager that finds the SerializerLibrary plug-in.
    /// </summary>
    public class CapabilitySerializerTests
    {
        /// <summary>
        /// Only FEATURE_SECTION commands are expected as parameters. The repeated VOL is dropped,
        /// MOD inside the CASE block is kept, IGN under SWITCH_SECTION is ignored, and the
        /// multi-line block comment before CODE: FRQ is skipped.
        /// </summary>
        private const string Cnf = @"/* Demo capability file in CNF format */
HEADER_SECTION
NAME: ""Demo drive""
FEATURE_SECTION
COMMAND
CODE: VOL
EXPLANATION: ""Volume""
COMMAND
/* a block comment
   spanning two lines
*/ CODE: FRQ
EXPLANATION: ""Frequency: stage 1""
CASE 1
COMMAND
CODE: MOD
EXPLANATION: ""Mode""
END_CASE
COMMAND
CODE: VOL
EXPLANATION: ""Volume again""
SWITCH_SECTION
COMMAND
CODE: IGN
EXPLANATION: ""Ignored""
";

        /// <summary>
        /// ROOT1 has no Code or FullName, so its code falls back to the identifier and its full
        /// name to Name, while VOL sets both explicitly. Groups nest two deep to test parent links.
        /// </summary>
        private const string CustomXml = @"<CapabilityDescription>
  <Parameter><Identifier>ROOT1</Identifier><Name>Root parameter</Name></Parameter>
  <ParameterGroup name='Motor'>
    <Parameter><Identifier>VOL</Identifier><Code>V</Code><Name>Volume</Name><FullName>Motor - Volume</FullName><Description>Output volume</Description></Parameter>
    <Parameter><Identifier>FRQ</Identifier><Name>Frequency</Name></Parameter>
    <ParameterGroup name='Nested'><Parameter><Identifier>NESTED.X</Identifier></Parameter></ParameterGroup>
  </ParameterGroup>
</CapabilityDescription>";

        /// <summary>
        /// Captions and descriptions for the application design, as key=value lines; the blank line
        /// is skipped. DESC_LABEL's value keeps its own "=", so the split happens at the first one.
        /// DESC_PROT and DESC_MEAS are absent, so those keys appear unresolved in descriptions.
        /// </summary>
        private const string Language = @"CAP_PROT=Overcurrent protection
CAP_OP=Operation
DESC_OP=Operation Off / On
CAP_STR=Start value
DESC_STR=Pickup value
CAP_MODE=Mode
DESC_MODE=Mode of operation

CAP_MEAS=Measurement
CAP_LABEL=Label
DESC_LABEL=Free text label = name
";

        /// <summary>
        /// LENGTH is a placeholder that each test replaces with a length element or with nothing.
        /// Str is a setting-group parameter, Mode has two cases keyed on Operation, the Note object
        /// has no node, and the blocks are listed TRIP before AND.
        /// </summary>
        private const string AppDesign = @"<SCL xmlns='http://www.iec.ch/61850/2003/SCL' xmlns:commonSA='urn:example:commonSA' xmlns:tACT='urn:example:tACT'>
 <IED name='IED1'>
  <Private type='DRAVEVIO_PCMObjectTypeName'>DEMO_IED_TYPE</Private>
  <Private type='DRAVEVIO_CommonSA_FBDescription'><commonSA:SAObjects>
   <commonSA:Object type='Function'><commonSA:Node id='CAP_PROT' descId='DESC_PROT' name='PROT'/><commonSA:Parameters>
    <commonSA:Parameter guid='G-OP' name='Operation'><commonSA:CaptionID>CAP_OP</commonSA:CaptionID><commonSA:DescID>DESC_OP</commonSA:DescID>
     <commonSA:Values type='singleChoice' dataCategory='setting'><commonSA:Enum value='Off'/><commonSA:Enum value='On'/></commonSA:Values></commonSA:Parameter>
    <commonSA:Parameter guid='G-STR' name='Str'><commonSA:CaptionID>CAP_STR</commonSA:CaptionID><commonSA:DescID>DESC_STR</commonSA:DescID>
     <commonSA:Values type='numerical' dataCategory='settingGroup'><commonSA:Min>0.05</commonSA:Min><commonSA:Max>2.00</commonSA:Max><commonSA:Step>0.01</commonSA:Step></commonSA:Values></commonSA:Parameter>
    <commonSA:Parameter guid='G-MODE' name='Mode' cases='2'>
     <commonSA:Case><commonSA:CaptionID>CAP_MODE</commonSA:CaptionID><commonSA:DescID>DESC_MODE</commonSA:DescID><commonSA:Condition parameter='Operation' operator='==' value='On'/>
      <commonSA:Values type='numerical' dataCategory='setting'><commonSA:Min>1</commonSA:Min><commonSA:Max>10</commonSA:Max></commonSA:Values></commonSA:Case>
     <commonSA:Case><commonSA:CaptionID>CAP_MODE</commonSA:CaptionID><commonSA:DescID>DESC_MODE</commonSA:DescID><commonSA:Condition parameter='Operation' operator='!=' value='On'/>
      <commonSA:Values type='string' dataCategory='setting'>LENGTH</commonSA:Values></commonSA:Case></commonSA:Parameter>
   </commonSA:Parameters></commonSA:Object>
   <commonSA:Object type='Function'><commonSA:Node id='CAP_MEAS' descId='DESC_MEAS' name='MEAS'/><commonSA:Parameters>
    <commonSA:Parameter guid='G-NAME' name='Label'><commonSA:CaptionID>CAP_LABEL</commonSA:CaptionID><commonSA:DescID>DESC_LABEL</commonSA:DescID>
     <commonSA:Values type='string' dataCategory='setting'><commonSA:Length>16</commonSA:Length></commonSA:Values></commonSA:Parameter>
   </commonSA:Parameters></commonSA:Object>
   <commonSA:Object type='Note'/>
  </commonSA:SAObjects></Private>
  <Private type='tACT'>
   <tACT:FB guid='FB-2' Name='TRIP' Max='2'><tACT:IN guid='FB-2-I1' Name='BLOCK' Pin='1' Type='BOOLEAN'/><tACT:OUT guid='FB-2-O1' Name='TRIP' Pin='2' Type='BOOLEAN'/></tACT:FB>
   <tACT:FB guid='FB-1' Name='AND' Max='10'><tACT:IN guid='FB-1-I1' Name='IN1' Pin='1' Type='BOOLEAN'/><tACT:IN guid='FB-1-I2' Name='IN2' Pin='2' Type='BOOLEAN'/><tACT:OUT guid='FB-1-O1' Name='OUT' Pin='3' Type='BOOLEAN'/></tACT:FB>
  </Private>
 </IED>
</SCL>";

        /// <summary>
        /// This format has the same extension as the XML capability format, so only the format name
        /// tells the two apart.
        /// </summary>
        private static readonly FileStreamFormat AppDesignFormat = new FileStreamFormat { FileExtension = "xml", FileFormatName = "Application Design file" };

        private readonly TestLogger _logger = new TestLogger();
        private readonly CapabilityFileReader _reader;

        public CapabilitySerializerTests()
        {
            _reader = new CapabilityFileReader(new PluginCapabilitySerializerManager(SerializerPlugins.Folder, _logger));
        }

        private CapabilityDescription Read(string extension, string formatName, string text)
        {
            // No support files are passed for the single-file formats.
            return _reader.Read(new FileStreamFormat { FileExtension = extension, FileFormatName = formatName }, SerializerPlugins.Write("capability." + extension, text), new string[0]);
        }

        private PCMCapabilityDescription ReadAppDesign(string length)
        {
            // The language file is passed as the one support file this format asks for.
            var xml = SerializerPlugins.Write("appdesign.xml", AppDesign.Replace("LENGTH", length));
            return (PCMCapabilityDescription)_reader.Read(AppDesignFormat, xml, new[] { SerializerPlugins.Write("appdesign_lang.txt", Language) });
        }

        [Fact]
        public void CnfFeatureSectionCommandsBecomeParametersOfTheRootGroup()
        {
            var capability = Read("cnf", "CNF file", Cnf);

            var parameters = capability.GetAllParameters().ToList();
            Assert.Equal(new[] { "VOL", "FRQ", "MOD" }, parameters.Select(p => p.Identifier));
            Assert.Equal(new[] { "Volume", "Frequency: stage 1", "Mode" }, parameters.Select(p => p.FullName));
            // A CNF description is the explanation followed by the code in parentheses.
            Assert.Equal("Frequency: stage 1 (FRQ)", parameters[1].Description);
            // The migration report reads Parent.Name.
            Assert.All(parameters, p => Assert.Equal("", p.Parent.Name));
        }

        [Fact]
        public void CnfRejectsTextBeforeAnInlineComment()
        {
            var e = Assert.Throws<NotSupportedException>(() => Read("cnf", "CNF file", "FEATURE_SECTION\nCOMMAND\nCODE: X /* c */\n"));
            Assert.Equal("In-line comments are not supported, but comment has text before it: CODE: X /* c */", e.Message);
        }

        [Fact]
        public void TelnerexCapabilityXmlGivesRootParametersAndGroups()
        {
            // Upper-case "XML" here and lower-case "xml" in the next test pick the same
            // serializer, so the extension match ignores case.
            var capability = Read("XML", "TELNEREX capability file", CustomXml);

            var root = capability.Parameters.ParameterDescriptions.Single();
            Assert.Equal(new[] { "ROOT1", "ROOT1", "Root parameter" }, new[] { root.Identifier, root.Code, root.FullName });
            var motor = capability.Parameters.SubGroupings.Single();
            Assert.Same(capability.Parameters, motor.Parent);
            Assert.Equal(new[] { "V", "FRQ" }, motor.ParameterDescriptions.Select(p => p.Code));
            Assert.Equal(new[] { "Motor - Volume", "Frequency" }, motor.ParameterDescriptions.Select(p => p.FullName));
            Assert.All(motor.ParameterDescriptions, p => Assert.Same(motor, p.Parent));
            var nested = motor.SubGroupings.Single();
            Assert.Same(motor, nested.Parent);
            Assert.Equal("NESTED.X", nested.ParameterDescriptions.Single().Identifier);
        }

        [Fact]
        public void TelnerexCapabilityXmlWrittenReadsBackWithRootParametersAndNestedGroups()
        {
            var capability = Read("xml", "TELNEREX capability file", CustomXml);
            var serializer = new PluginCapabilitySerializerManager(SerializerPlugins.Folder, _logger).GetSerializer(new FileStreamFormat { FileExtension = "xml", FileFormatName = "TELNEREX capability file" });
            var stream = new MemoryStream();

            // Writing the capability and reading it back must keep the parameters in the order
            // ROOT1, VOL, FRQ, NESTED.X and keep the nested group's name.
            serializer.Serialize(capability, stream, null);
            var again = serializer.DeSerialize(new MemoryStream(stream.ToArray()), null);

            Assert.Equal(new[] { "ROOT1", "VOL", "FRQ", "NESTED.X" }, again.GetAllParameters().Select(p => p.Identifier));
            Assert.Equal("Nested", again.Parameters.SubGroupings.Single().SubGroupings.Single().Name);
        }

        [Fact]
        public void ApplicationDesignGivesFunctionGroupsSettingGroupsCasesAndFunctionBlocks()
        {
            var capability = ReadAppDesign("<commonSA:Length>8</commonSA:Length>");

            Assert.Equal("DEMO_IED_TYPE", capability.PCMObjectTypeName);
            // Group names come from caption keys looked up in the language file, and the Note
            // object yields no group.
            Assert.Equal(new[] { "Overcurrent protection", "Measurement" }, capability.Parameters.SubGroupings.Select(g => g.Name));
            var protection = capability.Parameters.SubGroupings[0];
            var operation = protection.ParameterDescriptions[0];
            var mode = protection.ParameterDescriptions[1];
            // Parameters are identified by guid. Str is missing here because a setting-group
            // parameter goes into the sub groups instead.
            Assert.Equal(new[] { "G-OP", "G-MODE" }, protection.ParameterDescriptions.Select(p => p.Identifier));
            Assert.Equal("Overcurrent protection - Mode", mode.FullName);
            // The description is the group's description key (unresolved, so kept as it is), a
            // newline, the parameter's description, and its name in brackets.
            Assert.Equal("DESC_PROT\nMode of operation [Mode]", mode.Description);
            Assert.Equal("DESC_MEAS\nFree text label = name [Label]", capability.Parameters.SubGroupings[1].ParameterDescriptions.Single().Description);

            // A setting-group parameter goes, copied, into six setting groups only.
            Assert.Equal(6, protection.SubGroupings.Count);
            // Index 1 is the second setting group, so the copy's identifier, code and full name
            // all carry the number 2. Its parent chain runs from the setting group to the
            // protection group.
            var start = protection.SubGroupings[1].ParameterDescriptions.Single();
            Assert.Equal(new[] { "G-STR - Setting Group 2", "Str_SG_2", "Overcurrent protection - Setting Group 2 - Start value" }, new[] { start.Identifier, start.Code, start.FullName });
            Assert.Same(protection, start.Parent.Parent);

            // The "!=" case is logged as a warning and still applies.
            Assert.Equal("Logical conditional operator not supported: !=. Using default operator: Equal.", _logger.Messages.Single(m => m.StartsWith("Logical")));
            // Checks Mode against a chosen Operation value. With On the numeric case applies, so 5
            // passes and 11 is above the maximum of 10. With Off the string case of length 8
            // applies, so the eight-character "8 chars." passes and the nine-character "nine char"
            // fails.
            Func<string, string, bool> valid = (op, value) => mode.ValueValidator.Validate(value, new[] { Tuple.Create(operation, (object)op) }) == null;
            Assert.True(valid("On", "5"));
            Assert.False(valid("On", "11"));
            Assert.True(valid("Off", "8 chars."));
            Assert.False(valid("Off", "nine char"));

            // The function blocks come out with AND first, although the file lists TRIP first.
            Assert.Equal(new[] { "AND", "TRIP" }, capability.FunctionBlocks.Select(b => b.Name));
            var and = capability.FunctionBlocks.First();
            Assert.Equal(new[] { "IN1", "IN2" }, and.Inputs.Select(i => i.Name));
            // Pins keep the file's numbers, so AND's output is pin 3, after inputs 1 and 2.
            Assert.Equal(3, and.Outputs.Single().Pin);
        }

        [Fact]
        public void ApplicationDesignStringWithoutLengthNamesItsValues()
        {
            // An empty LENGTH leaves the string type without a length. The error message quotes
            // the Values element, so the parameter can be found.
            var e = Assert.Throws<ArgumentException>(() => ReadAppDesign(""));
            Assert.StartsWith("Could not read parameter type length: <commonSA:Values type=\"string\"", e.Message);
        }

        [Fact]
        public void ListsCapabilityFormatsAndTheirSupportFiles()
        {
            Assert.Equal(new[] { "cnf CNF file", "xml Application Design file", "xml TELNEREX capability file" },
                _reader.SupportedFileStreamFormats.Select(f => f.FileExtension + " " + f.FileFormatName).OrderBy(f => f));
            // The application design format asks for a single txt support file, the language file.
            Assert.Equal("txt", _reader.GetRequiredSupportFileFormats(AppDesignFormat).Single().FileExtension);
            // A known format name with an unknown extension is still rejected, so the extension
            // counts when the serializer is chosen.
            Assert.Throws<NotSupportedException>(() => Read("abc", "CNF file", Cnf));
        }
    }
}
