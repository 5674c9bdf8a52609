/*
 * Opens the edit window for an axis mapping object, showing the object's icon and binding a view
 * model as data context.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Axis
{
    /// <summary>
    ///   Interaction logic for AxisEditDialog.xaml
    /// </summary>
    public partial class AxisEditDialog
    {
        public AxisEditDialog(IMappingObject mappingObject)
        {
            InitializeComponent();
            // Close is passed so the view model's commands can shut the window.
            DataContext = new AxisEditDialogViewModel(mappingObject, Close);
            Icon = mappingObject.Icon;
        }
    }
}
