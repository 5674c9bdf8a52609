using System.Collections.ObjectModel;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines a complex mapping object
    /// </summary>
    [TypeMapping("ComplexAutomationObject", typeof(ComplexMappingObject))]
    #pragma warning disable 612,618
	public interface IComplexMappingObject : IMappingObject
    #pragma warning restore 612,618
	{
        /// <summary>
        /// The list of contained mapping objects
        /// </summary>
		ObservableCollection<IMappingObject> MappingObjects { get; set; }
    }
}
