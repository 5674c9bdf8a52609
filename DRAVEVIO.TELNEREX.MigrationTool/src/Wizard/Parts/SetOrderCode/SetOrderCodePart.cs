using System;
using System.Linq;
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SetOrderCode
{
    /// <summary>
    /// Wizard part where the user enters the new device's order code; Next checks it against the
    /// package's target pattern and the order code validator before it is stored.
    /// </summary>
    public class SetOrderCodePart : SingleStepWizardPartBase
    {
        /// <summary>
        /// The control is kept so typing is not interrupted when the buttons refresh.
        /// </summary>
        private SetOrderCodeControl _setOrderCodeControl;
        private string _orderCode;

        public override Control StepControl
        {
            get { return _setOrderCodeControl ?? (_setOrderCodeControl = new SetOrderCodeControl { DataContext = this }); }
        }

        /// <summary>
        /// The order code entered; Next is enabled while it is not blank.
        /// </summary>
        public string OrderCode
        {
            get { return _orderCode; }
            set
            {
                _orderCode = value;
                RaisePropertyChanged(() => OrderCode);
                CanClickNext = !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// Stores the order code and moves on when it matches the target pattern and the validator
        /// accepts it; otherwise the reason is shown and the wizard stays here.
        /// </summary>
        public override void OnNextClick()
        {
            var orderCode = OrderCode.Trim();
            var mapping = WizardContext.ConfigurationMapping;
            string message = null;
            Exception error = null;

            try
            {
                if (!MatchesTargetPattern(orderCode, mapping.OrderCodeTargetPattern))
                {
                    message = Resources.message_errorOrderCodeTargetPattern + "\n" + Resources.text_shouldMatchTargetOrderCodePattern + " " + mapping.OrderCodeTargetPattern;
                }
                else if (!WizardContext.OrderCodeValidator.IsValid(orderCode, mapping.NewDevice))
                {
                    message = Resources.message_errorInvalidOrderCode;
                }
            }
            catch (ConfigurationToolException e)
            {
                message = Resources.message_errorWhileValidatingOrderCode + "\n" + e.Message;
                error = e;
            }
            catch (Exception e)
            {
                message = Resources.message_unexpectedErrorWhileValidatingOrderCode;
                error = e;
            }

            if (message != null)
            {
                Logger.Log(LogLevel.Error, message, error);
                System.Windows.Forms.MessageBox.Show(message, Resources.dlg_captionValidatingOrderCode,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            WizardContext.OrderCode = new OrderCode(orderCode);
            base.OnNextClick();
        }

        /// <summary>
        /// An empty pattern matches every code; otherwise the code has the pattern's length, '*'
        /// matches any one character and every other character must be equal.
        /// </summary>
        private static bool MatchesTargetPattern(string orderCode, string pattern)
        {
            return string.IsNullOrEmpty(pattern)
                   || (orderCode.Length == pattern.Length && pattern.Zip(orderCode, (p, c) => p == '*' || p == c).All(m => m));
        }
    }
}
