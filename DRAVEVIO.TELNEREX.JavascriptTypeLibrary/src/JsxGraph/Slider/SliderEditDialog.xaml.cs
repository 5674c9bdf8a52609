using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Slider
{
    /// <summary>
    ///   Interaction logic for SliderEditDialog.xaml
    /// </summary>
    public partial class SliderEditDialog
    {
        /// <summary>
        /// Close is handed to the view model so Save and Cancel can dismiss the window.
        /// </summary>
        public SliderEditDialog(IMappingObject mappingObject)
        {
            InitializeComponent();
            DataContext = new SliderEditDialogViewModel(mappingObject, Close);
            Icon = mappingObject.Icon;
        }
    }
}
