using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Forms
{
    /// <summary>
    /// Keeps the forms of a mapping package.
    /// </summary>
    public interface IFormRegistry
    {
        /// <summary>
        /// Gets all forms in the registry.
        /// </summary>
        /// <returns>All forms in the registry.</returns>
        IEnumerable<Form> GetAll();

        /// <summary>
        /// Adds a new form to the registry.
        /// </summary>
        /// <param name="form">The form to add.</param>
        void Add(Form form);

        /// <summary>
        /// Adds a copy of a template form, with a new Id, to the registry.
        /// </summary>
        /// <param name="template">The form to copy.</param>
        /// <returns>The copy.</returns>
        Form CopyFromTemplate(Form template);

        /// <summary>
        /// Stores the changes of a form already in the registry.
        /// </summary>
        /// <param name="form">The changed form.</param>
        void Update(Form form);

        /// <summary>
        /// Removes a form from the registry.
        /// </summary>
        /// <param name="form">The form to remove.</param>
        void Remove(Form form);
    }
}
