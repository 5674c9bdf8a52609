namespace DRAVEVIO.TELNEREX.Model.Validation
{
    /// <summary>
    /// Container for a human-readable validation message.
    /// </summary>
    public class ValidationMessage
    {
        /// <summary>
        /// Keep-it-simple human readable message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The validation slot
        /// </summary>
        public ValidationMessageLevel Level { get; set; }

        /// <summary>
        /// Parameter object model object that is related to evaluation (if any).
        /// </summary>
        public Mapping.IMappingObject RelatedMappingObject { get; set; }
    }
}
