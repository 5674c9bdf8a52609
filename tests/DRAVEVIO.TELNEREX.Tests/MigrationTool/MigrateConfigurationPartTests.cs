using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;
using DRAVEVIO.TELNEREX.Commons.Evaluation;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.MigrateConfiguration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class MigrateConfigurationPartTests
    {
        private readonly MigrateConfigurationPart _part = new MigrateConfigurationPart();
        private readonly TestPart _orderCode, _confirm;
        private readonly WizardContext _context;
        private readonly WizardController _controller;
        private readonly FormType _first = new FormType("first"), _second = new FormType("second");

        /// <summary>
        /// The package maps the old P1 through two forms, each appending its name, to the new Q1.
        /// </summary>
        public MigrateConfigurationPartTests()
        {
            var package = new ConfigurationMapping(new AsyncEvaluationStrategy()) { OldDevice = MakeDevice("P1"), NewDevice = MakeDevice("Q1") };
            var chain = new IMappingObjectType[]
            {
                new InputParameter(package.OldDevice.CapabilityDescription.GetAllParameters().Single()), _first, _second,
                new OutputParameter(package.NewDevice.CapabilityDescription.GetAllParameters().Single())
            }.Select(t => t.CreateMappingObject(package.Mapping)).ToList();
            chain.ForEach(package.Mapping.MappingObjects.Add);
            for (var i = 1; i < chain.Count; i++)
            {
                new SimpleConnection(chain[i - 1].Outputs.Single(), chain[i].Inputs.Single());
            }

            var source = new ConfigurationParameter { ParameterDescription = package.OldDevice.CapabilityDescription.GetAllParameters().Single(), Value = "7" };
            _context = new WizardContext
            {
                ConfigurationMapping = package,
                OldDeviceConfiguration = new DeviceConfiguration { ParameterConfiguration = new DefaultParameterConfiguration { Parameters = new List<ConfigurationParameter> { source } } },
                OrderCode = new OrderCode("HB1E"),
                Logger = new TestLogger()
            };
            var log = new List<string>();
            _orderCode = new TestPart("orderCode", log);
            _confirm = new TestPart("confirm", log);
            _controller = new WizardController(_context, new List<IWizardPart> { _orderCode, _part, _confirm });
            _controller.ShowNextPart();
        }

        private static Device MakeDevice(string parameterId)
        {
            var capability = new CapabilityDescription();
            var group = new ParameterGroup("Settings");
            capability.Parameters.AddSubGroup(group);
            group.AddParameterDescription(new ParameterDescription { Identifier = parameterId, Code = parameterId, Name = parameterId, FullName = "Settings - " + parameterId });
            return new Device { Name = parameterId, CapabilityDescription = capability };
        }

        /// <summary>
        /// Enters the part and runs the migration the preparation step would continue with; the
        /// preparation itself shows a WPF progress step, which cannot load here.
        /// </summary>
        private void EnterAndMigrate()
        {
            Assert.ThrowsAny<TypeLoadException>(() => _controller.ShowNextPart());
            typeof(MigrateConfigurationPart).GetMethod("ExecuteMigration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_part, null);
        }

        private Form ShownForm => ((FormWizardStep)_controller.CurrentStep).Form;

        [Fact]
        public void FormsAreShownAsStepsAndNextFinishesTheMigration()
        {
            EnterAndMigrate();
            Assert.Same(_first.Form, ShownForm);
            Assert.True(_controller.CanClickNext && _controller.CanClickPrevious && _controller.CanClickCancel);

            _part.OnNextClick();
            Assert.Same(_second.Form, ShownForm);
            _part.OnNextClick();

            Assert.Same(_confirm, _controller.CurrentPart);
            Assert.Equal("7 first second", _context.MigratedConfiguration.ParameterConfiguration.Parameters.Single().Value);
            Assert.Equal("HB1E", ((EvaluationContext)_context.EvaluationContext).OrderCode.Value);
        }

        [Fact]
        public void BackRewindsToThePreviousFormAndFromTheFirstFormToThePreviousPart()
        {
            EnterAndMigrate();
            _part.OnNextClick();

            _part.OnPreviousClick();
            Assert.Same(_first.Form, ShownForm);
            Assert.Null(_second.Output);
            _part.OnPreviousClick();
            Assert.Same(_orderCode, _controller.CurrentPart);

            EnterAndMigrate();
            _part.OnNextClick();
            _part.OnNextClick();
            Assert.Equal("7 first second", _context.MigratedConfiguration.ParameterConfiguration.Parameters.Single().Value);
        }

        /// <summary>
        /// A form type showing its form through the context's viewer; continuing appends its name.
        /// </summary>
        private class FormType : IFormMappingObjectType
        {
            private IMappingObject _mappingObject;

            public FormType(string name)
            {
                Form = new Form { Name = name };
            }

            public Form Form { get; }
            public string Output => _mappingObject.Outputs[0].Value;
            public string Name => Form.Name;
            public string Description => Form.Name;
            public MappingObjectTypeCategory Category => MappingObjectTypeCategory.Miscellaneous;
            public BitmapImage Icon => null;
            public Color ColorIdentifier => default(Color);
            public IEnumerable<ITypeParameter> Parameters => new[] { Form };

            public IMappingObject CreateMappingObject(IMapping parent)
            {
                _mappingObject = new MappingObject(this, parent);
                _mappingObject.Inputs.Add(new InputConnector(ConnectorType.Value, "in"));
                _mappingObject.Outputs.Add(new OutputConnector(ConnectorType.Value, "out"));
                return _mappingObject;
            }

            public void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
            {
                evaluationContext.FormViewer.Show(Form, () =>
                {
                    mappingObject.Outputs[0].Value = mappingObject.Inputs[0].Value + " " + Form.Name;
                    continueAction();
                });
            }

            public void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
            {
                mappingObject.Outputs[0].Value = null;
                continueAction();
            }

            public IParameterizedMappingObjectType Copy(ConfigurationMapping targetMapping) => this;
            public void Dispose(IMappingObject mappingObject) { }
        }
    }
}
