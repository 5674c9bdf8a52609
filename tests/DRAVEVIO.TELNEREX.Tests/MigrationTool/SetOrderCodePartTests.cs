/*
 * Tests the order code step. The entered code must match the package's target pattern, where each
 * asterisk takes any one character, and the validator must accept it before the code is stored and
 * the wizard moves on. The controller is moved twice so that the part is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SetOrderCode;
using DRAVEVIO.TELNEREX.Model;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class SetOrderCodePartTests
    {
        private readonly TestToolAdapter _validator = new TestToolAdapter();
        private readonly TestLogger _logger = new TestLogger();
        private readonly WizardContext _context;
        private readonly SetOrderCodePart _part = new SetOrderCodePart();
        private readonly TestPart _next;
        private readonly WizardController _controller;

        public SetOrderCodePartTests()
        {
            var log = new List<string>();
            _context = new WizardContext
            {
                ConfigurationMapping = new ConfigurationMapping { OrderCodeTargetPattern = "HB**1E" },
                OrderCodeValidator = _validator,
                Logger = _logger
            };
            _next = new TestPart("next", log);
            _controller = new WizardController(_context, new List<IWizardPart> { new TestPart("previous", log), _part, _next });
            _controller.ShowNextPart();
            _controller.ShowNextPart();
        }

        [Fact]
        public void AMatchingCodeAcceptedByTheValidatorIsStoredAndTheWizardMovesOn()
        {
            Assert.Same(_part, _controller.CurrentStep);
            // A blank code keeps Next disabled.
            _part.OrderCode = " ";
            Assert.False(_part.CanClickNext);
            _part.OrderCode = "HBa71E";
            Assert.True(_part.CanClickNext);

            _part.OnNextClick();

            Assert.Equal("HBa71E", _context.OrderCode.Value);
            // The validator is called once, with the code exactly as entered.
            Assert.Equal(new[] { "HBa71E" }, _validator.ValidatedCodes);
            Assert.Same(_next, _controller.CurrentPart);
        }

        [Theory]
        [InlineData("HBa72E", true, "message_errorOrderCodeTargetPattern")]
        [InlineData("HBa71", true, "message_errorOrderCodeTargetPattern")]
        [InlineData("HBa71E", false, "message_errorInvalidOrderCode")]
        public void ACodeOffThePatternOrRefusedByTheValidatorIsReportedAndKeepsTheStep(string code, bool valid, string messageKey)
        {
            _validator.Validate = c => valid;
            _part.OrderCode = code;

            // The message box shown after the log needs a display, which the tests lack.
            Assert.Throws<TypeInitializationException>(() => _part.OnNextClick());

            // StartsWith allows more text after the resource message in the logged line.
            Assert.StartsWith(Resources.ResourceManager.GetString(messageKey), _logger.Messages.Last());
            Assert.Null(_context.OrderCode);
            Assert.Same(_part, _controller.CurrentPart);
        }
    }
}
