/*
 * Declares the JsxGraph slider mapping object type, exported through MEF as an IMappingObjectType.
 * Each new object's State is a string dictionary of seven settings, which
 * SliderEditDialogViewModel reads and writes through the public key constants. The object gets one
 * value input, plus a self visualization output and a value output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Properties;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.MappingTool.Interfaces.UI;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Slider
{
	[Export(typeof (IMappingObjectType))]
	public class JsxSlider : JsxTypeBase,
						     ICustomNodeEditDialogProvider
	{
		#region " Constants "

		public const string SETTING_MAX_VALUE = "maxValue";
		public const string SETTING_MIN_VALUE = "minValue";
		public const string SETTING_DEFAULT_VALUE = "defaultValue";
		public const string SETTING_START_X = "startX";
		public const string SETTING_START_Y = "startY";
		public const string SETTING_END_X = "endX";
		public const string SETTING_END_Y = "endY";

		#endregion

		public override string Name => "Slider";

		public override string Description => Resources.text_sliderTypeDescription;

		public override string JavascriptType => "JsxSlider";

		public override string IconResourcePath => "DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Resources.slider.png";

		public override IMappingObject CreateMappingObject(IMapping parent)
		{
			// Values are stored as text: the range 0 to 10 starts at 5, and the slider line runs
			// from (0, 5) to (10, 5). All seven keys must be present, since the dialog reads each
			// one with the indexer.
			var state = new Dictionary<string, string>();
			state[SETTING_MIN_VALUE] = "0";
			state[SETTING_MAX_VALUE] = "10";
			state[SETTING_DEFAULT_VALUE] = "5";
			state[SETTING_START_X] = "0";
			state[SETTING_START_Y] = "5";
			state[SETTING_END_X] = "10";
			state[SETTING_END_Y] = "5";

			var obj = new MappingObject(this, parent) {State = state};
            obj.Inputs.Add(new JavascriptInputConnector("value", String.Empty));
            obj.Outputs.Add(new VisualizeOutputConnector("self", String.Empty));
            obj.Outputs.Add(new JavascriptOutputConnector("value", String.Empty));
			return obj;
		}

		public Window GetCustomEditDialog(IMappingObject mappingObject)
		{
			return new SliderEditDialog(mappingObject);
		}
	}
}
