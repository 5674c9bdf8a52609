/*
 * Stands in for a device manager with fixed answers. Any order code is valid, no object type name
 * is supported, GUIDs pass through unchanged, and version info is a fixed pair. Nso creation goes
 * to the kernel's template handler with a fixed template path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
    public class TestNsoManager : INsoManager
    {
        private readonly String TEMPLATE_PATH = @"C:\Temp\template.pcmt";

        public bool IsSupportedPcmObjectTypeName(string pcmObjectTypeName)
        {
            return false;
        }

        /// <summary>
        /// Gets the handler by its service name and casts it; the file at the fixed path decides
        /// what is created under the parent.
        /// </summary>
        public IPCMNavigatorStructureObject CreateNso(
            IPCMNavigatorStructureObject parentNso, Device device)
        {
            IPCMTemplateHandler templateHandler =
                (IPCMTemplateHandler)parentNso.Kernel.GetServiceTool("TemplateHandler");

               return
                 templateHandler.CreateFromTemplate(TEMPLATE_PATH, parentNso);
        }

        public bool IsValidOrderCode(IPCMNavigatorStructureObject nso, string ordercode)
        {
            return true;
        }

        public void GeneratePreConfiguration(
            IPCMNavigatorStructureObject nso, string ordercode, IProgressListener progressListener)
        {
            // The loop runs four times, one second each, reporting 25, 50, 75 and 100 percent, so
            // the call blocks for about four seconds.
            for (int i = 1; i < 5; i++)
            {
                Thread.Sleep(1000);
                progressListener.UpdateProgress(i * 25, Properties.Resources.progressMsg_initStandardConfig);
            }
        }

        public Dictionary<string, string> GetDependencyVersionInfo(IPCMNavigatorStructureObject nso)
        {
            return new Dictionary<string, string>
                       {
                           {"Mock dependency tool 1 version", "1.0"},
                           {"Mock dependency tool 2 version", "1.1"}
                       };
        }

        public Guid GetReplacementId(IPCMNavigatorStructureObject newIedNso, Guid oldGuid, string orderCode)
        {
            // Do nothing, just return the oldGuid
            return oldGuid;
        }
    }
}
