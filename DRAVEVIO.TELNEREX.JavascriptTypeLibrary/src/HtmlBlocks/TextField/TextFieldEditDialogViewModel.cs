/*
 * Backs the edit dialog of a text field mapping object. It copies the object's name, description,
 * and its TextFieldModel range and validation flag into bindable properties, and writes them back
 * only when OK runs. Each setter raises a change notification only when the value actually
 * differs.
 */
using System;
using DRAVEVIO.TELNEREX.Model.Mapping;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace DRAVEVIO.TELNEREX.JavascriptTypeLibrary.HtmlBlocks.TextField
{
    public class TextFieldEditDialogViewModel : ViewModelBase
    {
	    private readonly IMappingObject _mappingObject;
	    private readonly Action _closeAction;

		private String _name;

		public String Name
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;

				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}

		private String _description;

		public String Description
		{
			get { return _description; }
			set
			{
				if (_description == value)
					return;

				_description = value;
				RaisePropertyChanged(() => Description);
			}
		}

		private Boolean _shouldValidate;

		public Boolean ShouldValidate
		{
			get { return _shouldValidate; }
			set
			{
				if (_shouldValidate == value)
					return;

				_shouldValidate = value;
				RaisePropertyChanged(() => ShouldValidate);
			}
		}

		private Decimal _maxValue;

		public Decimal MaxValue
		{
			get { return _maxValue; }
			set
			{
				if (_maxValue == value)
					return;

				_maxValue = value;
				RaisePropertyChanged(() => MaxValue);
			}
		}

		private Decimal _minValue;

		public Decimal MinValue
		{
			get { return _minValue; }
			set
			{
				if (_minValue == value)
					return;

				_minValue = value;
				RaisePropertyChanged(() => MinValue);
			}
		}

		public TextFieldEditDialogViewModel(IMappingObject mappingObject, Action closeAction)
		{
			_mappingObject = mappingObject;
			_closeAction = closeAction;

			Name = _mappingObject.UiName;
			Description = _mappingObject.Description;

			// State must hold a TextFieldModel here, or the cast throws and no view model is
			// built.
			var state = (TextFieldModel) mappingObject.State;
			MaxValue = state.Range.Maximum;
			MinValue = state.Range.Minimum;
			ShouldValidate = state.ShouldValidate;
		}

		private RelayCommand _okCommand;

		public RelayCommand OkCommand
		{
			// Commands are created on the first read and then reused, so every binding sees the
			// same instance.
			get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand)); }
		}

		private void ExecuteOkCommand()
		{
			// The values go into the model held in State itself, so the mapping object sees them
			// without a further copy; Name is not written back.
			_mappingObject.Description = Description;
			var state = (TextFieldModel) _mappingObject.State;
			state.Range.Maximum = MaxValue;
			state.Range.Minimum = MinValue;
			state.ShouldValidate = ShouldValidate;
			// Closing runs through CloseCommand, so OK and a plain close end in the same close
			// action. A plain close leaves the model untouched, because edits live only in this
			// view model until OK runs.
			CloseCommand.Execute(null);
		}

		private RelayCommand _closeCommand;

		public RelayCommand CloseCommand
		{
			get { return _closeCommand ?? (_closeCommand = new RelayCommand(ExecuteCloseCommand)); }
		}

		private void ExecuteCloseCommand()
		{
			_closeAction.Invoke();
		}
	}
}
