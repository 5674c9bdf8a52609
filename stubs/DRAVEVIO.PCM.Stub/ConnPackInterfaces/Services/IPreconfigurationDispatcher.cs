// Stand-in for the host tool (not in this repository): a connectivity package's service that
// pre-configures a new IED (its standard configuration) for an order code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.ConnPackInterfaces.Services
{
    /// <summary>
    /// Pre-configures an IED of a connectivity package.
    /// </summary>
    public interface IPreconfigurationDispatcher : IDisposable
    {
        /// <summary>
        /// Reports progress of a running pre-configuration, in percent of about 0 to 40.
        /// </summary>
        event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Raised when a pre-configuration has ended.
        /// </summary>
        event EventHandler<PreconfigurationResultEventArg> PreconfigurationCompleted;

        /// <summary>
        /// Gets the IED type of the package.
        /// </summary>
        string GetIedTypeName();

        /// <summary>
        /// Gets the IED versions the package supports.
        /// </summary>
        List<string> GetSupportedIedVersions();

        /// <summary>
        /// Checks an order code for the IED.
        /// </summary>
        bool CheckOrderInformation(IPCMNavigatorStructureObject nso, string orderCode);

        /// <summary>
        /// Starts pre-configuring the IED; ends with <see cref="PreconfigurationCompleted"/>.
        /// </summary>
        void StartPreconfiguration(IPCMNavigatorStructureObject nso, string orderCode);
    }
}
