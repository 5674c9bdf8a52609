using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a mapping object type that can provide a function block instantiation and is able to show it to the user
    /// </summary>
    public interface IFunctionBlockInstantiatorObjectType : IParameterizedMappingObjectType, IEvaluableMappingObjectType
    {
        /// <summary>
        /// Gets or sets the selected function block description
        /// </summary>
        FunctionBlockDescription FunctionBlockDescription { get; set; }
    }
}
