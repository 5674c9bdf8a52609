// Stand-in for the host tool (not in this repository): a connectivity package's pre-configuration
// service. It checks order codes against its type's pattern and pre-configures on a worker
// thread: progress 10 to 40 percent, the order code stored on the IED, then completion.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using DRAVEVIO.PCM.ConnPackInterfaces.Services;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory pre-configuration dispatcher of a <see cref="ConnPackObjectType"/>.
    /// </summary>
    public class PreconfigurationDispatcher : IPreconfigurationDispatcher, IPreconfigurationDispatcher_v2
    {
        private readonly ConnPackObjectType _objectType;

        /// <summary>
        /// Initializes a new dispatcher of the IED type.
        /// </summary>
        public PreconfigurationDispatcher(ConnPackObjectType objectType)
        {
            _objectType = objectType;
        }

        /// <see cref="IPreconfigurationDispatcher.ProgressChanged"/>
        public event ProgressChangedEventHandler ProgressChanged;

        /// <see cref="IPreconfigurationDispatcher.PreconfigurationCompleted"/>
        public event EventHandler<PreconfigurationResultEventArg> PreconfigurationCompleted;

        /// <see cref="IPreconfigurationDispatcher.GetIedTypeName"/>
        public string GetIedTypeName()
        {
            return _objectType.Name;
        }

        /// <see cref="IPreconfigurationDispatcher.GetSupportedIedVersions"/>
        public List<string> GetSupportedIedVersions()
        {
            return new List<string>(_objectType.SupportedIedVersions);
        }

        /// <see cref="IPreconfigurationDispatcher.CheckOrderInformation"/>
        public bool CheckOrderInformation(IPCMNavigatorStructureObject nso, string orderCode)
        {
            return orderCode != null && Regex.IsMatch(orderCode, _objectType.OrderCodePattern);
        }

        /// <see cref="IPreconfigurationDispatcher.StartPreconfiguration"/>
        public void StartPreconfiguration(IPCMNavigatorStructureObject nso, string orderCode)
        {
            new Thread(() =>
                {
                    for (int percent = 10; percent <= 40; percent += 10)
                    {
                        ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percent, null));
                    }
                    // The package captions the IED after its order code, as a real one may.
                    nso.Caption = _objectType.Name + " " + orderCode;
                    ((PCMNavigatorStructureObject)nso).OrderCode = orderCode;
                    PreconfigurationCompleted?.Invoke(this, new PreconfigurationResultEventArg());
                }) { IsBackground = true }.Start();
        }

        /// <see cref="IPreconfigurationDispatcher_v2.GetReplacementId"/>
        public Guid GetReplacementId(IPCMNavigatorStructureObject nso, Guid oldId, string orderCode)
        {
            Guid newId;
            return _objectType.ReplacementIds.TryGetValue(oldId, out newId) ? newId : oldId;
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
