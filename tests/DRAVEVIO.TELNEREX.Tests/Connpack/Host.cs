using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Stub;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.RetrofitConnpack;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    /// <summary>
    /// A host stand-in project with the REF615 connectivity package (IED version 5.0, order codes
    /// "HB" and four digits) and a bay in the logic structure.
    /// </summary>
    internal class Host
    {
        public Host(IPCMObjectType ref615 = null, Version connPackVersion = null)
        {
            Kernel = new PCMKernel(Path.Combine(Path.GetTempPath(), "connpack-tests", Guid.NewGuid().ToString()));
            IedType = new ConnPackObjectType("REF615", new[] { "5.0" }, "^HB[0-9]{4}$");
            Kernel.AddObjectType(ref615 ?? IedType, connPackVersion ?? new Version(5, 0));
            Logic = Kernel.Navigator.GetStructure(DataStructureType.LogicStructure);
            Bay = Logic.CreateObject(Logic.GetRoot(), "Bay", "Bay 1");
        }

        public PCMKernel Kernel { get; private set; }

        public ConnPackObjectType IedType { get; private set; }

        public IPCMNavigatorStructure Logic { get; private set; }

        public IPCMNavigatorStructureObject Bay { get; private set; }

        /// <summary>
        /// A Retrofit object under the bay.
        /// </summary>
        public IPCMNavigatorStructureObject Retrofit(string caption)
        {
            var type = new RetrofitPCMObjectType();
            Kernel.AddObjectType(type, null);
            return Logic.CreateObject(Bay, type.Name, caption);
        }

        public static Device Device(string version = "5.0", string typeName = "REF615")
        {
            return new Device { Name = typeName, Version = version, CapabilityDescription = new PCMCapabilityDescription { PCMObjectTypeName = typeName } };
        }

        /// <summary>
        /// A plug-in folder holding TigerSupport in a subfolder, as the connpack's Plugins folder does.
        /// </summary>
        public static string PluginFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "connpack-tests", Guid.NewGuid().ToString());
            var part = Directory.CreateDirectory(Path.Combine(folder, "TigerSupport")).FullName;
            const string tiger = "DRAVEVIO.TELNEREX.RetrofitConnpack.TigerSupport.dll";
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tiger), Path.Combine(part, tiger));
            return folder;
        }

        /// <summary>
        /// The wizard window's view model over the controller, made without its constructor, whose
        /// WPF footer cannot load here.
        /// </summary>
        public static WizardControlViewModel Window(WizardController controller)
        {
            var window = (WizardControlViewModel)FormatterServices.GetUninitializedObject(typeof(WizardControlViewModel));
            typeof(WizardControlViewModel).GetField("_wizardController", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, controller);
            return window;
        }
    }

    internal class ProgressRecorder : IProgressListener
    {
        public readonly List<Tuple<double, string>> Updates = new List<Tuple<double, string>>();

        public Action OnUpdate { get; set; }

        public void UpdateProgress(double percent, string message)
        {
            Updates.Add(Tuple.Create(percent, message));
            OnUpdate?.Invoke();
        }
    }
}
