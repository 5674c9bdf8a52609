/*
 * Defines the Axis mapping-object type. Each new object carries a string dictionary holding the
 * axis name and its start and end coordinates. Its only connector is a self visualize output.
 * Editing goes through AxisEditDialog, which ICustomNodeEditDialogProvider exposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Axis
{
    [Export(typeof(IMappingObjectType))]
    public class JsxAxis : JsxTypeBase, ICustomNodeEditDialogProvider
    {
        /// <summary>
        /// Keys of the state dictionary built in CreateMappingObject, where every value is kept as
        /// a string.
        /// </summary>
        public const string SETTING_AXISNAME = "name";
        public const string SETTING_START_X = "startX";
        public const string SETTING_START_Y = "startY";
        public const string SETTING_END_X = "endX";
        public const string SETTING_END_Y = "endY";

        public override string Name
        {
            get
            {
                return "Axis";
            }
        }

        public override string Description
        {
            get
            {
                return Resources.text_axisTypeDescription;
            }
        }

        public override string JavascriptType
        {
            get { return "JsxAxis";  }
        }

        public override string IconResourcePath
        {
            get
            {
                return "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.axis.png";
            }
        }

        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            // The defaults give an axis named axis running from (0,0) to (100,0), a horizontal
            // line along y = 0.
            var state = new Dictionary<string, string>();
            state[SETTING_AXISNAME] = "axis";
            state[SETTING_START_X] = "0";
            state[SETTING_END_X] = "100";
            state[SETTING_START_Y] = "0";
            state[SETTING_END_Y] = "0";

            var mappingObject = new MappingObject(this, parent)
            {
                State = state
            };
            // The object has no inputs, and this self output is its only connector.
            mappingObject.Outputs.Add(new VisualizeOutputConnector("self", String.Empty));
            return mappingObject;
        }

        public System.Windows.Window GetCustomEditDialog(IMappingObject mappingObject)
        {
            // A new dialog is built on each call, wrapping the given object.
            return new AxisEditDialog(mappingObject);
        }
    }
}
