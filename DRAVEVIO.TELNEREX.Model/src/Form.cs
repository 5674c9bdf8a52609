using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model
{
    /// <summary>
    /// An HTML form shown to the user during evaluation, with the data flow behind its fields.
    /// </summary>
    public class Form : ITypeParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Form"/> class with a new Id.
        /// </summary>
        public Form()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Unique identifier, also the name of the form's folder.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the form.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the form.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The form's HTML.
        /// </summary>
        public string Html { get; set; }

        /// <summary>
        /// The data flow computing the form's outputs from its fields.
        /// </summary>
        public IMapping DataFlow { get; set; }

        /// <summary>
        /// The folder holding the form's files.
        /// </summary>
        public Uri BaseUri { get; set; }

        /// <summary>
        /// Not specifically used at the moment.
        /// </summary>
        public IEnumerable<Hint> ResolvingHints
        {
            get { return new List<Hint>(); }
        }
    }
}
