using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.Forms.Mapping
{
    /// <summary>
    /// A mapping object type of a form's data flow, run by the form's JavaScript.
    /// </summary>
    public interface IJavascriptMappingObjectType : IMappingObjectType
    {
        /// <summary>
        /// The name of the JavaScript type that runs the objects of this type.
        /// </summary>
        string JavascriptType { get; }
    }
}
