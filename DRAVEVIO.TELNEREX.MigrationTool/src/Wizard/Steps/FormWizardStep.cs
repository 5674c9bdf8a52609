using System;
using System.IO;
using System.Text;
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using Form = DRAVEVIO.TELNEREX.Model.Form;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps
{
    /// <summary>
    /// Shows a form met during evaluation as a wizard step: the form's HTML inside the form viewer
    /// template, in a browser. The template's script computes the form's output values from the
    /// fields and the form's data flow; <see cref="Commit"/> writes them into the data flow.
    /// </summary>
    public class FormWizardStep : WizardStepBase, IDisposable
    {
        private const string TEMPLATE_FILE_NAME = "FormViewer.htm";

        private readonly IApplicationPathProvider _applicationPath;
        private readonly JsonDataflowSerializer _dataFlowSerializer = new JsonDataflowSerializer();
        private string _pagePath;

        /// <summary>
        /// The control holding the browser, kept for the step's life so the values entered stay.
        /// </summary>
        private ContentControl _stepControl;

        /// <summary>
        /// Creates the step for the form; the page is written and shown when the step's control is
        /// first asked for.
        /// </summary>
        public FormWizardStep(Form form, IApplicationPathProvider applicationPath)
        {
            Form = form;
            _applicationPath = applicationPath;
        }

        /// <summary>
        /// The form shown.
        /// </summary>
        public Form Form { get; private set; }

        /// <summary>
        /// Run by the wizard's Next while this step is shown.
        /// </summary>
        public Action OnNextAction { get; set; }

        /// <summary>
        /// Run by the wizard's Back while this step is shown.
        /// </summary>
        public Action OnPreviousAction { get; set; }

        public override Control StepControl
        {
            get { return _stepControl ?? (_stepControl = CreateStepControl()); }
        }

        /// <summary>
        /// Writes the output values the page computed into the form's data flow. A step never
        /// shown has no values to write.
        /// </summary>
        public void Commit()
        {
            if (_stepControl != null)
            {
                _dataFlowSerializer.DeserializeOutputValues(Form.DataFlow, ReadOutputValues());
            }
        }

        /// <summary>
        /// Releases the browser and deletes the page written for it.
        /// </summary>
        public void Dispose()
        {
            if (_stepControl != null)
            {
                DisposeBrowser();
            }
            if (_pagePath != null && File.Exists(_pagePath))
            {
                File.Delete(_pagePath);
            }
        }

        private ContentControl CreateStepControl()
        {
            var browser = new WebBrowser();
            browser.Navigate(new Uri(WritePage()));
            return new ContentControl { Content = browser };
        }

        /// <summary>
        /// Fills the template with its own folder (for the scripts beside it), the form's folder,
        /// its data flow as JSON and its HTML, and writes the page to the temporary folder.
        /// </summary>
        private string WritePage()
        {
            var template = File.ReadAllText(Path.Combine(_applicationPath.FormViewerTemplateDir, TEMPLATE_FILE_NAME));
            var page = template.Replace("[FORM_VIEWER_DIR]", new Uri(Path.GetFullPath(_applicationPath.FormViewerTemplateDir)).AbsoluteUri.TrimEnd('/'))
                               .Replace("[FORM_BASE]", Form.BaseUri != null ? Form.BaseUri.AbsoluteUri.TrimEnd('/') + "/" : string.Empty)
                               .Replace("[DATA_FLOW]", _dataFlowSerializer.Serialize(Form.DataFlow))
                               .Replace("[FORM_HTML]", Form.Html);
            _pagePath = Path.Combine(_applicationPath.TempDirectory, Guid.NewGuid() + ".htm");
            File.WriteAllText(_pagePath, page, Encoding.UTF8);
            return _pagePath;
        }

        private string ReadOutputValues()
        {
            return (string)((WebBrowser)_stepControl.Content).InvokeScript("getOutputValues");
        }

        private void DisposeBrowser()
        {
            ((WebBrowser)_stepControl.Content).Dispose();
        }
    }
}
