using System;
using System.Collections.Generic;
using System.Globalization;

using DRAVEVIO.TELNEREX.Model.Mapping;

using GalaSoft.MvvmLight.Command;


namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Axis
{
    /// <summary>
    /// Copies the axis name and end points out of State on open and writes them back only on Save,
    /// so Cancel leaves State untouched.
    /// </summary>
    public class AxisEditDialogViewModel
    {
        private readonly IMappingObject _mappingObject;
        private readonly Action _closeAction;

        /// <summary>
        /// Reads the JsxAxis keys from State, a string dictionary; a missing key or non-numeric
        /// text throws here and the dialog never opens.
        /// </summary>
        public AxisEditDialogViewModel(IMappingObject mappingObject, Action closeAction)
        {
            _mappingObject = mappingObject;
            _closeAction = closeAction;
            Description = _mappingObject.Description;
            var state = (IDictionary<string, string>)_mappingObject.State;
            AxisName = state[JsxAxis.SETTING_AXISNAME];
            StartX = decimal.Parse(state[JsxAxis.SETTING_START_X], CultureInfo.InvariantCulture);
            StartY = decimal.Parse(state[JsxAxis.SETTING_START_Y], CultureInfo.InvariantCulture);
            EndX = decimal.Parse(state[JsxAxis.SETTING_END_X], CultureInfo.InvariantCulture);
            EndY = decimal.Parse(state[JsxAxis.SETTING_END_Y], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The block's name, shown read-only.
        /// </summary>
        public string Name
        {
            get
            {
                return _mappingObject.UiName;
            }
        }

        /// <summary>
        /// The block's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The axis label.
        /// </summary>
        public string AxisName { get; set; }

        /// <summary>
        /// X of the start point.
        /// </summary>
        public decimal StartX { get; set; }

        /// <summary>
        /// Y of the start point.
        /// </summary>
        public decimal StartY { get; set; }

        /// <summary>
        /// X of the end point.
        /// </summary>
        public decimal EndX { get; set; }

        /// <summary>
        /// Y of the end point.
        /// </summary>
        public decimal EndY { get; set; }

        /// <summary>
        /// Writes description and axis settings back, then closes.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return new RelayCommand(ExecuteOkCommand);
            }
        }

        private void ExecuteOkCommand()
        {
            _mappingObject.Description = Description;
            var state = (IDictionary<string, string>)_mappingObject.State;
            state[JsxAxis.SETTING_AXISNAME] = AxisName;
            state[JsxAxis.SETTING_START_X] = StartX.ToString(CultureInfo.InvariantCulture);
            state[JsxAxis.SETTING_START_Y] = StartY.ToString(CultureInfo.InvariantCulture);
            state[JsxAxis.SETTING_END_X] = EndX.ToString(CultureInfo.InvariantCulture);
            state[JsxAxis.SETTING_END_Y] = EndY.ToString(CultureInfo.InvariantCulture);
            _closeAction();
        }

        /// <summary>
        /// Closes without writing anything.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(ExecuteCancelCommand);
            }
        }

        private void ExecuteCancelCommand()
        {
            _closeAction();
        }
    }
}
