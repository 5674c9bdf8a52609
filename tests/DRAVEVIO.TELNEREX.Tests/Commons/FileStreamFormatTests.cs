/*
 * Two FileStreamFormat instances with the same extension and no name must count as equal inside a
 * HashSet, so equality and hashing must cope with a null name.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System.Collections.Generic;
    using DRAVEVIO.TELNEREX.Commons.Configurability;
    using Xunit;

    public class FileStreamFormatTests
    {
        [Fact]
        public void FormatWithoutANameIsFoundInASet()
        {
            var formats = new HashSet<FileStreamFormat> { new FileStreamFormat { FileExtension = "csv" } };

            Assert.Contains(new FileStreamFormat { FileExtension = "csv" }, formats);
        }
    }
}
