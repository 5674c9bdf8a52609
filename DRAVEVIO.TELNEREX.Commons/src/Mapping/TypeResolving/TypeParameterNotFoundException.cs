using System;

namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving
{
    /// <summary>
    /// Exception that will be trown when a missing generic type parameter is used
    /// </summary>
    public class TypeParameterNotFoundException : Exception
    {
        /// <summary>
        /// Creates an instanse of <see cref="TypeParameterNotFoundException"/>
        /// </summary>
        /// <param name="message">Exception message</param>
        public TypeParameterNotFoundException(String message)
            : base(message)
        { }

        /// <summary>
        /// Creates an instanse of <see cref="TypeParameterNotFoundException"/>
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public TypeParameterNotFoundException(String message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
