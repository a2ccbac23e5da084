/*
 * Adds no members; gives circuit settings processing its own IEmbryxMessageProcessor type.
 */
namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface ICircuitSettingsMessageProcessor : IEmbryxMessageProcessor
    {
    }
}
