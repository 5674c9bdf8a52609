using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI
{
    /// <summary>
    /// An entry of the documentation menu: a language folder with its documents as children, or a
    /// document.
    /// </summary>
    public class DocumentationContextMenuItem
    {
        /// <summary>
        /// Creates an entry for a language folder name or a document path.
        /// </summary>
        public DocumentationContextMenuItem(string path)
        {
            Path = path;
            Children = new List<DocumentationContextMenuItem>();
        }

        /// <summary>
        /// The folder name or document path, handed to the open command.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The text shown: the folder name or the document's file name.
        /// </summary>
        public string Header
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        /// <summary>
        /// The documents of a language folder; empty for a document.
        /// </summary>
        public IList<DocumentationContextMenuItem> Children { get; private set; }
    }
}
