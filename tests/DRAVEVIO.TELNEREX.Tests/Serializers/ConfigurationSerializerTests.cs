/*
 * Tests of reading CSV and RDB configuration files against a fixed list of device parameter
 * identifiers. Read writes the text to disk, picks the serializer by the file's extension, and
 * returns identifier=value pairs in the order the file gives them. AreDifferent asks the RDB
 * serializer whether the NEW values differ from the PRESENT ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Serializers
{
    /// <summary>
    /// Configuration files read by the serializer the plug-in manager picks by file extension, as
    /// ConfigurationFileReader does.
    /// </summary>
    public class ConfigurationSerializerTests
    {
        /// <summary>
        /// PRESENT.UNKNOWN is not a device parameter and is expected to be left out without an
        /// error, unlike an unknown CSV identifier, which throws.
        /// </summary>
        private const string Rdb = "[Module1]\nPRESENT.VOL = 75.\nNEW.VOL = 80\nPRESENT.FRQ = 50.0\nNEW.FRQ = 50\nPRESENT.UNKNOWN = 1\n";

        /// <summary>
        /// Two modules make each identifier carry a module prefix. "75." is expected back as "75",
        /// while Module2's "1.5." stays as written.
        /// </summary>
        private const string RdbModules = "[Module1]\nPRESENT.VOL = 75.\nNEW.VOL = 75.0\n[Module2]\nPRESENT.VOL = 1.5.\nNEW.VOL = 1.5.\n";

        /// <summary>
        /// The list includes the module-prefixed identifiers that the two-module RDB text yields.
        /// </summary>
        private static readonly List<ParameterDescription> DeviceParameters = new[] { "VOL", "FRQ", "MOD", "Module1_VOL", "Module2_VOL" }
            .Select(id => new ParameterDescription { Identifier = id }).ToList();

        private readonly PluginConfigurationSerializerManager _manager = new PluginConfigurationSerializerManager(SerializerPlugins.Folder, new TestLogger());

        private IEnumerable<string> Read(string fileName, string text, RdbValueType valueType = RdbValueType.PresentConfiguration)
        {
            var path = SerializerPlugins.Write(fileName, text);
            // The extension is taken without its dot and in the file's own case, so config.RDB and
            // config.rdb both reach the RDB serializer.
            var serializer = _manager.GetSerializer(new FileStreamFormat { FileExtension = Path.GetExtension(path).Substring(1) });
            using (var stream = File.OpenRead(path))
            {
                var configuration = serializer.DeSerialize(stream, DeviceParameters, new RdbSerializationParameter { RdbValueType = valueType });
                return configuration.ParameterConfiguration.Parameters.Select(p => p.ParameterDescription.Identifier + "=" + p.Value).ToList();
            }
        }

        private bool AreDifferent(string text)
        {
            var serializer = (IRdbSerializer)_manager.GetSerializer(new FileStreamFormat { FileExtension = "rdb" });
            return serializer.AreNewAndPresentValuesDifferent(SerializerPlugins.Write("different.rdb", text), DeviceParameters);
        }

        [Fact]
        public void CsvLinesGiveValuesOfTheDeviceParameters()
        {
            // Fields are separated by semicolons. A third field is ignored, and a blank line adds
            // nothing.
            Assert.Equal(new[] { "VOL=75", "FRQ=50.5" }, Read("config.csv", "VOL;75\nFRQ;50.5;ignored third field\n"));
            Assert.Equal(new[] { "VOL=75" }, Read("blank.csv", "VOL;75\n\n"));
        }

        [Fact]
        public void CsvRejectsAnIdentifierTheCapabilityLacks()
        {
            var e = Assert.Throws<InvalidOperationException>(() => Read("unknown.csv", "VOL;1\nXXX;1\n"));
            Assert.Equal("Configuration file contains a reference to a parameter identifier which could not be found in capability file: XXX.", e.Message);
        }

        [Fact]
        public void RdbGivesPresentOrNewValuesPrefixedByModuleWhenThereAreSeveral()
        {
            Assert.Equal(new[] { "VOL=75", "FRQ=50.0" }, Read("config.RDB", Rdb));
            Assert.Equal(new[] { "VOL=80", "FRQ=50" }, Read("config.rdb", Rdb, RdbValueType.NewConfiguration));
            Assert.Equal(new[] { "Module1_VOL=75", "Module2_VOL=1.5." }, Read("modules.rdb", RdbModules));
        }

        [Fact]
        public void RdbTellsWhetherNewValuesDiffer()
        {
            // 80 against 75. counts as different. In the module text, 75. against 75.0 and 1.5.
            // against 1.5. count as equal.
            Assert.True(AreDifferent(Rdb));
            Assert.False(AreDifferent(RdbModules));
            // Values may contain "=", so the split happens at the first one, and speed=fast
            // differs from speed=slow.
            Assert.True(AreDifferent("PRESENT.MOD = speed=fast\nNEW.MOD = speed=slow\n"));
            // A PRESENT line without a matching NEW line makes the comparison fail, with a message
            // that names the parameter.
            Assert.Equal("No new value specified: VOL.", Assert.ThrowsAny<Exception>(() => AreDifferent("PRESENT.VOL = 1\n")).Message);
        }

        [Fact]
        public void ListsConfigurationFormatsAndRejectsOthers()
        {
            var reader = new ConfigurationFileReader(_manager);
            Assert.Equal(new[] { "csv CSV file", "rdb RDB file" }, reader.SupportedFileStreamFormats.Select(f => f.FileExtension + " " + f.FileFormatName).OrderBy(f => f));
            // Only csv and rdb are supported, so a .txt file is rejected even though its content
            // is valid CSV.
            var e = Assert.Throws<NotSupportedException>(() => reader.ReadConfiguration(SerializerPlugins.Write("config.txt", "VOL;1\n"), null, null));
            Assert.Equal("Unsupported file extension .txt", e.Message);
        }
    }
}
