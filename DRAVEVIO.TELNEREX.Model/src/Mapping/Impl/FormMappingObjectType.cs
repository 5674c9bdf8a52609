using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
using DRAVEVIO.TELNEREX.Model.Properties;
using DRAVEVIO.TELNEREX.Util;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// Form <see cref="IFormMappingObjectType"/>: shows its <see cref="Form"/> to the user during
    /// evaluation; the values the form's data flow gives its output connector blocks become the
    /// object's outputs.
    /// </summary>
    public class FormMappingObjectType : BaseMappingObjectType, IFormMappingObjectType
    {
        /// <summary>
        /// Path to the icon resource that is shown in the user interface for this type.
        /// </summary>
        const string ICON_RESOURCE_PATH = "DRAVEVIO.TELNEREX.Model.Mapping.Impl.Resources.form.png";

        /// <summary>
        /// The script type of the data flow blocks that give the form's outputs.
        /// </summary>
        const string OUTPUT_CONNECTOR_TYPE = "OutputConnector";

        /// <summary>
        /// Creates a new instance of the <see cref="FormMappingObjectType"/> class.
        /// </summary>
        /// <param name="form">The form shown by this object type.</param>
        public FormMappingObjectType(Form form)
        {
            Form = form;
        }

        /// <summary>
        /// The form shown on the user interface.
        /// </summary>
        public Form Form { get; private set; }

        /// <summary>
        /// Name of this mapping object type.
        /// </summary>
        public override string Name
        {
            get { return Resources.text_formTypeName; }
        }

        /// <summary>
        /// Short friendly description of this mapping object type.
        /// </summary>
        public override string Description
        {
            get { return Resources.text_formTypeDescription; }
        }

        /// <summary>
        /// Category of this type.
        /// </summary>
        public override MappingObjectTypeCategory Category
        {
            get { return MappingObjectTypeCategory.Miscellaneous; }
        }

        /// <summary>
        /// Color identifier for the type in user interface.
        /// </summary>
        public override Color ColorIdentifier
        {
            get { return Color.FromRgb(176, 204, 136); }
        }

        /// <summary>
        /// Icon to use in user interface.
        /// </summary>
        public override BitmapImage Icon
        {
            get { return ImageResourceLoader.Load(ICON_RESOURCE_PATH); }
        }

        /// <summary>
        /// The form, the only type parameter.
        /// </summary>
        public IEnumerable<ITypeParameter> Parameters
        {
            get { return new[] { Form }; }
        }

        /// <summary>
        /// Creates a mapping object with one output per output connector block of the form's
        /// data flow, named as the block.
        /// </summary>
        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            var mappingObject = new MappingObject(this, parent);
            if (Form != null)
            {
                mappingObject.UiName = Form.Name;
                mappingObject.Description = Form.Description;
                foreach (var block in OutputBlocks())
                {
                    mappingObject.Outputs.Add(new OutputConnector(default(ConnectorType), block.UiName));
                }
            }
            return mappingObject;
        }

        /// <summary>
        /// Shows the form through the context's form viewer; when the viewer continues, each
        /// output gets the value its block received and the evaluation continues.
        /// </summary>
        /// <param name="mappingObject">The mapping object to evaluate.</param>
        /// <param name="evaluationContext">The current evaluation context.</param>
        /// <param name="continueAction">Continues the evaluation.</param>
        public void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
        {
            evaluationContext.FormViewer.Show(Form, () =>
            {
                foreach (var block in OutputBlocks())
                {
                    mappingObject.Outputs.Single(o => o.Name == block.UiName).Value = block.State as string;
                }
                continueAction();
            });
        }

        /// <summary>
        /// Clears the outputs and continues.
        /// </summary>
        /// <param name="mappingObject">The mapping object being devaluated.</param>
        /// <param name="evaluationContext">The current evaluation context.</param>
        /// <param name="continueAction">Continues the devaluation.</param>
        public void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
        {
            foreach (var output in mappingObject.Outputs)
            {
                output.Value = null;
            }
            continueAction();
        }

        /// <summary>
        /// Create a copy of the type for the same form.
        /// </summary>
        /// <param name="targetMapping">The <see cref="ConfigurationMapping"/> the object type shall be copied to.</param>
        /// <returns>A copy of the type instance.</returns>
        public IParameterizedMappingObjectType Copy(ConfigurationMapping targetMapping)
        {
            return new FormMappingObjectType(Form);
        }

        private IEnumerable<IMappingObject> OutputBlocks()
        {
            return Form.DataFlow.FindMappingObjects(o => o.MappingObjectType is IJavascriptMappingObjectType
                && ((IJavascriptMappingObjectType)o.MappingObjectType).JavascriptType == OUTPUT_CONNECTOR_TYPE);
        }
    }
}
