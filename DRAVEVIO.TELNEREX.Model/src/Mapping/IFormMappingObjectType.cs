using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines a mapping object type that provides an information dialog
    /// </summary>
    public interface IFormMappingObjectType : IParameterizedMappingObjectType, IAsyncEvaluableMappingObjectType
    {
        /// <summary>
        /// Defines the form to be shown on the UI.
        /// </summary>
        Form Form { get; }

    }
}
