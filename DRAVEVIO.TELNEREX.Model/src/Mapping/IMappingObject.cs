using DRAVEVIO.TELNEREX.Model.Testing;
using Cydevik.IceGraph.Core.DataModel;
using System;
using DRAVEVIO.TELNEREX.Model.Observable;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines an automation object. An automation object can reside in a tree or graph depending on the contained automation object type
    /// </summary>
    [TypeMapping("AutomationObject", typeof(MappingObject))]
    [TypeMapping("GraphObject", typeof(MappingObject))]
    public interface IMappingObject : IGraphObject, IDisposable, IImprovedNotifyPropertyChanged
    {
        /// <summary>
        /// Unique identifier for the automation object
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// The parent, which can be an automation mapping or a automation object
        /// </summary>
        [Reference(Type=ReferenceType.Parent)]
        IMapping Parent { get; set; }

        /// <summary>
        /// The of automation object type of the automation object
        /// </summary>
        [Reference(Type = ReferenceType.OneToOne)]
        IMappingObjectType MappingObjectType { get; }

        /// <summary>
        /// Defines wether the automation object is dirty i.e. has it been changed after the last project save/load or not
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// The state of the automation object
        /// </summary>
        object State { get; set; }
      
        /// <summary>
        /// The test suite of the automation object
        /// </summary>
        TestSuite TestSuite { get; set; }

        /// <summary>
        /// Copies the automation object for the specified target mapping.
        /// </summary>
        /// <param name="targetMapping">The target mapping where the copied automation object is placed</param>
        /// <param name="newParent">The new parent for the automation object</param>
        /// <returns>The automation object copy</returns>
        IMappingObject Copy(ConfigurationMapping targetMapping, IMapping newParent);

        /// <summary>
        /// Clones the automation object.
        /// </summary>
        /// <param name="targetMapping">The target mapping where the copied automation object is placed</param>
        /// <param name="parent">The new parent for the automation object</param>
        /// <returns>The automation object clone</returns>
        IMappingObject Clone(ConfigurationMapping targetMapping, IMapping parent);

		/// <summary>
		/// Called when any property of the mapping object has changed
		/// </summary>
		event MappingObjectChangedEventHandler Changed;
    }
}
