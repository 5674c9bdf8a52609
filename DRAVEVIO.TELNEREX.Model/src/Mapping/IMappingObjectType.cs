using System;
using Cydevik.IceGraph.Core.DataModel;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Windows.Media;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines the category of an automation object
    /// </summary>
    public enum MappingObjectTypeCategory
    {
        /// <summary>
        /// An automation object belonging to the Parameter category
        /// </summary>
        Parameter,

        /// <summary>
        /// An automation object belonging to the Function block category
        /// </summary>
        FunctionBlock,

        /// <summary>
        /// An automation object belonging to the Logical operator category
        /// </summary>
        LogicalOperator,

        /// <summary>
        /// An automation object belonging to the Math operator category
        /// </summary>
        MathOperator,

        /// <summary>
        /// An automation object belonging to the Composition category
        /// </summary>
        Composition,

        /// <summary>
        /// An automation object belonging to the Miscellaneous category
        /// </summary>
        Miscellaneous,

        /// <summary>
        /// JS connectors
        /// </summary> 
        JS_Connectors,

        /// <summary>
        /// JS html types
        /// </summary> 
        JS_HtmlTypes,

        /// <summary>
        /// JS curve fitting
        /// </summary> 
        JS_CurveFitting
    }

    /// <summary>
    /// Describes a type of automation objects, which can be found from an automation toolbox
    /// </summary>
    [TypeMapping("BaseMappingObjectType", typeof(BaseMappingObjectType))]
    public interface IMappingObjectType
    {
        /// <summary>
        /// The name of an automation object type
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The description of an automation object type
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The category of an automation object type
        /// </summary>
        MappingObjectTypeCategory Category { get; }

        /// <summary>
        /// The icon that is associated with an automation object type
        /// </summary>
        BitmapImage Icon { get; }

        /// <summary>
        /// The color identifier for automation objects
        /// </summary>
        Color ColorIdentifier { get; }

        /// <summary>
        /// Creates an automation object for the specified parent
        /// </summary>
        /// <param name="parent">The parent of the created automation object</param>
        /// <returns>The automation object for the specified parent</returns>
        IMappingObject CreateMappingObject(IMapping parent);

        /// <summary>
        /// Disposes the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object to be disposed</param>
        void Dispose(IMappingObject mappingObject);
    }
}
