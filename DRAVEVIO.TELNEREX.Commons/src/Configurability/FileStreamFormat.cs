using System;

namespace DRAVEVIO.TELNEREX.Commons.Configurability
{
    /// <summary>
    /// Types of standard stream formats.
    /// </summary>
    public enum StreamFormatType
    {
        /// <summary>
        /// StreamFormatIdentifier equals FileExtension.
        /// </summary>
        FileExtension
    }

    /// <summary>
    /// File stream format.
    /// </summary>
    public class FileStreamFormat : IStreamFormat
    {
        #region IStreamFormat Members

        /// <summary>
        /// Gets the stream format.
        /// </summary>
        public StreamFormatType StreamFormatType
        {
            get { return StreamFormatType.FileExtension; }
        }

        /// <summary>
        /// Gets the stream format identifier.
        /// </summary>
        public string StreamFormatIdentifier
        {
            get{return this.FileExtension;}
        }

        /// <summary>
        /// Gets the stream format name.
        /// </summary>
        public string StreamFormatName
        {
            get {return this.FileFormatName;}
        }

        #endregion


        /// <summary>
        /// Gets or sets the file extension.
        /// </summary>
        public string FileExtension { get; set; }
        /// <summary>
        /// Gets or sets the file format name.
        /// </summary>
        public string FileFormatName { get; set; }

        /// <summary>
        /// Validates if the objects are equal.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if they are equal.</returns>
        public override bool Equals(object obj)
        {
            FileStreamFormat otherFormat = obj as FileStreamFormat;
            if (otherFormat == null)
            {
                return false;
            }
            else
            {
                // Extension comparison here is case-sensitive, unlike the case-insensitive lookup
                // in the serializer manager.
                return otherFormat.FileExtension == this.FileExtension && otherFormat.FileFormatName == this.FileFormatName;
            }
        }
        /// <summary>
        /// Get hash code for this object.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // Combines both fields that Equals compares, so equal formats hash alike; for example
            // 13*7+h1 gives 91+h1, then (91+h1)*7+h2. A null FileExtension or FileFormatName
            // counts as 0.
            int hash = 13;
            hash = (hash * 7) + (this.FileExtension?.GetHashCode() ?? 0);
            hash = (hash * 7) + (this.FileFormatName?.GetHashCode() ?? 0);
            return hash;
        }
    }
}
