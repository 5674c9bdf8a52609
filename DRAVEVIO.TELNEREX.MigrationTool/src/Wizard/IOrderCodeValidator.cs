using DRAVEVIO.TELNEREX.Model;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// Order code validator. Used for ensurint that order codes are valid.
    /// </summary>
    public interface IOrderCodeValidator
    {
        

        /// <summary>
        /// Determines whether the specified order code is valid.
        /// </summary>
        /// <param name="orderCode">The order code.</param>
        /// <param name="targetDevice">The target device for the order code.</param>
        /// <returns>True if the order code is valid, otherwise false</returns>
        bool IsValid(string orderCode, Device targetDevice);
    }
}
