/*
 * Exposes the virtual controller server's receiver settings, taken from the configuration returned
 * by the injected Genesis server settings provider.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Settings
{
    public class VirtualControllerServerSettingsProvider : IApplicationSettingsProvider
    {
        public VirtualControllerServerSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            // The settings are read once at construction, and the property returns this same
            // object on every access.
            ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().VirtualControllerServerSettings;
        }

        public IReceiverServiceSettings ReceiverServiceSettings { get; }
    }
}
