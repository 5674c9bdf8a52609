/*
 * Tests how the wizard controller navigates a list of parts: an uncounted loading part followed by
 * three counted parts, a, b and c, with b marked as not a first step. Each test part appends to a
 * shared log when it is entered and left, so the tests can check which hooks ran and in what
 * order, and the tool adapter records each stop. Further tests cover a part moving on from its own
 * entry hook, finishing and cancelling, and the controller's property change notifications.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class WizardControllerTests
    {
        private readonly List<string> _log = new List<string>();
        private readonly TestToolAdapter _adapter = new TestToolAdapter();
        private readonly WizardContext _context;
        private readonly TestPart _loading, _a, _b, _c;
        private readonly WizardController _controller;

        public WizardControllerTests()
        {
            _context = new WizardContext { ToolAdapter = _adapter, Logger = new TestLogger() };
            _loading = new TestPart("loading", _log, counted: false);
            _a = new TestPart("a", _log);
            _b = new TestPart("b", _log) { IsFirstStep = false };
            _c = new TestPart("c", _log);
            _controller = new WizardController(_context, new List<IWizardPart> { _loading, _a, _b, _c });
        }

        [Fact]
        public void NavigationRunsTheHooksAndCountsOnlyCountedParts()
        {
            // Creating the controller hands both itself and the context to the parts.
            Assert.Same(_controller, _c.WizardController);
            Assert.Same(_context, _loading.WizardContext);
            Assert.Null(_controller.CurrentPart);
            // The total is three, because the loading part is not counted.
            Assert.Equal(3, _controller.TotalStepCount);

            _controller.ShowNextPart();
            Assert.Same(_loading, _controller.CurrentPart);
            // The loading part has step number 0, and a, the first counted part, has step number
            // 1.
            Assert.Equal(0, _controller.CurrentStepNumber);
            Assert.True(_controller.IsFirstStep);

            _controller.ShowNextPart();
            Assert.Equal(1, _controller.CurrentStepNumber);
            Assert.True(_controller.IsFirstStep);

            _controller.ShowNextPart();
            _controller.ShowNextPart();
            Assert.Same(_c, _controller.CurrentPart);
            Assert.Equal(3, _controller.CurrentStepNumber);
            Assert.False(_controller.IsFirstStep);
            Assert.True(_controller.IsLastStep);
            _c.IsLastStep = null;
            // When c's own value is null, the controller reports false.
            Assert.False(_controller.IsLastStep);

            _controller.ShowPreviousPart();
            _controller.ShowPreviousPart();
            Assert.Same(_a, _controller.CurrentPart);
            // Back from the first counted part skips the uncounted loading part: there is nowhere to go.
            Assert.Throws<InvalidOperationException>(() => _controller.ShowPreviousPart());
            Assert.Same(_a, _controller.CurrentPart);
            // Each move logs the part being left before the part being entered: after loading come
            // ">loading" then "a>", and going back gives "<c" then "b<". The failed back move from
            // a adds no "<a".
            Assert.Equal(new[] { "loading>", ">loading", "a>", ">a", "b>", ">b", "c>", "<c", "b<", "<b", "a<" }, _log);
        }

        [Fact]
        public void APartMayNavigateFromItsOwnEntryHook()
        {
            // b's entry hooks move on at once, so entering b forward lands on c and entering it
            // backward lands on a.
            _b.EnteredAsNext = () => _controller.ShowNextPart();
            _b.EnteredAsPrevious = () => _controller.ShowPreviousPart();

            _controller.ShowNextPart();
            _controller.ShowNextPart();
            _controller.ShowNextPart();
            Assert.Same(_c, _controller.CurrentPart);
            _controller.ShowPreviousPart();
            Assert.Same(_a, _controller.CurrentPart);
            // The log matches the first test, so moves made from inside an entry hook run the same
            // hooks in the same order as separate moves.
            Assert.Equal(new[] { "loading>", ">loading", "a>", ">a", "b>", ">b", "c>", "<c", "b<", "<b", "a<" }, _log);
        }

        [Fact]
        public void NextAfterTheLastPartFinishesOnceAndCancelStopsOnce()
        {
            var stopping = new List<bool>();
            _controller.OnWizardStopping += stopping.Add;
            _context.Success = true;

            // The fourth call reaches c, and the fifth, past the last part, finishes the wizard.
            for (var i = 0; i < 5; i++)
            {
                _controller.ShowNextPart();
            }
            // A stop after finishing raises nothing more.
            _controller.StopMigration();

            Assert.Equal(new[] { true }, stopping);
            Assert.Equal(new[] { true }, _adapter.Stops);
            Assert.Same(_c, _controller.CurrentPart);

            var cancelled = new WizardController(new WizardContext { ToolAdapter = _adapter, Logger = new TestLogger() }, new List<IWizardPart> { _a });
            cancelled.OnWizardStopping += stopping.Add;
            cancelled.ShowNextPart();
            cancelled.StopMigration();
            // The second stop is ignored, so each list gains only one false.
            cancelled.StopMigration();
            Assert.Equal(new[] { true, false }, stopping);
            Assert.Equal(new[] { true, false }, _adapter.Stops);
        }

        [Fact]
        public void CurrentStepChangeIsRaisedOnEverySetAndWhenTheCurrentPartsButtonsChange()
        {
            var changes = new List<string>();
            _controller.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            _controller.ShowNextPart();
            _controller.ShowNextPart();

            _controller.CurrentStep = null;
            _controller.CurrentStep = null;
            _a.CanClickNext = true;
            _a.Raise("CanClickNext");
            _a.Raise("Other");
            // Three notifications arrive and none is named "Other", so a's unrelated property is
            // not passed on; the controller's CanClickNext then reads a's new value.
            Assert.Equal(new[] { "CurrentStep", "CurrentStep", "CurrentStep" }, changes);
            Assert.True(_controller.CanClickNext);

            _controller.ShowNextPart();
            _a.Raise("CanClickCancel");
            _b.Raise("CanClickPrevious");
            // The move to b and the two raises together add only one notification.
            Assert.Equal(4, changes.Count);
        }
    }
}
