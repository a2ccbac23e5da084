/*
 * Routes Embryx messages by subject. Settings, tests and sensor messages go to the settings
 * processor. Config messages go to the network device processor unless their object group is
 * "system". Messages with any other subject are ignored.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors
{
    public class EmbryxMessageProcessor : IEmbryxMessageProcessor
    {
        private readonly ISettingsMessageProcessor _settingsMessageProcessor;
        private readonly INetworkDeviceSettingsMessageProcessor _networkDeviceSettingsMessageProcessor;

        public EmbryxMessageProcessor(ISettingsMessageProcessor settingsMessageProcessor, INetworkDeviceSettingsMessageProcessor networkDeviceSettingsMessageProcessor)
        {
            _settingsMessageProcessor = settingsMessageProcessor;
            _networkDeviceSettingsMessageProcessor = networkDeviceSettingsMessageProcessor;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // The subject is matched by exact, case-sensitive string comparison, so a subject such
            // as "Settings" falls through and does nothing.
            switch (message.Subject)
            {
                case "settings":
                case "tests":
                case "sensor":
                    {
                        _settingsMessageProcessor.ProcessMessage(message);
                        break;
                    }
                case "config":
                    {
                        // Equals is called on ObjectGroup, so it must be non-null for config
                        // messages. The comparison is ordinal and case-sensitive.
                        if (!message.ObjectGroup.Equals("system"))
                        {
                            _networkDeviceSettingsMessageProcessor.ProcessMessage(message);
                        }

                        break;
                    }
            }
        }
    }
}
