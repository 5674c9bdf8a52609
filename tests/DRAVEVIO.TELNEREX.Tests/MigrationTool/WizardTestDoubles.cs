/*
 * Test doubles for the migration wizard. TestPart writes each hook it receives into a list that
 * every part in a test shares, so one list shows the order in which the controller enters and
 * leaves parts. TestToolAdapter and PathProvider stand in for the tool adapter and the folder
 * provider, with fixed or settable values. WizardControllerMoves calls non-public controller and
 * part methods by reflection, so a test can place the wizard on a part and run its migration
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DRAVEVIO.TELNEREX.MigrationTool;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.MigrateConfiguration;
using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    /// <summary>
    /// A plain wizard part recording its hooks into a shared log; entry hooks can navigate.
    /// </summary>
    public class TestPart : IWizardPart
    {
        private readonly string _name;
        private readonly List<string> _log;

        /// <summary>
        /// Sharing one log between parts is what lets a test check order across parts. Both step
        /// flags start true, and counted defaults to true, so a part counts toward the step total
        /// unless the caller passes false.
        /// </summary>
        public TestPart(string name, List<string> log, bool counted = true)
        {
            _name = name;
            _log = log;
            IsIncludedInStepCount = counted;
            IsFirstStep = true;
            IsLastStep = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public WizardContext WizardContext { get; set; }
        public WizardController WizardController { get; set; }
        public bool CanClickNext { get; set; }
        public bool CanClickPrevious { get; set; }
        public bool CanClickCancel { get; set; }
        public bool IsFirstStep { get; set; }
        public bool? IsLastStep { get; set; }
        public bool IsIncludedInStepCount { get; set; }
        public Action EnteredAsNext { get; set; }
        public Action EnteredAsPrevious { get; set; }

        public void Raise(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        /// <summary>
        /// Clicks go straight to the controller. WizardController stays null until a test sets it,
        /// so a click before that throws NullReferenceException.
        /// </summary>
        public void OnNextClick() => WizardController.ShowNextPart();
        public void OnPreviousClick() => WizardController.ShowPreviousPart();
        /// <summary>
        /// An entry logs the name and then the arrow, and an exit logs the arrow and then the name,
        /// so "b&gt;" means b was entered going forward and "&lt;a" means a was left going back.
        /// The log line is added before the optional action runs, so any navigation the action
        /// starts is logged after the entry.
        /// </summary>
        public void OnEnteredAsNext() { _log.Add(_name + ">"); EnteredAsNext?.Invoke(); }
        public void OnEnteredAsPrevious() { _log.Add(_name + "<"); EnteredAsPrevious?.Invoke(); }
        public void OnExitToNext() => _log.Add(">" + _name);
        public void OnExitToPrevious() => _log.Add("<" + _name);
    }

    /// <summary>
    /// A tool adapter recording the stops and validating order codes with a given function.
    /// </summary>
    public class TestToolAdapter : IConfigurationToolAdapter, IOrderCodeValidator
    {
        public List<bool> Stops { get; } = new List<bool>();
        public List<string> ValidatedCodes { get; } = new List<string>();
        public Func<string, bool> Validate { get; set; } = code => true;

        /// <summary>
        /// Every code is recorded before it is checked, even when Validate rejects it. The default
        /// accepts every code, and the target device is not consulted.
        /// </summary>
        public bool IsValid(string orderCode, Device targetDevice)
        {
            ValidatedCodes.Add(orderCode);
            return Validate(orderCode);
        }

        /// <summary>
        /// One flag is appended per stop, so Stops.Count gives the number of stops and each entry
        /// tells whether that stop succeeded.
        /// </summary>
        public void OnWizardStopping(bool success, WizardContext wizardContext) => Stops.Add(success);
        public void OnMappingPackageSelected(ConfigurationMapping mappingPackage) { }
        public void BeforeMigrationExecuting(WizardContext wizardContext, IProgressListener progressListener) { }
        public void CommitMigratedConfiguration(WizardContext wizardContext, IProgressListener progressListener) { }
        public IEnumerable<IGrouping<string, string>> GetEnabledFunctions() => Enumerable.Empty<IGrouping<string, string>>();
        public string ToolAdapterName => "adapter";
        public string ToolAdapterVersion => "1";
        public string ToolName => "tool";
        public string ToolVersion => "1";
        public Dictionary<string, string> GetDependencyVersionInfo() => new Dictionary<string, string>();
        public bool IsCommitCanceled => false;
        public void CancelCommit() { }
    }

    /// <summary>
    /// The folders the wizard reads and writes; those not set are null.
    /// </summary>
    public class PathProvider : IApplicationPathProvider
    {
        public string PluginDirectory { get; set; }
        public string ReportTemplatePath => null;
        public string TempDirectory { get; set; }
        public string MigrationPackageRegistryPath { get; set; }
        public string MigrationPackageCachePath { get; set; }
        public string ReportOutputDirectory => null;
        public string FormViewerTemplateDir => null;
        public string DocumentationDir => null;
    }

    /// <summary>
    /// Moves the wizard to a part without running the part's entry, whose progress step is WPF,
    /// and runs the migration that entry would continue with.
    /// </summary>
    public static class WizardControllerMoves
    {
        /// <summary>
        /// GetMethod returns null when no such non-public instance method exists, which surfaces
        /// here as NullReferenceException. Exceptions thrown inside the invoked method arrive
        /// wrapped in TargetInvocationException.
        /// </summary>
        public static void MoveTo(this WizardController controller, int partIndex) =>
            typeof(WizardController).GetMethod("SetCurrentPart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, new object[] { partIndex });

        public static void ExecuteMigration(this MigrateConfigurationPart part) =>
            typeof(MigrateConfigurationPart).GetMethod("ExecuteMigration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(part, null);
    }
}
