/*
 * Exposes the device receiver section of the server config as the application's receiver settings.
 * The section is read once, at construction, and kept for the instance's lifetime.
 */
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Settings;

public class DeviceReceiverSettingsProvider : IApplicationSettingsProvider
{
    public DeviceReceiverSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().DeviceReceiverSettings;
    }

    public IReceiverServiceSettings ReceiverServiceSettings { get; }
}
