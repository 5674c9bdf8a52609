using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Util;
using Newtonsoft.Json.Linq;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph
{
    /// <summary>
    /// Shared defaults for the JSXGraph curve-fitting blocks: the icon is loaded from the
    /// subclass's embedded resource, and the State settings go to the form page as JSON.
    /// </summary>
    public abstract class JsxTypeBase : BaseMappingObjectType, IJavascriptMappingObjectType, IJsonStateSerializer
    {
        /// <summary>
        /// The type name the JavaScript runtime dispatches on.
        /// </summary>
        public abstract string JavascriptType { get; }

        /// <summary>
        /// Manifest name of the embedded icon of the block type.
        /// </summary>
        public abstract string IconResourcePath { get; }

        /// <summary>
        /// Every JSXGraph block belongs to the curve-fitting category.
        /// </summary>
        public override MappingObjectTypeCategory Category
        {
            get { return MappingObjectTypeCategory.JS_CurveFitting; }
        }

        /// <summary>
        /// The icon loaded from <see cref="IconResourcePath"/>.
        /// </summary>
        public override BitmapImage Icon
        {
            get { return ImageResourceLoader.Load(IconResourcePath); }
        }

        /// <summary>
        /// Light blue marks the JSXGraph blocks in the editor.
        /// </summary>
        public override Color ColorIdentifier
        {
            get { return Color.FromRgb(0xB4, 0xD2, 0xF0); }
        }

        /// <summary>
        /// The block's State, a string dictionary of its settings, as one JSON object.
        /// </summary>
        public JObject GetSettings(IMappingObject mappingObject)
        {
            return JObject.FromObject(mappingObject.State);
        }
    }
}
