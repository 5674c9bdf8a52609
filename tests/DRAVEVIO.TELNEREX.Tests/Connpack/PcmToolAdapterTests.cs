/*
 * Drives the tool adapter through a retrofit migration against a stubbed host. Selecting a mapping
 * package creates the new IED under the bay, and order codes are then checked and pre-configured.
 * The commit writes the evaluated parameters, function blocks and signal connections into the
 * host's service tools, and collects warnings for what it cannot apply. Further tests cover a
 * commit cancelled from a progress callback, a missing ACT tool, and whether closing the wizard
 * removes the new IED after a finished commit or a failed migration. The constructor seeds one
 * evaluation context that every test starts from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAVEVIO.PCM.Stub;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.CommitConfiguration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.MigrateConfiguration;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.RetrofitConnpack;
using DRAVEVIO.TELNEREX.Tests.MigrationTool;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    public class PcmToolAdapterTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the host, adapter, package and context are
        /// fresh every time.
        /// </summary>
        private readonly Host _host = new Host();
        private readonly PcmToolAdapter _adapter;
        private readonly ConfigurationMapping _package = new ConfigurationMapping { NewDevice = Host.Device() };
        /// <summary>
        /// The first test expects the new IED to end up with this order code.
        /// </summary>
        private readonly WizardContext _context = new WizardContext { OrderCode = new OrderCode("HB1234"), EvaluationContext = new EvaluationContext(false, null, null) };
        /// <summary>
        /// Both descriptions have GUID ids, so replacement ids can be mapped for them; PHLPTOC is
        /// the source of every seeded connection and TRPPTRC one of its targets.
        /// </summary>
        private readonly FunctionBlockDescription _overcurrent = new FunctionBlockDescription { Id = Guid.NewGuid().ToString(), Name = "PHLPTOC" };
        private readonly FunctionBlockDescription _trip = new FunctionBlockDescription { Id = Guid.NewGuid().ToString(), Name = "TRPPTRC" };

        public PcmToolAdapterTests()
        {
            _adapter = new PcmToolAdapter(_host.Bay, _host.Retrofit("Feeder 1"), new NsoManagerPluginRegistry(Host.PluginFolder(), new PCMLogger()), new PCMLogger());
            var evaluation = _context.EvaluationContext;
            // Only Op carries a value, which the first test expects to find in the
            // parameter-setting tool; Str is given none.
            evaluation.OutputParameters[new MappingObject(null, null)] = new ConfigurationParameter { ParameterDescription = new ParameterDescription { Identifier = "Op", FullName = "PHLPTOC1 - Operation" }, Value = "1" };
            evaluation.OutputParameters[new MappingObject(null, null)] = new ConfigurationParameter { ParameterDescription = new ParameterDescription { Identifier = "Str", FullName = "PHLPTOC1 - Start value" } };
            // _overcurrent appears twice with instance 1, and the first test expects a warning
            // containing "(PHLPTOC 1)". LEGACY, whose id is not a GUID, is expected to produce a
            // "type description not found" warning.
            foreach (var block in new[] { _overcurrent, _overcurrent, _trip, new FunctionBlockDescription { Id = "no id", Name = "LEGACY" } })
            {
                evaluation.FunctionBlockInstantiations[new MappingObject(null, null)] = new FunctionBlockInstantiation { FunctionBlockDescription = block, InstanceNumber = 1 };
            }
            // Both connections run from PHLPTOC instance 1's OPERATE output. The one to TRPPTRC is
            // expected in the ACT tool, and the one to CBXCBR, a block never instantiated, in a
            // warning.
            foreach (var target in new[] { _trip, new FunctionBlockDescription { Id = Guid.NewGuid().ToString(), Name = "CBXCBR" } })
            {
                evaluation.FunctionBlockConnections[new MappingObject(null, null)] = new FunctionBlockConnection
                    {
                        SourceBlock = _overcurrent, SourceBlockInstanceNumber = 1, SourceSignal = new Output { Id = "OPERATE", Name = "OPERATE" },
                        TargetBlock = target, TargetBlockInstanceNumber = 1, TargetSignal = new Input { Id = "OPERATE", Name = "OPERATE" },
                        ConnectionStatus = ConnectionStatus.Added
                    };
            }
        }

        /// <summary>
        /// Finds the REF615 node under the bay; Single throws if the IED is missing or was created
        /// twice.
        /// </summary>
        private PCMNavigatorStructureObject NewIed
        {
            get { return (PCMNavigatorStructureObject)_host.Bay.GetAllNodesOnObject().Single(n => n.PCMObjectType.Name == "REF615"); }
        }

        [Fact]
        public void TheSelectedPackagesIedIsCreatedPreConfiguredAndGivenTheMigratedConfiguration()
        {
            var newId = Guid.NewGuid();
            // The trip block's id maps to newId, so the committed block and the connection target
            // must carry newId, not the old id.
            _host.IedType.ReplacementIds[Guid.Parse(_trip.Id)] = newId;

            _adapter.OnMappingPackageSelected(_package);
            // Selecting the same package a second time must still leave a single IED, which
            // NewIed's Single checks below.
            _adapter.OnMappingPackageSelected(_package);
            // "HB12" is expected to be invalid and "HB1234" valid.
            var valid = new[] { "HB12", "HB1234" }.Select(code => _adapter.IsValid(code, _package.NewDevice)).ToList();
            // This step gets its own recorder, so the progress checked below holds only the
            // commit's updates.
            _adapter.BeforeMigrationExecuting(_context, new ProgressRecorder());
            var progress = new ProgressRecorder();
            _adapter.CommitMigratedConfiguration(_context, progress);

            var ied = NewIed;
            Assert.Equal("Feeder 1", ied.Caption);
            Assert.Equal(new[] { false, true }, valid);
            Assert.Equal("HB1234", ied.OrderCode);
            Assert.Equal("1", ((ParameterSettingTool)_host.Kernel.GetServiceTool("ParameterSetting")).GetParameterValue(ied, "Op"));
            var act = (ActTool)_host.Kernel.GetServiceTool("ACT");
            Assert.True(act.HasFunctionBlock(ied, newId, 1));
            Assert.Equal(new[] { _overcurrent.Id + "/1/OPERATE -> " + newId + "/1/OPERATE" }, act.GetConnections(ied));
            // Flattening the groups gives one name per enabled instance; the duplicated PHLPTOC
            // appears only once.
            Assert.Equal(new[] { "PHLPTOC1", "TRPPTRC1" }, _adapter.GetEnabledFunctions().SelectMany(g => g));
            // Distinct is needed because a phase can report several steps with the same text.
            Assert.Equal(new[] { "Processing parameters...", "Processing function blocks...", "Committing changes to function blocks..." }, progress.Updates.Select(u => u.Item2).Distinct());
            Assert.Collection(_context.EvaluationContext.Warnings.Select(w => w.Message),
                w => Assert.StartsWith("Parameter value is invalid", w),
                w => Assert.Contains("(PHLPTOC 1)", w),
                w => Assert.Equal("Function block type description not found for old function block. Description=LEGACY", w),
                w => Assert.Contains("Instance='1', Description='CBXCBR'", w));
            Assert.Equal("5.0", _adapter.GetDependencyVersionInfo().Values.Single());

            // Stopping with false removes the new IED, so a single node captioned "Feeder 1" is
            // left under the bay.
            _adapter.OnWizardStopping(false, _context);
            Assert.Equal(new[] { "Feeder 1" }, _host.Bay.GetAllNodesOnObject().Select(n => n.Caption));
        }

        [Fact]
        public void ACancelledCommitStopsBeforeTheNextChange()
        {
            _adapter.OnMappingPackageSelected(_package);
            // The first progress update cancels the commit, so no parameter may be written.
            var progress = new ProgressRecorder { OnUpdate = _adapter.CancelCommit };

            _adapter.CommitMigratedConfiguration(_context, progress);

            Assert.True(_adapter.IsCommitCanceled);
            Assert.Null(((ParameterSettingTool)_host.Kernel.GetServiceTool("ParameterSetting")).GetParameterValue(NewIed, "Op"));
            // With true the stop leaves the new IED in place, even after a cancelled commit.
            _adapter.OnWizardStopping(true, _context);
            Assert.NotNull(NewIed);
        }

        [Fact]
        public void WithoutTheActToolTheSignalConnectionsAreReportedAsNotUpdated()
        {
            _adapter.OnMappingPackageSelected(_package);
            // The ACT tool is removed after selection, so the IED exists but the commit cannot
            // write connections. It must report them by instance and signal name in its last
            // warning and enable no functions.
            _host.Kernel.ServiceTools.Remove("ACT");

            _adapter.CommitMigratedConfiguration(_context, new ProgressRecorder());

            var warning = _context.EvaluationContext.Warnings.Last().Message;
            Assert.StartsWith("The ACT tool was not found.", warning);
            Assert.Contains("PHLPTOC1.OPERATE -> CBXCBR1.OPERATE", warning);
            Assert.Empty(_adapter.GetEnabledFunctions());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CancelOnTheCommitStepRemovesTheNewIedOnlyUntilTheCommitHasFinished(bool committed)
        {
            _context.ToolAdapter = _adapter;
            _context.Logger = new PCMLogger();
            var controller = new WizardController(_context, new List<IWizardPart> { new CommitConfigurationPart() });
            _adapter.OnMappingPackageSelected(_package);

            // The commit runs as the part's worker runs it, and the success is set as AfterCommit
            // sets it after its WPF message list.
            controller.MoveTo(0);
            if (committed)
            {
                _adapter.CommitMigratedConfiguration(_context, new ProgressRecorder());
                _context.Success = true;
            }
            // Closing runs the wizard's cancel; the REF615 node must survive only when the commit
            // ran and Success was set.
            Host.Window(controller).CloseCommand.Execute(null);

            Assert.Equal(committed, _host.Bay.GetAllNodesOnObject().Any(n => n.PCMObjectType.Name == "REF615"));
        }

        [Fact]
        public void AfterAFailingMigrationTheWizardCanBeCancelledAndRemovesTheNewIed()
        {
            _context.ToolAdapter = _adapter;
            _context.Logger = new TestLogger();
            _context.ConfigurationMapping = _package;
            var part = new MigrateConfigurationPart();
            var controller = new WizardController(_context, new List<IWizardPart> { part });
            _adapter.OnMappingPackageSelected(_package);

            // Cancel is disabled as the part's entry leaves it; the migration fails, the package
            // having no evaluation strategy, and the message box after the log needs a display.
            controller.MoveTo(0);
            typeof(WizardPartBase).GetProperty("CanClickCancel").SetValue(part, false);
            Assert.Throws<TargetInvocationException>(() => part.ExecuteMigration());
            var window = Host.Window(controller);
            // Close must still be executable although CanClickCancel was set false.
            Assert.True(window.CloseCommand.CanExecute(null));
            window.CloseCommand.Execute(null);

            Assert.Equal(new[] { "Feeder 1" }, _host.Bay.GetAllNodesOnObject().Select(n => n.Caption));
        }
    }
}
