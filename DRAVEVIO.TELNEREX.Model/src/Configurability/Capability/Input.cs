namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    /// <summary>
    /// An input signal of a <see cref="FunctionBlockDescription"/>.
    /// </summary>
    public class Input : AbstractIO
    {
    }
}
