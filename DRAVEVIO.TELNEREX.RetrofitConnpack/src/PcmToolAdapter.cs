using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.RetrofitConnpack.Properties;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
    /// <summary>
    /// Adapter between the migration wizard and PCM. It creates the new IED under the parent of the
    /// Retrofit object with the NSO manager of the selected package's new device, validates order
    /// codes and pre-configures the IED through that manager, and commits the migrated parameters
    /// and function-block data to the IED through PCM's parameter setting and ACT tools.
    /// </summary>
    public class PcmToolAdapter : IConfigurationToolAdapter, IOrderCodeValidator
    {
        private const string PARAMETER_TOOL = "ParameterSetting";
        private const string ACT_TOOL = "ACT";

        private readonly IPCMNavigatorStructureObject _parentNso;
        private readonly IPCMNavigatorStructureObject _retrofitNso;
        private readonly NsoManagerPluginRegistry _nsoManagerRegistry;
        private readonly ILogger _logger;

        private INsoManager _nsoManager;
        private IPCMNavigatorStructureObject _newIedNso;

        /// <summary>
        /// Set from the UI thread while the commit runs on its own thread.
        /// </summary>
        private volatile bool _isCommitCanceled;

        /// <summary>
        /// Initializes a new instance of the <see cref="PcmToolAdapter"/> class.
        /// </summary>
        /// <param name="parentNso">Parent of the Retrofit object; the new IED is created under it.</param>
        /// <param name="retrofitNso">The Retrofit object.</param>
        /// <param name="nsoManagerRegistry">Registry of the NSO managers.</param>
        /// <param name="logger">Logger.</param>
        public PcmToolAdapter(
            IPCMNavigatorStructureObject parentNso,
            IPCMNavigatorStructureObject retrofitNso,
            NsoManagerPluginRegistry nsoManagerRegistry,
            ILogger logger)
        {
            _parentNso = parentNso;
            _retrofitNso = retrofitNso;
            _nsoManagerRegistry = nsoManagerRegistry;
            _logger = logger;
        }

        /// <summary>
        /// Gets the name of this adapter, its assembly's name.
        /// </summary>
        public string ToolAdapterName
        {
            get { return Assembly.GetExecutingAssembly().GetName().Name; }
        }

        /// <summary>
        /// Gets the version of this adapter, its assembly's version.
        /// </summary>
        public string ToolAdapterVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Gets the name of the configuration tool.
        /// </summary>
        public string ToolName
        {
            get { return "PCM"; }
        }

        /// <summary>
        /// Gets the version of the configuration tool, the version of its interface assembly.
        /// </summary>
        public string ToolVersion
        {
            get { return typeof(IPCMKernel).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Gets a value indicating whether the running commit was cancelled.
        /// </summary>
        public bool IsCommitCanceled
        {
            get { return _isCommitCanceled; }
        }

        /// <summary>
        /// Creates the new IED for the package's new device, replacing one created for an earlier
        /// selection, and gives it the Retrofit object's caption.
        /// </summary>
        /// <param name="mappingPackage">The selected mapping package.</param>
        public void OnMappingPackageSelected(ConfigurationMapping mappingPackage)
        {
            DeleteNewIed();
            _nsoManager = _nsoManagerRegistry.GetNsoManager(mappingPackage.NewDevice);
            _newIedNso = _nsoManager.CreateNso(_parentNso, mappingPackage.NewDevice);
            // The new IED stands where the Retrofit object was placed and carries its caption; the
            // NSO managers keep it through pre-configuration.
            _newIedNso.Caption = _retrofitNso.Caption;
        }

        /// <summary>
        /// Checks the order code against the new IED; the package must have been selected first.
        /// </summary>
        public bool IsValid(string orderCode, Device targetDevice)
        {
            return _nsoManagerRegistry.GetNsoManager(targetDevice).IsValidOrderCode(_newIedNso, orderCode);
        }

        /// <summary>
        /// Pre-configures the new IED for the order code; blocks until it is done.
        /// </summary>
        public void BeforeMigrationExecuting(WizardContext wizardContext, IProgressListener progressListener)
        {
            _nsoManager.GeneratePreConfiguration(_newIedNso, wizardContext.OrderCode.Value, progressListener);
        }

        /// <summary>
        /// Writes the migrated parameters, function block instances and signal connections to the
        /// new IED. What cannot be applied is added to the evaluation's warnings, which the report
        /// lists. Returns early when the commit is cancelled.
        /// </summary>
        public void CommitMigratedConfiguration(WizardContext wizardContext, IProgressListener progressListener)
        {
            _isCommitCanceled = false;
            var evaluationContext = wizardContext.EvaluationContext;
            var orderCode = wizardContext.OrderCode.Value;
            var kernel = _newIedNso.Kernel;

            progressListener.UpdateProgress(0, Resources.progressMsg_checkingParameters);
            var parameterTool = (IPCMParameterTool)kernel.GetServiceTool(PARAMETER_TOOL);
            // The migrated configuration's parameters, with the mapping objects that gave them.
            foreach (var outputParameter in evaluationContext.OutputParameters)
            {
                if (_isCommitCanceled)
                {
                    return;
                }
                var parameter = outputParameter.Value;
                if (!parameterTool.SetParameterValue(_newIedNso, parameter.ParameterDescription.Identifier, parameter.Value))
                {
                    AddWarning(evaluationContext, outputParameter.Key, string.Format("{0} {1} = '{2}'",
                        Resources.message_errorInvalidParameterValue, parameter.ParameterDescription.FullName, parameter.Value));
                }
            }

            progressListener.UpdateProgress(40, Resources.progressMsg_checkingFunctionBlocks);
            var connections = evaluationContext.FunctionBlockConnections.ToList();
            var actTool = kernel.GetServiceTool(ACT_TOOL) as IPCMActTool;
            if (actTool == null)
            {
                AddWarning(evaluationContext, null, string.Format(Resources.message_errorActToolNotFoundFormat, DescribeConnections(connections.Select(c => c.Value))));
            }
            else if (!CommitFunctionBlocks(actTool, evaluationContext, connections, orderCode, progressListener))
            {
                return;
            }

            progressListener.UpdateProgress(100, Resources.progressMsg_committingChangesToFunctionBlocks);
            _logger.Log(LogLevel.Info, string.Format(Resources.message_retrofitProgress, DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()));
        }

        /// <summary>
        /// Adds the function block instances, then disconnects and connects the signals; false when
        /// cancelled on the way.
        /// </summary>
        private bool CommitFunctionBlocks(IPCMActTool actTool, IEvaluationContext evaluationContext, List<KeyValuePair<IMappingObject, FunctionBlockConnection>> connections,
            string orderCode, IProgressListener progressListener)
        {
            foreach (var instantiation in evaluationContext.FunctionBlockInstantiations)
            {
                if (_isCommitCanceled)
                {
                    return false;
                }
                var functionBlock = instantiation.Value.FunctionBlockDescription;
                Guid newId;
                if (!TryGetNewId(functionBlock, orderCode, out newId))
                {
                    AddWarning(evaluationContext, instantiation.Key, string.Format(Resources.message_errorFunctionBlockTypeDescriptionNotFoundFormat, functionBlock.Name));
                }
                else if (!actTool.AddFunctionBlock(_newIedNso, newId, functionBlock.Name, instantiation.Value.InstanceNumber))
                {
                    AddWarning(evaluationContext, instantiation.Key, string.Format("{0} ({1} {2})",
                        Resources.message_errorConflictingFunctionBlockInstancesFormat, functionBlock.Name, instantiation.Value.InstanceNumber));
                }
            }

            progressListener.UpdateProgress(70, Resources.progressMsg_committingChangesToFunctionBlocks);
            foreach (var status in new[] { ConnectionStatus.Removed, ConnectionStatus.Added })
            {
                var changed = connections.Where(c => c.Value.ConnectionStatus == status).ToList();
                if (changed.Any())
                {
                    _logger.Log(LogLevel.Info, string.Format(status == ConnectionStatus.Added ? Resources.log_connectingSignalsInActFormat :
                        Resources.log_disconnectingSignalsInActFormat, DescribeConnections(changed.Select(c => c.Value))));
                }
                foreach (var connection in changed)
                {
                    if (_isCommitCanceled)
                    {
                        return false;
                    }
                    CommitConnection(actTool, evaluationContext, connection.Key, connection.Value, orderCode);
                }
            }
            return true;
        }

        /// <summary>
        /// Connects or disconnects the signals of a connection when the IED has both function block
        /// instances; otherwise adds a warning naming the missing one.
        /// </summary>
        private void CommitConnection(IPCMActTool actTool, IEvaluationContext evaluationContext, IMappingObject mappingObject, FunctionBlockConnection connection, string orderCode)
        {
            Guid sourceId, targetId;
            var hasSource = TryGetNewId(connection.SourceBlock, orderCode, out sourceId) && actTool.HasFunctionBlock(_newIedNso, sourceId, connection.SourceBlockInstanceNumber);
            var hasTarget = TryGetNewId(connection.TargetBlock, orderCode, out targetId) && actTool.HasFunctionBlock(_newIedNso, targetId, connection.TargetBlockInstanceNumber);
            if (!hasSource || !hasTarget)
            {
                var block = hasSource ? connection.TargetBlock : connection.SourceBlock;
                var instanceNumber = hasSource ? connection.TargetBlockInstanceNumber : connection.SourceBlockInstanceNumber;
                AddWarning(evaluationContext, mappingObject, string.Format(Resources.message_errorNoTargetFunctionBlockWithIdAndInstanceNrFoundFormat, instanceNumber, block.Name, block.Id));
                return;
            }
            actTool.SetSignalConnection(_newIedNso, sourceId, connection.SourceBlockInstanceNumber, connection.SourceSignal.Id,
                targetId, connection.TargetBlockInstanceNumber, connection.TargetSignal.Id, connection.ConnectionStatus == ConnectionStatus.Added);
        }

        /// <summary>
        /// The id of the new IED's function block replacing the old one; false when the old
        /// function block's id is not a GUID.
        /// </summary>
        private bool TryGetNewId(FunctionBlockDescription functionBlock, string orderCode, out Guid newId)
        {
            Guid oldId;
            newId = Guid.Empty;
            if (!Guid.TryParse(functionBlock.Id, out oldId))
            {
                return false;
            }
            newId = _nsoManager.GetReplacementId(_newIedNso, oldId, orderCode);
            return true;
        }

        private static string DescribeConnections(IEnumerable<FunctionBlockConnection> connections)
        {
            return string.Join(Environment.NewLine, connections.Select(c => string.Format("{0}{1}.{2} -> {3}{4}.{5}",
                c.SourceBlock.Name, c.SourceBlockInstanceNumber, c.SourceSignal.Name, c.TargetBlock.Name, c.TargetBlockInstanceNumber, c.TargetSignal.Name)));
        }

        private static void AddWarning(IEvaluationContext evaluationContext, IMappingObject mappingObject, string message)
        {
            evaluationContext.Warnings.Add(new EvaluationObject(mappingObject, EvaluationMessageType.Validation, message));
        }

        /// <summary>
        /// Removes the new IED when the wizard stops before the commit has succeeded.
        /// </summary>
        public void OnWizardStopping(bool success, WizardContext wizardContext)
        {
            if (!success)
            {
                DeleteNewIed();
            }
        }

        /// <summary>
        /// Gets the new IED's enabled functions grouped by function block; none when they cannot be
        /// read.
        /// </summary>
        public IEnumerable<IGrouping<string, string>> GetEnabledFunctions()
        {
            try
            {
                return ((IPCMActTool)_newIedNso.Kernel.GetServiceTool(ACT_TOOL)).GetEnabledFunctions(_newIedNso);
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Warning, Resources.message_errorFetchingEnabledFunctions, e);
                return Enumerable.Empty<IGrouping<string, string>>();
            }
        }

        /// <summary>
        /// Gets the versions of the tools the new IED depends on.
        /// </summary>
        public Dictionary<string, string> GetDependencyVersionInfo()
        {
            return _nsoManager.GetDependencyVersionInfo(_newIedNso);
        }

        /// <summary>
        /// Cancels the running commit.
        /// </summary>
        public void CancelCommit()
        {
            _isCommitCanceled = true;
        }

        private void DeleteNewIed()
        {
            if (_newIedNso != null)
            {
                _parentNso.Kernel.Navigator.GetStructure(DataStructureType.LogicStructure).DeleteObject(_newIedNso);
                _newIedNso = null;
            }
        }
    }
}
