using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Commons.Properties;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Forms
{
    /// <summary>
    /// For Form data flow, parameterized types are not supported and hence this type cannot be resolved.
    /// </summary>
    public class FormDataFlowTypeParameterResolver : ITypeParameterResolver
    {
        /// <summary>
        /// Resolves the type parameter. Not supported for Form data flow.
        /// </summary>
        public ITypeParameter Resolve(string fullTypeName, string id, IEnumerable<Hint> resolvingHints)
        {
            // This always throws, so any form data flow that carries a parameterized type fails to
            // load.
            throw new InvalidOperationException(Resources.exception_formDataFlowParameterizedType);
        }
    }
}
