/*
 * Contract that reports whether a file's stored parameter values differ from the given device
 * parameter descriptions.
 */
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    public interface IRdbSerializer
    {
        bool AreNewAndPresentValuesDifferent(string filePath, IEnumerable<ParameterDescription> deviceParameters);
    }
}
