using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Mapping;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Equation
{
    /// <summary>
    /// Edit dialog for an equation block. Edits are held locally; OK writes them back as a new
    /// State dictionary, so JsxEquation sees the State change and updates the inputs.
    /// </summary>
    public class EquationEditDialogViewModel : ViewModelBase
    {
        private readonly IMappingObject _mappingObject;
        private readonly Action _closeAction;
        private string _equation;
        private string _javascriptError;

        /// <summary>
        /// Reads "equation" and "color" from State, a string dictionary.
        /// </summary>
        public EquationEditDialogViewModel(IMappingObject mappingObject, Action closeAction)
        {
            _mappingObject = mappingObject;
            _closeAction = closeAction;
            Description = _mappingObject.Description;
            var state = (IDictionary<string, string>)_mappingObject.State;
            Equation = state["equation"];
            Color = state["color"];
        }

        /// <summary>
        /// The block's name, shown read-only.
        /// </summary>
        public string Name
        {
            get { return _mappingObject.UiName; }
        }

        /// <summary>
        /// The block's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The curve colour.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// The equation text; {name} bindings become inputs.
        /// </summary>
        public string Equation
        {
            get { return _equation; }
            set
            {
                if (_equation == value)
                    return;

                _equation = value;
                RaisePropertyChanged(() => Equation);
            }
        }

        /// <summary>
        /// The error of the last syntax check, empty when the equation ran cleanly.
        /// </summary>
        public string JavascriptError
        {
            get { return _javascriptError; }
            set
            {
                if (_javascriptError == value)
                    return;

                _javascriptError = value;
                RaisePropertyChanged(() => JavascriptError);
            }
        }

        /// <summary>
        /// Writes description, equation and colour back, then closes.
        /// </summary>
        public RelayCommand OkCommand
        {
            get { return new RelayCommand(ExecuteOkCommand); }
        }

        private void ExecuteOkCommand()
        {
            _mappingObject.Description = Description;
            _mappingObject.State = new Dictionary<string, string> { { "equation", Equation }, { "color", Color } };
            _closeAction();
        }

        /// <summary>
        /// Closes without writing anything.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get { return new RelayCommand(_closeAction); }
        }
    }
}
