/*
 * Adds no members; gives controller settings processing its own IEmbryxMessageProcessor type.
 */
namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface IControllerSettingsMessageProcessor : IEmbryxMessageProcessor
    {
    }
}
