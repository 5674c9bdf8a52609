/*
 * Checks the edit dialogs of the JSX and HTML blocks. The slider and plane dialogs read and write
 * numeric state in invariant form even under a decimal-comma culture, and the plane dialog refuses
 * non-numeric state when it is built. The equation dialog replaces the state object on OK only, so
 * inputs follow the equation's placeholders. The text field dialog writes range and validation on
 * OK only. Each dialog gets Close as its close callback, which counts calls in _closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks.TextField;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Equation;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Plane;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Slider;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Mapping;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.JavascriptTypes
{
    public class EditDialogViewModelTests
    {
        /// <summary>
        /// xUnit's new instance for each test starts this count at zero.
        /// </summary>
        private int _closed;

        private void Close()
        {
            _closed++;
        }

        /// <summary>
        /// The JSX types keep a string dictionary as state; the cast throws for any other state.
        /// </summary>
        private static Dictionary<string, string> State(IMappingObject mappingObject)
        {
            return (Dictionary<string, string>)mappingObject.State;
        }

        /// <summary>
        /// Runs under a culture with a decimal comma, so only invariant parsing and writing pass.
        /// </summary>
        private static void InGerman(Action action)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally keeps de-DE from leaking into later tests on the same
                // thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SliderAndPlaneDialogsWriteInvariantNumbersAndPlaneRefusesText() => InGerman(() =>
        {
            var slider = new JsxSlider().CreateMappingObject(null);
            State(slider)["maxValue"] = "10.5";
            var sliderViewModel = new SliderEditDialogViewModel(slider, Close);
            // Under de-DE a culture-bound parse would read the period as a group separator and
            // give 105, so 10.5 proves an invariant parse.
            Assert.Equal(10.5m, sliderViewModel.Max);
            sliderViewModel.DefaultValue = 2.5m;
            sliderViewModel.OkCommand.Execute(null);
            // Both values are written with a period, "2.5|10.5", not "2,5".
            Assert.Equal("2.5|10.5", State(slider)["defaultValue"] + "|" + State(slider)["maxValue"]);

            var plane = new JsxPlane().CreateMappingObject(null);
            var planeViewModel = new PlaneEditDialogViewModel(plane, Close) { TopLeftY = 7.5m };
            planeViewModel.OkCommand.Execute(null);
            Assert.Equal("7.5", State(plane)["topLeftY"]);
            State(plane)["bottomRightX"] = "wide";
            // The plane dialog parses its state when built, so bad text throws in the constructor
            // rather than on OK.
            Assert.Throws<FormatException>(() => new PlaneEditDialogViewModel(plane, Close));
        });

        [Fact]
        public void EquationDialogReplacesStateSoInputsFollow()
        {
            var equation = new JsxEquation().CreateMappingObject(null);
            var state = equation.State;
            new EquationEditDialogViewModel(equation, Close) { Equation = "y = {k} * x" }.CancelCommand.Execute(null);
            // Cancel must leave the very same state object, not an equal copy.
            Assert.Same(state, equation.State);

            var viewModel = new EquationEditDialogViewModel(equation, Close) { Equation = "y = {k} * x", Color = "green" };
            viewModel.OkCommand.Execute(null);

            Assert.Equal("y = {k} * x|green", State(equation)["equation"] + "|" + State(equation)["color"]);
            // The {k} placeholder becomes the only input, named k.
            Assert.Equal("k", equation.Inputs.Single().Name);
            // The cancelled dialog and the confirmed one each call Close once.
            Assert.Equal(2, _closed);
        }

        [Fact]
        public void TextFieldDialogWritesRangeAndValidationOnOkOnly()
        {
            var textField = new MappingObject(null, null) { UiName = "age", State = new TextFieldModel { Id = "age" } };
            var cancelled = new TextFieldEditDialogViewModel(textField, Close) { ShouldValidate = true, MaxValue = 5 };
            cancelled.CloseCommand.Execute(null);
            var model = (TextFieldModel)textField.State;
            // Closing without OK writes nothing, so ShouldValidate stays false.
            Assert.False(model.ShouldValidate);

            var viewModel = new TextFieldEditDialogViewModel(textField, Close) { Name = "other", ShouldValidate = true, MinValue = 1.5m, MaxValue = 10 };
            viewModel.OkCommand.Execute(null);

            // Name "other" is not written to UiName, while validation and the 1.5 to 10 range are.
            Assert.Equal("age|True|1.5|10", textField.UiName + "|" + model.ShouldValidate + "|" + model.Range.Minimum + "|" + model.Range.Maximum);
            Assert.Equal(2, _closed);
        }
    }
}
