/*
 * Adds no members; gives sensor settings processing its own IEmbryxMessageProcessor type.
 */
namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface ISensorSettingsMessageProcessor : IEmbryxMessageProcessor
    {
    }
}
