/*
 * Exposes the setting receiver section of the Genesis server configuration as this application's
 * receiver settings.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.SettingReceiver.Settings
{
    public class SettingReceiverSettingsProvider : IApplicationSettingsProvider
    {
        public SettingReceiverSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            // The settings are read once at construction, so later changes to the source
            // configuration are not seen through this property.
            ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().SettingReceiverSettings;
        }

        public IReceiverServiceSettings ReceiverServiceSettings { get; }
    }
}
