using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.PCM.PCMInterfaces;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
    /// <summary>
    /// Interface for NsoManager.
    /// </summary>
    public interface INsoManager
    {
        /// <summary>
        /// Checks whether this nsomanager supports a PCM object type name.
        /// </summary>
        /// <param name="pcmObjectTypeName">Name of the PCM object type.</param>
        /// <returns>True if the specified PCM object type is supported.</returns>
        bool IsSupportedPcmObjectTypeName(string pcmObjectTypeName);

        /// <summary>
        /// Create a new IED.
        /// </summary>
        /// <param name="parentNso">Parent NSO for the new IED.</param>
        /// <param name="device">Device containing information about the new IED.</param>
        /// <returns>The created IED.</returns>
        IPCMNavigatorStructureObject CreateNso(
            IPCMNavigatorStructureObject parentNso, 
            Device device);
        
        /// <summary>
        /// Check whether the selected NSO has a matching licence for the provided order code.
        /// </summary>
        /// <param name="nso">NSO to check against.</param>
        /// <param name="ordercode">Ordercode to check against.</param>
        /// <returns>True if the IED has a valid licence.</returns>
        bool IsValidOrderCode(IPCMNavigatorStructureObject nso, string ordercode);
        
        /// <summary>
        /// Generate PreConfiguration for a Nso.
        /// </summary>
        /// <param name="nso">Nso to generate PreConfiguration for.</param>
        /// <param name="ordercode">Ordercode.</param>
        /// <param name="progressListener">ProgressListener, can be used to show progress.</param>
        void GeneratePreConfiguration(
            IPCMNavigatorStructureObject nso,
            string ordercode,
            IProgressListener progressListener);

        /// <summary>
        /// Gets the dependency versions to be stored in the plan.
        /// </summary>
        /// <param name="nso">
        /// Represents the Nso for the structure where the dependency information
        /// are retrieved.
        /// </param>
        /// <returns>
        /// Mapping from dependency to version.
        /// </returns>
        Dictionary<string, string> GetDependencyVersionInfo(IPCMNavigatorStructureObject nso);

        /// <summary>
        /// Gets the Guid of the updated object related to the replaced one.
        /// </summary>
        /// <param name="newIedNso">Represents the Nso for the structure where the updated
        /// object is contained.</param>
        /// <param name="oldGuid">Represents the guid of the old object when the retrofit is performed.</param>
        /// <param name="orderCode">Represents the order code of the product for host where the object 
        /// is replaced.</param>
        /// <returns>Represents the Guid related to the object that has replaced into the new IED.</returns>
        Guid GetReplacementId(IPCMNavigatorStructureObject newIedNso, Guid oldGuid, string orderCode);
    }
}
