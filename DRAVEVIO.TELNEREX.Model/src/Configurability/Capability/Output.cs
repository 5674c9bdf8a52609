namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    /// <summary>
    /// An output signal of a <see cref="FunctionBlockDescription"/>.
    /// </summary>
    public class Output : AbstractIO
    {
    }
}
