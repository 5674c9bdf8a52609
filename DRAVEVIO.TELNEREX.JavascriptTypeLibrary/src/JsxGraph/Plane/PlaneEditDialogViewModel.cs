/*
 * Backs the plane edit dialog. The constructor reads the plane's description and its four corner
 * coordinates from the mapping object into editable properties. OK writes them back and closes the
 * window. Cancel closes without writing, so the edits are discarded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using DRAVEVIO.TELNEREX.Model.Mapping;

using GalaSoft.MvvmLight.Command;


namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Plane
{
    public class PlaneEditDialogViewModel
    {
        private readonly IMappingObject _mappingObject;
        private readonly Action _closeAction;

        public PlaneEditDialogViewModel(IMappingObject mappingObject, Action closeAction)
        {
            _mappingObject = mappingObject;
            _closeAction = closeAction;
            Description = _mappingObject.Description;
            // The state must be a string dictionary holding topLeftX, topLeftY, bottomRightX and
            // bottomRightY as invariant-culture decimals, or the lookup or decimal.Parse throws;
            // e.g. "1.5" reads as 1.5 even where the system uses a decimal comma.
            var state = ((IDictionary<string, string>)_mappingObject.State);
            TopLeftX = decimal.Parse(state["topLeftX"], CultureInfo.InvariantCulture);
            TopLeftY = decimal.Parse(state["topLeftY"], CultureInfo.InvariantCulture);
            BottomRightX = decimal.Parse(state["bottomRightX"], CultureInfo.InvariantCulture);
            BottomRightY = decimal.Parse(state["bottomRightY"], CultureInfo.InvariantCulture);
        }

        public string Name
        {
            get
            {
                // Read through to the object on each get, so the name cannot be edited here.
                return _mappingObject.UiName;
            }
        }

        public string Description
        {
            get;
            set;
        }

        public decimal TopLeftX
        {
            get;
            set;
        }

        public decimal TopLeftY
        {
            get;
            set;
        }

        public decimal BottomRightX
        {
            get;
            set;
        }

        public decimal BottomRightY
        {
            get;
            set;
        }

        public RelayCommand OkCommand
        {
            get
            {
                // A new RelayCommand bound to ExecuteOkCommand is created on each get.
                return new RelayCommand(ExecuteOkCommand);
            }
        }

        private void ExecuteOkCommand()
        {
            _mappingObject.Description = Description;
            var state = (IDictionary<string, string>)_mappingObject.State;
            // Invariant formatting writes the values in the same form the constructor parses, so a
            // round trip leaves them unchanged.
            state["topLeftX"] = TopLeftX.ToString(CultureInfo.InvariantCulture);
            state["topLeftY"] = TopLeftY.ToString(CultureInfo.InvariantCulture);
            state["bottomRightX"] = BottomRightX.ToString(CultureInfo.InvariantCulture);
            state["bottomRightY"] = BottomRightY.ToString(CultureInfo.InvariantCulture);
            _closeAction();
        }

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
