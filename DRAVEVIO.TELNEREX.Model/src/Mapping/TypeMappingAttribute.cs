using System;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Maps a legacy serialized name to the type implementing an interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TypeMappingAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeMappingAttribute"/> class.
        /// </summary>
        /// <param name="name">The legacy name.</param>
        /// <param name="type">The implementing type.</param>
        public TypeMappingAttribute(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// The legacy name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The implementing type.
        /// </summary>
        public Type Type { get; private set; }
    }
}
