/*
 * Opens the edit window for a text field mapping object, showing the object's icon and binding a
 * view model as data context.
 */
using System.Windows;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks.TextField
{
    /// <summary>
    ///   Interaction logic for TextFieldEditDialog.xaml
    /// </summary>
    public partial class TextFieldEditDialog
    {
        public TextFieldEditDialog(IMappingObject mappingObject)
        {
            InitializeComponent();
            // Close is passed so the view model's commands can shut the window.
            DataContext = new TextFieldEditDialogViewModel(mappingObject, Close);
            Icon = mappingObject.Icon;
        }
    }
}
