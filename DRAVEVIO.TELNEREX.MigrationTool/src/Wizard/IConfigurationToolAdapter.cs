using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// Connects the wizard to a configuration tool; migration runs in order from
    /// BeforeMigrationExecuting to CommitMigratedConfiguration, and both report progress through
    /// the listener.
    /// </summary>
    public interface IConfigurationToolAdapter
    {
        void OnMappingPackageSelected(ConfigurationMapping mappingPackage);

        void BeforeMigrationExecuting(WizardContext wizardContext, IProgressListener progressListener);

        void CommitMigratedConfiguration(WizardContext wizardContext, IProgressListener progressListener);

        /// <summary>
        /// Called when the user cancels the wizard
        /// </summary>
        /// <param name="success">True once the commit has succeeded, however the wizard is then left</param>
        /// <param name="wizardContext">The wizard context.</param>
        void OnWizardStopping(bool success, WizardContext wizardContext);

        /// <summary>
        /// Enabled functions are returned grouped by a string key.
        /// </summary>
        IEnumerable<IGrouping<string, string>> GetEnabledFunctions();

        string ToolAdapterName { get; }

        string ToolAdapterVersion { get; }

        string ToolName { get; }

        string ToolVersion { get; }

        Dictionary<string, string> GetDependencyVersionInfo();

        /// <summary>
        /// Lets a running commit be cancelled through CancelCommit and checked here afterwards.
        /// </summary>
        bool IsCommitCanceled { get; }

        void CancelCommit();

    }
}
