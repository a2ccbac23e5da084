/*
 * Supplies the alarm receiver's settings by taking the AlarmReceiverSettings section from the
 * Genesis server configuration. The section is fetched once, when the provider is constructed.
 */
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Settings
{
    public class AlarmReceiverSettingsProvider : IApplicationSettingsProvider
    {
        public AlarmReceiverSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            ReceiverServiceSettings =  genesisServerSettingsProvider.GetConfigSettings().AlarmReceiverSettings;
        }

        public IReceiverServiceSettings ReceiverServiceSettings { get; }
    }
}
