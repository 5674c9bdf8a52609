/*
 * Checks the JSX block types of the JavaScript type library. It covers finding the types through
 * the plug-in registry, naming a new output connector, feeding the blocks' self outputs into a
 * plane, and building an equation's inputs from the placeholders in its state. Each test makes
 * mapping objects through a type's CreateMappingObject, passing null where no enclosing mapping is
 * needed, and then inspects their names, inputs and outputs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cydevik.IceGraph.Default.DataModel.Impl;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Connectors.Output;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Axis;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Equation;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Plane;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Slider;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.Tests.Commons;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.JavascriptTypes
{
    public class JsxTypesTests
    {
        /// <summary>
        /// Casts State to a string dictionary and throws InvalidCastException for any other state
        /// type; the equation test uses it to edit the dictionary in place instead of assigning a
        /// new one.
        /// </summary>
        private static Dictionary<string, string> State(IMappingObject mappingObject)
        {
            return (Dictionary<string, string>)mappingObject.State;
        }

        [Fact]
        public void LibraryExportsItsBlockTypesToThePluginRegistry()
        {
            var folder = Sample.TempDirectory();
            // The registry is given the parent folder, and the library is copied into its
            // JavascriptTypes subfolder, which is where the registry must look for the types to be
            // found.
            Directory.CreateDirectory(Path.Combine(folder, "JavascriptTypes"));
            var library = typeof(JsxPlane).Assembly.Location;
            File.Copy(library, Path.Combine(folder, "JavascriptTypes", Path.GetFileName(library)));

            var types = new PluginMappingObjectTypeRegistry(folder, new TestLogger()).GetMappingObjectTypes();

            // The names are sorted before joining so the order in which the registry finds the
            // types does not matter, and Cast throws if any found type is not a JavaScript mapping
            // object type.
            Assert.Equal("CheckBoxObject,JsxAxis,JsxEquation,JsxPlane,JsxSlider,OutputConnector,SelectionFieldObject,TextFieldObject",
                string.Join(",", types.Cast<IJavascriptMappingObjectType>().Select(t => t.JavascriptType).OrderBy(t => t)));
        }

        [Fact]
        public void OutputConnectorTakesLowestFreeName()
        {
            var type = new OutputConnectorJavascriptType();
            var form = new Mapping(null);
            // Taking output1 and output3 leaves a gap, so the new connector must fill it with
            // output2 instead of numbering past the highest name.
            foreach (var name in new[] { "output1", "output3" })
            {
                var existing = type.CreateMappingObject(form);
                existing.UiName = name;
                form.MappingObjects.Add(existing);
            }

            var created = type.CreateMappingObject(form);

            Assert.Equal("output2", created.UiName);
            Assert.IsType<JavascriptInputConnector>(created.Inputs.Single(i => i.Name == "value"));
            // Without a mapping, no name is chosen and no input is created.
            var prototype = type.CreateMappingObject(null);
            Assert.Null(prototype.UiName);
            Assert.Empty(prototype.Inputs);
        }

        [Fact]
        public void PlaneTakesTheSelfOutputsOfTheJsxBlocks()
        {
            var axis = new JsxAxis().CreateMappingObject(null);
            var slider = new JsxSlider().CreateMappingObject(null);
            var equation = new JsxEquation().CreateMappingObject(null);
            var plane = new JsxPlane().CreateMappingObject(null);

            Assert.IsType<JavascriptInputConnector>(slider.Inputs.Single());
            Assert.IsType<JavascriptOutputConnector>(slider.Outputs.Single(o => o.Name == "value"));
            var elements = plane.Inputs.Single();
            foreach (var element in new[] { axis, slider, equation })
            {
                var self = Assert.IsType<VisualizeOutputConnector>(element.Outputs.Single(o => o.Name == "self"));
                // All three self outputs connect to the plane's single input, which must then hold
                // three connections.
                new SimpleConnection(self, elements);
            }
            Assert.Equal(3, elements.InputConnections.Count);
        }

        [Fact]
        public void EquationInputsFollowTheBindingsUntilDisposed()
        {
            var type = new JsxEquation();
            var equation = type.CreateMappingObject(null);

            equation.State = new Dictionary<string, string> { { "equation", "y = {a} * x + {b} + {a}" }, { "color", "red" } };
            // {a} appears twice but yields only one input, and the inputs follow first appearance:
            // a, then b.
            Assert.Equal(new[] { "a", "b" }, equation.Inputs.Select(i => i.Name));
            var a = equation.Inputs[0];

            // Editing the dictionary in place leaves the inputs unchanged; only assigning State
            // rebinds them.
            State(equation)["equation"] = "y = {c}";
            Assert.Equal(2, equation.Inputs.Count);

            equation.State = new Dictionary<string, string> { { "equation", "y = {a} * x" }, { "color", "red" } };
            // Reassigning keeps the very same connector object for a and drops b.
            Assert.Same(a, equation.Inputs.Single());

            type.Dispose(equation);
            equation.State = new Dictionary<string, string> { { "equation", "y = {d}" }, { "color", "red" } };
            // After Dispose, the block no longer reacts to state assignments, so {d} adds nothing
            // and a remains.
            Assert.Same(a, equation.Inputs.Single());
        }
    }
}
