/*
 * Exposes the reading receiver section of the server configuration as this service's receiver
 * settings. It is read once in the constructor and kept for the provider's lifetime, which is the
 * whole process since it is registered as a singleton.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Settings;

public class ReadingReceiverSettingsProvider : IApplicationSettingsProvider
{
    public ReadingReceiverSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().ReadingReceiverSettings;
    }

    public IReceiverServiceSettings ReceiverServiceSettings { get; }
}
