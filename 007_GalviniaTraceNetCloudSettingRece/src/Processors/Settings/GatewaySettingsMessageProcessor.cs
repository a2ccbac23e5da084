/*
 * Turns a network device setting message into setting records. The lookup key is the message
 * subject followed by its lowercased properties. The value is flattened to a single trimmed line
 * before the setting's metadata parses it. Unlike the circuit and controller processors, device
 * IDs come from a fixed external ID constant rather than from the message.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings
{
    public class GatewaySettingsMessageProcessor : IGatewaySettingsMessageProcessor
    {
        /// <summary>
        /// Device IDs for every gateway setting are looked up with this fixed ID, whatever
        /// ExternalId the message carries.
        /// </summary>
        private const string _gatewayExternalId = "0000000000000000";
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;

        private static readonly Dictionary<string, EmbryxNetworkDeviceSetting> _settingPropertyLookup =
            Enum.GetValues(typeof(EmbryxNetworkDeviceSetting))
                .Cast<EmbryxNetworkDeviceSetting>()
                .Where(o => o.EmbryxSettingMetadata() is not null && o.EmbryxSettingMetadata().TopicProperty.IsNotNullOrEmpty())
                .ToList()
                .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars(['.', '/']),
                    o => o);

        public GatewaySettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache)
        {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // Subject is not lowercased, but the keys are, so only a lowercase subject can match.
            // For example, subject "config" with properties "SiteId" gives the key "configsiteid".
            if (!_settingPropertyLookup.TryGetValue(message.Subject + message.Properties.ToLowerInvariant(), out var networkDeviceSetting))
            {
                _logHelper.Log("Received unknown NetworkDevice Setting, or known NetworkDevice Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var settingAttribute = networkDeviceSetting.EmbryxSettingMetadata();
            string formattedSettingValue;
            try
            {
                // Newlines are removed and the text is trimmed before parsing, so a multi-line
                // value parses as a single line. A null Value throws inside the try, so it is
                // logged and rethrown like any parse failure.
                formattedSettingValue = settingAttribute.FromEmbryxMessageData(message.Value.ToString().RemoveNewlinesAndTrim());
            }
            catch (Exception e)
            {
                // The setting name is added to the log so a failure can be traced to a specific
                // setting.
                _logHelper.LogException($"Error Parsing setting value for {networkDeviceSetting}: {message.Value}", e);
                throw;
            }

            var deviceIds = _deviceIdCache.GetDeviceIds(_gatewayExternalId);
            foreach (var deviceId in deviceIds)
            {
                var settingDto = new SettingDto(deviceId, networkDeviceSetting.ToString(), formattedSettingValue, message.Unit, message.DeviceIndex);
                _settingAccumulator.AddSetting(settingDto);
            }
        }
    }
}
