// Stand-in for the mapping editor's contract (the editor is not in this repository): a
// mapping-object type implementing it offers its own edit dialog for a node.
using System.Windows;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI
{
    /// <summary>
    /// Implemented by mapping-object types that bring their own edit dialog; the editor sets the
    /// dialog's Owner and shows it modally when the user edits a node of that type.
    /// </summary>
    public interface ICustomNodeEditDialogProvider
    {
        /// <summary>
        /// Returns a new edit dialog for the given mapping object.
        /// </summary>
        Window GetCustomEditDialog(IMappingObject mappingObject);
    }
}
