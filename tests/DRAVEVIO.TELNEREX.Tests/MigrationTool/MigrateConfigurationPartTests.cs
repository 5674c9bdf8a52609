/*
 * Tests the wizard part that runs a configuration migration and shows the package's forms as extra
 * wizard steps. The constructor builds a package whose data flow joins the old parameter P1 to the
 * new Q1, and two forms to Q2 and Q3. It gives P1 the old value 7 and places the part between an
 * order code part and a confirm part. Tests move onto the part, run the migration and enter a
 * value into each shown form, then read the migrated values in Q1, Q2, Q3 order or step back
 * through the forms to the earlier part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;
using DRAVEVIO.TELNEREX.Commons.Evaluation;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Connectors.Output;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.MigrateConfiguration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.Tests.Commons;
using Xunit;
using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class MigrateConfigurationPartTests
    {
        private readonly MigrateConfigurationPart _part = new MigrateConfigurationPart();
        private readonly TestPart _orderCode, _confirm;
        private readonly WizardContext _context;
        private readonly WizardController _controller;
        /// <summary>
        /// Each form's data flow holds one mapping object, and Enter writes its value into that
        /// object.
        /// </summary>
        private readonly Form _first = MakeForm("first"), _second = MakeForm("second");

        /// <summary>
        /// The package maps the old P1 to the new Q1, and asks two forms for the new Q2 and Q3.
        /// </summary>
        public MigrateConfigurationPartTests()
        {
            var package = new ConfigurationMapping(new AsyncEvaluationStrategy()) { OldDevice = MakeDevice("P1"), NewDevice = MakeDevice("Q1", "Q2", "Q3") };
            // The loop pairs sources and targets by index: P1 to Q1, the first form to Q2 and the
            // second form to Q3.
            var targets = package.NewDevice.CapabilityDescription.GetAllParameters().ToList();
            var sources = new IMappingObjectType[]
            {
                new InputParameter(package.OldDevice.CapabilityDescription.GetAllParameters().Single()),
                new FormMappingObjectType(_first), new FormMappingObjectType(_second)
            };
            for (var i = 0; i < sources.Length; i++)
            {
                // Each source is added before its target, so the mapping lists P1, Q1, first form,
                // Q2, second form, Q3, which are the indices the last test's Move depends on.
                var source = sources[i].CreateMappingObject(package.Mapping);
                var target = new OutputParameter(targets[i]).CreateMappingObject(package.Mapping);
                package.Mapping.MappingObjects.Add(source);
                package.Mapping.MappingObjects.Add(target);
                // Single throws unless each source has exactly one output and each target exactly
                // one input.
                new SimpleConnection(source.Outputs.Single(), target.Inputs.Single());
            }

            // This is the old device's only parameter, which gives the migration the value 7 to
            // carry from P1 to Q1.
            var value = new ConfigurationParameter { ParameterDescription = package.OldDevice.CapabilityDescription.GetAllParameters().Single(), Value = "7" };
            _context = new WizardContext
            {
                ConfigurationMapping = package,
                OldDeviceConfiguration = new DeviceConfiguration { ParameterConfiguration = new DefaultParameterConfiguration { Parameters = new List<ConfigurationParameter> { value } } },
                OrderCode = new OrderCode("HB1E"),
                Logger = new TestLogger()
            };
            var log = new List<string>();
            _orderCode = new TestPart("orderCode", log);
            _confirm = new TestPart("confirm", log);
            _controller = new WizardController(_context, new List<IWizardPart> { _orderCode, _part, _confirm });
            // Shows the order code part, so the controller already has a current part before the
            // tests move to index 1.
            _controller.ShowNextPart();
        }

        private static Form MakeForm(string name)
        {
            // The method is static because the field initializers call it, and field initializers
            // cannot call instance methods.
            var form = new Form { Name = name, DataFlow = new MappingImpl(null) };
            Sample.Add(form.DataFlow, new OutputConnectorJavascriptType());
            return form;
        }

        private static Device MakeDevice(params string[] parameterIds)
        {
            var capability = new CapabilityDescription();
            var group = new ParameterGroup("Settings");
            capability.Parameters.AddSubGroup(group);
            foreach (var id in parameterIds)
            {
                group.AddParameterDescription(new ParameterDescription { Identifier = id, Code = id, Name = id, FullName = "Settings - " + id });
            }
            // The first id becomes the device name, so at least one id must be passed.
            return new Device { Name = parameterIds[0], CapabilityDescription = capability };
        }

        /// <summary>
        /// Moves the wizard to the part and runs the migration its preparation would continue
        /// with.
        /// </summary>
        private void EnterAndMigrate()
        {
            // Index 1 is the migration part in the order code, migration, confirm list.
            _controller.MoveTo(1);
            _part.ExecuteMigration();
        }

        /// <summary>
        /// Enters a value into the shown form, as its page does on Next.
        /// </summary>
        private void Enter(string value)
        {
            // Single assumes the shown form's data flow still holds only the object that MakeForm
            // added.
            ShownForm.DataFlow.MappingObjects.Single().State = value;
            _part.OnNextClick();
        }

        private IEnumerable<string> MigratedValues => _context.MigratedConfiguration.ParameterConfiguration.Parameters.Select(p => p.Value);

        /// <summary>
        /// The cast throws if the current step is not a form step, for example once the wizard has
        /// left the part.
        /// </summary>
        private Form ShownForm => ((FormWizardStep)_controller.CurrentStep).Form;

        [Fact]
        public void FormsAreShownAsStepsAndTheirValuesReachTheNewParameters()
        {
            EnterAndMigrate();
            Assert.Same(_first, ShownForm);
            // While a form is shown, all three buttons are enabled.
            Assert.True(_controller.CanClickNext && _controller.CanClickPrevious && _controller.CanClickCancel);

            Enter("7.5");
            Assert.Same(_second, ShownForm);
            Enter("on");

            Assert.Same(_confirm, _controller.CurrentPart);
            // 7 comes from the old configuration through P1, and the other two values come from
            // the forms.
            Assert.Equal(new[] { "7", "7.5", "on" }, MigratedValues);
            // The context's order code reaches the evaluation context.
            Assert.Equal("HB1E", ((EvaluationContext)_context.EvaluationContext).OrderCode.Value);
        }

        [Fact]
        public void BackRewindsToThePreviousFormAndFromTheFirstFormToThePreviousPart()
        {
            EnterAndMigrate();
            Enter("7.5");

            // Back from the second form shows the first form, and back again leaves the part.
            _part.OnPreviousClick();
            Assert.Same(_first, ShownForm);
            _part.OnPreviousClick();
            Assert.Same(_orderCode, _controller.CurrentPart);

            // Entering again runs a fresh migration, and the new form values replace 7.5 and on.
            EnterAndMigrate();
            Enter("8");
            Enter("off");
            Assert.Equal(new[] { "7", "8", "off" }, MigratedValues);
        }

        [Fact]
        public void BackFromAFormEvaluatedFirstShowsThePreviousPart()
        {
            // The first form, which has no inputs, is listed before the old parameter.
            _context.ConfigurationMapping.Mapping.MappingObjects.Move(2, 0);
            EnterAndMigrate();
            Assert.Same(_first, ShownForm);

            _part.OnPreviousClick();
            Assert.Same(_orderCode, _controller.CurrentPart);
        }
    }
}
