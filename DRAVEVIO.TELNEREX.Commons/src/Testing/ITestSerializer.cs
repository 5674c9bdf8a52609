using System.Collections.Generic;
using System.IO;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.Commons.Testing
{
    /// <summary>
    /// Writes and reads test suites.
    /// </summary>
    public interface ITestSerializer
    {
        /// <summary>
        /// Serializes the test suites to the stream provided.
        /// </summary>
        /// <param name="testSuites"></param>
        /// <param name="stream"></param>
        void Serialize(IEnumerable<TestSuite> testSuites, Stream stream);

        /// <summary>
        /// Deserialized suites are attached to configurationMapping rather than returned.
        /// </summary>
        void DeSerialize(Stream stream, ConfigurationMapping configurationMapping);
    }
}
