using System;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Marks a property as a reference to an object owned elsewhere.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReferenceAttribute : Attribute
    {
        /// <summary>
        /// The kind of reference.
        /// </summary>
        public ReferenceType Type { get; set; }
    }
}
