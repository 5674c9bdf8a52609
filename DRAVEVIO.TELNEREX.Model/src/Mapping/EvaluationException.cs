/*
 * Exception for mapping evaluation failures that keeps the evaluated mapping object and adds its
 * UiName to the message.
 */
using System;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    public class EvaluationException : Exception
    {
        public EvaluationException(IMappingObject mappingObject, string message)
            : this(mappingObject, message, null)
        { }
        public EvaluationException(IMappingObject mappingObject, string message, Exception innerException)
            : base(CreateExceptionMessage(mappingObject, message), innerException)
        {
            EvaluatedObject = mappingObject;
        }

        public IMappingObject EvaluatedObject { get; private set; }

        /// <summary>
        /// Reads mappingObject.UiName, so a null mappingObject throws here, before the exception is
        /// created. For example, "Bad value" with UiName "X" gives "Bad value\nEvaluated object:
        /// X".
        /// </summary>
        private static string CreateExceptionMessage(IMappingObject mappingObject, string message)
        {
            string exceptionMessage = message + "\n";
            exceptionMessage += string.Format("Evaluated object: {0}", mappingObject.UiName);
            return exceptionMessage;
        }

    }
}
