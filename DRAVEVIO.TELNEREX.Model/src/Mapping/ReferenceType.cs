namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// The kind of a <see cref="ReferenceAttribute"/>.
    /// </summary>
    public enum ReferenceType
    {
        /// <summary>
        /// A reference back to the owner.
        /// </summary>
        Parent,

        /// <summary>
        /// A reference to a shared object.
        /// </summary>
        OneToOne
    }
}
