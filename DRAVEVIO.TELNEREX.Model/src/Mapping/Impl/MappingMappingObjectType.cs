using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// The type of nested mappings.
    /// </summary>
    public class MappingMappingObjectType : IMappingObjectType
    {
        /// <summary>
        /// Name of this mapping object type.
        /// </summary>
        public string Name
        {
            get { return "Mapping"; }
        }

        /// <summary>
        /// Short friendly description of this mapping object type.
        /// </summary>
        public string Description
        {
            get { return "A mapping containing mapping objects"; }
        }

        /// <summary>
        /// Category of this type.
        /// </summary>
        public MappingObjectTypeCategory Category
        {
            get { return MappingObjectTypeCategory.Composition; }
        }

        /// <summary>
        /// Mappings have no icon.
        /// </summary>
        public BitmapImage Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Color identifier for the type in user interface.
        /// </summary>
        public Color ColorIdentifier
        {
            get { return Colors.LightGray; }
        }

        /// <summary>
        /// Creates an empty mapping.
        /// </summary>
        /// <param name="parent">The parent of the mapping.</param>
        /// <returns>The mapping.</returns>
        public IMappingObject CreateMappingObject(IMapping parent)
        {
            return new Mapping(parent);
        }

        /// <summary>
        /// Nothing to free for a mapping.
        /// </summary>
        /// <param name="mappingObject">The mapping being disposed.</param>
        public void Dispose(IMappingObject mappingObject)
        {
        }
    }
}
