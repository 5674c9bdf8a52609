using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.Forms.Mapping
{
    /// <summary>
    /// A JavaScript mapping object type whose objects mirror elements of the form's HTML.
    /// </summary>
    public interface ISynchronizedHtmlJavascriptType : IJavascriptMappingObjectType
    {
        /// <summary>
        /// Makes the objects mirror the HTML's elements of this type: adds, renames and removes objects.
        /// </summary>
        /// <param name="html">The form's HTML.</param>
        /// <param name="objects">The objects of this type, changed in place.</param>
        void SynchronizeObjects(string html, List<IMappingObject> objects);

        /// <summary>
        /// Gets the Id of the HTML element a mapping object mirrors.
        /// </summary>
        /// <param name="mappingObject">The mapping object.</param>
        /// <returns>The element's Id.</returns>
        string GetId(IMappingObject mappingObject);
    }
}
