using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Mapping;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Testing
{
    /// <summary>
    /// The form viewer of a test run: instead of showing a form it fills the form's values from
    /// the test's inputs and continues at once. Like the page of the wizard, it leaves each value
    /// in the state of the data flow block that the form connector is named after.
    /// </summary>
    public class TestFormViewer : IFormViewer
    {
        private readonly Dictionary<IConnector, string> _inputValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestFormViewer"/> class.
        /// </summary>
        /// <param name="inputValues">The test values, by the form connector they go to.</param>
        public TestFormViewer(Dictionary<IConnector, string> inputValues)
        {
            _inputValues = inputValues;
        }

        /// <summary>
        /// Sets the test values of the form's connectors and continues the evaluation.
        /// </summary>
        /// <param name="form">The form that would be shown.</param>
        /// <param name="continueAction">Continues the evaluation.</param>
        public void Show(Form form, Action continueAction)
        {
            foreach (var inputValue in _inputValues.Where(v => ((IFormMappingObjectType)((IMappingObject)v.Key.Parent).MappingObjectType).Form == form))
            {
                form.DataFlow.FindMappingObject(o => o.UiName == inputValue.Key.Name).State = inputValue.Value;
            }
            continueAction();
        }
    }
}
