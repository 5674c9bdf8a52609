/*
 * Adds a PCM object type name to the base capability description.
 */
namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    public class PCMCapabilityDescription : CapabilityDescription
    {
        public string PCMObjectTypeName { get; set; }
    }
}
