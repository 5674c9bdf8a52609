// Stand-in for the host tool (not in this repository): the service tool creating objects from
// template files.
namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Creates objects from template files (service tool "TemplateHandler").
    /// </summary>
    public interface IPCMTemplateHandler
    {
        /// <summary>
        /// Creates the object of a template file under the parent.
        /// </summary>
        IPCMNavigatorStructureObject CreateFromTemplate(string templatePath, IPCMNavigatorStructureObject parentNso);
    }
}
