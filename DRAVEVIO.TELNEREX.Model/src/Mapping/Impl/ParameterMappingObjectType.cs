using Cydevik.IceGraph.Default.DataModel.Impl;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Policy;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.Model.UI;
using DRAVEVIO.TELNEREX.Util;
using Cydevik.IceGraph.Core.DataModel;

using DM = DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// Defines how <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IMappingObject"/> instances parameters
    /// are evaluated based on input <see cref="IConnector"/> values into <see cref="System.String" />
    /// values of output parameters
    /// the values of this mapping object to the device configuration.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Parent naming convention follows student part naming convention.")]
    public abstract class ParameterMappingObjectType : IParameterizedMappingObjectType, IEvaluableMappingObjectType, IWpfMappingObjectCustomContentProvider
    {
        private ParameterDescription _parameterDescription;

        /// <summary>
        /// Friendly name of the type
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Short friendly description of the type
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// Color identifier for the type in user interface
        /// </summary>
        public abstract Color ColorIdentifier { get; }

        /// <summary>
        /// Create an instance of the mapping object to the given <see cref="IMapping"/>.
        /// </summary>
        /// <param name="parent">The parent <see cref="IMapping"/> the <see cref="IMappingObject"/> will be added to.</param>
        /// <returns>Instance of <see cref="IMappingObject"/>.</returns>
        public abstract IMappingObject CreateMappingObject(IMapping parent);
        

        /// <summary>
        /// Icon to use in user interface
        /// </summary>
        public abstract BitmapImage Icon { get; }

        /// <summary>
        /// Evaluation method, converts the inputs of a <see cref="IMappingObject"/> to 
        /// a <see cref="ConfigurationParameter"/>.
        /// </summary>
        /// <param name="mappingObject">The <see cref="IMappingObject"/> being evaluated.</param>
        /// <param name="evaluationContext">The current <see cref="IEvaluationContext"/> available 
        /// in the <see cref="IEvaluationStrategy"/>, contains all additional references required
        /// for mapping object evaluation.</param>
        public abstract void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext);

        /// <summary>
        /// Devaluation method, converts the evaluation results of a <see cref="IMappingObject"/>
        /// into all-empty values.
        /// </summary>
        /// <param name="mappingObject">The <see cref="IMappingObject"/> being devaluated</param>
        /// <param name="evaluationContext">The current <see cref="IEvaluationContext"/> available 
        /// in the <see cref="IEvaluationStrategy"/>, contains all additional references required
        /// for mapping object evaluation.</param>
        public abstract void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext);

        /// <summary>
        /// Create a copy of the <see cref="IParameterizedMappingObjectType"/> and the matching
        /// parameters of the device.
        /// </summary>
        /// <param name="targetMapping">The <see cref="ConfigurationMapping"/> the object type
        /// shall be copied to.</param>
        /// <returns>A copy of the type instance.</returns>
        public abstract IParameterizedMappingObjectType Copy(ConfigurationMapping targetMapping);


        /// <summary>
        /// Creates a new instance of the <see cref="ParameterMappingObjectType"/> class.
        /// </summary>
        /// <param name="parameterDescription">Description of the parameter.</param>
        protected ParameterMappingObjectType(ParameterDescription parameterDescription)
        {
            ParameterDescription = parameterDescription;
        }

        #region IParameterizedMappingObjectType implementation

        /// <summary>
        /// Category of this type
        /// </summary>
        public MappingObjectTypeCategory Category { get { return MappingObjectTypeCategory.Parameter; } }

        /// <summary>
        /// Device parameter used as related to this object type.
        /// </summary>
        public ParameterDescription ParameterDescription
        {
            get { return _parameterDescription; }
            set
            {
                // A null assignment is ignored, so once set the description can never be cleared;
                // the constructor therefore leaves it null only when constructed with null.
                if (value == null) { return; }
                _parameterDescription = value;
            }
        }

        /// <summary>
        /// Disposal method, used to free any type-specific resources. By default
        /// does no action. Override to introduce new behavior if required.
        /// </summary>
        /// <param name="mappingObject">The object being disposed.</param>
        public virtual void Dispose(IMappingObject mappingObject)
        {
        }

        /// <summary>
        /// The underlying <see cref="ParameterDescription"/> instances that this
        /// <see cref="IParameterizedMappingObjectType"/> related to.
        /// </summary>
        public IEnumerable<ITypeParameter> Parameters
        {
            // Always yields exactly one parameter, even when the description is null, in which
            // case the single element is null.
            get { return new[] {ParameterDescription}; }
        }

        #endregion

        /// <summary>
        /// Provides the custom content for the <see cref="IMappingObject"/> inside the mapping object container.
        /// </summary>
        /// <param name="mappingObject">The parent <see cref="IMappingObject"/> object itself.</param>
        /// <returns>Content to present to the user.</returns>
        public object GetContent(IMappingObject mappingObject)
        {
            // No custom body content is shown for parameter objects.
            return null;
        }

        /// <summary>
        /// Provides the custom content for the <see cref="IMappingObject"/> inside the mapping object container.
        /// </summary>
        /// <param name="mappingObject">The parent <see cref="IMappingObject"/> object itself.</param>
        /// <returns>Content to present to the user.</returns>
        public object GetAdditionalHeaderContent(IMappingObject mappingObject)
        {
            // Both bindings use the mapping object as the data context and resolve
            // "TestSuite.Tests.Count" on it; when the path cannot be resolved the label falls back
            // to empty text.
            var labelBinding = new Binding("TestSuite.Tests.Count") { FallbackValue = string.Empty, TargetNullValue = string.Empty, StringFormat = "T: {0}" };

            // count label + tooltip
            var targetLabel = new TextBlock { DataContext = mappingObject };
            // With three tests the label reads "T: 3".
            targetLabel.SetBinding(TextBlock.TextProperty, labelBinding);

            // tooltip binding defaults to zero tests
            var toolTipBinding = new Binding("TestSuite.Tests.Count") { FallbackValue = "0", TargetNullValue = "0" };
            var toolTip       = new ToolTip() { ContentStringFormat = "{0} tests added" };
            toolTip.SetBinding(ContentControl.ContentProperty, toolTipBinding);
            // A fresh label and tooltip are built on every call, so each caller gets its own
            // visual tree element.
            targetLabel.ToolTip = toolTip;

            return targetLabel;
        }     
    }
}
