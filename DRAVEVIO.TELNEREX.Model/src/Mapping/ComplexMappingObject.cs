using System.Collections.ObjectModel;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// A mapping object that contains mapping objects.
    /// </summary>
    public class ComplexMappingObject : MappingObject, IComplexMappingObject
    {
        private ObservableCollection<IMappingObject> _mappingObjects = new ObservableCollection<IMappingObject>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexMappingObject"/> class.
        /// </summary>
        /// <param name="mappingObjectType">The type of the object.</param>
        /// <param name="parent">The parent of the object.</param>
        public ComplexMappingObject(IMappingObjectType mappingObjectType, IMapping parent)
            : base(mappingObjectType, parent)
        {
        }

        /// <summary>
        /// The contained mapping objects.
        /// </summary>
        public ObservableCollection<IMappingObject> MappingObjects
        {
            get { return _mappingObjects; }
            set
            {
                _mappingObjects = value;
                RaisePropertyChanged(() => MappingObjects);
            }
        }
    }
}
