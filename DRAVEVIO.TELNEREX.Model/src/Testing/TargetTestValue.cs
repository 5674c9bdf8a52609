using DRAVEVIO.TELNEREX.Util;
using GalaSoft.MvvmLight;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Testing
{
    /// <summary>
    /// One expected value and also, when run in an <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestObject"/>,
    /// the actual value of an <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IMappingObject"/> <see cref="Cydevik.IceGraph.Core.DataModel.IConnector"/>..
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Maintainability index still good, not sure why tool flags this?")]
    public class TargetTestValue : ObservableObject
    {
        /// <summary>
        /// {null} string to match null values in textual comparison.
        /// </summary>
        public const string STR_NULL_VALUE = "{null}";

        private string _expectedValue;
        private string _actualValue;

        /// <summary>
        /// Initializes a new Instance of the <see cref="DRAVEVIO.TELNEREX.Model.Testing.TargetTestValue"/> class.
        /// </summary>
        public TargetTestValue(TestObject parentTest, IConnector connector)
        {
            Debug.Assert(parentTest         != null);
            Debug.Assert(parentTest.MappingObject != null);
            Debug.Assert(connector          != null);

            Parent        = parentTest;
            Connector     = connector;
            // Starting from an empty string rather than null keeps IsMatch from matching a null
            // actual value by accident.
            ExpectedValue = string.Empty;
        }

        /// <summary>
        /// The parent test for this verification
        /// </summary>
        public TestObject Parent { get; private set; }

        /// <summary>
        /// Connector being tested
        /// </summary>
        public IConnector Connector { get; private set; }

        /// <summary>
        /// Connector being tested name
        /// </summary>
        public String Name { get { return Connector.Name; } }

        /// <summary>
        /// Guid id for the connector being tested
        /// </summary>
        public Guid TargetConnectorId { get { return Connector.Id; } }

        /// <summary>
        /// Expected value for the <see cref="IConnector"/> value
        /// </summary>
        public string ExpectedValue
        {
            get { return _expectedValue; }
            set
            {
                // The equality check skips the notification when a binding writes back an
                // unchanged value, so listeners are not woken for no change.
                if (_expectedValue == value) { return; }
                _expectedValue = value;
                RaisePropertyChanged(() => ExpectedValue);
            }
        }

        /// <summary>
        /// Actual value of the <see cref="IConnector"/>
        /// </summary>
        public string ActualValue
        {
            get { return _actualValue; }
            private set
            {
                if (_actualValue == value) { return; }
                _actualValue = value;
                RaisePropertyChanged(() => ActualValue);
            }
        }

        /// <summary>
        /// Match state compared to comparison rules.
        /// </summary>
        public bool IsMatch
        {
            get
            {
                // {null} is a special value to match null values in textual comparison.
                if (ActualValue == null && ExpectedValue == STR_NULL_VALUE)
                {
                    return true;
                }

                // When the expected text is numeric, both sides are compared as decimals, so "1.0"
                // and "1" match while the text would not.
                if (TELNEREXTypeConverter.IsNumeric(ExpectedValue))
                {
                    // A numeric expectation against non-numeric or null actual text is a mismatch
                    // rather than a parse failure.
                    if (!TELNEREXTypeConverter.IsNumeric(ActualValue)) return false; // mixed type comparison is wrong in this case
                    // we have numeric values
                    return TELNEREXTypeConverter.ParseDecimal(ExpectedValue) == TELNEREXTypeConverter.ParseDecimal(ActualValue);
                }

                return ExpectedValue == ActualValue;
            }
        }

        /// <summary>
        /// Updates the actual value from the "real" <see cref="IConnector"/>
        /// </summary>
        public void UpdateActualValue()
        {
            ActualValue = Connector.Value;
            // IsMatch is computed, not stored, so it has no setter of its own to raise the change;
            // this call is what refreshes bindings after a run.
            RaisePropertyChanged(() => IsMatch); // actual value update forces isMatch to be updated too
        }
    }
}
