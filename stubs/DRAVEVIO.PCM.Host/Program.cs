// Stand-in for the host tool (not in this repository): starts the host's main form, resolving the
// connpack's assemblies from its deployment folder as the host does for installed plug-ins.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.PCM.Utility.Exceptions;

namespace DRAVEVIO.PCM.Host
{
    /// <summary>
    /// Entry point of the host stand-in.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the host with the connpack's deployment folder (first argument, or this program's folder).
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            var deploymentFolder = Path.GetFullPath(args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                {
                    var name = new AssemblyName(e.Name).Name;
                    var path = Path.Combine(deploymentFolder, name + ".dll");
                    return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
                        ?? (File.Exists(path) ? Assembly.LoadFrom(path) : null);
                };
            // Errors of work queued on the UI thread (such as the wizard start) go to the host's error list.
            Application.ThreadException += (sender, e) => new PCMToolException("Unhandled error in a plug-in.", e.Exception);
            Application.Run(new MainForm(deploymentFolder));
        }
    }
}
