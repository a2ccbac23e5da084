/*
 * Exposes the configuration's HealthMonitorSettings, read once at construction, as the
 * application's receiver-service settings for consumers that cast them back.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.HealthMonitor.Settings;

public class HealthMonitorSettingsProvider : IApplicationSettingsProvider
{
    public HealthMonitorSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().HealthMonitorSettings;
    }

    public IReceiverServiceSettings ReceiverServiceSettings { get; }
}
