using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Util;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Connectors
{
    /// <summary>
    /// Shared defaults for the connector blocks, the data flow's connection points: the icon is
    /// loaded from the subclass's embedded resource.
    /// </summary>
    public abstract class ConnectorJavascriptTypeBase : BaseMappingObjectType, IJavascriptMappingObjectType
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
        /// Every connector block belongs to the connectors category.
        /// </summary>
        public override MappingObjectTypeCategory Category
        {
            get { return MappingObjectTypeCategory.JS_Connectors; }
        }

        /// <summary>
        /// The icon loaded from <see cref="IconResourcePath"/>.
        /// </summary>
        public override BitmapImage Icon
        {
            get { return ImageResourceLoader.Load(IconResourcePath); }
        }

        /// <summary>
        /// Light green marks the connector blocks in the editor.
        /// </summary>
        public override Color ColorIdentifier
        {
            get { return Color.FromRgb(0xB4, 0xE6, 0xB4); }
        }
    }
}
