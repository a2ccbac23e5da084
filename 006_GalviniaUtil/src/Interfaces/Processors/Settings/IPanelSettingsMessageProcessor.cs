/*
 * Adds no members; gives panel settings processing its own IEmbryxMessageProcessor type.
 */
namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface IPanelSettingsMessageProcessor : IEmbryxMessageProcessor
    {
    }
}
