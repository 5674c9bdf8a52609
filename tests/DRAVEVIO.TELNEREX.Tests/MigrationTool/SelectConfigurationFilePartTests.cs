/*
 * Tests the wizard part that chooses the old configuration file and reads it through a serializer
 * plug-in from the test build's Plugins folder. The old device knows one parameter, P1, and the
 * controller is moved twice so that the part under test is current. One test reads an RDB file and
 * expects the wizard to move on. The other offers a file that no plug-in reads and expects a
 * logged error while the wizard stays on the part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectConfigurationFile;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class SelectConfigurationFilePartTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly TestLogger _logger = new TestLogger();
        private readonly WizardContext _context;
        private readonly SelectConfigurationFilePart _part = new SelectConfigurationFilePart();
        private readonly TestPart _next;
        private readonly WizardController _controller;

        /// <summary>
        /// The plug-in folder is the test build's, holding the SerializerLibrary.
        /// </summary>
        public SelectConfigurationFilePartTests()
        {
            Directory.CreateDirectory(_folder);
            var capability = new CapabilityDescription();
            var group = new ParameterGroup("Settings");
            capability.Parameters.AddSubGroup(group);
            group.AddParameterDescription(new ParameterDescription { Identifier = "P1", Code = "P1", Name = "P1", FullName = "Settings - P1" });
            _context = new WizardContext
            {
                ApplicationPath = new PathProvider { PluginDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins") },
                ConfigurationMapping = new ConfigurationMapping { OldDevice = new Device { CapabilityDescription = capability } },
                Logger = _logger
            };
            var log = new List<string>();
            _next = new TestPart("next", log);
            _controller = new WizardController(_context, new List<IWizardPart> { new TestPart("previous", log), _part, _next });
            _controller.ShowNextPart();
            _controller.ShowNextPart();
        }

        /// <summary>
        /// Deletes the per-test folder together with the configuration files written into it.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void TheChosenRdbFileIsReadByItsPlugInWithPresentValuesAndTheWizardMovesOn()
        {
            var path = Path.Combine(_folder, "old.RDB");
            _part.ConfigurationFileName = path;
            // The file does not exist yet, so Next stays disabled.
            Assert.False(_part.CanClickNext);
            // Both PRESENT and NEW give P1 the value 7, so the value alone cannot show which
            // section was read; RdbValueType does.
            File.WriteAllText(path, "[Module1]\nPRESENT.P1 = 7\nNEW.P1 = 7\n");
            // Setting the same path again after the file exists re-checks it and enables Next.
            _part.ConfigurationFileName = path;
            Assert.True(_part.CanClickNext);

            _part.OnNextClick();

            Assert.Equal("7", _context.OldDeviceConfiguration.ParameterConfiguration.Parameters.Single().Value);
            Assert.Equal(RdbValueType.PresentConfiguration, _context.SerializationParameter.RdbValueType);
            Assert.Equal(path, _context.ConfigurationFileName);
            Assert.Same(_next, _controller.CurrentPart);
        }

        [Fact]
        public void AFileNoPlugInReadsIsReportedAndKeepsTheStep()
        {
            var path = Path.Combine(_folder, "old.txt");
            File.WriteAllText(path, "7");
            _part.ConfigurationFileName = path;

            // The message box shown after the log needs a display, which the tests lack.
            Assert.Throws<TypeInitializationException>(() => _part.OnNextClick());

            Assert.Equal(Resources.message_errorWhileLoadingConfiguration, _logger.Messages.Last());
            // Nothing was loaded, so the old configuration stays unset and the wizard stays on
            // this part.
            Assert.Null(_context.OldDeviceConfiguration);
            Assert.Same(_part, _controller.CurrentPart);
        }
    }
}
