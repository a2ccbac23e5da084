/*
 * Adds no members; gives network device settings processing its own IEmbryxMessageProcessor type.
 */
namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface INetworkDeviceSettingsMessageProcessor : IEmbryxMessageProcessor
    {
    }
}
