/*
 * Defines the Equation mapping-object type, whose input connectors follow the {name} bindings
 * written in its equation. On creation each object gets a state dictionary with an empty equation
 * and the colour blue, plus one self visualize output. It also gets a PropertyChanged handler.
 * When State changes, the handler removes inputs no longer named in the equation, then adds one
 * value input for each new binding. Dispose detaches that handler again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI;
using Cydevik.IceGraph.Default.DataModel.Impl;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Equation
{
    [Export(typeof(IMappingObjectType))]
    public class JsxEquation : JsxTypeBase, ICustomNodeEditDialogProvider
    {
        /// <summary>
        /// Matches {name} bindings in an equation; each one becomes an input connector.
        /// </summary>
        private const string _bindingRegex = @"\{\w*\}";

        public override string Name
        {
            get
            {
                return "Equation";
            }
        }

        public override string Description
        {
            get
            {
                return Resources.text_equationTypeDescription;
            }
        }

        public override string JavascriptType
        {
            get { return "JsxEquation"; }
        }

        public override string IconResourcePath
        {
            get
            {
                return "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.equation.png";
            }
        }

        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            var state = new Dictionary<string, string>();
            state["equation"] = string.Empty;
            state["color"] = "blue";
            var mappingObject = new MappingObject(this, parent)
            {
                State = state
            };
            mappingObject.Outputs.Add(new VisualizeOutputConnector("self", String.Empty));

            // The type subscribes with its own instance method, so the object holds a reference to
            // this type until Dispose removes the handler.
            mappingObject.PropertyChanged += MappingObject_PropertyChanged;

            return mappingObject;
        }

        public override void Dispose(IMappingObject mappingObject)
        {
            mappingObject.PropertyChanged -= MappingObject_PropertyChanged;
        }

        private void MappingObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var mappingObject = (IMappingObject)sender;
            // Only State changes refresh the inputs, and the equation is read from the equation
            // entry of the state dictionary.
            if (e.PropertyName == "State")
            {
                var state = (IDictionary<string, string>)mappingObject.State;
                UpdateInputs(state["equation"], mappingObject);
            }
        }

        public Window GetCustomEditDialog(IMappingObject mappingObject)
        {
            return new EquationEditDialog(mappingObject);
        }

        private void UpdateInputs(string expression, IMappingObject mappingObject)
        {
            // Removal runs first, so the add pass only checks the inputs that remain; e.g. inputs
            // a and b with equation y = {a}*x + {c} keep a, drop b and add c.
            RemoveObsoleteInputs(expression, mappingObject);
            AddMissingInputs(expression, mappingObject);
        }

        private void RemoveObsoleteInputs(string expression, IMappingObject mappingObject)
        {
            // Inputs are collected first and removed afterwards, so the Inputs collection is not
            // changed while it is being enumerated.
            var inputsToRemove = new List<IConnector>();
            foreach (var input in mappingObject.Inputs)
            {
                // This is a plain substring test, so the {a} inside ${a} also counts as present.
                if (!expression.Contains("{" + input.Name + "}"))
                {
                    inputsToRemove.Add(input);
                }
            }

            foreach (var input in inputsToRemove)
            {
                mappingObject.Inputs.Remove(input);
            }
        }

        private void AddMissingInputs(string expression, IMappingObject mappingObject)
        {
            // Each match is taken in turn through NextMatch, and the pattern also matches the {a}
            // part of a ${a} binding.
            var match = Regex.Match(expression, _bindingRegex);
            while (match.Success)
            {
                var bindingName = match.Value.Replace("{", string.Empty).Replace("}", string.Empty);
                // A repeated binding such as {a} + {a} finds the input added on the first match,
                // so only one connector per name is created.
                var existingInput = mappingObject.Inputs.SingleOrDefault(i => i.Name == bindingName);

                if (existingInput == null)
                {
                    mappingObject.Inputs.Add(new InputConnector(ConnectorType.Value, bindingName) { Description = Resources.text_axisInputConnectionDescription });
                }

                match = match.NextMatch();
            }
        }
    }
}
