/*
 * Exposes the message receiver section of the server configuration as the application's receiver
 * settings, reading it once when the provider is constructed.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.MessageReceiver.Settings
{
    public class MessageReceiverSettingsProvider : IApplicationSettingsProvider
    {
        public MessageReceiverSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().MessageReceiverSettings;
        }

        public IReceiverServiceSettings ReceiverServiceSettings { get; }
    }
}
