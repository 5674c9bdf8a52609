/*
 * Tests of parameter value validators and of the type converter's culture-independent parsing. A
 * validator returns null for a valid value and a message otherwise.
 */
using System;
using System.Globalization;
using System.Threading;
using DRAVEVIO.TELNEREX.Model.Configurability;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Validation;
using DRAVEVIO.TELNEREX.Util;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Model
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("2.5", true)]
        [InlineData("-1", false)]
        [InlineData("2.3", false)]
        [InlineData("abc", false)]
        public void NumericalValidatorChecksNumberRangeAndStep(string value, bool valid)
        {
            // The range is 0 to 10 in steps of 0.5. "2.5" is five steps and in range, "-1" is
            // below the minimum, "2.3" falls between steps, and "abc" is not a number.
            var message = new NumericalParameterValueValidator(0, 10, 0.5m).Validate(value, null);

            Assert.Equal(valid, message == null);
            if (!valid)
            {
                Assert.Equal(ValidationMessageLevel.Error, message.Level);
                Assert.False(string.IsNullOrEmpty(message.Message));
            }
        }

        [Fact]
        public void NumericalValidatorWithoutStepAcceptsAnyNumberInRange()
        {
            // Without a step only the range is checked, and the value may be passed as a decimal
            // instead of text.
            Assert.Null(new NumericalParameterValueValidator(0, 10).Validate(2.37m, null));
        }

        [Fact]
        public void CaseValidatorUsesFirstCaseWhoseConditionHolds()
        {
            var operation = new ParameterDescription { Code = "Operation" };
            var validator = new CaseParameterValueValidator();
            // Cases are tried in the order added, and the other parameter's value picks the case.
            // With Operation "On" the 0 to 10 range applies, so "20" fails; otherwise the string
            // validator accepts "20" and rejects "200". When no other values are given, or none
            // match, no case applies and the value passes.
            validator.AddCase(new Condition(p => p.Code == "Operation", Condition.ParseOperator("=="), "On"), new NumericalParameterValueValidator(0, 10));
            validator.AddCase(new Condition(p => p.Code == "Operation", Condition.ParseOperator("!="), "On"), new StringParameterValueValidator(2));
            Func<string, Tuple<ParameterDescription, object>[]> others = v => new[] { Tuple.Create(operation, (object)v) };

            Assert.Null(validator.Validate("5", others("On")));
            Assert.NotNull(validator.Validate("20", others("On")));
            Assert.Null(validator.Validate("20", others("Off")));
            Assert.NotNull(validator.Validate("200", others("Off")));
            Assert.Null(validator.Validate("20", new Tuple<ParameterDescription, object>[0]));
            Assert.Null(validator.Validate("20", null));
        }

        [Fact]
        public void TypeConverterReadsInvariantTextWhateverTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so passing here shows that parsing
            // ignores the thread culture. The finally block restores the culture so that later
            // tests on this thread are not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5m, TELNEREXTypeConverter.ParseDecimal("1.5"));
                Assert.Throws<FormatException>(() => TELNEREXTypeConverter.ParseDecimal("1,5"));
                Assert.True("-0.25".IsNumeric());
                Assert.False(TELNEREXTypeConverter.IsNumeric("1,5"));
                Assert.False(TELNEREXTypeConverter.IsNumeric(null));
                int number;
                Assert.False(TELNEREXTypeConverter.TryParseInt("5.", out number));
                // Precision counts decimal places without trailing zeros: 0.05 has two, 0.50 has
                // one, and 5 has none.
                Assert.Equal(2, TELNEREXTypeConverter.GetPrecision(0.05m));
                Assert.Equal(1, TELNEREXTypeConverter.GetPrecision(0.50m));
                Assert.Equal(0, TELNEREXTypeConverter.GetPrecision(5m));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
