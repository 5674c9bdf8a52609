using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Plane
{
    /// <summary>
    ///   Interaction logic for PlaneEditDialog.xaml
    /// </summary>
    public partial class PlaneEditDialog
    {
        /// <summary>
        /// Close is handed to the view model so Save and Cancel can dismiss the window.
        /// </summary>
        public PlaneEditDialog(IMappingObject mappingObject)
        {
            InitializeComponent();
            DataContext = new PlaneEditDialogViewModel(mappingObject, Close);
            Icon = mappingObject.Icon;
        }
    }
}
