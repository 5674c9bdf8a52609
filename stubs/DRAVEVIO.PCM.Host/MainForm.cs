// Stand-in for the host tool (not in this repository): its main form. When shown, it installs the
// IED types of the 615 connectivity packages, loads the Retrofit connpack from the deployment
// folder, creates a Retrofit object under a bay and calls the object type's ObjectCreate hook with
// Pre and then Post. It closes once the work queued by the hook (the wizard) has ended.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Stub;
using DRAVEVIO.PCM.Utility.Logging;

namespace DRAVEVIO.PCM.Host
{
    /// <summary>
    /// Main form of the host stand-in, listing the host's log.
    /// </summary>
    public class MainForm : Form
    {
        private const string CONNPACK_ASSEMBLY = "DRAVEVIO.TELNEREX.RetrofitConnpack.dll";

        private readonly string _deploymentFolder;
        private readonly ListBox _log = new ListBox { Dock = DockStyle.Fill };

        /// <summary>
        /// Initializes the form for the connpack in the deployment folder.
        /// </summary>
        public MainForm(string deploymentFolder)
        {
            _deploymentFolder = deploymentFolder;
            Text = "PCM host stand-in";
            Controls.Add(_log);
            Shown += (sender, e) => CreateRetrofitObject();
        }

        private void CreateRetrofitObject()
        {
            var kernel = new PCMKernel(Path.Combine(Path.GetTempPath(), "PCM host stand-in project"));
            foreach (var iedType in new[] { "REF615", "REM615", "REU615" })
            {
                kernel.AddObjectType(new ConnPackObjectType(iedType, new[] { "5.0" }, "^HB[A-Z0-9]{16}$"), new Version(5, 0));
            }

            var connpack = Assembly.LoadFrom(Path.Combine(_deploymentFolder, CONNPACK_ASSEMBLY));
            var retrofitType = (IPCMObjectType)Activator.CreateInstance(
                connpack.GetExportedTypes().Single(t => typeof(IPCMObjectType).IsAssignableFrom(t) && typeof(IPCMStructureHooks).IsAssignableFrom(t)));
            kernel.AddObjectType(retrofitType, null);

            var structure = kernel.Navigator.GetStructure(DataStructureType.VoltageLevelSB);
            var bay = structure.CreateObject(structure.GetRoot(), "Bay", "Bay 1");
            if (retrofitType.GetAcceptedParentsByType(DataStructureType.VoltageLevelSB).Contains(bay.Dso.DataStructureObjectType))
            {
                var retrofitNso = structure.CreateObject(bay, retrofitType.Name, retrofitType.Caption);
                var hooks = (IPCMStructureHooks)retrofitType;
                hooks.ObjectCreate(bay, retrofitNso, HookPhase.Pre);
                hooks.ObjectCreate(bay, retrofitNso, HookPhase.Post);
            }

            _log.Items.AddRange(PCMToolMessage.Log.Select(m => (object)string.Format("[{0}] {1}", m.Category, m.Message)).ToArray());
            BeginInvoke(new Action(Close));
        }
    }
}
