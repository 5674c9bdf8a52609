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
    public abstract class ConnectorJavascriptTypeBase : IJavascriptMappingObjectType
    {
        /// <summary>
        /// The name of the block type shown in the toolbox.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The description of the block type.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// The type name the JavaScript runtime dispatches on.
        /// </summary>
        public abstract string JavascriptType { get; }

        /// <summary>
        /// Manifest name of the embedded icon of the block type.
        /// </summary>
        public abstract string IconResourcePath { get; }

        /// <summary>
        /// Creates a connector block.
        /// </summary>
        public abstract IMappingObject CreateMappingObject(IMapping parent);

        /// <summary>
        /// Every connector block belongs to the connectors category.
        /// </summary>
        public MappingObjectTypeCategory Category
        {
            get { return MappingObjectTypeCategory.JS_Connectors; }
        }

        /// <summary>
        /// The icon loaded from <see cref="IconResourcePath"/>.
        /// </summary>
        public BitmapImage Icon
        {
            get { return ImageResourceLoader.Load(IconResourcePath); }
        }

        /// <summary>
        /// Light green marks the connector blocks in the editor.
        /// </summary>
        public virtual Color ColorIdentifier
        {
            get { return Color.FromRgb(0xB4, 0xE6, 0xB4); }
        }

        /// <summary>
        /// Connector blocks attach no handlers needing removal.
        /// </summary>
        public virtual void Dispose(IMappingObject mappingObject)
        {
        }
    }
}
