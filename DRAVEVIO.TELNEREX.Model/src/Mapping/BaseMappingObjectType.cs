using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Base of mapping object types; disposing a mapping object does nothing by default.
    /// </summary>
    public abstract class BaseMappingObjectType : IMappingObjectType
    {
        /// <summary>
        /// The name of the type.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The description of the type.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// The category of the type.
        /// </summary>
        public abstract MappingObjectTypeCategory Category { get; }

        /// <summary>
        /// The icon of the type.
        /// </summary>
        public abstract BitmapImage Icon { get; }

        /// <summary>
        /// The color identifier of the type's objects.
        /// </summary>
        public abstract Color ColorIdentifier { get; }

        /// <summary>
        /// Creates a mapping object of this type.
        /// </summary>
        /// <param name="parent">The parent of the created mapping object.</param>
        /// <returns>The mapping object.</returns>
        public abstract IMappingObject CreateMappingObject(IMapping parent);

        /// <summary>
        /// Frees what the type holds for a mapping object; nothing by default.
        /// </summary>
        /// <param name="mappingObject">The mapping object being disposed.</param>
        public virtual void Dispose(IMappingObject mappingObject)
        {
        }
    }
}
