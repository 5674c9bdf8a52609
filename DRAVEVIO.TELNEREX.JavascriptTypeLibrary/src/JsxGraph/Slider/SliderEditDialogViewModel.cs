/*
 * Backs the slider edit dialog. The constructor copies the description and parses the seven string
 * settings from the object's State dictionary into decimal properties. OK writes them back as
 * invariant-culture text and closes, while Cancel closes without writing. The properties are plain
 * auto-properties and raise no change notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Util;
using GalaSoft.MvvmLight.Command;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.JsxGraph.Slider
{
	public class SliderEditDialogViewModel
	{
		#region " Fields "

		private readonly IMappingObject _mappingObject;
		private readonly Action _closeAction;

		#endregion

		#region " Constructors "

		public SliderEditDialogViewModel(IMappingObject mappingObject, Action closeAction)
		{
			_mappingObject = mappingObject;
			_closeAction = closeAction;

			Description = _mappingObject.Description;
			ReadSettings();
		}
		#endregion

		#region " Public properties "

		/// <summary>
		/// Name is read straight from UiName and cannot be edited here.
		/// </summary>
		public String Name => _mappingObject.UiName;

		public String Description { get; set; }

		public Decimal Min { get; set; }

		public Decimal Max { get; set; }

		public Decimal StartX { get; set; }

		public Decimal StartY { get; set; }

		public Decimal EndX { get; set; }

		public Decimal EndY { get; set; }

		public Decimal DefaultValue { get; set; }

		#endregion

		#region " Commands "

		/// <summary>
		/// Each read builds a new command instance; nothing is cached.
		/// </summary>
		public RelayCommand OkCommand => new RelayCommand(ExecuteOkCommand);

		private void ExecuteOkCommand()
		{
			_mappingObject.Description = Description;
			// Settings are written into the same dictionary held in State, so the mapping object
			// sees the changes at once.
			SaveSettings();
			_closeAction.Invoke();
		}


		public RelayCommand CancelCommand => new RelayCommand(ExecuteCancelCommand);

		private void ExecuteCancelCommand()
		{
			_closeAction.Invoke();
		}

		#endregion

		/// <summary>
		/// Parses through TELNEREXTypeConverter so it reads the same text that SaveSettings writes.
		/// </summary>
		private void ReadSettings()
		{
			// State must be an IDictionary<string, string> holding all seven keys. A missing key
			// makes the indexer throw, and the view model is not built.
			var settings = ((IDictionary<string, string>) _mappingObject.State);
			Min = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_MIN_VALUE]);
			Max = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_MAX_VALUE]);
			StartX = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_START_X]);
			StartY = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_START_Y]);
			EndX = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_END_X]);
			EndY = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_END_Y]);
			DefaultValue = TELNEREXTypeConverter.ParseDecimal(settings[JsxSlider.SETTING_DEFAULT_VALUE]);
		}

		private void SaveSettings()
		{
			var settings = ((IDictionary<string, string>) _mappingObject.State);
			// Invariant culture keeps the decimal point, so 2.5 is stored as "2.5" whatever the
			// user's locale; this is the same form the defaults in JsxSlider use.
			settings[JsxSlider.SETTING_MIN_VALUE] = Min.ToString(CultureInfo.InvariantCulture);
			settings[JsxSlider.SETTING_MAX_VALUE] = Max.ToString(CultureInfo.InvariantCulture);
			settings[JsxSlider.SETTING_START_X] = StartX.ToString(CultureInfo.InvariantCulture);
			settings[JsxSlider.SETTING_START_Y] = StartY.ToString(CultureInfo.InvariantCulture);
			settings[JsxSlider.SETTING_END_X] = EndX.ToString(CultureInfo.InvariantCulture);
			settings[JsxSlider.SETTING_END_Y] = EndY.ToString(CultureInfo.InvariantCulture);
			settings[JsxSlider.SETTING_DEFAULT_VALUE] = DefaultValue.ToString(CultureInfo.InvariantCulture);
		}
	}
}
