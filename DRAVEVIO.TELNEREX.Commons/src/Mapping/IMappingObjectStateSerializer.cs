namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Mapping object state serializers are implemented if
    /// mapping object data types contain additional state. An example of
    /// the additional state is a ConfigurationMapping, that contains - beside
    /// what the a mapping contains - the configuration identifier. To support
    /// serialization and deserialization of the configuration mapping the 
    /// mapping object state serializer should be implemented and used to
    /// perform the state serialization and deserialization.
    /// </summary>
    public interface IMappingObjectStateSerializer
    {
        /// <summary>
        /// Serializes the state of the mapping object to string.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        string SerializeState(object state);

        /// <summary>
        /// Deserializes the state of a mapping object.
        /// </summary>
        /// <param name="serializedState">State of the serialized.</param>
        /// <returns></returns>
        object DeserializeState(string serializedState);
    }
}
