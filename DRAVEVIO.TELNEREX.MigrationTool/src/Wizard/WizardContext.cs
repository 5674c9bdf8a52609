using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// Defines a shared context for the Wizard.
    /// All members should be passed around within the Wizard.
    /// </summary>
    public class WizardContext
    {
        /// <summary>
        /// Only Success and ExistingMigrationPackages get values here. Every other member starts
        /// null and must be set before the parts read it.
        /// </summary>
        public WizardContext()
        {
            Success = false;
            // This starts as an empty list, not null, so parts can enumerate the packages before
            // any are loaded. SelectMappingPackagePart projects over it directly.
            ExistingMigrationPackages = new List<ConfigurationMapping>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the wizard run was successful
        /// </summary>
        public bool Success { get; set; }



        /// <summary>
        /// View/controller setter for the temporary directory for our needs
        /// </summary>
        public IApplicationPathProvider ApplicationPath { get; set; }


        /// <summary>
        /// Gets or sets the mapping configuration
        /// </summary>
        public ConfigurationMapping ConfigurationMapping { get; set; }

        /// <summary>
        /// Gets or sets the migrated configuration
        /// </summary>
        public IConfiguration MigratedConfiguration { get; set; }


        /// <summary>
        /// Gets or sets the old device's configuration
        /// </summary>
        public IConfiguration OldDeviceConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the file name of the source configuration
        /// </summary>
        public string ConfigurationFileName { get; set; }

        /// <summary>
        /// Temporary property to create a SerializationParameter for PcmAdapter.
        /// </summary>
        public ISerializationParameter SerializationParameter { get; set; }
        /// <summary>
        /// Gets an OperationsDirectory Path as local TempDirectory
        /// </summary>
        public string OperationDir
        {
            get
            {
                // ApplicationPath is read without a null check, so it must be set before this
                // property or DocumentationDir is used.
                return ApplicationPath.TempDirectory;
            }
        }

        /// <summary>
        /// Gets the directory of the documentation batch file
        /// </summary>
        public string DocumentationDir
        {
            get
            {
                return ApplicationPath.DocumentationDir;
            }
        }

        /// <summary>
        /// Gets or sets the path where the migration report will be zipped
        /// </summary>
        public string ReportPath { get; set; }

        /// <summary>
        /// Gets or sets the order code
        /// </summary>
        public OrderCode OrderCode { get; set; }

        /// <summary>
        /// Gets or sets the migration validation errors
        /// </summary>
        public IEvaluationContext EvaluationContext { get; set; }


        /// <summary>
        /// Gets or sets the validator for the new device order code
        /// </summary>
        public IOrderCodeValidator OrderCodeValidator
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the platform specific adapter to the DRIVES Configuration Migration Tool
        /// </summary>
        public IConfigurationToolAdapter ToolAdapter
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the logger
        /// </summary>
        public ILogger Logger
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the available Mapping Packages
        /// </summary>
        public IEnumerable<ConfigurationMapping> ExistingMigrationPackages
        {
            get;
            set;
        }

    }
}
