using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using GalaSoft.MvvmLight.Command;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectConfigurationFile
{
    /// <summary>
    /// Wizard part where the user picks the old device's configuration file; Next reads it with
    /// the configuration serializer plug-ins and stores it in the context.
    /// </summary>
    public class SelectConfigurationFilePart : SingleStepWizardPartBase
    {
        private const string RDB_FILE_EXTENSION = "rdb";

        /// <summary>
        /// Kept so the chosen file stays shown when the buttons refresh.
        /// </summary>
        private SelectConfigurationFileControl _selectConfigurationFileControl;
        private string _configurationFileName;
        private RelayCommand _browseConfigurationFileCommand;

        public override Control StepControl
        {
            get { return _selectConfigurationFileControl ?? (_selectConfigurationFileControl = new SelectConfigurationFileControl { DataContext = this }); }
        }

        /// <summary>
        /// The path of the chosen file; Next is enabled while the file exists.
        /// </summary>
        public string ConfigurationFileName
        {
            get { return _configurationFileName; }
            set
            {
                _configurationFileName = value;
                RaisePropertyChanged(() => ConfigurationFileName);
                CanClickNext = File.Exists(value);
            }
        }

        /// <summary>
        /// Opens a file dialog for the old device's configuration file format.
        /// </summary>
        public ICommand BrowseConfigurationFileCommand
        {
            get { return _browseConfigurationFileCommand ?? (_browseConfigurationFileCommand = new RelayCommand(BrowseConfigurationFile)); }
        }

        private void BrowseConfigurationFile()
        {
            var oldDevice = WizardContext.ConfigurationMapping.OldDevice;
            using (var dialog = new System.Windows.Forms.OpenFileDialog())
            {
                dialog.Title = Resources.dlg_selectConfigFile;
                dialog.Filter = string.Format("{0} (*.{1})|*.{1}", oldDevice.ConfigurationStreamFormatName, oldDevice.ConfigurationStreamFormatExtension.TrimStart('.'));
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ConfigurationFileName = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Reads the configuration and moves on; on failure the reason is shown and the wizard
        /// stays here.
        /// </summary>
        public override void OnNextClick()
        {
            try
            {
                var serializerManager = new PluginConfigurationSerializerManager(WizardContext.ApplicationPath.PluginDirectory, Logger);
                var serializationParameter = GetSerializationParameter(serializerManager);
                WizardContext.OldDeviceConfiguration = new ConfigurationFileReader(serializerManager)
                    .ReadConfiguration(ConfigurationFileName, WizardContext.ConfigurationMapping, serializationParameter);
                WizardContext.ConfigurationFileName = ConfigurationFileName;
                WizardContext.SerializationParameter = serializationParameter;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, Resources.message_errorWhileLoadingConfiguration, e);
                System.Windows.Forms.MessageBox.Show(Resources.message_errorWhileLoadingConfiguration + "\n" + e.Message,
                                                     Resources.dlg_captionReadingRelayConfiguration,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            base.OnNextClick();
        }

        /// <summary>
        /// An RDB file holds present and new values; when they differ the user chooses which to
        /// migrate, otherwise the present values are used. Other formats take no parameter.
        /// </summary>
        private ISerializationParameter GetSerializationParameter(IConfigurationSerializerManager serializerManager)
        {
            if (Path.GetExtension(ConfigurationFileName).TrimStart('.').ToLower() != RDB_FILE_EXTENSION)
            {
                return null;
            }

            var rdbSerializer = serializerManager.GetSerializer(new FileStreamFormat { FileExtension = RDB_FILE_EXTENSION }) as IRdbSerializer;
            var parameters = WizardContext.ConfigurationMapping.OldDevice.CapabilityDescription.GetAllParameters();
            var rdbValueType = RdbValueType.PresentConfiguration;
            if (rdbSerializer != null && rdbSerializer.AreNewAndPresentValuesDifferent(ConfigurationFileName, parameters))
            {
                var answer = System.Windows.Forms.MessageBox.Show(
                    string.Format("{0}\n\n{1}: {2}\n\n{3}: {4}", Resources.text_pleaseSelectRdbValueType,
                                  System.Windows.Forms.DialogResult.Yes, Resources.text_rdbPresentValueDescription,
                                  System.Windows.Forms.DialogResult.No, Resources.text_rdbNewValueDescription),
                    Resources.text_rdbValueTypeDifferenceFormat,
                    System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question);
                if (answer == System.Windows.Forms.DialogResult.No)
                {
                    rdbValueType = RdbValueType.NewConfiguration;
                }
            }

            return new RdbSerializationParameter { RdbValueType = rdbValueType };
        }
    }
}
