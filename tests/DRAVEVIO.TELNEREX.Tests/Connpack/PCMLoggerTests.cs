/*
 * Checks how the logger routes each level. Levels below warning, and levels it does not list, go
 * to the host message log under a mapped category and with the logger's structure object name.
 * They never go to the reported exceptions. An error is reported as a host exception, and its
 * exception details are logged separately as a Wizard message.
 */
using System;
using System.Linq;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.RetrofitConnpack;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    public class PCMLoggerTests
    {
        [Theory]
        [InlineData(LogLevel.None, Category.Wizard)]
        [InlineData(LogLevel.Debug, Category.Debug)]
        [InlineData(LogLevel.Info, Category.Information)]
        [InlineData(LogLevel.Fatal, Category.Unknown)]
        public void LevelsBelowWarningAndUnlistedOnesBecomeHostMessages(LogLevel level, Category category)
        {
            // A fresh GUID as text picks out this call's entry, because PCMToolMessage.Log and
            // PCMToolException.Reported are reached through the type and also hold entries from
            // other tests.
            var text = Guid.NewGuid().ToString();

            new PCMLogger { StructureObjectName = "Retrofit 1" }.Log(level, text);

            // Single proves the text was logged exactly once, and the lines below check the
            // category mapped from the level: None to Wizard, Debug to Debug, Info to Information,
            // Fatal to Unknown.
            var message = Assert.Single(PCMToolMessage.Log, m => m.Message == text);
            Assert.Equal(category, message.Category);
            Assert.Equal("Retrofit 1", message.StructureObjectName);
            Assert.DoesNotContain(PCMToolException.Reported, e => e.Message == text);
        }

        [Fact]
        public void ErrorsBecomeHostErrorsAfterTheDetailsOfTheirException()
        {
            var text = Guid.NewGuid().ToString();
            var cause = new InvalidOperationException("cause");

            new PCMLogger { StructureObjectName = "Retrofit 1" }.Log(LogLevel.Error, text, cause);

            // The error itself goes to the reported exceptions with the bare text.
            Assert.Single(PCMToolException.Reported, e => e.Message == text);
            // The message log gets only the details line, which is the text, " - ", then the
            // exception's string form, so StartsWith finds it.
            var details = Assert.Single(PCMToolMessage.Log, m => m.Message.StartsWith(text));
            Assert.Equal(Category.Wizard, details.Category);
            Assert.Equal(text + " - " + cause, details.Message);
        }
    }
}
