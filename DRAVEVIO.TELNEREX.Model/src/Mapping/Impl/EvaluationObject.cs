using System.Diagnostics.CodeAnalysis;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// Object to represent one evaluation message (error or warning), with a referral to the
    /// mapping object that was being evaluated when this message was reported, and a 
    /// human-readable message.
    /// </summary>
    public class EvaluationObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationObject"/> class.
        /// </summary>
        /// <param name="relatedMappingObject">The Target <see cref="IMappingObject"/> that
        /// relates to this evaluation object, the object that was being evaluated 
        /// when this evaluation object was created.</param>
        /// <param name="messageType">Related <see cref="EvaluationMessageType"/>.</param>
        /// <param name="message">Detailed message.</param>
        public EvaluationObject(IMappingObject relatedMappingObject, EvaluationMessageType messageType, string message)
        {
            // The constructor sets all three values once; they cannot be changed later.
            RelatedMappingObject   = relatedMappingObject;
            MessageType            = messageType;
            Message                = message;
        }
        
        /// <summary>
        /// The <see cref="IMappingObject"/> that is being evaluated when this
        /// evaluation object is created.
        /// </summary>
        public IMappingObject RelatedMappingObject { get; private set; }

        /// <summary>
        /// Type of message, error or warning.
        /// </summary>
        public EvaluationMessageType MessageType { get; private set; }

        /// <summary>
        /// Detailed message.
        /// </summary>
        public string Message { get; private set; }
    }
}
