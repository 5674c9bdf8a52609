namespace DRAVEVIO.TELNEREX.Model
{
    /// <summary>
    /// The side of the migration a device is on.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// The device migrated from.
        /// </summary>
        Old,

        /// <summary>
        /// The device migrated to.
        /// </summary>
        New
    }
}
