using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a mapping object type that can provide a function block connection and is able to show it to the user
    /// </summary>
    public interface IFunctionBlockConnectorObjectType : IParameterizedMappingObjectType, IEvaluableMappingObjectType
    {
        /// <summary>
        /// The function block description on the source side of the connection.
        /// </summary>
        FunctionBlockDescription SelectedSourceFunctionBlockDescription { get; set; }
        /// <summary>
        /// The function block description on the target side, settable independently of the source.
        /// </summary>
        FunctionBlockDescription SelectedTargetFunctionBlockDescription { get; set; }

        /// <summary>
        /// The function block descriptions this connector type offers to choose from.
        /// </summary>
        List<FunctionBlockDescription> FunctionBlockDescriptions { get; set; }
    }
}
