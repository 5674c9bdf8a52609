using System;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Used by FormMappingObjectType. Defines methods related to showing form-type automation object form to the user.
    /// </summary>
    public interface IFormViewer
    {
        /// <summary>
        /// Shows the specified form.
        /// </summary>
        /// <param name="form">The form that should be shown.</param>
        /// <param name="continueAction">Action to be executed after the form is closes.</param>
        /// <remarks>
        /// The form can be shown modally or in a non-modal manner, but the continuation of evaluation depends
        /// on the continueAction.
        /// </remarks>
        void Show(Form form, Action continueAction);
    }
}
