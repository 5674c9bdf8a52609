using System;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model
{
    /// <summary>
    /// A mapping package: the mapping from the old to the new device, both devices, the package
    /// properties and the folder the package's devices and forms are kept in.
    /// </summary>
    public class ConfigurationMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationMapping"/> class without an
        /// evaluation strategy.
        /// </summary>
        public ConfigurationMapping()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationMapping"/> class.
        /// </summary>
        /// <param name="evaluationStrategy">The strategy that evaluates the mapping.</param>
        public ConfigurationMapping(IEvaluationStrategy evaluationStrategy)
        {
            EvaluationStrategy = evaluationStrategy;
            // "New mapping" marks a mapping not yet named; saving names it after the package file.
            Mapping = new Model.Mapping.Impl.Mapping(null) { UiName = "New mapping" };
            CertificationInfo = new CertificationInfo();
        }

        /// <summary>
        /// The mapping from the old device's parameters to the new device's parameters.
        /// </summary>
        public IMapping Mapping { get; set; }

        /// <summary>
        /// The device migrated from.
        /// </summary>
        public Device OldDevice { get; set; }

        /// <summary>
        /// The device migrated to.
        /// </summary>
        public Device NewDevice { get; set; }

        /// <summary>
        /// Certification information of the package.
        /// </summary>
        public CertificationInfo CertificationInfo { get; set; }

        /// <summary>
        /// Version of the package.
        /// </summary>
        public string CurrentPackageVersion { get; set; }

        /// <summary>
        /// Author of the package.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// The lowest migration tool version the package needs.
        /// </summary>
        public string MigrationToolMinVersion { get; set; }

        /// <summary>
        /// Wildcard pattern of the order codes the package migrates to.
        /// </summary>
        public string OrderCodeTargetPattern { get; set; }

        /// <summary>
        /// The folder holding the package's files.
        /// </summary>
        public Uri BaseUri { get; set; }

        /// <summary>
        /// The device registry's folder: the package folder itself.
        /// </summary>
        public Uri DeviceUri
        {
            get { return BaseUri; }
        }

        /// <summary>
        /// The form registry's folder, "forms" under the package folder.
        /// </summary>
        public Uri FormUri
        {
            get { return BaseUri == null ? null : new Uri(Path.Combine(BaseUri.LocalPath, "forms")); }
        }

        /// <summary>
        /// The package file this mapping was opened from.
        /// </summary>
        public Uri MappingPackageUri { get; set; }

        /// <summary>
        /// The strategy evaluating the mapping; evaluation paused at a form continues through it.
        /// </summary>
        public IEvaluationStrategy EvaluationStrategy { get; private set; }

        /// <summary>
        /// Evaluates the mapping over the source configuration and hands the migrated
        /// configuration, built from the context's output parameters, to the callback.
        /// </summary>
        /// <param name="sourceConfiguration">The old device's configuration.</param>
        /// <param name="evaluationContext">The context of the evaluation.</param>
        /// <param name="completedCallback">Receives the migrated configuration when evaluation ends.</param>
        public void Evaluate(IConfiguration sourceConfiguration, IEvaluationContext evaluationContext, Action<IConfiguration> completedCallback)
        {
            evaluationContext.SourceDeviceConfiguration = sourceConfiguration;
            EvaluationStrategy.Evaluate(new[] { Mapping }, evaluationContext, () => completedCallback(new DeviceConfiguration
                {
                    ParameterConfiguration = new DefaultParameterConfiguration { Parameters = evaluationContext.OutputParameters.Values.ToList() }
                }));
        }
    }
}
